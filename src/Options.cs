/*
 * Declares the mod's settings, binds each one to a saved config key with its default and allowed
 * range, and builds a seven-tab options menu of labels, checkboxes and sliders tied to those
 * settings. The constructor must run before Initialize, since Initialize hands the bound static
 * configurables to the controls; other code reads the same static fields to learn the player's
 * choices. Each tab's rows are stacked downward from a shared y cursor that is reset at the start
 * of every tab after the first. A reset button on the last tab restores the drill duration slider
 * to its default.
 */
using UnityEngine;
using Menu.Remix.MixedUI;
using static WatcherQOL.CWTHooks;

namespace WatcherQOL
{
    /// <summary>
    /// Options interface whose static configurables are shared by every reader in the mod, so the
    /// last constructed instance decides which bound objects those fields point to.
    /// </summary>
    sealed class Options : OptionInterface
    {
        // Externally referenced configurables
        public static Configurable<float> KillDelay;
        /// <summary>
        /// This initializer object only lives until the constructor replaces it with the bound
        /// configurable; its description text is never shown by the menu below.
        /// </summary>
        public static Configurable<bool> NoPoisonBasilisks = new Configurable<bool>(false, new ConfigurableInfo("Stop Basilisk lizards from poisoning you"));
        public static Configurable<bool> ShowSleepScreen;
        public static Configurable<bool> TamedBasiliskFix;
        public static Configurable<bool> BasiliskShelterFix = new Configurable<bool>(true, new ConfigurableInfo("Blizzard lizard shelter fix"));
        public static Configurable<bool> TamedBlizzardLizardFix;
        public static Configurable<bool> BlizzardShelterFix = new Configurable<bool>(true, new ConfigurableInfo("Blizzard lizard shelter fix"));
        public static Configurable<bool> TameableRotLizards;
        public static Configurable<bool> PoisonHeal;
        public static Configurable<bool> AngryBugs;
        public static Configurable<bool> BarnacleImprovements = new Configurable<bool>(true, new ConfigurableInfo("Make barnacles move easier"));
        public static Configurable<bool> ProtectiveBlizzards = new Configurable<bool>(false, new ConfigurableInfo("Blizzard lizards are more proactive towards saving their Friend"));
        public static Configurable<bool> HiddenRipples = new Configurable<bool>(false, new ConfigurableInfo("Hide ripples after some time"));
        public static Configurable<bool> IngameScoreTicker;
        public static Configurable<bool> NoBlizzardWind;
        public static Configurable<bool> NoRippleTears;
        public static Configurable<bool> ScoreGalore = new Configurable<bool>(true, new ConfigurableInfo("Enable Score Galore"));
        public static Configurable<float> IndigoSpitDuration;
        public static Configurable<float> MudDuration;
        public static Configurable<bool> LocustSpray;
        public static Configurable<bool> LeechLeeching;
        public static Configurable<bool> GhostTentacles = new Configurable<bool>(true, new ConfigurableInfo("Make tentacles release you automatically when entering ripplespace"));
        public static Configurable<bool> RippleRot;
        public static Configurable<float> DrillcrabDrillDuration;
        /// <summary>
        /// Set on every Initialize call to the newly built reset button, which gets its click
        /// handler wired there.
        /// </summary>
        public static Menu.Remix.MixedUI.OpSimpleButton drilldurationreset;
        public static Configurable<bool> RipplespaceItems;
        public static Configurable<bool> RotTracker;
        public static Configurable<bool> MoreDialogue;
        public static Configurable<bool> NoMoreRippleSpawn;
        public static Configurable<bool> NoMoreRippleNoodles;
        public static Configurable<bool> NoMoreRippleJellies;
        public static Configurable<bool> NoMoreRippleAmoebae;
        public static Configurable<bool> NoRippleTrail;
        public static Configurable<float> RippleSpawnrate;
        public static Configurable<float> AmoebaOdds;

        /// <summary>
        /// Builds a small unlabeled 10x10 button at pos and a zero-size caption 10 units above it,
        /// returned as a pair so the caller adds both to the same tab; for pos (560, 436) the label
        /// lands at (560, 446).
        /// </summary>
        public (OpLabel, OpSimpleButton) Resetbutton(Vector2 pos)
        {
           return (
            new Menu.Remix.MixedUI.OpLabel(new Vector2(pos.x, pos.y + 10), new Vector2(0, 0), "Reset to default"),
            new Menu.Remix.MixedUI.OpSimpleButton(pos, new Vector2(10, 10), "")
            );
        }

