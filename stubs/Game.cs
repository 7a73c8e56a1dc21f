// Plain stand-in for the host game's process, sessions, save data, oracles and symbol data, which
// can't be had here. The kill score, creature colour and sandbox unlock tables hold the entries
// that the example and the tests use.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ModManager
{
    public static bool MSC;
    public static bool MMF;
    /// <summary>
    /// Fixed values; the game sets these from the mods that are actually enabled.
    /// </summary>
    public static bool Watcher = true;
}

public class SoundID : ExtEnum<SoundID>
{
    public SoundID(string value, bool register = false) : base(value, register)
    {
    }

    public static readonly SoundID MENU_Switch_Page_Out = new SoundID("MENU_Switch_Page_Out", true);
    public static readonly SoundID Puffball_Eplode = new SoundID("Puffball_Eplode", true);
}

public class InGameTranslator
{
    public class LanguageID : ExtEnum<LanguageID>
    {
        public LanguageID(string value, bool register = false) : base(value, register)
        {
        }

        public static readonly LanguageID English = new LanguageID("English", true);
    }
}

public class Conversation
{
    public class ID : ExtEnum<ID>
    {
        public ID(string value, bool register = false) : base(value, register)
        {
        }
    }
}

public class SlugcatStats
{
    public class Name : ExtEnum<Name>
    {
        public Name(string value, bool register = false) : base(value, register)
        {
        }

        public static readonly Name White = new Name("White", true);
        public static readonly Name Red = new Name("Red", true);
    }
}

public static class PlayerGraphics
{
    public static List<Color> customColors;
}

public static class RedsIllness
{
    public static int RedsCycles(bool extraCycles) => extraCycles ? 25 : 20;
}

public class RainWorld
{
    public static SlugcatStats.Name lastActiveSaveSlot;
    public ProcessManager processManager;
    public PlayerProgression progression = new PlayerProgression();
    public bool ExpeditionMode;
    /// <summary>
    /// A fixed size; the game uses the real screen resolution.
    /// </summary>
    public Vector2 screenSize = new Vector2(1366f, 768f);
    /// <summary>
    /// Only FlatLight is present, so looking up any other shader name throws; the game loads all of
    /// its shaders.
    /// </summary>
    public Dictionary<string, FShader> Shaders = new Dictionary<string, FShader> { ["FlatLight"] = new FShader("FlatLight") };

    public void OnModsInit() => On.RainWorld.Run_OnModsInit(self => { })(this);
}

public class ProcessManager
{
    public RainWorld rainWorld;
    public MainLoopProcess currentMainLoop;
    public ProcessID requestedProcess;
    public ArenaSitting arenaSitting;
    public MenuSetup menuSetup = new MenuSetup();
    public Music.MusicPlayer musicPlayer = new Music.MusicPlayer();

    public ProcessManager(RainWorld rainWorld)
    {
        this.rainWorld = rainWorld;
        rainWorld.processManager = this;
    }

    /// <summary>
    /// Only records the request; nothing here ever switches the process, which the game does after
    /// a fade.
    /// </summary>
    public void RequestMainProcessSwitch(ProcessID ID)
    {
        requestedProcess = ID;
    }

    public class MenuSetup
    {
    }

    public class ProcessID : ExtEnum<ProcessID>
    {
        public ProcessID(string value, bool register = false) : base(value, register)
        {
        }

        public static readonly ProcessID Game = new ProcessID("Game", true);
        public static readonly ProcessID SleepScreen = new ProcessID("SleepScreen", true);
        public static readonly ProcessID DeathScreen = new ProcessID("DeathScreen", true);
        public static readonly ProcessID Statistics = new ProcessID("Statistics", true);
        public static readonly ProcessID SlugcatSelect = new ProcessID("SlugcatSelect", true);
    }
}

public class MainLoopProcess
{
    public ProcessManager manager;
    public ProcessManager.ProcessID ID;

    public MainLoopProcess(ProcessManager manager, ProcessManager.ProcessID ID)
    {
        this.manager = manager;
        this.ID = ID;
    }
}

public class RainWorldGame : MainLoopProcess
{
    public GameSession session;
    public World world;
    public RoomCamera[] cameras = { new RoomCamera() };
    int nextID;

    public RainWorldGame(ProcessManager manager) : base(manager, ProcessManager.ProcessID.Game)
    {
        manager.currentMainLoop = this;
    }

    public bool IsStorySession => session is StoryGameSession;

