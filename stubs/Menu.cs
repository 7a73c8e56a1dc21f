// Plain stand-in for the host game's menus, which can't be had here: a menu holds pages of menu
// objects, each updating its sub objects, and each screen's hooked methods run around plain bodies.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Menu
{
    public class Menu : MainLoopProcess
    {
        public List<Page> pages = new List<Page>();
        public InGameTranslator.LanguageID CurrLang = InGameTranslator.LanguageID.English;

        public Menu(ProcessManager manager, ProcessManager.ProcessID ID) : base(manager, ID)
        {
        }

        /// <summary>
        /// Gives the string back unchanged in this stub, unlike the game's menu, which looks the
        /// text up through its in-game translator for the current language.
        /// </summary>
        public string Translate(string s) => s;

        /// <summary>
        /// Plays nothing in this stub, unlike the game's menu, which plays the given sound.
        /// </summary>
        public void PlaySound(SoundID soundID)
        {
        }

        /// <summary>
        /// Gives one fixed grey for every value in this stub, unlike the game, which gives a
        /// different color for each menu color.
        /// </summary>
        public static Color MenuRGB(MenuColors color) => new Color(0.6f, 0.6f, 0.6f);

        public enum MenuColors
        {
            MediumGrey
        }
    }

    public class MenuObject
    {
        public Menu menu;
        public MenuObject owner;
        public List<MenuObject> subObjects = new List<MenuObject>();

        public MenuObject(Menu menu, MenuObject owner)
        {
            this.menu = menu;
            this.owner = owner;
        }

        public virtual void Update()
        {
            foreach (MenuObject subObject in subObjects.ToList())
            {
                subObject.Update();
            }
        }
    }

    public class Page : MenuObject
    {
        public string name;
        public int index;

        public Page(Menu menu, MenuObject owner, string name, int index) : base(menu, owner)
        {
            this.name = name;
            this.index = index;
        }
    }

    public class PositionedMenuObject : MenuObject
    {
        public Vector2 pos;

        public PositionedMenuObject(Menu menu, MenuObject owner, Vector2 pos) : base(menu, owner)
        {
            this.pos = pos;
        }
    }

    public class MenuLabel : PositionedMenuObject
    {
        public FLabel label;
        public Vector2 size;

        public MenuLabel(Menu menu, MenuObject owner, string text, Vector2 pos, Vector2 size, bool bigText) : base(menu, owner, pos)
        {
            this.size = size;
            label = new FLabel(bigText ? RWCustom.Custom.GetDisplayFont() : "font", text);
        }

        public string text
        {
            get => label.text;
            set => label.text = value;
        }
    }

    public class CheckBox : PositionedMenuObject
    {
        public MenuLabel label;
        public bool Checked;

        public CheckBox(Menu menu, MenuObject owner, Vector2 pos, string displayText) : base(menu, owner, pos)
        {
            label = new MenuLabel(menu, this, displayText, new Vector2(-60f, 0f), new Vector2(50f, 24f), false);
            subObjects.Add(label);
        }

        public void Clicked()
        {
            Checked = !Checked;
        }
    }

    public class MenuScene : PositionedMenuObject
    {
        public SceneID sceneID;

        public MenuScene(Menu menu, MenuObject owner, SceneID sceneID) : base(menu, owner, Vector2.zero)
        {
            this.sceneID = sceneID;
        }

        public class SceneID : ExtEnum<SceneID>
        {
            public SceneID(string value, bool register = false) : base(value, register)
            {
            }

            public static readonly SceneID SleepScreen = new SceneID("SleepScreen", true);
            public static readonly SceneID Red_Ascend = new SceneID("Red_Ascend", true);
            public static readonly SceneID RedsDeathStatisticsBkg = new SceneID("RedsDeathStatisticsBkg", true);
        }
    }

    public class InteractiveMenuScene : MenuScene
    {
        public InteractiveMenuScene(Menu menu, MenuObject owner, SceneID sceneID) : base(menu, owner, sceneID)
        {
        }
    }

    public class EndgameTokens
    {
        public List<MenuObject> tokens = new List<MenuObject>();
    }

    public class KarmaLadderScreen : Menu
    {
        public SaveState saveState;

        public KarmaLadderScreen(ProcessManager manager, ProcessManager.ProcessID ID) : base(manager, ID)
        {
            pages.Add(new Page(this, null, "main", 0));
        }

        public class SleepDeathScreenDataPackage
        {
            public SaveState saveState;

            public SleepDeathScreenDataPackage(SaveState saveState)
            {
                this.saveState = saveState;
            }
        }
    }

    public class SleepAndDeathScreen : KarmaLadderScreen, HUD.IOwnAHUD
    {
        public HUD.HUD hud;
        public EndgameTokens endgameTokens;
        public MenuObject expPassage;
        public float LeftHandButtonsPosXAdd = 30f;

        public SleepAndDeathScreen(ProcessManager manager, ProcessManager.ProcessID ID) : base(manager, ID)
        {
            hud = new HUD.HUD(new[] { new FContainer(), new FContainer() }, manager.rainWorld, this);
        }

        public bool RevealMap { get; set; }

        public bool IsAnyDeath => ID == ProcessManager.ProcessID.DeathScreen;

        public void GetDataFromGame(SleepDeathScreenDataPackage package) => On.Menu.SleepAndDeathScreen.Run_GetDataFromGame((self, p) => self.saveState = p.saveState)(this, package);

        public string UpdateInfoText() => On.Menu.SleepAndDeathScreen.Run_UpdateInfoText(self => "")(this);
    }

    public class SlugcatSelectMenu : Menu
    {
        public PositionedMenuObject startButton;
        public CheckBox restartCheckbox;
        public List<SlugcatStats.Name> slugcatColorOrder;
        public int slugcatPageIndex;
        public Dictionary<SlugcatStats.Name, SaveGameData> saveGameData = new Dictionary<SlugcatStats.Name, SaveGameData>();
        public SaveState redSaveState;
        public bool redIsDead;

        public SlugcatSelectMenu(ProcessManager manager) : base(manager, ProcessManager.ProcessID.SlugcatSelect)
        {
            On.Menu.SlugcatSelectMenu.Run_ctor((self, m) =>
            {
                self.pages.Add(new Page(self, null, "main", 0));
                self.startButton = new PositionedMenuObject(self, self.pages[0], new Vector2(683f, 50f));
                self.restartCheckbox = new CheckBox(self, self.pages[0], new Vector2(583f, 60f), self.Translate("Restart game"));
                self.pages[0].subObjects.Add(self.startButton);
                self.pages[0].subObjects.Add(self.restartCheckbox);
                self.slugcatColorOrder = new List<SlugcatStats.Name> { SlugcatStats.Name.White, SlugcatStats.Name.Red };
                foreach (SlugcatStats.Name name in m.rainWorld.progression.saveStates.Keys)
                {
                    self.saveGameData[name] = MineForSaveData(m, name);
                }
            })(this, manager);
        }

        /// <summary>
        /// Gives zero for every language in this stub, unlike the game, which gives an offset that
        /// depends on the language.
        /// </summary>
        public static float GetRestartTextOffset(InGameTranslator.LanguageID lang) => 0f;

        public static SaveGameData MineForSaveData(ProcessManager manager, SlugcatStats.Name slugcat)
        {
            if (!manager.rainWorld.progression.saveStates.TryGetValue(slugcat, out SaveState save))
            {
                return null;
            }
            return new SaveGameData
            {
                ascended = save.deathPersistentSaveData.ascended,
                redsDeath = save.deathPersistentSaveData.redsDeath,
                redsExtraCycles = save.deathPersistentSaveData.redsExtraCycles,
                cycle = save.cycleNumber,
            };
        }

        public void StartGame(SlugcatStats.Name storyGameCharacter) => On.Menu.SlugcatSelectMenu.Run_StartGame((self, c) => self.manager.RequestMainProcessSwitch(ProcessManager.ProcessID.Game))(this, storyGameCharacter);

        public void ComingFromRedsStatistics() => On.Menu.SlugcatSelectMenu.Run_ComingFromRedsStatistics(self => { })(this);

        public class SaveGameData
        {
            public bool ascended, redsDeath, redsExtraCycles;
            public int cycle;
        }
    }

    public class StoryGameStatisticsScreen : Menu
    {
        public MenuScene scene;
        public ScoreKeeper scoreKeeper = new ScoreKeeper();

        public StoryGameStatisticsScreen(ProcessManager manager) : base(manager, ProcessManager.ProcessID.Statistics)
        {
            pages.Add(new Page(this, null, "main", 0));
        }

        static readonly Dictionary<string, int> nonSandboxKillscores = new Dictionary<string, int>
        {
            ["DaddyLongLegs"] = 25,
        };

        public static int GetNonSandboxKillscore(CreatureTemplate.Type critType) => critType != null && nonSandboxKillscores.TryGetValue(critType.value, out int score) ? score : 0;

        public void AddBkgIllustration() => On.Menu.StoryGameStatisticsScreen.Run_AddBkgIllustration(self =>
        {
            self.scene = new InteractiveMenuScene(self, self.pages[0], MenuScene.SceneID.SleepScreen);
            self.pages[0].subObjects.Add(self.scene);
        })(this);

        public void TickerIsDone(Ticker ticker) => On.Menu.StoryGameStatisticsScreen.Run_TickerIsDone((self, t) => { })(this, ticker);

        public class TickerID : ExtEnum<TickerID>
        {
            public TickerID(string value, bool register = false) : base(value, register)
            {
            }

            public static readonly TickerID Food = new TickerID("Food", true);
            public static readonly TickerID Survives = new TickerID("Survives", true);
            public static readonly TickerID Deaths = new TickerID("Deaths", true);
            public static readonly TickerID Quits = new TickerID("Quits", true);
            public static readonly TickerID Time = new TickerID("Time", true);
            public static readonly TickerID Kill = new TickerID("Kill", true);
            public static readonly TickerID Payload = new TickerID("Payload", true);
            public static readonly TickerID FivePebbles = new TickerID("FivePebbles", true);
            public static readonly TickerID Ascension = new TickerID("Ascension", true);
        }

        public class Ticker
        {
            public TickerID ID;
            public int getToValue;

            public Ticker(TickerID ID, int getToValue)
            {
                this.ID = ID;
                this.getToValue = getToValue;
            }
        }

        public class KillsTable
        {
            public class KillTicker : Ticker
            {
                public IconSymbol symbol;

                public KillTicker(IconSymbol symbol, int kills) : base(TickerID.Kill, kills)
                {
                    this.symbol = symbol;
                }
            }
        }

        public class ScoreKeeper
        {
            public int score;

            public void AddScoreAdder(int value, int multiplier)
            {
                score += value * multiplier;
            }
        }
    }
}