        /// <summary>
        /// Each Bind key is the name the value is saved under, so renaming a key detaches it from
        /// anything already stored under the old name; the ranges set the limits the float sliders
        /// allow, e.g. KillDelay between 0 and 15 seconds with 5 as default.
        /// </summary>
        public Options()
        {
            KillDelay = config.Bind("cfgKillDelay", 5f, new ConfigAcceptableRange<float>(0f, 15f));
            NoPoisonBasilisks = config.Bind("cfgNoPoisonBasilisks", false);
            ShowSleepScreen = config.Bind("cfgShowSleepScreen", true);
            TamedBasiliskFix = config.Bind("cfgTamedBasiliskFix", false);
            BasiliskShelterFix = config.Bind("cfgBasiliskShelterFix", true);
            TamedBlizzardLizardFix = config.Bind("cfgTamedBlizzardLizardFix", false);
            BlizzardShelterFix = config.Bind("cfgBlizzardShelterFix", true);
            TameableRotLizards = config.Bind("cfgTameableRotLizards", false);
            PoisonHeal = config.Bind("cfgPoisonHeal", false);
            AngryBugs = config.Bind("cfgAngryBugs", false);
            BarnacleImprovements = config.Bind("cfgBarnacleImprovements", true);
            ProtectiveBlizzards = config.Bind("cfgProtectiveBlizzards", false);
            HiddenRipples = config.Bind("cfgHiddenRipples", false);
            IngameScoreTicker = config.Bind("cfgIngameScoreTicker", false);
            NoBlizzardWind = config.Bind("cfgNoBlizzardWind", false);
            NoRippleTears = config.Bind("cfgNoRippleTears", false);
            ScoreGalore = config.Bind("cfgScoreGalore", true);
            IndigoSpitDuration = config.Bind("cfgIndigoSpitDuration", 1f, new ConfigAcceptableRange<float>(1f, 10f));
            MudDuration = config.Bind("cfgMudDuration", 1f, new ConfigAcceptableRange<float>(1f, 10f));
            LocustSpray = config.Bind("cfgLocustSpray", false);
            LeechLeeching = config.Bind("cfgLeechLeeching", false);
            GhostTentacles = config.Bind("cfgGhostTentacles", true);
            RippleRot = config.Bind("cfgRippleRot", false);
            DrillcrabDrillDuration = config.Bind("cfgDrillcrabDrillDuration", 1f, new ConfigAcceptableRange<float>(0.1f, 10f));
            RipplespaceItems = config.Bind("cfgRipplespaceItems", false);
            RotTracker = config.Bind("cfgRotTracker", false);
            MoreDialogue = config.Bind("cfgMoreDialogue", false);
            NoMoreRippleSpawn = config.Bind("cfgNoMoreRippleSpawn", false);
            NoMoreRippleNoodles = config.Bind("cfgNoMoreRippleNoodles", false);
            NoMoreRippleJellies = config.Bind("cfgNoMoreRippleJellies", false);
            NoMoreRippleAmoebae = config.Bind("NoMoreRippleAmoebae", false);
            NoRippleTrail = config.Bind("NoNoRippleTrail", false);
            RippleSpawnrate = config.Bind("cfgRippleSpawnrate", 1f, new ConfigAcceptableRange<float>(0.1f, 10f));
            AmoebaOdds = config.Bind("cfgAmoebaOdds", 1f, new ConfigAcceptableRange<float>(0.1f, 10f));
        }

        /// <summary>
        /// Creates the tabs, lays out one control array per tab, then adds each array to the tab at
        /// the matching index, so the order of the Tabs array must match the AddItems calls at the
        /// end.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            Tabs = new[] {
                new OpTab(this, "Score Galore settings"),
                new OpTab(this, "Lizard settings"),
                new OpTab(this, "Ripple settings"),
                new OpTab(this, "Poison settings"),
                new OpTab(this, "Locust settings"),
                new OpTab(this, "Rot settings"),
                new OpTab(this, "Misc. creature settings")
            };

            // Running vertical cursor shared by all tabs; rows are placed by decrementing it by 30
            // inside the array initializers, which evaluate in order.
            float y = 520;

            // Resets the shared cursor to 500 and returns it, so each later tab starts its first
            // row at the same height whatever the previous tab left behind.
            static float CrushY(ref float y)
            {
                return y = 500;
            }

            // The first tab starts at 520 rather than 500 to fit the title and credit lines: title
            // at 520, credits at 490, 460 and 430, then a 130-unit gap puts the kill delay slider
            // row at 300 and the three checkbox rows at 270, 240 and 210.
            UIelement[] basicUI = new UIelement[]
            {
                new OpLabel(20, y, "Watcher QOL", bigText: true),

                new OpLabel(20, y -= 30, "Score Galore by Tessen"),
                new OpLabel(20, y -= 30, "code.example/score-galore"),

                new OpLabel(20, y -= 30, "Score Galore fix and everything else by Marlow (@marlow_00000 on Discord)"),
                 
                new OpLabel(new Vector2(300, y -= 130), new Vector2(), "Delay before showing kills, in seconds", FLabelAlignment.Right),
                new OpFloatSlider(KillDelay, new Vector2(344,y-6),220,1,false),

                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Show score on sleep screen", FLabelAlignment.Right),
                new OpCheckBox(ShowSleepScreen, new Vector2(550, y-4)),

                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Show score as it changes during the cycle", FLabelAlignment.Right),
                new OpCheckBox(IngameScoreTicker, new Vector2(550, y-4)),

                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Enable Score Galore", FLabelAlignment.Right),
                new OpCheckBox(ScoreGalore, new Vector2(550, y-4)),
            };