    public StoryGameSession GetStorySession => session as StoryGameSession;

    public ArenaGameSession GetArenaGameSession => session as ArenaGameSession;

    public List<AbstractCreature> Players => session.Players;

    public SlugcatStats.Name StoryCharacter => GetStorySession?.saveState.saveStateNumber;

    public EntityID GetNewID() => new EntityID(-1, ++nextID);

    public void GoToDeathScreen() => On.RainWorldGame.Run_GoToDeathScreen(self => self.manager.RequestMainProcessSwitch(ProcessManager.ProcessID.DeathScreen))(this);
}

public class CreatureCommunities
{
    public void InfluenceLikeOfPlayer(CommunityID commID, int region, int playerNumber, float influence, float interRegionBleed, float interCommunityBleed)
    {
    }

    public class CommunityID : ExtEnum<CommunityID>
    {
        public CommunityID(string value, bool register = false) : base(value, register)
        {
        }
    }
}

public class GameSession
{
    public RainWorldGame game;
    public List<AbstractCreature> Players = new List<AbstractCreature>();
    public CreatureCommunities creatureCommunities = new CreatureCommunities();

    public GameSession(RainWorldGame game)
    {
        this.game = game;
    }
}

public class StoryGameSession : GameSession
{
    public SaveState saveState;
    public PlayerSessionRecord[] playerSessionRecords = { new PlayerSessionRecord() };

    public StoryGameSession(RainWorldGame game, SaveState saveState) : base(game)
    {
        this.saveState = saveState;
    }

    // dt is in seconds, and the session record counts ticks, 40 a second.
    public void TimeTick(float dt) => On.StoryGameSession.Run_TimeTick((self, d) => self.playerSessionRecords[0].time += Mathf.RoundToInt(d * 40f))(this, dt);
}

public class ArenaSetup
{
    public class GameTypeID : ExtEnum<GameTypeID>
    {
        public GameTypeID(string value, bool register = false) : base(value, register)
        {
        }
    }

    public class ChallengeMeta
    {
        public float tamingDifficultyMultiplier;
    }

    public class GameTypeSetup
    {
        public GameTypeID gameType;
        public ChallengeMeta challengeMeta = new ChallengeMeta();
    }
}

public class ArenaSitting
{
    public ArenaSetup.GameTypeSetup gameTypeSetup = new ArenaSetup.GameTypeSetup();
}

public class ArenaGameSession : GameSession
{
    public ArenaSitting arenaSitting = new ArenaSitting();

    public ArenaGameSession(RainWorldGame game) : base(game)
    {
    }
}

public class PlayerSessionRecord
{
    public int time;
    public List<IconSymbol.IconSymbolData> kills = new List<IconSymbol.IconSymbolData>();

    /// <summary>
    /// The game's AddEat also records the meal in the session record; here only the feast tracker
    /// moves.
    /// </summary>
    public void AddEat(PhysicalObject eatenObject) => On.PlayerSessionRecord.Run_AddEat((self, eaten) =>
    {
        if (eaten.room?.game.GetStorySession?.saveState.deathPersistentSaveData.winState.GetTracker(MoreSlugcats.MoreSlugcatsEnums.EndgameID.Gourmand, false) is WinState.GourFeastTracker feast)
        {
            int index = System.Array.IndexOf(feast.kinds, eaten is Creature creature ? creature.Template.type.value : eaten.abstractPhysicalObject.type.value);
            if (index >= 0)
            {
                feast.currentCycleProgress[index]++;
            }
        }
    })(this, eatenObject);
}

public class WinState
{
    public List<EndgameTracker> endgameTrackers = new List<EndgameTracker>();

    /// <summary>
    /// addIfMissing is ignored, so a missing tracker gives null; the game creates and adds one when
    /// asked to.
    /// </summary>
    public EndgameTracker GetTracker(EndgameID id, bool addIfMissing) => endgameTrackers.FirstOrDefault(t => t.ID == id);

    public class EndgameID : ExtEnum<EndgameID>
    {
        public EndgameID(string value, bool register = false) : base(value, register)
        {
        }
    }

    public class EndgameTracker
    {
        public EndgameID ID;

        public EndgameTracker(EndgameID ID)
        {
            this.ID = ID;
        }
    }

    // One progress entry for each kind of food (a creature or object type's value) of the feast.
    public class GourFeastTracker : EndgameTracker
    {
        public string[] kinds;
        public int[] currentCycleProgress;
        public bool GoalFullfilled;

        public GourFeastTracker(EndgameID ID, string[] kinds) : base(ID)
        {
            this.kinds = kinds;
            currentCycleProgress = new int[kinds.Length];
        }
    }
}

public class DeathPersistentSaveData
{
    public int survives, deaths, quits, friendsSaved;
    public bool ascended, redsDeath, redsExtraCycles;
    public float rippleLevel;
    public WinState winState = new WinState();
}

public class SLOrcacleState
{
    public List<DataPearl.AbstractDataPearl.DataPearlType> significantPearls = new List<DataPearl.AbstractDataPearl.DataPearlType>();
    public int playerEncounters;
}

public class MiscWorldSaveData
{
    public bool moonRevived, pebblesSeenGreenNeuron;
    public int SSaiConversationsHad;
    public int numberOfPrinceEncounters;
    public SLOrcacleState SLOracleState = new SLOrcacleState();
}

public class SaveState
{
    public SlugcatStats.Name saveStateNumber;
    public PlayerProgression progression;
    public int totFood, totTime, cycleNumber;
    public List<KeyValuePair<IconSymbol.IconSymbolData, int>> kills = new List<KeyValuePair<IconSymbol.IconSymbolData, int>>();
    public DeathPersistentSaveData deathPersistentSaveData = new DeathPersistentSaveData();
    public MiscWorldSaveData miscWorldSaveData = new MiscWorldSaveData();
    public RegionState[] regionStates = new RegionState[0];

    public SaveState(SlugcatStats.Name saveStateNumber, PlayerProgression progression)
    {
        this.saveStateNumber = saveStateNumber;
        this.progression = progression;
    }

    // A creature whose friend is the player and that shares the player's room counts as saved.
    // A survived session's time, kills and finished feast are kept.
    public void SessionEnded(RainWorldGame game, bool survived, bool newMalnourished) => On.SaveState.Run_SessionEnded((self, g, s, m) =>
    {
        // Only counts, time and kills are kept; the game's SessionEnded also settles karma, food
        // and the world's state.
        if (s)
        {
            self.deathPersistentSaveData.survives++;
            PlayerSessionRecord record = g.GetStorySession.playerSessionRecords[0];
            self.totTime += record.time / 40;
            foreach (IconSymbol.IconSymbolData kill in record.kills)
            {
                int index = self.kills.FindIndex(k => k.Key.Equals(kill));
                if (index < 0)
                {
                    self.kills.Add(new KeyValuePair<IconSymbol.IconSymbolData, int>(kill, 1));
                }
                else
                {
                    self.kills[index] = new KeyValuePair<IconSymbol.IconSymbolData, int>(kill, self.kills[index].Value + 1);
                }
            }
            if (self.deathPersistentSaveData.winState.GetTracker(MoreSlugcats.MoreSlugcatsEnums.EndgameID.Gourmand, false) is WinState.GourFeastTracker feast && feast.currentCycleProgress.All(n => n > 0))
            {
                feast.GoalFullfilled = true;
            }
        }
        else
        {
            self.deathPersistentSaveData.deaths++;
        }
        if (g.Players.FirstOrDefault()?.realizedCreature is Player player && player.room != null)
        {
            self.deathPersistentSaveData.friendsSaved += player.room.abstractRoom.creatures.Count(c => c.abstractAI?.RealAI?.friendTracker?.friend == player);
        }
        self.cycleNumber++;
    })(this, game, survived, newMalnourished);
}

public class PlayerProgression
{
    public SaveState currentSaveState;
    public MiscProgressionData miscProgressionData = new MiscProgressionData();
    public Dictionary<SlugcatStats.Name, SaveState> saveStates = new Dictionary<SlugcatStats.Name, SaveState>();

    public bool IsThereASavedGame(SlugcatStats.Name saveStateNumber) => saveStates.ContainsKey(saveStateNumber);

    /// <summary>
    /// A new save is made in memory; the game loads a stored save for that character when one
    /// exists.
    /// </summary>
    public SaveState GetOrInitiateSaveState(SlugcatStats.Name saveStateNumber, RainWorldGame game, ProcessManager.MenuSetup setup, bool saveAsDeathOrQuit)
    {
        if (!saveStates.TryGetValue(saveStateNumber, out SaveState saveState))
        {
            saveStates[saveStateNumber] = saveState = new SaveState(saveStateNumber, this);
        }
        return currentSaveState = saveState;
    }