            // Eight checkbox rows from 500 down to 290; each label call is evaluated before its
            // checkbox, so the checkbox reads the y already decremented for its row.
            UIelement[] lizardsUI = new UIelement[]
            {
                new OpLabel(new Vector2(520, CrushY(ref y)), new Vector2(), "Tamed Basilisk lizards can no longer give a mushroom effect or poison you.", FLabelAlignment.Right),
                new OpCheckBox(TamedBasiliskFix, new Vector2(550, y-4)),
                
                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Basilisk lizards can no longer cause a mushroom effect or poison you in shelters.", FLabelAlignment.Right),
                new OpCheckBox(BasiliskShelterFix, new Vector2(550, y-4)),
                
                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Disable Basilisk lizard poison", FLabelAlignment.Right),
                new OpCheckBox(NoPoisonBasilisks, new Vector2(550, y-4)),

                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Tamed Blizzard lizards won't push you and their laser doesn't harm you.", FLabelAlignment.Right),
                new OpCheckBox(TamedBlizzardLizardFix, new Vector2(550, y-4)),
                
                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Blizzard lizards can't push you away or harm with their laser in shelters.", FLabelAlignment.Right),
                new OpCheckBox(BlizzardShelterFix, new Vector2(550, y-4)),
                
                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Blizzard lizards are more \"proactive\" towards saving their Friend", FLabelAlignment.Right),
                new OpCheckBox(ProtectiveBlizzards, new Vector2(550, y-4)),

                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Disable Blizzard lizard wind", FLabelAlignment.Right),
                new OpCheckBox(NoBlizzardWind, new Vector2(550, y-4)),

                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Rotted lizards can be tamed", FLabelAlignment.Right),
                new OpCheckBox(TameableRotLizards, new Vector2(550, y-4)),
            };

            // Thirteen rows from 500 down to 140, mixing checkboxes and two sliders that reuse the
            // label-at-300, slider-at-344 pattern.
            UIelement[] rippleUI = new UIelement[]
            {
                new OpLabel(new Vector2(520, CrushY(ref y)), new Vector2(), "Creature tentacles automatically release you when entering ripplespace", FLabelAlignment.Right),
                new OpCheckBox(GhostTentacles, new Vector2(550, y-4)),

                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Prevent Brother/Daddy/Mother Long Legs from persisting into ripplespace", FLabelAlignment.Right),
                new OpCheckBox(RippleRot, new Vector2(550, y-4)),
                
                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "After some time, ripples will fade out and only be noticeably visible when walking into.", FLabelAlignment.Right),
                new OpCheckBox(HiddenRipples, new Vector2(550, y-4)),

                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Disable ripple tears, formed when using ability at a high enough ripple level", FLabelAlignment.Right),
                new OpCheckBox(NoRippleTears, new Vector2(550, y-4)),

                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Disable Ripplespawn", FLabelAlignment.Right),
                new OpCheckBox(NoMoreRippleSpawn, new Vector2(550, y-4)),

                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Disable Ripple Noodles", FLabelAlignment.Right),
                new OpCheckBox(NoMoreRippleNoodles, new Vector2(550, y-4)),

                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Disable Ripple Jellies", FLabelAlignment.Right),
                new OpCheckBox(NoMoreRippleJellies, new Vector2(550, y-4)),

                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Disable Ripple Amoebae", FLabelAlignment.Right),
                new OpCheckBox(NoMoreRippleAmoebae, new Vector2(550, y-4)),

                new OpLabel(new Vector2(300, y -= 30), new Vector2(), "Ripplespawn spawnrate", FLabelAlignment.Right),
                new OpFloatSlider(RippleSpawnrate, new Vector2(344,y-6),200,1,false),

                new OpLabel(new Vector2(300, y -= 30), new Vector2(), "Ripple Amoeba spawn odds", FLabelAlignment.Right),
                new OpFloatSlider(AmoebaOdds, new Vector2(344,y-6),200,1,false),

                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Disable the trail you get at high enough ripple levels", FLabelAlignment.Right),
                new OpCheckBox(NoRippleTrail, new Vector2(550, y-4)),

                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Held items follow you into ripplespace", FLabelAlignment.Right),
                new OpCheckBox(RipplespaceItems, new Vector2(550, y-4)),
            };



            // Two rows at 500 and 470.
            UIelement[] poisonUI = new UIelement[]
            {
                new OpLabel(new Vector2(520, CrushY(ref y)), new Vector2(), "Like frogs, leeches can now drain poison, with Jungle leeches being most effective", FLabelAlignment.Right),
                new OpCheckBox(LeechLeeching, new Vector2(550, y-4)),

                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Heal from poison over time", FLabelAlignment.Right),
                new OpCheckBox(PoisonHeal, new Vector2(550, y-4)),
            };

            // Two multiplier sliders, both limited to 1 to 10 by their bindings, followed by one
            // checkbox, at 500, 470 and 440.
            UIelement[] locustsUI = new UIelement[]
            {
                new OpLabel(new Vector2(300, CrushY(ref y)), new Vector2(), "Indigo lizard spit duration multiplier", FLabelAlignment.Right),
                new OpFloatSlider(IndigoSpitDuration, new Vector2(344,y-6),200,1,false),

                new OpLabel(new Vector2(300, y -= 30), new Vector2(), "Mud duration multiplier", FLabelAlignment.Right),
                new OpFloatSlider(MudDuration, new Vector2(344,y-6),200,1,false),

                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Prevent locusts from attacking the player", FLabelAlignment.Right),
                new OpCheckBox(LocustSpray, new Vector2(550, y-4)),
            };

            // Two rows at 500 and 470.
            UIelement[] rotUI = new UIelement[]
            {
                new OpLabel(new Vector2(520, CrushY(ref y)), new Vector2(), "Region rot tracker, adds a small bit of info in the sleep screen warp menu",FLabelAlignment.Right),
                new OpCheckBox(RotTracker, new Vector2(550, y-4)),

                new OpLabel(new Vector2(520,y-=30), new Vector2(), "Gives a little more dialogue for the Prince, if you offer certain types of items",FLabelAlignment.Right),
                new OpCheckBox(MoreDialogue, new Vector2(550, y-4)),
            };

            // Rows at 500, 470 and 440; the drill duration slider is last, and y is left at 440
            // for the reset button placed after it.
            UIelement[] miscUI = new UIelement[]
            {
                new OpLabel(new Vector2(520, CrushY(ref y)), new Vector2(), "Firebugs will pop when stunned by Barnacles", FLabelAlignment.Right),
                new OpCheckBox(AngryBugs, new Vector2(550, y-4)),

                new OpLabel(new Vector2(520, y -= 30), new Vector2(), "Barnacles will attempt to move if you touch them", FLabelAlignment.Right),
                new OpCheckBox(BarnacleImprovements, new Vector2(550, y-4)),

                new OpLabel(new Vector2(300, y -= 30), new Vector2(), "Drill crab drill duration multiplier", FLabelAlignment.Right),
                new OpFloatSlider(DrillcrabDrillDuration, new Vector2(344,y-6),200,1,false),
            };

            // Uses the cursor left by the misc tab, so the button sits at (560, 436) beside the
            // drill slider row; adding rows to that tab after the slider would move it off that
            // row.
            var (resetLabel, resetButton) = Resetbutton(new Vector2(560, y - 4));
            drilldurationreset = resetButton;
            // A new button is built on every Initialize call, so this wires the handler once per
            // button instance.
            drilldurationreset.OnClick += Drilldurationreset_OnClick;

            // Indices follow the order the tabs were created in: 0 score, 1 lizards, 2 ripple, 3
            // poison, 4 locusts, 5 rot, 6 misc.
            Tabs[0].AddItems(basicUI);
            Tabs[1].AddItems(lizardsUI);
            Tabs[2].AddItems(rippleUI);
            Tabs[3].AddItems(poisonUI);
            Tabs[4].AddItems(locustsUI);
            Tabs[5].AddItems(rotUI);
            Tabs[6].AddItems(miscUI);
            // The reset pair goes on the misc tab because its position was computed from that
            // tab's last row.
            Tabs[6].AddItems(resetLabel, drilldurationreset);
        }
        /// <summary>
        /// Restores the drill duration to its bound default, which the configurable holds as a
        /// string and so must be parsed first.
        /// </summary>
        private void Drilldurationreset_OnClick(Menu.Remix.MixedUI.UIfocusable trigger)
        {
            // float.TryParse uses the current culture, so a default string written with a
            // different decimal separator can fail to parse and fall through to the else branch.
            if(float.TryParse(DrillcrabDrillDuration.defaultValue, out float v))
            {
                DrillcrabDrillDuration.Value = v;
            }
            else
            {
                // 1 matches the default given to Bind for this setting, so the fallback gives the
                // same result as a successful parse.
                DrillcrabDrillDuration.Value = 1f;
            }
        }
    }
}