    public class MiscProgressionData
    {
        public SlugcatStats.Name currentlySelectedSinglePlayerSlugcat;
        public Dictionary<string, bool> colorsEnabled = new Dictionary<string, bool>();
        public Dictionary<string, List<string>> colorChoices = new Dictionary<string, List<string>>();
        public bool beaten_Watcher_SentientRot;
    }
}

public class Oracle : UpdatableAndDeletable
{
    public OracleID ID;

    public Oracle(Room room, OracleID ID)
    {
        this.room = room;
        this.ID = ID;
    }

    // With a player in its room, the pebbles oracle talks and the moon oracle meets the player.
    public override void Update(bool eu) => On.Oracle.Run_Update((self, e) =>
    {
        MiscWorldSaveData misc = self.room.game.GetStorySession?.saveState.miscWorldSaveData;
        // Counts again on every update in which a player shares the room, where the game counts a
        // conversation or an encounter once.
        if (misc != null && self.room.game.Players.Any(p => p.realizedCreature?.room == self.room))
        {
            if (self.ID == OracleID.SS)
            {
                misc.SSaiConversationsHad++;
            }
            else
            {
                misc.SLOracleState.playerEncounters++;
            }
        }
    })(this, eu);

    public class OracleID : ExtEnum<OracleID>
    {
        public OracleID(string value, bool register = false) : base(value, register)
        {
        }

        public static readonly OracleID SS = new OracleID("SS", true);
        public static readonly OracleID SL = new OracleID("SL", true);
    }
}

public class SLOracleWakeUpProcedure : UpdatableAndDeletable
{
    public NSHSwarmer resqueSwarmer;

    public SLOracleWakeUpProcedure(Room room, NSHSwarmer resqueSwarmer)
    {
        this.room = room;
        this.resqueSwarmer = resqueSwarmer;
    }

    public override void Update(bool eu) => On.SLOracleWakeUpProcedure.Run_Update((self, e) =>
    {
        if (self.resqueSwarmer?.room == self.room)
        {
            self.room.game.GetStorySession.saveState.miscWorldSaveData.moonRevived = true;
        }
    })(this, eu);
}

public class SLOracleBehaviorHasMark
{
    public Oracle oracle;

    public SLOracleBehaviorHasMark(Oracle oracle)
    {
        this.oracle = oracle;
    }

    public SLOrcacleState State => oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState;

    public void GrabObject(PhysicalObject item) => On.SLOracleBehaviorHasMark.Run_GrabObject((self, i) =>
    {
        if (i is DataPearl pearl && !self.State.significantPearls.Contains(pearl.AbstractPearl.dataPearlType))
        {
            self.State.significantPearls.Add(pearl.AbstractPearl.dataPearlType);
        }
    })(this, item);
}

public class SSOracleBehavior
{
    public Oracle oracle;

    public SSOracleBehavior(Oracle oracle)
    {
        this.oracle = oracle;
    }

    public void StartItemConversation(DataPearl item) => On.SSOracleBehavior.Run_StartItemConversation((self, pearl) =>
    {
        SLOrcacleState state = self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState;
        if (!state.significantPearls.Contains(pearl.AbstractPearl.dataPearlType))
        {
            state.significantPearls.Add(pearl.AbstractPearl.dataPearlType);
        }
    })(this, item);
}

public class IconSymbol
{
    public IconSymbolData iconData;
    public FSprite symbolSprite;

    public IconSymbol(IconSymbolData iconData, FContainer container)
    {
        this.iconData = iconData;
        // The sprite name is just Kill_ or Symbol_ plus the type's value, not the game's own
        // sprite name for each kind.
        symbolSprite = new FSprite(iconData.itemType == AbstractPhysicalObject.AbstractObjectType.Creature ? "Kill_" + iconData.critType?.value : "Symbol_" + iconData.itemType?.value);
        container.AddChild(symbolSprite);
    }

    public static IconSymbol CreateIconSymbol(IconSymbolData iconData, FContainer container) => new IconSymbol(iconData, container);

    public void RemoveSprites()
    {
        symbolSprite.RemoveFromContainer();
    }

    public struct IconSymbolData
    {
        public CreatureTemplate.Type critType;
        public AbstractPhysicalObject.AbstractObjectType itemType;
        public int intData;

        public IconSymbolData(CreatureTemplate.Type critType, AbstractPhysicalObject.AbstractObjectType itemType, int intData)
        {
            this.critType = critType;
            this.itemType = itemType;
            this.intData = intData;
        }
    }
}

public static class CreatureSymbol
{
    static readonly Dictionary<string, Color> colors = new Dictionary<string, Color>
    {
        ["GreenLizard"] = new Color(0.2f, 1f, 0f),
        ["PinkLizard"] = new Color(1f, 0f, 1f),
        ["Scavenger"] = new Color(0.65f, 0.6f, 0.55f),
        ["BlizzardLizard"] = new Color(0.8f, 0.9f, 1f),
    };

    /// <summary>
    /// Only Fly is excluded here; the game's rule excludes several more kinds.
    /// </summary>
    public static bool DoesCreatureEarnATrophy(CreatureTemplate.Type creature) => creature != CreatureTemplate.Type.Fly;

    /// <summary>
    /// Only four kinds have colours here, and any other kind gets the default grey; the game gives
    /// many more kinds their own colour.
    /// </summary>
    public static Color ColorOfCreature(IconSymbol.IconSymbolData iconData) => iconData.critType != null && colors.TryGetValue(iconData.critType.value, out Color color) ? color : new Color(0.66f, 0.66f, 0.66f);

    public static IconSymbol.IconSymbolData SymbolDataFromCreature(AbstractCreature creature) => new IconSymbol.IconSymbolData(creature.creatureTemplate.type, AbstractPhysicalObject.AbstractObjectType.Creature, 0);
}

public static class ItemSymbol
{
    /// <summary>
    /// Only pearls get their own colour here; the game colours many other items too.
    /// </summary>
    public static Color ColorForItem(AbstractPhysicalObject.AbstractObjectType itemType, int intData) => itemType == AbstractPhysicalObject.AbstractObjectType.DataPearl ? new Color(0.7f, 0.7f, 0.9f) : new Color(0.66f, 0.66f, 0.66f);

    /// <summary>
    /// intData is always 0; the game stores item-specific detail there for some items.
    /// </summary>
    public static IconSymbol.IconSymbolData SymbolDataFromItem(AbstractPhysicalObject item) => new IconSymbol.IconSymbolData(null, item.type, 0);
}

public static class MultiplayerUnlocks
{
    public static SandboxUnlockID SandboxUnlockForSymbolData(IconSymbol.IconSymbolData data) => data.critType == null ? null : SandboxUnlockID.all.FirstOrDefault(id => id.value == data.critType.value);

    public class SandboxUnlockID : ExtEnum<SandboxUnlockID>
    {
        internal static readonly List<SandboxUnlockID> all = new List<SandboxUnlockID>();

        public SandboxUnlockID(string value, bool register = false) : base(value, register)
        {
            all.Add(this);
        }

        public static readonly SandboxUnlockID Slugcat = new SandboxUnlockID("Slugcat", true);
        public static readonly SandboxUnlockID GreenLizard = new SandboxUnlockID("GreenLizard", true);
        public static readonly SandboxUnlockID PinkLizard = new SandboxUnlockID("PinkLizard", true);
        public static readonly SandboxUnlockID Scavenger = new SandboxUnlockID("Scavenger", true);
        public static readonly SandboxUnlockID BlizzardLizard = new SandboxUnlockID("BlizzardLizard", true);
    }
}

public static class SandboxSettingsInterface
{
    /// <summary>
    /// Sets only five scores and leaves every other entry as it was; the game fills a score for
    /// each sandbox creature.
    /// </summary>
    public static void DefaultKillScores(ref int[] killScores)
    {
        killScores[(int)MultiplayerUnlocks.SandboxUnlockID.Slugcat] = 5;
        killScores[(int)MultiplayerUnlocks.SandboxUnlockID.GreenLizard] = 4;
        killScores[(int)MultiplayerUnlocks.SandboxUnlockID.PinkLizard] = 7;
        killScores[(int)MultiplayerUnlocks.SandboxUnlockID.Scavenger] = 6;
        killScores[(int)MultiplayerUnlocks.SandboxUnlockID.BlizzardLizard] = 12;
    }
}

namespace Music
{
    public class Song
    {
        public float fadeOutSpeed;

        public void FadeOut(float speed)
        {
            fadeOutSpeed = speed;
        }
    }

    public class IntroRollMusic : Song
    {
    }

    public class MusicPlayer
    {
        public Song song;
    }
}
