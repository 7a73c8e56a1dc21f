/*
 * Hooks game methods through BepInEx `On.*` events to add optional gameplay, dialogue and scoring
 * changes, each switched by a setting read through the static properties below. OnEnable registers
 * every hook. Most hooks call `orig` and then adjust the result; Lizard_Collide, TickerIsDone
 * under ScoreGalore, GiftRecieved and the blizzard module update replace the game's logic
 * outright, and the mud pit, drill crab panic and ripple-spawn hooks do so only when their setting
 * is off its default. The scoring path runs through the static CurrentCycleScore: event hooks add
 * to it and hand a bonus to a ScoreCounter HUD part, HUD init resets it each cycle, and the sleep
 * and statistics screens combine it with totals derived from the save state. Two other pieces of
 * state are shared between hooks: `killer`, which spear hits and blizzard lizards set and the
 * death screen clears, and `regioninfections`, which each story time tick refreshes and the
 * sleep-screen region text reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Menu;
using UnityEngine;
using BepInEx;
using Watcher;
using System.Globalization;
using Watcher.UrbanToys;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;
using Color = UnityEngine.Color;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

// Allows access to private members
#pragma warning disable CS0618
[assembly: SecurityPermission(SecurityAction.RequestMinimum, SkipVerification = true)]
#pragma warning restore CS0618

namespace WatcherQOL
{
    // This is the main mod class. It extends BaseUnityPlugin, which is a MonoBehaviour.
    // BepInPlugin Attribute with GUID, name and version of the mod. Those parameters are used by mod managers.
    [BepInPlugin("quarovik.watcher-qol", "Watcher QOL", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        /// <summary>
        /// Score of the cycle in progress. HUD init sets it to 10 at the start of each story cycle,
        /// and AddCurrentCycleScore and CountFriendsSaved add to it. The sleep screen later shows
        /// it as the "Cycle" ticker and subtracts it from the total to find the ticker's start
        /// value.
        /// </summary>
        public static int CurrentCycleScore = 0;
        /// <summary>
        /// Average score per cycle, captured from the save state when the HUD starts. The sleep
        /// screen uses it as the start of the "Average" ticker and as the target that colours the
        /// cycle score.
        /// </summary>
        public static int CurrentAverageScore = 0;
        /// <summary>
        /// Number of 2400-tick units of session time already charged against the score this cycle.
        /// CountTime compares it with elapsed time so each unit is charged once, and HUD init sets
        /// it back to 0.
        /// </summary>
        private int currentCycleTime;
        /// <summary>
        /// Rot-progress HUD part. HUD init replaces it each time a story HUD is built while
        /// RotTracker is on.
        /// </summary>
        public static InfectionTracker infectionTracker;
        /// <summary>
        /// Character whose statistics were opened through the stat checkbox.
        /// SlugcatSelectMenu_StartGame sets it; AddBkgIllustration reads it to choose a background
        /// and then clears it, so later statistics screens fall back to the game's own
        /// illustration.
        /// </summary>
        SlugcatStats.Name viewStats;
        public static readonly bool EnableDebugging = true;
        /// <summary>
        /// Cache of sandbox kill scores indexed by SandboxUnlockID. KillScores fills it on first
        /// use.
        /// </summary>
        static int[] killScores;
        /// <summary>
        /// Rot progress per region, keyed by lower-cased region name, with values in percent. It
        /// stays null until the first story time tick with RotTracker on builds it. During play it
        /// holds only the current region's entry.
        /// </summary>
        public Dictionary<string, float?> regioninfections;

        /// <summary>
        /// Each Log* pair below forwards to the BepInEx logger at its own level, and only while
        /// EnableDebugging is set. The exception overloads write the full exception text followed
        /// by its Source and TargetSite name.
        /// </summary>
        private void LogError(Exception error)
        {
            if (EnableDebugging)
            {
                Logger.LogError("EXCEPTION:\n\t" + error.ToString() + "\n\n" + error.Source + "\n\n" + error.TargetSite.Name + "\n\n\n");
            }
        }
        private void LogError(string str)
        {
            if (EnableDebugging)
            {
                Logger.LogError(str);
            }
        }
        private void LogDebug(Exception error)
        {
            if (EnableDebugging)
            {
                Logger.LogDebug("EXCEPTION:\n\t" + error.ToString() + "\n\n" + error.Source + "\n\n" + error.TargetSite.Name + "\n\n\n");
            }
        }
        private void LogDebug(string str)
        {
            if (EnableDebugging)
            {
                Logger.LogDebug(str);
            }
        }
        private void LogInfo(Exception error)
        {
            if (EnableDebugging)
            {
                Logger.LogInfo("EXCEPTION:\n\t" + error.ToString() + "\n\n" + error.Source + "\n\n" + error.TargetSite.Name + "\n\n\n");
            }
        }
        private void LogInfo(string str)
        {
            if (EnableDebugging)
            {
                Logger.LogInfo(str);
            }
        }

        private void LogFatal(Exception error)
        {
            if (EnableDebugging)
            {
                Logger.LogFatal("EXCEPTION:\n\t" + error.ToString() + "\n\n" + error.Source + "\n\n" + error.TargetSite.Name + "\n\n\n");
            }
        }
        private void LogFatal(string str)
        {
            if (EnableDebugging)
            {
                Logger.LogFatal(str);
            }
        }

        private void LogWarning(Exception error)
        {
            if (EnableDebugging)
            {
                Logger.LogWarning("EXCEPTION:\n\t" + error.ToString() + "\n\n" + error.Source + "\n\n" + error.TargetSite.Name + "\n\n\n");
            }
        }
        private void LogWarning(string str)
        {
            if (EnableDebugging)
            {
                Logger.LogWarning(str);
            }
        }
        private void LogMessage(Exception error)
        {
            if (EnableDebugging)
            {
                Logger.LogMessage("EXCEPTION:\n\t" + error.ToString() + "\n\n" + error.Source + "\n\n" + error.TargetSite.Name + "\n\n\n");
            }
        }
        private void LogMessage(string str)
        {
            if (EnableDebugging)
            {
                Logger.LogMessage(str);
            }
        }
        /// <summary>
        /// Formats a score change with an explicit sign when it is positive. For example, 5 gives
        /// "+5", 0 gives "0" and -3 gives "-3".
        /// </summary>
        public static string FmtAdd(int add) => add > 0 ? "+" + add : add.ToString();

        /// <summary>
        /// Returns null while ScoreGalore is off, so callers only index it after checking that
        /// setting. Otherwise it builds the table lazily and rebuilds it whenever the number of
        /// registered unlock IDs no longer matches the array length. Each slot starts at 1 so any
        /// ID that DefaultKillScores leaves alone still scores 1.
        /// </summary>
        private static int[] KillScores()
        {
            if (!Options.ScoreGalore.Value) return null;
            if (killScores == null || killScores.Length != MultiplayerUnlocks.SandboxUnlockID.values.Count)
            {
                killScores = new int[MultiplayerUnlocks.SandboxUnlockID.values.Count];
                for (int i = 0; i < killScores.Length; i++)
                {
                    killScores[i] = 1;
                }
                SandboxSettingsInterface.DefaultKillScores(ref killScores);
                // The slugcat entry is forced to 1 after the defaults are applied, whatever
                // DefaultKillScores wrote there.
                killScores[(int)MultiplayerUnlocks.SandboxUnlockID.Slugcat] = 1;
            }
            return killScores;
        }
        /// <summary>
        /// A ripple level of 5 or more is treated as the level at which ripplespace is available.
        /// </summary>
        public static bool CanRipplespace(Player player) => player.rippleLevel >= 5;

        /// <summary>
        /// Being in ripplespace requires both the level threshold and active camouflage. The two
        /// overloads below return false for anything that is not a Player.
        /// </summary>
        public static bool InRipplespace(Player player) => player.rippleLevel >= 5 && player.isCamo;

        public static bool InRipplespace(PhysicalObject obj) => (obj is Player player) && player.rippleLevel >= 5 && player.isCamo;

        public static bool InRipplespace(Creature creature) => (creature is Player player) && player.rippleLevel >= 5 && player.isCamo;

        /// <summary>
        /// Returns true only when the creature's AI friend tracker names exactly the target
        /// creature. Non-creatures, a missing tracker and a tracker with no friend all give false.
        /// </summary>
        public static bool IsFriend(PhysicalObject creature, PhysicalObject FriendOrFoe)
        {
            if (creature is not Creature actualCreature || FriendOrFoe is not Creature targetCreature)
            {
                return false;
            }
            if (actualCreature.abstractCreature.abstractAI.RealAI.friendTracker == null)
            {
                return false;
            }
            if (actualCreature.abstractCreature.abstractAI.RealAI.friendTracker.friend == null)
            {
                return false;
            }
            return actualCreature.abstractCreature.abstractAI.RealAI.friendTracker.friend == targetCreature;

        }

        /// <summary>
        /// Same test as IsFriend, with one extra condition: the AI's dynamic relationship toward
        /// the friend must not be GoForKill. A tracked friend that the creature currently wants to
        /// kill therefore counts as not friendly.
        /// </summary>
        public static bool Friendly(PhysicalObject creature, PhysicalObject FriendOrFoe)
        {
            if (creature is not Creature actualCreature || FriendOrFoe is not Creature targetCreature)
            {
                return false;
            }
            if (actualCreature.abstractCreature.abstractAI.RealAI.friendTracker == null)
            {
                return false;
            }
            if (actualCreature.abstractCreature.abstractAI.RealAI.friendTracker.friend == null)
            {
                return false;
            }
            return actualCreature.abstractCreature.abstractAI.RealAI.friendTracker.friend == targetCreature && !actualCreature.abstractCreature.abstractAI.RealAI.DynamicRelationship(targetCreature.abstractCreature).GoForKill;

        }

        /// <summary>
        /// Reads the friend through the creature's AI viewed as a LizardAI. It returns null when
        /// that AI has no friend tracker or the tracker holds no friend.
        /// </summary>
        public static Creature GetFriend(Creature creature)
        {
            if ((creature.abstractCreature.abstractAI.RealAI as LizardAI).friendTracker == null)
            {
                return null;
            }
            if ((creature.abstractCreature.abstractAI.RealAI as LizardAI).friendTracker.friend == null)
            {
                return null;
            }
            return (creature.abstractCreature.abstractAI.RealAI as LizardAI).friendTracker.friend;
        }
        /// <summary>
        /// LizardAI overload of the same lookup, for callers that already hold the AI.
        /// </summary>
        public static Creature GetFriend(LizardAI lizAI)
        {
            if (lizAI.friendTracker == null)
            {
                return null;
            }
            if (lizAI.friendTracker.friend == null)
            {
                return null;
            }
            return lizAI.friendTracker.friend;
        }

        /// <summary>
        /// Returns the creature whose dangerous grasp is on this lizard's friend, but only when
        /// that friend is a Player. A non-player friend, no friend, or a player nobody is holding
        /// all give null. Blizzard-lizard hooks use the result as the target to defend against.
        /// </summary>
        public static Creature FriendInDanger(Creature creature)
        {
            if (GetFriend(creature) is Player player)
            {
                if (player.dangerGrasp == null)
                {
                    return null;
                }
                return player.dangerGrasp.grabber;
            }
            return null;
        }
        public static Creature FriendInDanger(LizardAI lizAI)
        {
            if (GetFriend(lizAI) is Player player)
            {
                if (player.dangerGrasp == null)
                {
                    return null;
                }
                return player.dangerGrasp.grabber;
            }
            return null;
        }

        /// <summary>
        /// Returns false when either object, or either abstract object, is missing. Otherwise it
        /// compares the two abstract ripple layers for equality.
        /// </summary>
        public static bool SameRippleLayer(PhysicalObject object1, PhysicalObject object2)
        {
            if (object1 == null || object2 == null)
            {
                return false;
            }
            if (object1.abstractPhysicalObject == null || object2.abstractPhysicalObject == null)
            {
                return false;
            }
            return object1.abstractPhysicalObject.rippleLayer == object2.abstractPhysicalObject.rippleLayer;
        }
        /// <summary>
        /// The story-mode kill score is used first. When that is 0, the score comes from the
        /// sandbox table through the creature's unlock ID. Creatures that earn no trophy score 0,
        /// and any exception raised during the lookup also yields 0.
        /// </summary>
        public int KillScore(IconSymbol.IconSymbolData iconData)
        {
            if (!Plugin.ScoreGalore) return 0;
            try
            {
                if (!CreatureSymbol.DoesCreatureEarnATrophy(iconData.critType))
                {
                    return 0;
                }
                int score = StoryGameStatisticsScreen.GetNonSandboxKillscore(iconData.critType);
                if (score == 0 && MultiplayerUnlocks.SandboxUnlockForSymbolData(iconData) is MultiplayerUnlocks.SandboxUnlockID ID)
                {
                    score = KillScores()[ID.Index];
                }
                return score;
            }
            catch { }
            return 0;
        }
        /// <summary>
        /// Maps the score onto hue from 0 to 2/3 as it rises from 0 to twice the target. For
        /// example, with a target of 20, a score of 20 gives hue 1/3 (green) and a score of 40
        /// gives hue 2/3 (blue). Saturation and lightness stay at 0.7.
        /// </summary>
        internal static Color ScoreTextColor(int score, int targetScore)
        {
            return new HSLColor(RWCustom.Custom.LerpMap(score, 0, targetScore * 2, 0f, 0.6666667f), 0.7f, 0.7f).rgb;
        }
        /// <summary>
        /// The colour is forcedColor when given, otherwise the creature or item colour of the icon.
        /// The score is added to CurrentCycleScore before the HUD lookup, so it still counts when
        /// no ScoreCounter exists, for example with the in-game ticker turned off. Only the first
        /// ScoreCounter on camera 0's HUD receives the animated bonus, which waits `delay` before
        /// showing.
        /// </summary>
        public static void AddCurrentCycleScore(RainWorldGame game, int score, IconSymbol.IconSymbolData icon, int delay, Color? forcedColor = null)
        {
            if (score == 0 || !Plugin.ScoreGalore) return;
            Color col = forcedColor ?? (icon.itemType == AbstractPhysicalObject.AbstractObjectType.Creature ? CreatureSymbol.ColorOfCreature(icon) : ItemSymbol.ColorForItem(icon.itemType, icon.intData));
            CurrentCycleScore += score;
            if (game?.cameras[0]?.hud?.parts.OfType<ScoreCounter>().FirstOrDefault() is not ScoreCounter sc)
            {
                return;
            }
            sc.AddBonus(score, col, icon, delay);
        }
        /// <summary>
        /// Nullable-icon form with no delay. A null icon falls through to the colour-only overload,
        /// with white used when no colour is forced.
        /// </summary>
        public static void AddCurrentCycleScore(RainWorldGame game, int score, IconSymbol.IconSymbolData? icon, Color? forcedColor = null)
        {
            if (score == 0 || !Plugin.ScoreGalore) return;
            if (icon == null)
            {
                AddCurrentCycleScore(game, score, forcedColor ?? Color.white);
                return;
            }
            Color col = forcedColor ?? (icon.Value.itemType == AbstractPhysicalObject.AbstractObjectType.Creature ? CreatureSymbol.ColorOfCreature(icon.Value) : ItemSymbol.ColorForItem(icon.Value.itemType, icon.Value.intData));
            CurrentCycleScore += score;
            if (game?.cameras[0]?.hud?.parts.OfType<ScoreCounter>().FirstOrDefault() is not ScoreCounter sc)
            {
                return;
            }
            sc.AddBonus(score, col, icon);
        }
        /// <summary>
        /// Colour-only form. `stacks` is passed to the counter's AddBonus; the food and time hooks
        /// set it for their small repeated changes.
        /// </summary>
        public static void AddCurrentCycleScore(RainWorldGame game, int score, Color color, bool stacks = false)
        {
            if (score == 0 || !Plugin.ScoreGalore) return;
            CurrentCycleScore += score;
            if (game?.cameras[0]?.hud?.parts.OfType<ScoreCounter>().FirstOrDefault() is not ScoreCounter sc)
            {
                return;
            }
            sc.AddBonus(score, color, null, stacks);
        }
        /// <summary>
        /// Returns the score only when MSC is enabled and 0 otherwise, which zeroes the bonuses
        /// that belong to that content.
        /// </summary>
        public int MSC(int score) => ModManager.MSC ? score : 0;
        public bool WatcherEnabled() => ModManager.Watcher;
        public int Watcher(int score) => ModManager.Watcher ? score : 0;
        /// <summary>
        /// Returns the value when the flag is true and 0 otherwise. All three overloads widen the
        /// result to double.
        /// </summary>
        public static double ZeroIfFalse(bool b, double i) => b ? i : 0;
        public static double ZeroIfFalse(bool b, float i) => b ? i : 0f;
        public static double ZeroIfFalse(bool b, int i) => b ? i : 0;
        /// <summary>
        /// Each property reads its configurable's current Value on every access rather than caching
        /// it, so hooks always test the value as it stands.
        /// </summary>
        public static bool TamedBasiliskFix => Options.TamedBasiliskFix.Value;
        public static bool BasiliskShelterFix => Options.BasiliskShelterFix.Value;
        public static bool NoPoisonBasilisks => Options.NoPoisonBasilisks.Value;
        public static bool TameableRottedLizards => Options.TameableRotLizards.Value;
        public static bool TamedBlizzardLizardFix => Options.TamedBlizzardLizardFix.Value;
        public static bool PoisonHeal => Options.PoisonHeal.Value;
        public static bool AngryBugs => Options.AngryBugs.Value;
        public static bool BarnacleImprovements => Options.BarnacleImprovements.Value;
        public static bool BlizzardShelterFix => Options.BlizzardShelterFix.Value;
        public static bool ProtectiveBlizzards => Options.ProtectiveBlizzards.Value;
        public static bool HiddenRipples => Options.HiddenRipples.Value;
        public static bool IngameScoreTicker => Options.IngameScoreTicker.Value;
        public static bool NoBlizzardWind => Options.NoBlizzardWind.Value;
        public static bool NoRippleTears => Options.NoRippleTears.Value;
        public static bool ScoreGalore => Options.ScoreGalore.Value;
        public static float IndigoSpitDuration => Options.IndigoSpitDuration.Value;
        public static float MudDuration => Options.MudDuration.Value;
        public static bool LocustSpray => Options.LocustSpray.Value;
        public static bool LeechLeeching => Options.LeechLeeching.Value;
        public static bool RippleRot => Options.RippleRot.Value;
        public static bool GhostTentacles => Options.GhostTentacles.Value;
        public static float DrillDuration => Options.DrillcrabDrillDuration.Value;
        public static bool RipplespaceItems => Options.RipplespaceItems.Value;
        public static bool RotTracker => Options.RotTracker.Value;
        public static bool MoreDialogue => Options.MoreDialogue.Value;
        public static bool NoMoreRippleSpawn => Options.NoMoreRippleSpawn.Value;
        public static bool NoMoreRippleNoodles => Options.NoMoreRippleNoodles.Value;
        public static bool NoMoreRippleJellies => Options.NoMoreRippleJellies.Value;
        public static bool NoMoreRippleAmoeba => Options.NoMoreRippleAmoebae.Value;
        public static bool NoRippleTrail => Options.NoRippleTrail.Value;
        public static float RippleSpawnrate => Options.RippleSpawnrate.Value;
        public static float AmoebaOdds => Options.AmoebaOdds.Value;
        /// <summary>
        /// An object outside any room, or in a room with no abstract room, does not count as being
        /// in a shelter.
        /// </summary>
        public bool InShelter(PhysicalObject obj)
        {
            if (obj.room is null)
            {
                return false;
            }
            if (obj.room.abstractRoom is null)
            {
                return false;
            }
            return obj.room.abstractRoom.shelter;
        }

        /// <summary>
        /// Builds the list of creature template types on every call and reports whether the
        /// creature's template is one of them.
        /// </summary>
        public bool WatcherCreature(AbstractCreature creature) => new List<CreatureTemplate.Type>() { WatcherEnums.CreatureTemplateType.Barnacle, WatcherEnums.CreatureTemplateType.BasiliskLizard, WatcherEnums.CreatureTemplateType.BigMoth, WatcherEnums.CreatureTemplateType.BigSandGrub, WatcherEnums.CreatureTemplateType.BlizzardLizard, WatcherEnums.CreatureTemplateType.BoxWorm, WatcherEnums.CreatureTemplateType.DrillCrab, WatcherEnums.CreatureTemplateType.FireSprite, WatcherEnums.CreatureTemplateType.Frog, WatcherEnums.CreatureTemplateType.IndigoLizard, WatcherEnums.CreatureTemplateType.Loach, WatcherEnums.CreatureTemplateType.Rat, WatcherEnums.CreatureTemplateType.Rattler, WatcherEnums.CreatureTemplateType.RotLoach, WatcherEnums.CreatureTemplateType.SandGrub, WatcherEnums.CreatureTemplateType.ScavengerDisciple, WatcherEnums.CreatureTemplateType.ScavengerTemplar, WatcherEnums.CreatureTemplateType.SkyWhale, WatcherEnums.CreatureTemplateType.SmallMoth, WatcherEnums.CreatureTemplateType.Tardigrade }.Contains(creature.creatureTemplate.type);

        /// <summary>
        /// Rebuilds the full-campaign score from the save state. For example, 50 food, 10 survived
        /// cycles, 2 deaths, 0 quits and totTime 3000 give 50 + 100 - (6 + 0 + 50) = 94 before
        /// kills and story bonuses. The division totTime / 60 is integer division.
        /// </summary>
        private int GetTotalScore(SaveState s)
        {
            if (s == null || !Plugin.ScoreGalore) return 0;
            int total = 0;
            DeathPersistentSaveData death = s.deathPersistentSaveData;
            // Red and Artificer flags exclude certain MSC bonuses below.
            bool red = s.saveStateNumber == SlugcatStats.Name.Red, artificer = s.saveStateNumber == MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Artificer;
            total += s.totFood + death.survives * 10 + s.kills.Sum(kvp => KillScore(kvp.Key) * kvp.Value) - (death.deaths * 3 + death.quits * 3 + s.totTime / 60) + (death.ascended ? 300 : 0) + (s.miscWorldSaveData.moonRevived ? 100 : 0) + (s.miscWorldSaveData.pebblesSeenGreenNeuron ? 40 : 0);
            // Second part of the score: friends saved at 15 each (not for Artificer), significant
            // pearls at 20 each (not for Red), and 40 each for having talked with the SS oracle
            // and for having met the SL oracle (neither for Red or Artificer).
            int total2 = (!artificer ? death.friendsSaved * 15 : 0) + (!red ? s.miscWorldSaveData.SLOracleState.significantPearls.Count * 20 : 0) + (!(red || artificer || s.miscWorldSaveData.SSaiConversationsHad <= 0) ? 40 : 0) + (!(red || artificer || s.miscWorldSaveData.SLOracleState.playerEncounters <= 0) ? 40 : 0);
            // A fulfilled Gourmand feast goal adds 300 to the MSC part.
            if (death.winState.GetTracker(MoreSlugcats.MoreSlugcatsEnums.EndgameID.Gourmand, false) is WinState.GourFeastTracker gourTracker)
            {
                total2 += !(gourTracker != null && gourTracker.GoalFullfilled) ? 0 : 300;
            }
            // The second part counts only when MSC is enabled.
            return total + MSC(total2);
        }
        /// <summary>
        /// Divides the total by the cycles played (survived + deaths + quits) and rounds. For
        /// example, a total of 94 over 12 cycles gives 7.83, which rounds to 8. With no cycles
        /// played it returns 10, the same value a new cycle's score starts at.
        /// </summary>
        private int GetAverageScore(SaveState saveState)
        {
            if (saveState == null || !Plugin.ScoreGalore) return 0;
            int cycleCount = saveState.deathPersistentSaveData.survives + saveState.deathPersistentSaveData.deaths + saveState.deathPersistentSaveData.quits;
            if (cycleCount == 0)
            {
                return 10;
            }
            int totalScore = GetTotalScore(saveState);
            return Mathf.RoundToInt((float)totalScore / cycleCount);
        }
        /// <summary>
        /// Hooks use these checks to leave the game's behaviour untouched. A value counts as
        /// default when it equals the configurable's parsed default string, or when it equals 1,
        /// the multiplier value.
        /// </summary>
        public bool AtDefault(Configurable<float> config)
        {
            if (float.TryParse(config.defaultValue, out var x) && config.Value == x)
            {
                return true;
            }
            return config.Value == 1f;
        }
        public bool AtDefault(Configurable<int> config)
        {
            if (int.TryParse(config.defaultValue, out var x) && config.Value == x)
            {
                return true;
            }
            return config.Value == 1f;
        }
        public bool AtDefault(Configurable<double> config)
        {
            if (double.TryParse(config.defaultValue, out var x) && config.Value == x)
            {
                return true;
            }
            return config.Value == 1d;
        }
        /// <summary>
        /// Registers every hook when Unity enables the plugin. StoryGameSession.TimeTick receives
        /// two handlers: CountTime for scoring and StoryGameSession_TimeTick for rot tracking. Both
        /// call orig, so the game's tick runs in the chain before either adds its work.
        /// </summary>
        public void OnEnable()
        {
            // The options interface is registered from OnModsInit, after the game's own mod
            // initialisation has run.
            On.RainWorld.OnModsInit += RainWorld_OnModsInit;

            On.HUD.HUD.InitSinglePlayerHud += HUD_InitSinglePlayerHud;

            On.SocialEventRecognizer.Killing += CountKills;

            On.PlayerSessionRecord.AddEat += CountGourd;

            On.Player.AddFood += CountEat;

            On.Player.SubtractFood += CountVomit;

            On.StoryGameSession.TimeTick += CountTime;

            On.SaveState.SessionEnded += CountFriendsSaved;

            On.Oracle.Update += CountMoonand5P;

            On.SLOracleWakeUpProcedure.Update += CountReviveMoon;

            On.SLOracleBehaviorHasMark.GrabObject += CountPearl;

            On.SSOracleBehavior.StartItemConversation += CountPearl5P;

            On.Menu.SleepAndDeathScreen.GetDataFromGame += SleepAndDeathScreen_GetDataFromGame;

            On.Menu.SlugcatSelectMenu.ctor += SlugcatSelectMenu_ctor;

            On.Menu.SlugcatSelectMenu.StartGame += SlugcatSelectMenu_StartGame;

            On.Menu.SlugcatSelectMenu.ComingFromRedsStatistics += SlugcatSelectMenu_ComingFromRedsStatistics;

            On.Menu.StoryGameStatisticsScreen.AddBkgIllustration += StoryGameStatisticsScreen_AddBkgIllustration;

            On.Menu.StoryGameStatisticsScreen.TickerIsDone += StoryGameStatisticsScreen_TickerIsDone;

            On.Lizard.Collide += Lizard_Collide;

            On.Lizard.Update += Lizard_Update;

            On.LizardAI.GiftRecieved += LizardAI_GiftRecieved;

            On.Watcher.LizardBlizzardModule.Update += LizardBlizzardModule_Update;

            On.Lizard.ActAnimation += Lizard_ActAnimation;

            On.LizardAI.Update += LizardAI_Update;

            On.RainWorldGame.GoToDeathScreen += RainWorldGame_GoToDeathScreen;

            On.Spear.HitSomethingWithoutStopping += Spear_HitSomethingWithoutStopping;

            On.Watcher.Barnacle.Collide += Barnacle_Collide;

            On.Player.ToggleCamo += Player_ToggleCamo;

            On.Player.Update += Player_Update;

            On.Watcher.CosmeticRipple.Update += CosmeticRipple_Update;

            On.Lizard.Bite += Lizard_Bite;

            On.MudPit.Update += MudPit_Update;

            On.Leech.Update += Leech_Update;

            On.Menu.SleepAndDeathScreen.UpdateInfoText += SleepAndDeathScreen_UpdateInfoText;

            On.StoryGameSession.TimeTick += StoryGameSession_TimeTick;

            On.Room.AddObject += Room_AddObject;

            On.LocustSystem.SwarmScore_Creature += LocustSystem_SwarmScore_Creature;

            On.Watcher.PrinceBehavior.Update += PrinceBehavior_Update;

            On.Watcher.PrinceBehavior.AcknowledgePlayerGift += PrinceBehavior_AcknowledgePlayerGift;

            On.Watcher.PrinceBehavior.AcknowledgePlayerCamouflage += PrinceBehavior_AcknowledgePlayerCamouflage;

            On.Watcher.PrinceBehavior.TalkToDeadPlayer += PrinceBehavior_TalkToDeadPlayer;

            On.VoidSpawn.Update += VoidSpawn_Update;

            On.Player.CamoUpdate += Player_CamoUpdate;

            On.Watcher.CosmeticRipple.RippleUpdate += CosmeticRipple_RippleUpdate;

            On.Room.MaterializeRippleSpawn += Room_MaterializeRippleSpawn;

            On.Player.RippleSpawnInteractions += Player_RippleSpawnInteractions;

            On.DaddyLongLegs.Update += DaddyLongLegs_Update;

            On.Watcher.DrillCrab.Hide += DrillCrab_Hide;

            On.Watcher.DrillCrab.Panic += DrillCrab_Panic;

            On.PhysicalObject.ChangeRippleLayer += PhysicalObject_ChangeRippleLayer;
        }

        /// <summary>
        /// With RippleSpawnrate off its default and the player in ripplespace, each call after the
        /// game's own interactions may materialise one extra spawn at a random room position. The
        /// chance is rate / (120 / camera positions). For example, a rate of 2 in a room with 3
        /// camera positions gives 2/40 = 0.05 per call. The spawn goes through
        /// MaterializeRippleSpawn, which this class also hooks.
        /// </summary>
        private void Player_RippleSpawnInteractions(On.Player.orig_RippleSpawnInteractions orig, Player self)
        {
            orig(self);
            if (self == null || self.room == null || AtDefault(Options.RippleSpawnrate) || !(self.isCamo && self.rippleLevel >= 5) || !(Random.value < RippleSpawnrate / (120f / self.room.cameraPositions.Length))) return;
            self.room.MaterializeRippleSpawn(self.room.RandomPos(), Room.RippleSpawnSource.Dimension);
        }

        /// <summary>
        /// While AmoebaOdds is at default the game's spawner runs unchanged. Otherwise this method
        /// builds the spawn itself so the amoeba chance can be scaled by AmoebaOdds.
        /// </summary>
        private void Room_MaterializeRippleSpawn(On.Room.orig_MaterializeRippleSpawn orig, Room self, Vector2 spawnPos, Room.RippleSpawnSource source)
        {
            if (AtDefault(Options.AmoebaOdds))
            {
                orig(self, spawnPos, source);
                return;
            }
            // Outside story sessions the ripple level is taken as 3. A first player with the dev
            // max-level flag overrides both cases.
            float rippleLevel = 3f;
            if (self.game.IsStorySession)
            {
                rippleLevel = (self.game.session as StoryGameSession).saveState.deathPersistentSaveData.rippleLevel;
            }
            if (self.game.Players.Count > 0 && self.game.Players[0].realizedCreature != null && (self.game.Players[0].realizedCreature as Player).devMaxLevelRipple)
            {
                rippleLevel = Player.devMaxLevelRippleValue;
            }
            // Below ripple level 2 no spawn is made at all.
            if (rippleLevel < 2f)
            {
                return;
            }
            // Caps the spawns alive in the room: 50 by default and 25 from warp points. For the
            // dimension source the cap is min(tiles, 4000) / 80, so a 48×35 room (1680 tiles)
            // allows 21 and any room of 4000 or more tiles allows 50.
            int maxSpawns = 50;
            if (source == Room.RippleSpawnSource.WarpPoint)
            {
                maxSpawns = 25;
            }
            if (source == Room.RippleSpawnSource.Dimension)
            {
                maxSpawns = Math.Min(self.TileWidth * self.TileHeight, 4000) / 80;
            }
            if (self.voidSpawns.Count >= maxSpawns)
            {
                return;
            }
            VoidSpawn.SpawnType spawnType = VoidSpawn.SpawnType.RippleSpawn;
            // The integer Range returns 0 to 9, so values 7, 8 and 9 give a 30% chance of a jelly.
            if (Random.Range(0, 10) >= 7)
            {
                spawnType = VoidSpawn.SpawnType.RippleJelly;
            }

            if (rippleLevel >= 4f && (source == Room.RippleSpawnSource.Ripple || source == Room.RippleSpawnSource.Dimension))
            {
                float amoebaChance = 0f;
                // The base amoeba chance is 0.1 at ripple level 5 or more, 0.04 from 4.5 to below
                // 5, and 0.02 from 4 to below 4.5, multiplied by AmoebaOdds. For example, level 5
                // with odds 3 gives 0.3.
                amoebaChance = (rippleLevel >= 5f ? 0.1f : ((!(rippleLevel >= 4.5f)) ? 0.02f : 0.04f)) * AmoebaOdds;
                // Amoebas never appear in a room holding a spinning-top presence or anywhere in an
                // ancient urban region; either case sets the chance back to 0.
                for (int i = 0; i < self.game.world.spinningTopPresences.Count; i++)
                {
                    if (self.game.world.spinningTopPresences[i].ghostRoom == self.abstractRoom)
                    {
                        amoebaChance = 0f;
                        break;
                    }
                }
                if (Region.IsAncientUrbanRegion(self.world.name))
                {
                    amoebaChance = 0f;
                }
                if (Random.value <= amoebaChance)
                {
                    spawnType = VoidSpawn.SpawnType.RippleAmoeba;
                }
            }
            // The spawn takes the room's VoidMelt effect amount and the daylight mode from
            // VoidSpawnKeeper.
            VoidSpawn voidSpawn = new VoidSpawn(new AbstractPhysicalObject(self.world, WatcherEnums.AbstractObjectType.RippleSpawn, null, self.GetWorldCoordinate(spawnPos), self.game.GetNewID()), self.roomSettings.GetEffectAmount(RoomSettings.RoomEffect.Type.VoidMelt), VoidSpawnKeeper.DayLightMode(self), spawnType);

            // Amoebas chase the player and jellies swarm. Dimension spawns swarm 25% of the time,
            // head for a random connected room 30% of the time, and otherwise swarm. Any other
            // source chases or lays and leaves with equal odds.
            if (spawnType == VoidSpawn.SpawnType.RippleAmoeba)
            {
                voidSpawn.behavior = new VoidSpawn.ChasePlayer(voidSpawn, self);
            }
            else if (spawnType == VoidSpawn.SpawnType.RippleJelly)
            {
                voidSpawn.behavior = new VoidSpawn.BezierSwarm(voidSpawn, self);
            }
            else if (source == Room.RippleSpawnSource.Dimension)
            {
                float behaviorRoll = Random.value;
                if (behaviorRoll < 0.25f)
                {
                    voidSpawn.behavior = new VoidSpawn.BezierSwarm(voidSpawn, self);
                }
                else if (behaviorRoll < 0.55f)
                {
                    int index = self.abstractRoom.connections[Random.Range(0, self.abstractRoom.connections.Length)];
                    // When the chosen connection leads to no loaded abstract room, the spawn lays
                    // and leaves instead of passing through.
                    if (self.world.GetAbstractRoom(index) == null)
                    {
                        voidSpawn.behavior = new VoidSpawn.EggAndAway(voidSpawn, self);
                    }
                    else
                    {
                        voidSpawn.behavior = new VoidSpawn.PassThrough(voidSpawn, index, self);
                    }
                }
                else
                {
                    voidSpawn.behavior = new VoidSpawn.BezierSwarm(voidSpawn, self);
                }
            }
            else if (Random.value < 0.5f)
            {
                voidSpawn.behavior = new VoidSpawn.ChasePlayer(voidSpawn, self);
            }
            else
            {
                voidSpawn.behavior = new VoidSpawn.EggAndAway(voidSpawn, self);
            }
            // The spawn is placed in the room before its lifetime is set.
            voidSpawn.PlaceInRoom(self);
            // Lifetimes in ticks: amoebas live 800–1600 up to level 5 and 1200–3600 above it.
            // Other spawns live 40–200 below level 3, 200–400 below level 4, and 400–1200
            // otherwise.
            if (spawnType == VoidSpawn.SpawnType.RippleAmoeba)
            {
                if (rippleLevel <= 5f)
                {
                    voidSpawn.timeUntilFadeout = Random.Range(800, 1600);
                }
                else
                {
                    voidSpawn.timeUntilFadeout = Random.Range(1200, 3600);
                }
            }
            else if (rippleLevel < 3f)
            {
                voidSpawn.timeUntilFadeout = Random.Range(40, 200);
            }
            else if (rippleLevel < 4f)
            {
                voidSpawn.timeUntilFadeout = Random.Range(200, 400);
            }
            else
            {
                voidSpawn.timeUntilFadeout = Random.Range(400, 1200);
            }
            // Dimension spawns move to ripple layer 1; every other source uses layer 0 with the
            // second argument set to true.
            if (source == Room.RippleSpawnSource.Dimension)
            {
                voidSpawn.ChangeRippleLayer(1, false);
            }
            else
            {
                voidSpawn.ChangeRippleLayer(0, true);
            }
        }

        /// <summary>
        /// While the room is on screen and RippleSpawnrate is off its default, a gameplay ripple
        /// that has not expired gets a chance of 1/300 × rate per call to emit a spawn. For
        /// example, a rate of 3 gives 1%.
        /// </summary>
        private void CosmeticRipple_RippleUpdate(On.Watcher.CosmeticRipple.orig_RippleUpdate orig, CosmeticRipple self)
        {
            orig(self);
            if (self == null || self.room == null || self.ripple == null || !self.room.BeingViewed || AtDefault(Options.RippleSpawnrate)) return;
            if (self.data.isGameplay && self.data.cycleExpiry > 0 && Random.value < 0.0033333334f * RippleSpawnrate)
            {
                // Persistent tears map a random offset, within the ripple's scale, onto the tear
                // through PointToTear. Other ripples place the spawn in a random direction within
                // 80% of the scale.
                if (self.persistentTear)
                {
                    self.room.MaterializeRippleSpawn(self.PointToTear(self.pos + new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * Random.Range(0f, self.data.scale)), Room.RippleSpawnSource.Ripple);
                }
                else
                {
                    self.room.MaterializeRippleSpawn(self.pos + RWCustom.Custom.RNV() * Random.Range(0f, self.data.scale * 0.8f), Room.RippleSpawnSource.Ripple);
                }
            }
        }

        /// <summary>
        /// Runs after the game's camo update so its trail values are overwritten every tick while
        /// NoRippleTrail is set.
        /// </summary>
        private void Player_CamoUpdate(On.Player.orig_CamoUpdate orig, Player self)
        {
            orig(self);
            if (self.rippleData != null && NoRippleTrail)
            {
                self.rippleData.TrailAmount = 0f;
                self.rippleData.trailPaletteAmount = 0f;
            }
            // Trail spawns apply only between ripple levels 3 and 5 while camouflaged. The player
            // must be more than 50 units from the position stored up to 80 entries back. The
            // chance is 0.002 × rate per tick, and the spawn appears at one of the newest 40
            // stored positions.
            if (self.isCamo && self.rippleLevel >= 3f && self.rippleLevel < 5f && !AtDefault(Options.RippleSpawnrate))
            {
                // Both indexes are clamped to the length of the position history so short buffers
                // do not overrun.
                int farIndex = Mathf.Min(80, self.lastPositions.Length - 1);
                int nearCount = Mathf.Min(40, self.lastPositions.Length - 1);
                if (Vector2.Distance(self.mainBodyChunk.pos, self.lastPositions[farIndex]) > 50f && Random.value < 0.002f * RippleSpawnrate)
                {
                    int index = Random.Range(0, nearCount);
                    self.room.MaterializeRippleSpawn(self.lastPositions[index], Room.RippleSpawnSource.PlayerTrail);
                }
            }
        }

        /// <summary>
        /// After the game's update, any ripple spawn whose variant is switched off is destroyed.
        /// Because this runs every tick, new ones are removed on their first update.
        /// </summary>
        private void VoidSpawn_Update(On.VoidSpawn.orig_Update orig, VoidSpawn self, bool eu)
        {
            orig(self, eu);
            if (NoMoreRippleSpawn || NoMoreRippleNoodles || NoMoreRippleJellies || NoMoreRippleAmoeba)
            {
                if (self != null && self.rippleSpawn)
                {
                    if (self.variant == VoidSpawn.SpawnType.RippleSpawn && NoMoreRippleSpawn)
                    {
                        IngameAdvancedLog("RippleSpawn removed");
                        self.Destroy();
                    }
                    else if (self.variant == VoidSpawn.SpawnType.RippleNoodle && NoMoreRippleNoodles)
                    {
                        IngameAdvancedLog("RippleNoodle removed");
                        self.Destroy();
                    }
                    else if (self.variant == VoidSpawn.SpawnType.RippleJelly && NoMoreRippleJellies)
                    {
                        IngameAdvancedLog("RippleJelly removed");
                        self.Destroy();
                    }
                    else if (self.variant == VoidSpawn.SpawnType.RippleAmoeba && NoMoreRippleAmoeba)
                    {
                        IngameAdvancedLog("RippleAmoeba removed");
                        self.Destroy();
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the rot map once per story time tick while RotTracker is on. Exceptions are
        /// swallowed so a failure here never interrupts the tick.
        /// </summary>
        private void StoryGameSession_TimeTick(On.StoryGameSession.orig_TimeTick orig, StoryGameSession self, float dt)
        {
            orig(self, dt);
            try
            {
                if (!RotTracker) return;
                if (self.saveState == null)
                    return;
                GetInfectProgress(self.saveState, ref regioninfections, self); 
            }
            catch { }
        }

        /// <summary>
        /// Works in two modes. With a live world region state, it keeps only the current region's
        /// entry and updates it. Without one, it adds every region from the save state that is
        /// missing. The ref parameter lets it create the map when it is null.
        /// </summary>
        private void GetInfectProgress(SaveState savestate, ref Dictionary<string, float?> InfectInfo, StoryGameSession session = null)
        {
            if (InfectInfo == null)
                InfectInfo = new Dictionary<string, float?>();

            // When a live region state exists, processing continues. Without one, a map that
            // already has entries is left as it is, so the save-state pass only fills an empty
            // map.
            if (session != null && session.game != null && session.game.world != null && session.game.world.regionState != null)
            { 
            }
            else if (InfectInfo.Count > 0)
            {
                return;
            }
            if ( savestate == null ) 
            { 
            }
            else if (session != null && session.game != null && session.game.world != null && session.game.world.regionState != null)
            {
                float? num = GetInfectProgress(session.game.world.regionState);
                // Every other region is dropped, so during play the map holds only the current
                // region. Iterating over a ToList copy allows removing entries from the map inside
                // the loop.
                foreach (KeyValuePair<string, float?> v in InfectInfo.ToList())
                {
                    if (v.Key != session.game.world.regionState.regionName.ToLower())
                    {
                        InfectInfo.Remove(v.Key);
                    }
                }
                // A null progress value keeps the previously stored value for the region instead
                // of overwriting it.
                if (InfectInfo.ContainsKey(session.game.world.regionState.regionName.ToLower()))
                    InfectInfo[session.game.world.regionState.regionName.ToLower()] = (num == null ? InfectInfo[session.game.world.regionState.regionName.ToLower()] : num);
                else InfectInfo.Add(session.game.world.regionState.regionName.ToLower(), GetInfectProgress(session.game.world.regionState));
            }
            else
            {
                // Save-state pass: regions without a name are skipped, and a null progress value
                // is stored as 0.
                foreach (RegionState item in savestate.regionStates)
                {
                    if (item == null)
                    {
                        continue;
                    }
                    if (item.regionName == null)
                    {
                        continue;
                    }
                    if (InfectInfo.ContainsKey(item.regionName.ToLower()))
                    {
                        continue;
                    }
                    float? num = GetInfectProgress(item);
                    InfectInfo.Add(item.regionName.ToLower(), num == null ? 0f : num);
                }
            }
        }

        /// <summary>
        /// Averages rot intensity over the region's rooms and scales it to percent; rooms in
        /// Watcher vanilla regions count double. For example, four rooms at 0.5, 0.5, 0 and 0 give
        /// 25 normally and 50 in a vanilla region. Null room entries add nothing but still count in
        /// the divisor. A missing or empty progression gives null.
        /// </summary>
        private float? GetInfectProgress(RegionState regionState)
        {
            if (regionState == null)
            {
                return null;
            }
            if (regionState.sentientRotProgression == null)
            {
                return null;
            }
            float infect = 0f;
            foreach (KeyValuePair<string, RegionState.SentientRotState> roomRot in regionState.sentientRotProgression)
            {
                if (roomRot.Value == null)
                {
                    continue;
                }
                infect += roomRot.Value.rotIntensity * (Region.IsWatcherVanillaRegion(regionState.regionName) ? 2f : 1f);
            }
            if (regionState.sentientRotProgression.Count == 0)
            {
                return null;
            }
            return infect / regionState.sentientRotProgression.Count * 100f;
        }
        /// <summary>
        /// Looks in the prince's room for the first SingularityThrown tracker. It returns true when
        /// that tracker's bomb has activated or the tracker is still in its confused or shocked
        /// stage. Only the first tracker found is checked.
        /// </summary>
        private bool BombExists(PrinceBehavior behavior)
        {
            if (behavior != null && behavior.prince != null && behavior.prince.room != null && behavior.prince.room.updateList != null)
            {
                foreach (var item in behavior.prince.room.updateList)
                {
                    if (item is SingularityThrown instance)
                    {
                        return (instance.bomb != null && instance.bomb.activateSingularity) || instance.confused || instance.shocked;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// With MoreDialogue on, the game's gift reaction is skipped entirely; gifts are answered
        /// in PrinceBehavior_Update instead.
        /// </summary>
        private void PrinceBehavior_AcknowledgePlayerGift(On.Watcher.PrinceBehavior.orig_AcknowledgePlayerGift orig, PrinceBehavior self)
        {
            if (!MoreDialogue)
            {
                orig(self);
            }
        }
        private void PrinceBehavior_TalkToDeadPlayer(On.Watcher.PrinceBehavior.orig_TalkToDeadPlayer orig, PrinceBehavior self)
        {
            // The game's reaction is held off only while MoreDialogue is on and a singularity bomb
            // tracker is active, so that the bomb's lines are not talked over.
            if (!BombExists(self) || !MoreDialogue)
            {
                orig(self);
            }
        }
        /// <summary>
        /// Applies the same gating as the dead-player reaction, to the camouflage reaction.
        /// </summary>
        private void PrinceBehavior_AcknowledgePlayerCamouflage(On.Watcher.PrinceBehavior.orig_AcknowledgePlayerCamouflage orig, PrinceBehavior self)
        {
            if (!BombExists(self) || !MoreDialogue)
            {
                orig(self);
            }
        }

        /// <summary>
        /// After the game's update, while MoreDialogue is on and the player is alive, this method
        /// does two things. It attaches a SingularityThrown tracker to each singularity bomb in the
        /// prince's room that lacks one, and it answers items left on the ground with its own gift
        /// dialogue. Exceptions go to the in-game log.
        /// </summary>
        private void PrinceBehavior_Update(On.Watcher.PrinceBehavior.orig_Update orig, PrinceBehavior self)
        {
            orig(self);
            if(!MoreDialogue) return;
            try
            {
                if (self != null && self.player != null && !self.player.dead && self.prince != null)
                {
                    if (self.prince.room != null && self.prince.room.physicalObjects != null && self.prince.room.updateList != null)
                    {
                        // Existing trackers are collected first, so a bomb already being watched
                        // is not given a second tracker on later frames.
                        List<SingularityThrown> singularitiesEvents = new List<SingularityThrown>();
                        foreach (var item in self.prince.room.updateList)
                        {
                            if (item == null)
                            {
                                continue;
                            }
                            if (item is SingularityThrown sThrown)
                            {
                                singularitiesEvents.Add(sThrown);
                            }
                        }
                        foreach (var phyList in self.prince.room.physicalObjects)
                        {
                            if (phyList == null)
                            {
                                continue;
                            }
                            foreach (var phyObj in phyList)
                            {
                                if (phyObj == null)
                                {
                                    continue;
                                }
                                if (!(phyObj is MoreSlugcats.SingularityBomb sBomb))
                                {
                                    continue;
                                }

                                bool skip = false;
                                foreach (var singularTracker in singularitiesEvents)
                                {
                                    if (singularTracker != null && singularTracker.bomb != null && singularTracker.bomb == phyObj)
                                    {
                                        skip = true;
                                    }
                                }
                                if (!skip)
                                {
                                    // The tracker is added to the room's update list, where it
                                    // runs its own Update and where BombExists finds it.
                                    self.prince.room.AddObject(new SingularityThrown(sBomb, self));
                                }
                            }
                        }
                    }

                    // Gift reactions start only when no conversation is running and the room has a
                    // social event recognizer with an owned-items list.
                    if (self.currentConversation == null && self.prince.room != null && self.prince.room.socialEventRecognizer != null && self.prince.room.socialEventRecognizer.ownedItemsOnGround != null)
                    {
                        for (int i = 0; i < self.prince.room.socialEventRecognizer.ownedItemsOnGround.Count; i++)
                        {
                            // `giftTalk` blocks a second gift speech until the dialog box empties,
                            // at which point the end of this method clears it.
                            if (!self.giftTalk && self.WillingToInspectItem(self.prince.room.socialEventRecognizer.ownedItemsOnGround[i].item))
                            {
                                PhysicalObject gift = self.prince.room.socialEventRecognizer.ownedItemsOnGround[i].item;
                                if (gift == null)
                                {
                                    continue;
                                }
                                // Gifts more than 40 world-coordinate units from the prince are
                                // ignored.
                                if (gift.abstractPhysicalObject != null && self.prince.abstractPhysicalObject != null && Vector2.Distance(new Vector2(gift.abstractPhysicalObject.pos.x, gift.abstractPhysicalObject.pos.y), new Vector2(self.prince.abstractPhysicalObject.pos.x, self.prince.abstractPhysicalObject.pos.y)) > 40) continue;
                                // The prince must have noticed the player and said hello, and must
                                // not be paralysed.
                                if (self.giftTalk || self.paralyzed || !self.hasNoticedPlayer || !self.saidHello) continue;
                                else if (gift is Creature crit)
                                {
                                    if (crit.dead)
                                    {
                                        self.dialogBox.Interrupt(self.Translate("Oh! You have retrieved more organic matter?"), 60);
                                        self.dialogBox.NewMessage(self.Translate("If you wish to do so, you may leave it here."), 60);
                                        self.dialogBox.NewMessage(self.Translate("My processes will digest their matter, and their mass shall be added to the kingdom's mass."), 60);
                                        self.dialogBox.NewMessage(self.Translate("None will go to waste, I promise such, my Friend."), 60);
                                    }
                                    else if (crit is Lizard lizard)
                                    {
                                        if (!IsRotted(lizard))
                                        {
                                            self.dialogBox.Interrupt(self.Translate("Oh! A new host?"), 60);
                                            self.dialogBox.NewMessage(self.Translate("Thank you for bringing them. Could you leave them here, if you do not mind?"), 60);
                                            self.dialogBox.NewMessage(self.Translate("My processes will augment them, a contribution towards the greater goal."), 60);
                                            self.dialogBox.NewMessage(self.Translate("It shall be given new mass, of which will help it expand the kingdom."), 60);
                                        }
                                        else
                                        {
                                            self.dialogBox.Interrupt(self.Translate("Ah, I can see you have brought one of my own."), 60);
                                            self.dialogBox.NewMessage(self.Translate("My processes can dissolve this, yes, though it would be of little purpose."), 60);
                                            self.dialogBox.NewMessage(self.Translate("It will be more efficient to return them back from whence they came."), 60);
                                            self.dialogBox.NewMessage(self.Translate("Friend, it is your choice, though for the greater benefit I would suggest leaving them in their home."), 60);
                                        }
                                    }
                                    else
                                    {

                                        self.dialogBox.Interrupt(self.Translate("Oh! A new subject?"), 60);
                                        self.dialogBox.NewMessage(self.Translate("You can leave them here if you wish, as a contribution."), 60);
                                        self.dialogBox.NewMessage(self.Translate("My processes will assimilate them, a contribution to the kingdom."), 60);
                                        self.dialogBox.NewMessage(self.Translate("None shall go to waste! Much gratitude to you, little Friend."), 60);
                                    }
                                }
                                else
                                {
                                    // A CC data pearl gets its own interrupting line.
                                    if (gift is DataPearl dataPearl)
                                    {
                                        if (dataPearl.AbstractPearl.dataPearlType == DataPearl.AbstractDataPearl.DataPearlType.CC)
                                        {
                                            self.dialogBox.Interrupt(self.Translate("what is this"), 0);
                                        }
                                    }
                                    if (gift is SpinToy sp)
                                    {
                                        self.dialogBox.Interrupt(self.Translate("Friend, what have you brought?"), 60);
                                        self.dialogBox.NewMessage(self.Translate("This item appears to be unique."), 60);
                                        self.dialogBox.NewMessage(self.Translate("Where is this from, Friend?"), 60);
                                        self.dialogBox.NewMessage(self.Translate("This very well may be worth... observing, for now."), 60);
                                    }
                                    else
                                    {
                                        self.dialogBox.Interrupt(self.Translate("Oh, you have brought sundries?"), 60);
                                        self.dialogBox.NewMessage(self.Translate("You can leave them here if you wish, as a contribution."), 60);
                                        self.dialogBox.NewMessage(self.Translate("My processes will dissolve them to their base components and those components will be added to the mass."), 60);
                                        self.dialogBox.NewMessage(self.Translate("Nothing to waste, every bit counts!"), 60);
                                    }
                                }
                                // The item is removed from the recognizer's list so the same gift
                                // is not answered again. The prince looks at the gift, or at the
                                // origin when it has no first chunk.
                                self.giftTalk = true;
                                self.lookPoint = gift?.firstChunk?.pos ?? default;
                                self.prince.room.socialEventRecognizer.ownedItemsOnGround.RemoveAt(i);
                            }
                        }
                    }

                }
                // Once the dialog box has no current message, gift reactions are allowed again.
                if (self.dialogBox.CurrentMessage == null)
                {
                    self.giftTalk = false;
                }
            }
            catch(Exception e)
            {
                IngameAdvancedLog(e);
            }
        }

        /// <summary>
        /// Mean rot intensity over the world's region rooms as a plain fraction. Unlike the
        /// RegionState version, it applies no percent scaling and no vanilla-region doubling. It
        /// returns null when the world, region state or progression is missing.
        /// </summary>
        public float? GetInfectProgress(World world)
        {
            if (world == null || world.regionState == null || world.regionState.sentientRotProgression == null)
            {
                return null;
            }
            float infect = 0f;
            foreach (KeyValuePair<string, RegionState.SentientRotState> roomRot in world.regionState.sentientRotProgression)
            {
                infect += roomRot.Value.rotIntensity;
            }
            return infect / (world.regionState.sentientRotProgression.Count);
        }

        /// <summary>
        /// Returns the game's result unchanged.
        /// </summary>
        private bool RegionState_InfectRegionRoomWithSentientRot(On.RegionState.orig_InfectRegionRoomWithSentientRot orig, RegionState self, float amount, string roomName)
        {
            return orig(self, amount, roomName);
        }

        /// <summary>
        /// Case-insensitive match against a single region code.
        /// </summary>
        public bool IsOuterRim(string region) => region.ToLower() == "wora";
        /// <summary>
        /// Case-insensitive membership in a fixed list of region codes.
        /// </summary>
        public bool AlreadyRotted(string region) => new string[] { "wssr", "wora", "wsur", "whir", "wdsr", "wgwr" }.Contains(region.ToLower());

        /// <summary>
        /// With RotTracker on and the map revealed in warp-link mode, the text for the selected
        /// warp-region icon is replaced with a rot status label and percentage. An unvisited region
        /// shows "???". In every other case the game's text is returned.
        /// </summary>
        private string SleepAndDeathScreen_UpdateInfoText(On.Menu.SleepAndDeathScreen.orig_UpdateInfoText orig, SleepAndDeathScreen self)
        {
            if (!RotTracker)
            {
                return orig(self);
            }
            if (self.RevealMap)
            {
                if (self.hud.map.mapData.type == HUD.Map.MapType.WarpLinks)
                {
                    for (int i = 0; i < self.hud.map.warpRegionIcons.Count; i++)
                    {
                        HUD.Map.WarpRegionIcon warpRegionIcon = self.hud.map.warpRegionIcons[i];
                        if (warpRegionIcon.selected)
                        {
                            if (!warpRegionIcon.visited)
                            {
                                return "???";
                            }
                            string tex = "";
                            // With fewer than 3 prince encounters, the outer rim reads Corrupted,
                            // Inhabited or Familiarity for 0, 1 or 2 encounters. Other regions
                            // read Infested when already rotted, Pure when rot-resistant, and
                            // otherwise Corrupted or Healthy by the icon's infected flag. From 3
                            // encounters on, labels switch to Royal Seat, Archived, Beyond Reach
                            // or Forgotten, Archiving or Enlightened (by whether the rot ending is
                            // beaten), and Link Required. A percentage line is added only for
                            // regions that are neither rotted nor resistant and have a non-null
                            // map value, for example "37.46% Infected".
                            tex = Region.GetRegionFullName(warpRegionIcon.region, null) + (self.saveState.miscWorldSaveData.numberOfPrinceEncounters < 3 ? (IsOuterRim(warpRegionIcon.region) ? (self.saveState.miscWorldSaveData.numberOfPrinceEncounters == 0 ? "\n|Corrupted|" : (self.saveState.miscWorldSaveData.numberOfPrinceEncounters == 1 ? "\n~Inhabited~" : "\n>Familiarity<")) : (AlreadyRotted(warpRegionIcon.region) ? "\n|Infested|" : (Region.HasSentientRotResistance(warpRegionIcon.region) ? "\n|Pure|" : (warpRegionIcon.infected ? "\n|Corrupted|" : "\n|Healthy|")))) : (IsOuterRim(warpRegionIcon.region) ? "\n~Royal Seat~" : (AlreadyRotted(warpRegionIcon.region) ? "\n~Archived~" : (Region.HasSentientRotResistance(warpRegionIcon.region) ? (!self.saveState.progression.miscProgressionData.beaten_Watcher_SentientRot ? "\n~Beyond Reach~" : "\n•Forgotten•") : (warpRegionIcon.infected ? (!self.saveState.progression.miscProgressionData.beaten_Watcher_SentientRot ? "\n~Archiving~" : "\nX Enlightened X") : "\n~Link Required~"))))) + (!(AlreadyRotted(warpRegionIcon.region) || Region.HasSentientRotResistance(warpRegionIcon.region) || !regioninfections.ContainsKey(warpRegionIcon.region)) ? (regioninfections[warpRegionIcon.region] != null ? "\n" + Math.Round(regioninfections[warpRegionIcon.region].Value, 2) + (self.saveState.progression.miscProgressionData.beaten_Watcher_SentientRot ? "% Enlightened" : "% Infected") : "") : "");
                            return self.Translate(tex);
                        }
                    }
                }
            }
            return orig(self);
        }
        /// <summary>
        /// With RipplespaceItems on, a player's layer change first moves every grasped object to
        /// the new layer, then flips each object's ripple visuals, and finally moves the player
        /// itself.
        /// </summary>
        private void PhysicalObject_ChangeRippleLayer(On.PhysicalObject.orig_ChangeRippleLayer orig, PhysicalObject self, int newRippleLayer)
        {
            if (self is Player player && RipplespaceItems)
            {
                foreach (var item in player.grasps)
                {
                    if (item?.grabbed == null) continue;
                    // Calling orig directly on the grabbed object changes its layer without going
                    // through this hook again, so held items' own grasps are not followed.
                    orig(item?.grabbed, newRippleLayer);
                    if (item?.grabbed?.abstractPhysicalObject == null)
                    {
                        LogDebug("weird");
                    }
                    // Flips the mask side (Both and Gameplay become Cosmetic, Cosmetic becomes
                    // Gameplay) and restarts the hybrid effect from the previous side with the
                    // existing activation time.
                    if (item?.grabbed?.graphicsModule is GraphicsModule graphics && graphics.rippleMaskSide != 0)
                    {
                        RippleHybridVFX.RippleSide previousSide = graphics.rippleMaskSide;
                        switch (previousSide)
                        {
                            case RippleHybridVFX.RippleSide.Both:
                                graphics.rippleMaskSide = RippleHybridVFX.RippleSide.Cosmetic;
                                break;
                            case RippleHybridVFX.RippleSide.Cosmetic:
                                graphics.rippleMaskSide = RippleHybridVFX.RippleSide.Gameplay;
                                break;
                            case RippleHybridVFX.RippleSide.Gameplay:
                                graphics.rippleMaskSide = RippleHybridVFX.RippleSide.Cosmetic;
                                break;
                        }

                        graphics.ActivateRippleHybrid(graphics.rippleActivationTime, previousSide);
                    }
                    // Hybrid state cycles Off to Cosmetic, Cosmetic to Gameplay, and Gameplay back
                    // to Cosmetic.
                    if (item?.grabbed?.graphicsModule is GraphicsModule hybridGraphics && hybridGraphics.rippleHybridState != 0)
                    {
                        switch (hybridGraphics.rippleHybridState)
                        {
                            case RippleHybridVFX.HybridState.Off:
                                hybridGraphics.rippleHybridState = RippleHybridVFX.HybridState.Cosmetic;
                                break;
                            case RippleHybridVFX.HybridState.Cosmetic:
                                hybridGraphics.rippleHybridState = RippleHybridVFX.HybridState.Gameplay;
                                break;
                            case RippleHybridVFX.HybridState.Gameplay:
                                hybridGraphics.rippleHybridState = RippleHybridVFX.HybridState.Cosmetic;
                                break;
                        }
                    }
                }
            }
            orig(self, newRippleLayer);
        }

        /// <summary>
        /// After the game's hide, a spinning crab whose hideTimer is under 80 gets a spin-out of
        /// 260 × DrillDuration ticks; for example, 1.5 gives 390.
        /// </summary>
        private void DrillCrab_Hide(On.Watcher.DrillCrab.orig_Hide orig, DrillCrab self, bool spin)
        {
            orig(self, spin);
            if (AtDefault(Options.DrillcrabDrillDuration))
            {
                return;
            }
            if (self.hideTimer < 80 && spin)
            {
                self.spinOutTimer = (int)(260 * DrillDuration);
            }
        }

        /// <summary>
        /// Off default, the game's panic is replaced. A crab that is not already spinning out gets
        /// hideTimer 400 and a spin-out of 200 × DrillDuration; for example, 0.5 gives 100 ticks. A
        /// crab already spinning is left alone.
        /// </summary>
        private void DrillCrab_Panic(On.Watcher.DrillCrab.orig_Panic orig, DrillCrab self)
        {
            if (AtDefault(Options.DrillcrabDrillDuration))
            {
                orig(self);
                return;
            }
            if (self.spinOutTimer <= 0)
            {
                self.hideTimer = 400;
                self.spinOutTimer = (int)(200 * DrillDuration);
            }
        }

        /// <summary>
        /// Overwrites the game's value every tick: with RippleRot on the creature no longer sits on
        /// both ripple sides, and with it off the flag is set to true.
        /// </summary>
        private void DaddyLongLegs_Update(On.DaddyLongLegs.orig_Update orig, DaddyLongLegs self, bool eu)
        {
            orig(self, eu);
            if (self != null && self.abstractCreature != null)
            {
                self.abstractCreature.rippleBothSides = !RippleRot;
            }
        }
        /// <summary>
        /// With LeechLeeching on, each grasp a leech has on a poisoned player drains some poison
        /// per tick. The rate is 10/3600 for jungle leeches, 0.14/180 for sea leeches and 0.064/360
        /// otherwise, multiplied by the current poison with a floor of 0.05. For example, a plain
        /// leech on poison 0.5 removes about 0.0000889 per tick.
        /// </summary>
        private void Leech_Update(On.Leech.orig_Update orig, Leech self, bool eu)
        {
            orig(self, eu);
            if (!LeechLeeching) return;
            foreach (var i in self.grasps)
            {
                if (i != null && i.grabbed != null && i.grabbed is Player player)
                {
                    if (player.injectedPoison > 0f)
                    {
                        float inject = player.injectedPoison;
                        float drain = ((self.jungleLeech) ? (10f / 3600f) : (self.seaLeech ? (0.14f / 180f) : (0.064f / 360f))) * Mathf.Max(player.injectedPoison, 0.05f);
                        player.injectedPoison = Mathf.Max(player.injectedPoison - drain, 0f);
                        // The amount actually removed, after clamping at 0, is injected into the
                        // leech in the player's poison colour.
                        self.InjectPoison(inject - player.injectedPoison, player.injectedPoisonColor);
                    }
                }
            }
        }

        /// <summary>
        /// The caller-info attributes supply the call-site position and member name; these always
        /// go to the debug log regardless of EnableDebugging.
        /// </summary>
        private void AdvancedLog(string msg, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string caller = null)
        {
            Logger.LogDebug("<LINE " + lineNumber + ", " + (caller ?? "?") + ">\nMESSAGE:\t" + msg + "\n\n");
        }

        private void AdvancedLog(Exception error, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string caller = null)
        {
            Logger.LogDebug("<LINE " + lineNumber + ", " + (caller ?? error.Source + ", " + error.TargetSite.Name) + ">\nERROR:\t" + error.ToString() + "\n\n");
        }

        /// <summary>
        /// Static variants that write through Unity's logger, usable from the nested classes and
        /// not gated by EnableDebugging.
        /// </summary>
        public static void IngameAdvancedLog(string msg, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string caller = null)
        {
            Debug.unityLogger.Log("<LINE " + lineNumber + ", " + (caller ?? "?") + ">\nMESSAGE:\n" + msg + "\n\n");
        }

        public static void IngameAdvancedLog(object msg, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string caller = null)
        {
            Debug.unityLogger.Log("<LINE " + lineNumber + ", " + (caller ?? "?") + ">\nMESSAGE:\n" + msg?.ToString() + "\n\n");
        }

        public static void IngameAdvancedLog(Exception error, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string caller = null)
        {
            Debug.unityLogger.Log("<LINE " + lineNumber + ", " + (caller ?? error.Source + ", " + error.TargetSite.Name) + ">\nERROR:\n" + error.ToString() + "\n\n");
        }

        /// <summary>
        /// Passes straight through to the game.
        /// </summary>
        private void Room_AddObject(On.Room.orig_AddObject orig, Room self, UpdatableAndDeletable obj)
        {
            orig(self, obj);
        }

        /// <summary>
        /// With LocustSpray on, players score 0 for the swarm, so it does not favour them.
        /// </summary>
        private float LocustSystem_SwarmScore_Creature(On.LocustSystem.orig_SwarmScore_Creature orig, LocustSystem self, Creature crit)
        {
            if (LocustSpray && crit is Player)
            {
                return 0f;
            }
            return orig(self, crit);
        }

        /// <summary>
        /// Off default, replaces the whole mud-pit update. It simulates surface waves and decays
        /// disturbance, slows and splashes chunks that touch the mud, and applies mud to creatures
        /// with durations scaled by MudDuration.
        /// </summary>
        private void MudPit_Update(On.MudPit.orig_Update orig, MudPit self, bool eu)
        {
            if (AtDefault(Options.MudDuration))
            {
                orig(self, eu);
                return;
            }
            // The surface arrays are resized to SegmentCount + 1 points whenever their length
            // disagrees.
            if (self.heights.Length != self.SegmentCount + 1)
            {
                Array.Resize(ref self.heights, self.SegmentCount + 1);
                Array.Resize(ref self.lastHeights, self.SegmentCount + 1);
                Array.Resize(ref self.disturbance, self.SegmentCount + 1);
                Array.Resize(ref self.lastDisturbance, self.SegmentCount + 1);
            }
            Array.Copy(self.heights, self.lastHeights, self.heights.Length);
            Array.Copy(self.disturbance, self.lastDisturbance, self.heights.Length);
            // Smoothing step: each point takes 0.9 of its own height plus 0.05 of each neighbour,
            // then is damped by 0.997. For example, previous heights 0, 10, 0 give a middle of
            // 8.973 and sides of 0.4985. The end points receive only one neighbour's share.
            for (int i = 0; i < self.heights.Length; i++)
            {
                float height = self.lastHeights[i] * 0.9f;
                if (i > 0)
                {
                    height += self.lastHeights[i - 1] * 0.05f;
                }
                if (i < self.heights.Length - 1)
                {
                    height += self.lastHeights[i + 1] * 0.05f;
                }
                self.heights[i] = height * 0.997f;
            }
            // Disturbance falls by 0.003 per tick and never goes below 0.
            for (int i = 0; i < self.disturbance.Length; i++)
            {
                self.disturbance[i] = Mathf.Max(self.disturbance[i] - 0.003f, 0f);
            }
            Rect rect = self.Rect;
            for (int i = 0; i < self.room.physicalObjects[1].Count; i++)
            {
                PhysicalObject obj = self.room.physicalObjects[1][i];
                // A rectangle around the object's first chunk, expanded by its collision range,
                // filters out objects nowhere near the pit.
                Rect objRect = RXRectExtensions.CloneWithExpansion(new Rect(obj.firstChunk.pos, Vector2.zero), obj.collisionRange);
                if (!rect.Overlaps(objRect))
                {
                    continue;
                }
                bool slowed = false;
                foreach (BodyChunk chunk in obj.bodyChunks)
                {
                    // Depth is chunk height above the surface top. Chunks more than one radius
                    // above are skipped. A submerged chunk spans its full radius; a partly raised
                    // one spans the chord half-width sqrt(r² − d²), for example 8 for radius 10 at
                    // depth 6.
                    float depth = chunk.pos.y - rect.yMax;
                    if (depth > chunk.rad)
                    {
                        continue;
                    }
                    float halfWidth = depth < 0f ? chunk.rad : Mathf.Sqrt(chunk.rad * chunk.rad - depth * depth);
                    // Point indexes under the chunk, clamped to the array. Equal start and end
                    // means the chunk covers no span, so it is skipped.
                    int start = Mathf.Clamp(self.GetPreviousPoint(chunk.pos.x - halfWidth), 0, self.heights.Length - 1);
                    int end = Mathf.Clamp(self.GetPreviousPoint(chunk.pos.x + halfWidth) + 1, 0, self.heights.Length - 1);
                    if (start == end)
                    {
                        continue;
                    }
                    // Only chunks moving faster than 1 are slowed. The strength grows with
                    // immersion (radius minus depth) and saturates at 5.
                    if (chunk.vel.magnitude > 1f)
                    {
                        slowed = true;
                        self.ChunkSlowdown(chunk, Mathf.InverseLerp(0f, 5f, chunk.rad - depth));
                    }
                    // A splash needs a fall faster than 9 per tick and a chunk bottom that crossed
                    // the surface this tick.
                    if (chunk.pos.y - chunk.lastPos.y < -9f && chunk.lastPos.y - chunk.rad > rect.yMax && chunk.pos.y - chunk.rad <= rect.yMax)
                    {
                        self.ChunkSplash(chunk);
                    }
                    // Across the span, t runs from 0 to 1. Horizontal velocity raises one side and
                    // lowers the other, heights are clamped to ±10, and disturbance eases 10%
                    // toward 1.
                    for (int j = start; j <= end; j++)
                    {
                        float t = (float)(j - start) / (end - start);
                        self.heights[j] += (t - 0.5f) * chunk.vel.x * 0.5f;
                        self.heights[j] = Mathf.Clamp(self.heights[j], -10f, 10f);
                        self.disturbance[j] = Mathf.Lerp(self.disturbance[j], 1f, 0.1f);
                    }
                }
                // Mud is applied once per object per tick when any of its chunks was slowed: 16 ×
                // MudDuration and 2400 × MudDuration, for example 32 and 4800 at a duration of 2.
                if (slowed && obj is Creature creature)
                {
                    creature.AddMud((int)(16f * MudDuration), (int)(2400f * MudDuration), self.color);
                }
            }
            self.SpawnBubbles();
        }

        private void Lizard_Bite(On.Lizard.orig_Bite orig, Lizard self, BodyChunk chunk)
        {
            orig(self, chunk);
            // The game's own bite stands while IndigoSpitDuration is at default, when the bite can't
            // take (the lizard already holds something and nobody holds it, or the prey is still
            // invincible from entering the room), and when there is no chunk.
            if (AtDefault(Options.IndigoSpitDuration) || ((self.grasps[0] != null && self.grabbedBy.Count == 0) || (chunk != null && chunk.owner is Creature owner && owner.newToRoomInvinsibility > 0)) || chunk == null)
            {
                return;
            }
            // A second grab is attempted after the game's bite. It always happens for prey the
            // lizard eats; for creatures lighter than 1.2 times the lizard it happens with a 50%
            // chance, and for non-creatures lighter than that it always happens.
            bool grabbed = false;
            if ((chunk.owner is Creature prey && self.AI.DynamicRelationship(prey.abstractCreature).type == CreatureTemplate.Relationship.Type.Eats) || (Random.value < 0.5f && chunk.owner.TotalMass < self.TotalMass * 1.2f) || (!(chunk.owner is Creature) && chunk.owner.TotalMass < self.TotalMass * 1.2f))
            {
                grabbed = self.Grab(chunk.owner, 0, chunk.index, Creature.Grasp.Shareability.CanOnlyShareWithNonExclusive, self.lizardParams.biteDominance * Random.value, true, true);
            }
            // Only an indigo lizard that grabbed a non-indigo creature applies mud. The mud hue
            // comes from the lizard's effect colour at full saturation, with durations of (1000 to
            // 1499) × IndigoSpitDuration and 3000 × IndigoSpitDuration. Seven sparks then burst
            // from ahead of the head.
            if (grabbed && self.room != null && chunk.owner is Creature victim && self.Template.type == WatcherEnums.CreatureTemplateType.IndigoLizard && victim.Template.type != WatcherEnums.CreatureTemplateType.IndigoLizard)
            {
                Vector3 hsl = RWCustom.Custom.RGB2HSL(self.effectColor);
                victim.AddMud((int)((1000 + Random.Range(0, 500)) * IndigoSpitDuration), (int)(3000f * IndigoSpitDuration), new HSLColor(hsl.x, 1f, 0.5f).rgb);
                Vector2 dir = RWCustom.Custom.DirVec(self.bodyChunks[1].pos, self.bodyChunks[0].pos);
                for (int i = 0; i < 7; i++)
                {
                    self.room.AddObject(new Spark(self.firstChunk.pos + dir * 20f + Random.insideUnitCircle * 10f, Random.insideUnitCircle * 4f + dir * 5f, self.effectColor, null, 20, 30));
                }
            }
        }

        /// <summary>
        /// HiddenRipples shrinks display intensity and scale by 1% each tick, to about 37% after
        /// 100 ticks. NoRippleTears hides the tear again every tick after the game's update.
        /// Exceptions are swallowed.
        /// </summary>
        private void CosmeticRipple_Update(On.Watcher.CosmeticRipple.orig_Update orig, CosmeticRipple self, bool eu)
        {
            orig(self, eu);
            try
            {
                if (self == null)
                {
                    return;
                }
                if (HiddenRipples)
                {
                    self.displayIntensity *= 0.99f;
                    self.displayScale *= 0.99f;
                }
                if (NoRippleTears && self.ripple != null)
                {
                    self.ripple.IsVisible = false;
                }
            }
            catch { }
        }

        /// <summary>
        /// Releases the grasp only when it holds exactly `held`. With sameRippleLayer set, a
        /// grabber on another layer keeps its hold; when the grasp has no grabber, the layer check
        /// is skipped.
        /// </summary>
        public void ReleaseFromGraspsIfHeld(Creature.Grasp holder, PhysicalObject held, bool sameRippleLayer = false)
        {
            if (holder?.grabber != null)
            {
                if (sameRippleLayer && !Plugin.SameRippleLayer(holder.grabber, held))
                {
                    return;
                }
            }
            if (holder != null && holder.grabbed != null && holder.grabbed == held)
            {
                holder.Release();
            }
        }

        /// <summary>
        /// A tentacle grabbing or connected to `held` is stunned for 5 ticks and loses its
        /// stickiness. The old stickiness is restored unless both its grab chunk and its connected
        /// chunk belong to `held`.
        /// </summary>
        public void ReleaseFromGraspsIfHeld(DaddyTentacle holder, PhysicalObject held, bool sameRippleLayer = false)
        {
            if (holder.owner != null)
            {
                if (sameRippleLayer && !Plugin.SameRippleLayer(holder.owner, held))
                {
                    return;
                }
            }
            if (holder != null && ((holder.grabChunk != null && holder.grabChunk.owner != null && holder.grabChunk.owner == held) || (holder.connectedChunk != null && holder.connectedChunk.owner != null && holder.connectedChunk.owner == held)))
            {
                holder.stun = 5;
                float sticky = holder.sticky;
                holder.sticky = 0f;
                if (holder?.grabChunk?.owner != held || holder?.connectedChunk?.owner != held)
                {
                    holder.sticky = sticky;
                }
            }
        }

        /// <summary>
        /// Releases every grasp the creature has on `held`, then, when tentacles are included,
        /// every rot tentacle of a daddy long legs or rot-module lizard. The layer check runs once
        /// here; the inner calls use their default of false.
        /// </summary>
        public void ReleaseFromGraspsIfHeld(Creature holder, PhysicalObject held, bool sameRippleLayer = false, bool TentaclesIncluded = true)
        {
            if (holder == null || held == null || (sameRippleLayer && !Plugin.SameRippleLayer(holder, held)))
            {
                return;
            }
            for (int i = 0; i < holder.grasps.Length; i++)
            {
                ReleaseFromGraspsIfHeld(holder.grasps[i], held);
            }
            if (TentaclesIncluded)
            {
                if (holder is DaddyLongLegs dll)
                {
                    foreach (var item in dll.RotTentacles)
                    {
                        ReleaseFromGraspsIfHeld(item, held);
                    }
                }
                if (holder is Lizard lizard)
                {
                    if (lizard.rotModule != null)
                    {
                        foreach (var item in lizard.rotModule.RotTentacles)
                        {
                            ReleaseFromGraspsIfHeld(item, held);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With GhostTentacles on, after the game handles the toggle, every hold between the player
        /// and a creature on another ripple layer is broken. That covers grasps on the player,
        /// grasps of any realised creature in the room, and rot tentacles, which are stunned for 10
        /// ticks and made non-sticky. Because this runs after orig, layers are compared as they
        /// stand once the toggle is done.
        /// </summary>
        private void Player_ToggleCamo(On.Player.orig_ToggleCamo orig, Player self)
        {
            orig(self);
            if (!GhostTentacles) return;
            LogDebug("Camo enabled");
            if (self != null)
            {
                LogDebug("Ripplespace!");
                if (self.grabbedBy != null)
                {
                    foreach (var grasp in self.grabbedBy)
                    {
                        if (grasp != null && grasp.grabber != null && !SameRippleLayer(grasp.grabber, self))
                        {
                            LogDebug($"Releasing player from {grasp.grabber?.Template?.name}");
                            grasp.Release();
                        }
                    }
                }
                if (self.room != null && self.room.abstractRoom != null && self.room.abstractRoom.creatures != null)
                {
                    foreach (var i in self.room.abstractRoom.creatures)
                    {
                        if (i != null && i.realizedCreature != null && !SameRippleLayer(i.realizedCreature, self))
                        {
                            foreach (Creature.Grasp grasp in i.realizedCreature.grasps)
                            {
                                if (grasp != null && grasp.grabbed != null && grasp.grabbed == self)
                                {
                                    grasp.Release();
                                }
                            }
                            if (i.realizedCreature is DaddyLongLegs dlls)
                            {
                                if (dlls != null)
                                {
                                    if (dlls.RotTentacles != null)
                                    {
                                        foreach (var rotTentacle in dlls.RotTentacles)
                                        {
                                            if (rotTentacle != null && ((rotTentacle.connectedChunk != null && rotTentacle.connectedChunk.owner != null && rotTentacle.connectedChunk.owner == self) || (rotTentacle.grabChunk != null && rotTentacle.grabChunk.owner != null && rotTentacle.grabChunk.owner == self)))
                                            {
                                                IngameAdvancedLog("Tentacle was holding a player, letting go");
                                                rotTentacle.stun = 10;
                                                rotTentacle.sticky = 0;
                                            }
                                        }
                                    }
                                }
                            }
                            if (i.realizedCreature is Lizard lizz)
                            {
                                if (lizz != null)
                                {
                                    if (lizz.rotModule != null)
                                    {
                                        if (lizz.rotModule.RotTentacles != null)
                                        {
                                            foreach (var rotTentacle in lizz.rotModule.RotTentacles)
                                            {
                                                if (rotTentacle != null && ((rotTentacle.connectedChunk != null && rotTentacle.connectedChunk.owner != null && rotTentacle.connectedChunk.owner == self) || (rotTentacle.grabChunk != null && rotTentacle.grabChunk.owner != null && rotTentacle.grabChunk.owner == self)))
                                                {
                                                    IngameAdvancedLog("Tentacle was holding a player, letting go");
                                                    rotTentacle.stun = 10;
                                                    rotTentacle.sticky = 0;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Room object wrapping one lizard. Friend and IsTamed are computed through GetFriend on
        /// each access.
        /// </summary>
        public class AdvLizardInfo : UpdatableAndDeletable
        {
            public Lizard lizard;
            public Creature Friend => GetFriend(lizard);
            public bool IsTamed => Friend != null;

            public AdvLizardInfo(Lizard lizard)
            {
                this.lizard = lizard;
            }
        }

        /// <summary>
        /// Forgets every tracked prey except the target, then adds the target with frustration 10.
        /// The loop runs backwards so ForgetPrey removals do not shift indexes not yet visited. The
        /// two lizard overloads below also switch the AI to Hunt.
        /// </summary>
        private void PrioritizePrey(Creature predator, Creature prey)
        {
            if (predator.abstractCreature.abstractAI.RealAI.preyTracker != null)
            {
                for (int j = predator.abstractCreature.abstractAI.RealAI.preyTracker.TotalTrackedPrey - 1; j >= 0; j--)
                {
                    Tracker.CreatureRepresentation trackedPrey = predator.abstractCreature.abstractAI.RealAI.preyTracker.GetTrackedPrey(j);
                    if (trackedPrey.representedCreature != prey.abstractCreature)
                    {
                        predator.abstractCreature.abstractAI.RealAI.preyTracker.ForgetPrey(trackedPrey.representedCreature);
                    }
                }
            }
            Tracker.CreatureRepresentation creatureRepresentation = predator.abstractCreature.abstractAI.RealAI.CreateTrackerRepresentationForCreature(prey.abstractCreature);
            predator.abstractCreature.abstractAI.RealAI.preyTracker.AddPrey(creatureRepresentation);
            predator.abstractCreature.abstractAI.RealAI.preyTracker.frustration = 10f;
        }
        private void PrioritizePrey(Lizard predator, Creature prey)
        {
            if (predator.AI.preyTracker != null)
            {
                for (int j = predator.AI.preyTracker.TotalTrackedPrey - 1; j >= 0; j--)
                {
                    Tracker.CreatureRepresentation trackedPrey = predator.AI.preyTracker.GetTrackedPrey(j);
                    if (trackedPrey.representedCreature != prey.abstractCreature)
                    {
                        predator.AI.preyTracker.ForgetPrey(trackedPrey.representedCreature);
                    }
                }
            }
            Tracker.CreatureRepresentation creatureRepresentation = predator.AI.CreateTrackerRepresentationForCreature(prey.abstractCreature);
            predator.AI.preyTracker.AddPrey(creatureRepresentation);
            predator.AI.preyTracker.frustration = 10f;
            predator.AI.behavior = LizardAI.Behavior.Hunt;
        }
        private void PrioritizePrey(LizardAI predator, Creature prey)
        {
            if (predator.preyTracker != null)
            {
                for (int j = predator.preyTracker.TotalTrackedPrey - 1; j >= 0; j--)
                {
                    Tracker.CreatureRepresentation trackedPrey = predator.preyTracker.GetTrackedPrey(j);
                    if (trackedPrey.representedCreature != prey.abstractCreature)
                    {
                        predator.preyTracker.ForgetPrey(trackedPrey.representedCreature);
                    }
                }
            }
            Tracker.CreatureRepresentation creatureRepresentation = predator.CreateTrackerRepresentationForCreature(prey.abstractCreature);
            predator.preyTracker.AddPrey(creatureRepresentation);
            predator.preyTracker.frustration = 10f;
            predator.behavior = LizardAI.Behavior.Hunt;
        }
        /// <summary>
        /// For basilisks, each realised player's mushroomCounter is zeroed when the lizard is their
        /// friend (TamedBasiliskFix), when the player is in ripplespace (always), or when the
        /// lizard is in a shelter (BasiliskShelterFix). For blizzard lizards under
        /// ProtectiveBlizzards, this method defends a grabbed friend and takes revenge on the
        /// friend's killer.
        /// </summary>
        public void Lizard_Update(On.Lizard.orig_Update orig, Lizard self, bool eu)
        {
            orig(self, eu);
            if (self.Template.type == WatcherEnums.CreatureTemplateType.BasiliskLizard)
            {
                for (int i = 0; i < self.room.world.game.Players.Count; i++)
                {
                    if (self.room.world.game.Players[i].realizedCreature == null)
                    {
                        continue;
                    }
                    Player creature = self.room.world.game.Players[i].realizedCreature as Player;
                    if (TamedBasiliskFix && IsFriend(self, creature))
                    {
                        creature.mushroomCounter = 0;
                    }
                    if (creature.rippleLevel >= 5f && creature.isCamo)
                    {
                        creature.mushroomCounter = 0;
                    }
                    if (BasiliskShelterFix && InShelter(self))
                    {
                        creature.mushroomCounter = 0;
                    }
                }
            }
            if (self.Template.type == WatcherEnums.CreatureTemplateType.BlizzardLizard && self.blizzardModule != null)
            {
                if (ProtectiveBlizzards)
                {
                    Creature friendInDanger = FriendInDanger(self);
                    if (friendInDanger != null && friendInDanger != self)
                    {
                        // Dropping all grasps frees the jaws before the lizard retargets the
                        // grabber.
                        self.LoseAllGrasps();
                        if (GetFriend(self) is Player p)
                        {
                            if (p.dead)
                            {
                                // A dead friend makes its grabber the shared `killer`, which later
                                // ticks and beam damage use for revenge.
                                killer = friendInDanger;
                            }
                        }
                        // While charging without a beam: above 180 the timer gains 20 or 5 at
                        // random, otherwise 1 about a sixth of the time (the roll must reach
                        // 0.8333 to round up). Past 300 the charge resets.
                        if (!self.blizzardModule.HasBeam && self.blizzardModule.beamTimer > 0)
                        {
                            self.blizzardModule.beamTimer += self.blizzardModule.beamTimer > 180 ? (Random.value >= 0.5f ? 20 : 5) : (int)Mathf.Round(Random.value * 0.6f);
                            if (self.blizzardModule.beamTimer > 300)
                            {
                                self.blizzardModule.beamTimer = 0;
                            }
                        }
                        if (self.AI.preyTracker != null)
                        {
                            for (int j = self.AI.preyTracker.TotalTrackedPrey - 1; j >= 0; j--)
                            {
                                Tracker.CreatureRepresentation trackedPrey = self.AI.preyTracker.GetTrackedPrey(j);
                                if (trackedPrey.representedCreature != friendInDanger.abstractCreature)
                                {
                                    LogDebug($"Friend in danger, no longer tracking: {trackedPrey.representedCreature.creatureTemplate.name}");
                                    self.AI.preyTracker.ForgetPrey(trackedPrey.representedCreature);
                                }
                            }
                        }

                        Tracker.CreatureRepresentation creatureRepresentation = self.AI.CreateTrackerRepresentationForCreature(friendInDanger.abstractCreature);
                        self.AI.preyTracker.AddPrey(creatureRepresentation);
                        self.AI.preyTracker.frustration = 10f;
                        self.AI.behavior = LizardAI.Behavior.Hunt;
                    }
                    // Revenge applies while the friend is dead and the killer is alive, or is a
                    // scavenger even if dead, and is not in a den.
                    if (GetFriend(self) is Player pl)
                    {
                        if (pl.dead && killer != null && (!killer.dead || killer is Scavenger) && !killer.abstractCreature.InDen)
                        {
                            if (killer is Scavenger)
                            {
                                // For a scavenger killer, every scavenger in the room is added as
                                // prey and non-scavenger prey is forgotten. Each pass resets
                                // frustration and Hunt.
                                foreach (var creature in self.room.abstractRoom.creatures)
                                {
                                    if (creature.creatureTemplate.type != CreatureTemplate.Type.Scavenger) continue;
                                    if (self.AI.preyTracker != null)
                                    {
                                        for (int j = self.AI.preyTracker.TotalTrackedPrey - 1; j >= 0; j--)
                                        {
                                            Tracker.CreatureRepresentation trackedPrey = self.AI.preyTracker.GetTrackedPrey(j);
                                            if (trackedPrey.representedCreature.creatureTemplate.type != CreatureTemplate.Type.Scavenger)
                                            {
                                                self.AI.preyTracker.ForgetPrey(trackedPrey.representedCreature);
                                            }
                                        }
                                    }

                                    Tracker.CreatureRepresentation creatureRepresentation = self.AI.CreateTrackerRepresentationForCreature(creature);
                                    self.AI.preyTracker.AddPrey(creatureRepresentation);
                                    self.AI.preyTracker.frustration = 10f;
                                    self.AI.behavior = LizardAI.Behavior.Hunt;
                                }
                            }
                            PrioritizePrey(self, killer);
                            // After targeting the killer, the beam timer grows by 1 on 20% of
                            // ticks while the beam is active, or by 5 with visual contact on the
                            // prey and 2 without while charging.
                            self.blizzardModule.beamTimer += self.blizzardModule.HasBeam ? (Random.value > 0.8f ? 1 : 0) : self.AI.preyTracker.MostAttractivePrey.VisualContact ? 5 : 2;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Replaces the game's collision handling entirely; orig is never called. The lizard sees
        /// the creature and grows angry at aggressive rivals it has not submitted to. It lowers
        /// temporary like by 0.05 toward a disliked player whose temporary like is still above
        /// -0.5. It then bites and applies basilisk poison.
        /// </summary>
        private void Lizard_Collide(On.Lizard.orig_Collide orig, Lizard self, PhysicalObject otherObject, int myChunk, int otherChunk)
        {
            if (otherObject is Creature)
            {
                self.AI.tracker.SeeCreature((otherObject as Creature).abstractCreature);
                if (self.AI.DynamicRelationship((otherObject as Creature).abstractCreature).type == CreatureTemplate.Relationship.Type.AgressiveRival && !(self.AI.submittedTo == (otherObject as Creature).abstractCreature))
                {
                    self.AI.agressionTracker.IncrementAnger(self.AI.tracker.RepresentationForObject(otherObject, false), 0.05f * self.AI.DynamicRelationship((otherObject as Creature).abstractCreature).intensity);
                }
                if (otherObject is Player && self.AI.LikeOfPlayer(self.AI.tracker.RepresentationForCreature((otherObject as Player).abstractCreature, false)) < 0.5f && self.LizardState.socialMemory.GetTempLike((otherObject as Player).abstractCreature.ID) > -0.5f)
                {
                    self.LizardState.socialMemory.GetOrInitiateRelationship((otherObject as Player).abstractCreature.ID).InfluenceTempLike(-0.05f);
                }
            }
            // A conscious lizard with an empty mouth bites anything it wants to kill. While
            // lounging, a hit on its head chunk bites directly; otherwise it attempts a bite
            // unless the lizard is player-controlled.
            if (self.Consious && self.grasps[0] == null && otherObject is Creature && self.AI.DynamicRelationship((otherObject as Creature).abstractCreature).GoForKill)
            {
                if (self.animation == Lizard.Animation.Lounge && myChunk == 0)
                {
                    self.Bite(otherObject.bodyChunks[otherChunk]);
                }
                else if (!self.safariControlled)
                {
                    self.AttemptBite(otherObject as Creature);
                }
            }
            // Basilisk contact poisons non-basilisk creatures by 0.0125 per collision.
            // NoPoisonBasilisks poisons only non-players. Otherwise the shelter fix stops all
            // poisoning in shelters, TamedBasiliskFix poisons only kill targets that are not the
            // lizard's friend, and the remaining case poisons only players outside ripplespace.
            // The shockwave and sound play only on the first dose, while poison is still 0.
            if (self.Template.type == WatcherEnums.CreatureTemplateType.BasiliskLizard && otherObject is Creature crit && !(crit is Lizard otherLizard && otherLizard.Template.type == WatcherEnums.CreatureTemplateType.BasiliskLizard))
            {
                float poison = 0.0125f;
                if (NoPoisonBasilisks)
                {
                    if (!(crit is Player))
                    {
                        if (crit.injectedPoison <= 0f)
                        {
                            self.room.AddObject(new ShockWave(otherObject.bodyChunks[otherChunk].pos, 150f, 0.025f, 7, false));
                            self.room.PlaySound(SoundID.Puffball_Eplode, otherObject.bodyChunks[otherChunk].pos, 0.8f, 0.8f);
                        }
                        crit.InjectPoison(poison, Color.Lerp(self.effectColor, new Color(0.5f, 0.5f, 0.5f), 0.025f));
                    }
                }
                else
                {
                    if (BasiliskShelterFix && self.room.abstractRoom.shelter)
                    {
                        return;
                    }
                    if (TamedBasiliskFix)
                    {
                        if (self.AI.DynamicRelationship(crit.abstractCreature).GoForKill && !IsFriend(self, crit))
                        {
                            if (crit.injectedPoison <= 0f)
                            {
                                self.room.AddObject(new ShockWave(otherObject.bodyChunks[otherChunk].pos, 150f, 0.025f, 7, false));
                                self.room.PlaySound(SoundID.Puffball_Eplode, otherObject.bodyChunks[otherChunk].pos, 0.8f, 0.8f);
                            }
                            crit.InjectPoison(poison, Color.Lerp(self.effectColor, new Color(0.5f, 0.5f, 0.5f), 0.025f));
                        }
                    }
                    else
                    {
                        if (crit is Player player && !InRipplespace(player))
                        {
                            if (crit.injectedPoison <= 0f)
                            {
                                self.room.AddObject(new ShockWave(otherObject.bodyChunks[otherChunk].pos, 150f, 0.025f, 7, false));
                                self.room.PlaySound(SoundID.Puffball_Eplode, otherObject.bodyChunks[otherChunk].pos, 0.8f, 0.8f);
                            }
                            crit.InjectPoison(poison, Color.Lerp(self.effectColor, new Color(0.5f, 0.5f, 0.5f), 0.025f));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// With ScoreGalore on, the game's ticker scoring is replaced so each ticker uses the same
        /// weights as GetTotalScore. Food counts 1, survives 10, deaths and quits -3, and time is
        /// value / 60 at -1, for example 4500 giving 75 at -1. Payload, FivePebbles and Ascension
        /// add fixed 100, 40 and 300.
        /// </summary>
        private void StoryGameStatisticsScreen_TickerIsDone(On.Menu.StoryGameStatisticsScreen.orig_TickerIsDone orig, StoryGameStatisticsScreen self, StoryGameStatisticsScreen.Ticker ticker)
        {
            if (!Plugin.ScoreGalore)
            {
                orig(self, ticker);
                return;
            }
            if (ticker.ID == StoryGameStatisticsScreen.TickerID.Food)
            {
                self.scoreKeeper.AddScoreAdder(ticker.getToValue, 1);
            }
            if (ticker.ID == StoryGameStatisticsScreen.TickerID.Survives)
            {
                self.scoreKeeper.AddScoreAdder(ticker.getToValue, 10);
            }
            if (ticker.ID == StoryGameStatisticsScreen.TickerID.Deaths)
            {
                self.scoreKeeper.AddScoreAdder(ticker.getToValue, -3);
            }
            if (ticker.ID == StoryGameStatisticsScreen.TickerID.Quits)
            {
                self.scoreKeeper.AddScoreAdder(ticker.getToValue, -3);
            }
            if (ticker.ID == StoryGameStatisticsScreen.TickerID.Time)
            {
                self.scoreKeeper.AddScoreAdder(ticker.getToValue / 60, -1);
            }
            if (ticker.ID == StoryGameStatisticsScreen.TickerID.Payload)
            {
                self.scoreKeeper.AddScoreAdder(100, 1);
            }
            if (ticker.ID == StoryGameStatisticsScreen.TickerID.FivePebbles)
            {
                self.scoreKeeper.AddScoreAdder(40, 1);
            }
            if (ticker.ID == StoryGameStatisticsScreen.TickerID.Ascension)
            {
                self.scoreKeeper.AddScoreAdder(300, 1);
            }
            // Kills use the story kill score and fall back to KillScore when it is 0. Any
            // exception leaves that ticker without a score.
            if (ticker.ID == StoryGameStatisticsScreen.TickerID.Kill)
            {
                try
                {
                    IconSymbol.IconSymbolData iconData = (ticker as StoryGameStatisticsScreen.KillsTable.KillTicker).symbol.iconData;
                    int score = 0;
                    try
                    {
                        score = StoryGameStatisticsScreen.GetNonSandboxKillscore(iconData.critType);
                    }
                    catch 
                    {
                    }
                    if (score == 0)
                    {
                        score = KillScore(iconData);
                    }
                    self.scoreKeeper.AddScoreAdder(score, ticker.getToValue);
                }
                catch {
                }
            }
            // MSC tickers: meeting each oracle 40, pearls read 20, the Gourmand quest 300, friends
            // saved 15.
            if (ModManager.MSC)
            {

                if (ticker.ID == MoreSlugcats.MoreSlugcatsEnums.TickerID.MetMoon)
                {
                    self.scoreKeeper.AddScoreAdder(ticker.getToValue, 40);
                }
                if (ticker.ID == MoreSlugcats.MoreSlugcatsEnums.TickerID.MetPebbles)
                {
                    self.scoreKeeper.AddScoreAdder(ticker.getToValue, 40);
                }
                if (ticker.ID == MoreSlugcats.MoreSlugcatsEnums.TickerID.PearlsRead)
                {
                    self.scoreKeeper.AddScoreAdder(ticker.getToValue, 20);
                }
                if (ticker.ID == MoreSlugcats.MoreSlugcatsEnums.TickerID.GourmandQuestFinished)
                {
                    self.scoreKeeper.AddScoreAdder(ticker.getToValue, 300);
                }
                if (ticker.ID == MoreSlugcats.MoreSlugcatsEnums.TickerID.FriendsSaved)
                {
                    self.scoreKeeper.AddScoreAdder(ticker.getToValue, 15);
                }
            }
        }
        private void RainWorld_OnModsInit(On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            orig(self);
            // Registers the options interface under the mod's ID.
            MachineConnector.SetRegisteredOI("quarovik.watcher-qol", new Options());
        }

        /// <summary>
        /// Runs each time a story HUD is built, so this is where per-cycle scoring state resets.
        /// The score goes back to 10 and charged time to 0, the average is taken from the current
        /// save, and the score counter and rot tracker parts are added when their options are on.
        /// </summary>
        private void HUD_InitSinglePlayerHud(On.HUD.HUD.orig_InitSinglePlayerHud orig, HUD.HUD self, RoomCamera cam)
        {
            orig(self, cam);
            if (!Plugin.ScoreGalore)
                return;
            if (self.rainWorld.processManager.currentMainLoop is RainWorldGame game && game.IsStorySession)
            {
                CurrentCycleScore = 10;
                currentCycleTime = 0;
                CurrentAverageScore = GetAverageScore(self.rainWorld.progression.currentSaveState);
                if (Plugin.IngameScoreTicker)
                    self.AddPart(new ScoreCounter(self) { DisplayedScore = CurrentCycleScore });
                if (Plugin.RotTracker)
                {
                    infectionTracker = new InfectionTracker(self);
                    self.AddPart(infectionTracker);
                }
            }
        }
        /// <summary>
        /// Player kills in story sessions score the victim's KillScore. The bonus shows after
        /// KillDelay × 40 ticks, for example 20 ticks for 0.5.
        /// </summary>
        private void CountKills(On.SocialEventRecognizer.orig_Killing orig, SocialEventRecognizer self, Creature killer, Creature victim)
        {
            orig(self, killer, victim);
            if (!Plugin.ScoreGalore)
                return;
            if (killer is Player && self.room.game.IsStorySession)
            {
                try
                {
                    IconSymbol.IconSymbolData symb = CreatureSymbol.SymbolDataFromCreature(victim.abstractCreature);
                    int score = 0;
                    try
                    {
                        score = KillScore(symb);
                    }
                    catch { }

                    AddCurrentCycleScore(self.room.game, score, symb, (int)(Options.KillDelay.Value * 40));
                }
                catch
                {
                    AddCurrentCycleScore(self.room.game, 0, CreatureSymbol.SymbolDataFromCreature(killer.abstractCreature), (int)(Options.KillDelay.Value * 40));
                }

            }
        }

        /// <summary>
        /// In story sessions with a Gourmand feast tracker, the method checks whether every
        /// cycle-progress entry was already positive before eating. The first meal that makes them
        /// all positive adds 300 (MSC only) in a fixed colour.
        /// </summary>
        private void CountGourd(On.PlayerSessionRecord.orig_AddEat orig, PlayerSessionRecord self, PhysicalObject eatenObject)
        {
            if (!Plugin.ScoreGalore)
            {
                orig(self, eatenObject);
                return;
            }
            if (eatenObject.room.game.session is StoryGameSession story && story.saveState.deathPersistentSaveData.winState.GetTracker(MoreSlugcats.MoreSlugcatsEnums.EndgameID.Gourmand, false) is WinState.GourFeastTracker c)
            {
                bool wasBefore = c.currentCycleProgress.All((int n) => n > 0);
                orig(self, eatenObject);
                if (!wasBefore && c.currentCycleProgress.All((int n) => n > 0))
                {
                    AddCurrentCycleScore(story.game, MSC(300), CreatureSymbol.SymbolDataFromCreature(story.Players[0]), new Color(0.94118f, 0.75686f, 0.59216f));
                }
            }
            else
            {
                orig(self, eatenObject);
            }
        }

        /// <summary>
        /// The score change is totFood after minus before, so only food the save actually credited
        /// counts. Story sessions only; otherwise the game's method runs alone.
        /// </summary>
        private void CountEat(On.Player.orig_AddFood orig, Player self, int add)
        {
            if (self.abstractCreature.world.game.session is StoryGameSession story && Plugin.ScoreGalore)
            {
                int foodBefore = story.saveState.totFood;
                orig(self, add);
                int foodAfter = story.saveState.totFood;
                AddCurrentCycleScore(story.game, foodAfter - foodBefore, Menu.Menu.MenuRGB(Menu.Menu.MenuColors.MediumGrey), stacks:true);
            }
            else
            orig(self, add);
        }

        /// <summary>
        /// Same before/after difference as CountEat, which comes out negative when food is removed;
        /// for example, losing 1 food gives -1.
        /// </summary>
        private void CountVomit(On.Player.orig_SubtractFood orig, Player self, int sub)
        {
            if (!Plugin.ScoreGalore)
            {
                orig(self, sub);
                return;
            }
            if (self.abstractCreature.world.game.session is StoryGameSession story)
            {
                int foodBefore = story.saveState.totFood;
                orig(self, sub);
                int foodAfter = story.saveState.totFood;
                AddCurrentCycleScore(story.game, foodAfter - foodBefore, new Color(0.61f, 0.83f, 0.16f), stacks: true);
            }
            else
                orig(self, sub);
        }
        private void CountTime(On.StoryGameSession.orig_TimeTick orig, StoryGameSession self, float dt)
        {
            orig(self, dt);
            if (!Plugin.ScoreGalore)
                return;
            if (self.playerSessionRecords != null && self.playerSessionRecords.Length > 0 && self.playerSessionRecords[0] != null)
            {
                // Each 2400 ticks of session time takes 1 point. currentCycleTime - elapsedMinutes
                // is negative here, so the score goes down. currentCycleTime is reset for a new
                // cycle with the cycle score, when the HUD starts.
                int elapsedMinutes = self.playerSessionRecords[0].time / 2400;
                if (currentCycleTime < elapsedMinutes)
                {
                    AddCurrentCycleScore(self.game, currentCycleTime - elapsedMinutes, new Color(0.66f, 0.6f, 0.6f), stacks: true); //gray
                    currentCycleTime = elapsedMinutes;
                }
            }
        }
        /// <summary>
        /// friendsSaved is captured before SessionEnded updates it. Each friend saved during the
        /// session adds 15 straight to CurrentCycleScore, with no HUD bonus, for every character
        /// except Artificer and only with MSC.
        /// </summary>
        private void CountFriendsSaved(On.SaveState.orig_SessionEnded orig, SaveState self, RainWorldGame game, bool survived, bool newMalnourished)
        {
            int friends = self.deathPersistentSaveData.friendsSaved;
            orig(self, game, survived, newMalnourished);
            if (!Plugin.ScoreGalore)
                return;
            if (self.saveStateNumber != MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Artificer) CurrentCycleScore += 15 * MSC(self.deathPersistentSaveData.friendsSaved - friends);
        }
        /// <summary>
        /// Oracle state is captured before the update, so each bonus fires only on the update where
        /// its value first changes. The first SS conversation and the first SL encounter each give
        /// 40 (MSC only, not for Red or Artificer). Seeing the green neuron gives 40 for everyone.
        /// </summary>
        private void CountMoonand5P(On.Oracle.orig_Update orig, Oracle self, bool eu)
        {
            MiscWorldSaveData misc = self.room.game.GetStorySession?.saveState?.miscWorldSaveData;
            if (misc == null || !Plugin.ScoreGalore)
            {
                orig(self, eu);
                return;
            }
            bool seen = misc.pebblesSeenGreenNeuron;
            int count = misc.SSaiConversationsHad;
            int encounters = misc.SLOracleState.playerEncounters;
            orig(self, eu);
            if (self.room.game.StoryCharacter != SlugcatStats.Name.Red && self.room.game.StoryCharacter != MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Artificer)
            {
                if (count == 0 && misc.SSaiConversationsHad > 0)
                {
                    AddCurrentCycleScore(self.room.game, MSC(40), new Color(1f, 0.4f, 0.8f)); //pink
                }
                if (encounters == 0 && misc.SLOracleState.playerEncounters > 0)
                {
                    AddCurrentCycleScore(self.room.game, MSC(40), new Color(0.12f, 0.45f, 0.55f)); //teal
                }
            }
            if (!seen && misc.pebblesSeenGreenNeuron)
            {
                AddCurrentCycleScore(self.room.game, 40, new Color(1f, 0.4f, 0.8f));
            }
        }
        private void CountReviveMoon(On.SLOracleWakeUpProcedure.orig_Update orig, SLOracleWakeUpProcedure self, bool eu)
        {
            MiscWorldSaveData misc = self.room.game.GetStorySession?.saveState?.miscWorldSaveData;
            if (misc == null || !Plugin.ScoreGalore)
            {
                orig(self, eu);
                return;
            }
            // The rescue swarmer is captured before orig so its icon is still available for the
            // bonus.
            NSHSwarmer s = self.resqueSwarmer;
            bool revived = misc.moonRevived;
            orig(self, eu);
            if (!revived && misc.moonRevived)
            {
                AddCurrentCycleScore(self.room.game, 100, ItemSymbol.SymbolDataFromItem(s.abstractPhysicalObject));
            }
        }
        private void CountPearl(On.SLOracleBehaviorHasMark.orig_GrabObject orig, SLOracleBehaviorHasMark self, PhysicalObject item)
        {
            // hasMet is evaluated before orig, which marks the pearl as significant, so only a
            // pearl read for the first time scores here.
            bool hasMet = item is DataPearl heldPearl && self.State.significantPearls.Contains(heldPearl.AbstractPearl.dataPearlType);
            orig(self, item);
            if (!Plugin.ScoreGalore)
                return;
            if (!hasMet && item is DataPearl pearl && self.State.significantPearls.Contains(pearl.AbstractPearl.dataPearlType) && self.oracle.room.game.StoryCharacter != SlugcatStats.Name.Red)
            {
                AddCurrentCycleScore(self.oracle.room.game, MSC(20), ItemSymbol.SymbolDataFromItem(pearl.abstractPhysicalObject));
            }
        }
        /// <summary>
        /// Like CountPearl, for the SS oracle's item conversations. It checks the SL oracle's
        /// significant-pearl list and applies no character exclusion.
        /// </summary>
        private void CountPearl5P(On.SSOracleBehavior.orig_StartItemConversation orig, SSOracleBehavior self, DataPearl item)
        {
            SLOrcacleState slState = self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState;
            bool hasMet = item is DataPearl pearl && slState.significantPearls.Contains(pearl.AbstractPearl.dataPearlType);
            orig(self, item);
            if (!Plugin.ScoreGalore)
                return;
            if (!hasMet && item is DataPearl p1 && slState.significantPearls.Contains(p1.AbstractPearl.dataPearlType))
            {
                AddCurrentCycleScore(self.oracle.room.game, MSC(20), ItemSymbol.SymbolDataFromItem(p1.abstractPhysicalObject));
            }
        }

        /// <summary>
        /// Adds three tickers above the left-hand buttons: Cycle from 0 to the cycle score,
        /// coloured against the average; Total from total minus cycle up to total; Average from the
        /// old average to the new one. Their animation clocks of 0, -60 and -120 make them start
        /// one after another.
        /// </summary>
        private void SleepAndDeathScreen_GetDataFromGame(On.Menu.SleepAndDeathScreen.orig_GetDataFromGame orig, SleepAndDeathScreen self, KarmaLadderScreen.SleepDeathScreenDataPackage package)
        {
            orig(self, package);
            if (!Options.ShowSleepScreen.Value || !Plugin.ScoreGalore) return;
            int endgameTokenCount = self.endgameTokens?.tokens.Count ?? 0;
            // The base height rises 40 per row of five endgame tokens; for example, 7 tokens gives
            // 28 + 80 = 108. An expedition passage adds another 59.
            Vector2 vector = new Vector2(self.LeftHandButtonsPosXAdd, 28f + 40f * Mathf.Ceil(endgameTokenCount / 5f));
            if (self.manager.rainWorld.ExpeditionMode && self.expPassage != null)
            {
                vector.y += 59f;
            }
            int newScore = CurrentCycleScore,
            totalScore = GetTotalScore(package.saveState),
            newAvg = CurrentAverageScore,
            avg = GetAverageScore(package.saveState);
            // Any death shows -3, the same penalty GetTotalScore charges per death.
            if (self.IsAnyDeath)
            {
                newScore = -3;
            }
            self.pages[0].subObjects.Add(new ScoreTicker(self.pages[0], vector + new Vector2(0f, 60f), self.Translate("Cycle :"))
            {
                start = 0,
                end = newScore,
                fmtAdd = true,
                numberColor = ScoreTextColor(newScore, newAvg),
            });
            self.pages[0].subObjects.Add(new ScoreTicker(self.pages[0], vector + new Vector2(0f, 30f), self.Translate("Total :"))
            {
                start = totalScore - newScore,
                end = totalScore,
                animationClock = -60,
            });
            self.pages[0].subObjects.Add(new ScoreTicker(self.pages[0], vector, self.Translate("Average :"))
            {
                start = newAvg,
                end = avg,
                animationClock = -120,
            });
        }

        private void SlugcatSelectMenu_ctor(On.Menu.SlugcatSelectMenu.orig_ctor orig, SlugcatSelectMenu self, ProcessManager manager)
        {
            orig(self, manager);
            if (!Plugin.ScoreGalore)
                return;
            // The checkbox sits 200 units left of the start button, shifted further by the
            // language's restart-text offset.
            float x = self.startButton.pos.x - 200f - SlugcatSelectMenu.GetRestartTextOffset(self.CurrLang);
            self.pages[0].subObjects.Add(new StatCheckBox(self, x));
        }
        /// <summary>
        /// With ScoreGalore on, the box checked and a save present, starting the game opens that
        /// character's statistics instead. The method sets player colours, clears the arena sitting
        /// and current save, loads the save state into redSaveState, remembers the character in
        /// viewStats, and fades the intro music. Otherwise the game starts normally.
        /// </summary>
        private void SlugcatSelectMenu_StartGame(On.Menu.SlugcatSelectMenu.orig_StartGame orig, SlugcatSelectMenu self, SlugcatStats.Name storyGameCharacter)
        {
            if (!Plugin.ScoreGalore)
            {
                orig(self, storyGameCharacter);
                return;
            }
            StatCheckBox box = self.pages[0].subObjects.OfType<StatCheckBox>().FirstOrDefault();
            if (box != null && box.Checked && self.manager.rainWorld.progression.IsThereASavedGame(storyGameCharacter))
            {
                SetCustomColors(self);
                self.manager.arenaSitting = null;
                self.manager.rainWorld.progression.currentSaveState = null;
                self.manager.rainWorld.progression.miscProgressionData.currentlySelectedSinglePlayerSlugcat = storyGameCharacter;
                self.redSaveState = self.manager.rainWorld.progression.GetOrInitiateSaveState(storyGameCharacter, null, self.manager.menuSetup, false);
                self.manager.RequestMainProcessSwitch(ProcessManager.ProcessID.Statistics);
                self.PlaySound(SoundID.MENU_Switch_Page_Out);
                viewStats = storyGameCharacter;
                if (self.manager.musicPlayer?.song is Music.IntroRollMusic)
                {
                    self.manager.musicPlayer.song.FadeOut(20f);
                }
            }
            else
            {
                orig(self, storyGameCharacter);
            }

        }

        private void SlugcatSelectMenu_ComingFromRedsStatistics(On.Menu.SlugcatSelectMenu.orig_ComingFromRedsStatistics orig, SlugcatSelectMenu self)
        {
            orig(self);
            // After the game's handling, redIsDead is recomputed: Red counts as dead when the save
            // records his death and its cycle has reached RedsCycles for the extra cycles, or when
            // the save has ascended.
            self.redIsDead = self.saveGameData.TryGetValue(SlugcatStats.Name.Red, out var saveGameData) && saveGameData != null && ((saveGameData.redsDeath && saveGameData.cycle >= RedsIllness.RedsCycles(saveGameData.redsExtraCycles)) || saveGameData.ascended);
        }

        /// <summary>
        /// For statistics opened through the checkbox, the background is Red_Ascend for an ascended
        /// save (except on the Saint slot under MSC). It is Red's death background when the last
        /// slot is Red and he died, and the sleep screen otherwise.
        /// </summary>
        private void StoryGameStatisticsScreen_AddBkgIllustration(On.Menu.StoryGameStatisticsScreen.orig_AddBkgIllustration orig, StoryGameStatisticsScreen self)
        {
            if (viewStats == null || !Plugin.ScoreGalore)
            {
                orig(self);
                return;
            }
            SlugcatSelectMenu.SaveGameData data = SlugcatSelectMenu.MineForSaveData(self.manager, viewStats);
            if (data != null && data.ascended && (!ModManager.MSC || RainWorld.lastActiveSaveSlot != MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Saint))
            {
                self.scene = new InteractiveMenuScene(self, self.pages[0], MenuScene.SceneID.Red_Ascend);
                self.pages[0].subObjects.Add(self.scene);
            }
            else if (RainWorld.lastActiveSaveSlot == SlugcatStats.Name.Red && data.redsDeath)
            {
                self.scene = new InteractiveMenuScene(self, self.pages[0], MenuScene.SceneID.RedsDeathStatisticsBkg);
                self.pages[0].subObjects.Add(self.scene);
            }
            else
            {
                self.scene = new InteractiveMenuScene(self, self.pages[0], MenuScene.SceneID.SleepScreen);
                self.pages[0].subObjects.Add(self.scene);
            }
            viewStats = null;
        }
        /// <summary>
        /// When MMF is on and custom colours are enabled for the slugcat on the current page, each
        /// stored "h,s,l" string is parsed in invariant culture and converted from HSL to RGB.
        /// Entries without a comma become (1,1,1). Otherwise custom colours are cleared to null.
        /// </summary>
        internal static void SetCustomColors(SlugcatSelectMenu self)
        {
            PlayerProgression.MiscProgressionData miscProgressionData = self.manager.rainWorld.progression.miscProgressionData;
            string value = self.slugcatColorOrder[self.slugcatPageIndex].value;
            if (ModManager.MMF && miscProgressionData.colorsEnabled.TryGetValue(value, out var value2) && value2)
            {
                List<Color> list = new List<Color>();
                for (int i = 0; i < miscProgressionData.colorChoices[value].Count; i++)
                {
                    Vector3 vector = new Vector3(1f, 1f, 1f);
                    if (miscProgressionData.colorChoices[value][i].Contains(","))
                    {
                        string[] array = miscProgressionData.colorChoices[value][i].Split(',');
                        vector = new Vector3(float.Parse(array[0], NumberStyles.Any, CultureInfo.InvariantCulture), float.Parse(array[1], NumberStyles.Any, CultureInfo.InvariantCulture), float.Parse(array[2], NumberStyles.Any, CultureInfo.InvariantCulture));
                    }
                    list.Add(RWCustom.Custom.HSL2RGB(vector[0], vector[1], vector[2]));
                }
                PlayerGraphics.customColors = list;
            }
            else
            {
                PlayerGraphics.customColors = null;
            }
        }

        /// <summary>
        /// Registers extra conversation IDs when the type is first initialised.
        /// </summary>
        public class PrinceConversationExtensions : Conversation.ID
        {
            public PrinceConversationExtensions(string value, bool register = false) : base(value, register)
            {
            }
            public static PrinceConversationExtensions PrinceSingularityConfusion = new PrinceConversationExtensions("PrinceSingularityConfusion", true);
            public static PrinceConversationExtensions PrinceSingularityShocked = new PrinceConversationExtensions("PrinceSingularityShocked", true);
            public static PrinceConversationExtensions PrinceFriendMourn = new PrinceConversationExtensions("PrinceFriendMourn", true);
            public static PrinceConversationExtensions PrinceGiftLizard = new PrinceConversationExtensions("PrinceGiftLizard", true);
            public static PrinceConversationExtensions PrinceGiftRotLizard = new PrinceConversationExtensions("PrinceGiftRotLizard", true);
            public static PrinceConversationExtensions PrinceGiftItem = new PrinceConversationExtensions("PrinceGiftItem", true);
            public static PrinceConversationExtensions PrinceGiftCreature = new PrinceConversationExtensions("PrinceGiftCreature", true);
            public static PrinceConversationExtensions PrinceGiftDeadCreature = new PrinceConversationExtensions("PrinceGiftDeadCreature", true);

        }

        /// <summary>
        /// Per-bomb tracker for the prince's reaction to a singularity bomb. It moves from confused
        /// (bomb active) to shocked (bomb gone). It then ends at once if the player lives, or after
        /// about 200 ticks of looking at a dead player. A paralysed prince removes it immediately.
        /// </summary>
        public class SingularityThrown : UpdatableAndDeletable
        {
            public MoreSlugcats.SingularityBomb bomb;
            public PrinceBehavior behavior;
            public bool confused;
            public bool shocked;
            public int LookAwayTimer;
            public bool StopLooking => LookAwayTimer > 200;
            public SingularityThrown(MoreSlugcats.SingularityBomb bomb, PrinceBehavior behavior)
            {
                IngameAdvancedLog("New bomb tracker made");
                this.bomb = bomb;
                this.behavior = behavior;
            }
            public override void Update(bool eu)
            {
                base.Update(eu);
                if (behavior.paralyzed)
                {
                    Destroy();
                }
                else
                {
                    // The confused speech plays once when the bomb activates, before any shock;
                    // the prince leans and looks at the bomb.
                    if (bomb != null && bomb.activateSingularity && !confused && !shocked)
                    {
                        confused = true;
                        behavior.dialogBox.Interrupt(behavior.Translate("Hm? What is this, Friend?"), 30);
                        behavior.dialogBox.NewMessage(behavior.Translate("It does not appear calm."), 30);
                        behavior.dialogBox.NewMessage(behavior.Translate("Is this a contribution?"), 30);
                        behavior.dialogBox.NewMessage(behavior.Translate("I'm not quite sure if my processes will be sufficient to dissolve this."), 30);
                        behavior.pose = PrinceBehavior.Pose.Lean;
                        behavior.lookPoint = bomb.firstChunk.pos;
                    }

                    if (bomb != null && !bomb.slatedForDeletetion && confused)
                    {
                        behavior.lookPoint = bomb.firstChunk.pos;
                    }
                    // A missing bomb, or one slated for deletion, triggers the shocked speech once
                    // and turns the prince away toward the player.
                    if ((bomb == null || (bomb != null && bomb.slatedForDeletetion)) && !shocked)
                    {
                        confused = false;
                        shocked = true;
                        behavior.dialogBox.Interrupt(behavior.Translate("..Ah."), 80);
                        behavior.dialogBox.NewMessage(behavior.Translate("I appreciate the offer, Friend."), 90);
                        behavior.dialogBox.NewMessage(behavior.Translate("..."), 80);
                        behavior.dialogBox.NewMessage(behavior.Translate("Though, I am afraid this is not a suitable contribution."), 90);
                        behavior.pose = PrinceBehavior.Pose.Away;
                        behavior.lookPoint = behavior.player.mainBodyChunk.pos;
                    }

                    // LookAwayTimer moving from 0 to 1 makes the two extra lines for a dead player
                    // play only once.
                    if (shocked && behavior.player.dead && LookAwayTimer == 0)
                    {
                        behavior.dialogBox.NewMessage(behavior.Translate("..."), 80);
                        behavior.dialogBox.NewMessage(behavior.Translate("Friend?"), 60);
                        LookAwayTimer++;
                    }
                    else if (shocked && !behavior.player.dead)
                    {
                        behavior.lookPoint = behavior.player.mainBodyChunk.pos;
                        IngameAdvancedLog("SingularityThrown instance destroyed");
                        Destroy();
                        return;
                    }
                    // The timer counts up each tick the player is dead, and the tracker ends once
                    // it passes 200.
                    if (behavior.player.dead && LookAwayTimer > 0)
                    {
                        behavior.lookPoint = behavior.player.mainBodyChunk.pos;
                        LookAwayTimer++;
                    }
                    
                    if (StopLooking)
                    {
                        IngameAdvancedLog("SingularityThrown instance destroyed");
                        Destroy();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Last creature taken to have killed the player, used by blizzard lizards for revenge.
        /// Spear hits and a friend's grabber set it, and the death screen clears it.
        /// </summary>
        private Creature killer;

        private void Spear_HitSomethingWithoutStopping(On.Spear.orig_HitSomethingWithoutStopping orig, Spear self, PhysicalObject obj, BodyChunk chunk, PhysicalObject.Appendage appendage)
        {
            orig(self, obj, chunk, appendage);
            // Rewritten after every spear hit: the thrower when the spear ended up stuck in a
            // Player, otherwise null.
            killer = self?.stuckInObject is Player ? self?.thrownBy : null;
        } 

        private void RainWorldGame_GoToDeathScreen(On.RainWorldGame.orig_GoToDeathScreen orig, RainWorldGame self)
        {
            orig(self);
            killer = null;
        }
        
        /// <summary>
        /// With ProtectiveBlizzards, a blizzard lizard that is not charging and sees the creature
        /// grabbing its friend builds view time by 10 per tick up to 220, and decays it by 1 per
        /// tick otherwise. The chance to start charging is 0.03 × (view time / 220) within 1200
        /// units and 0.05 × beyond. For example, at 110 view time a nearby lizard starts at 1.5%
        /// per tick.
        /// </summary>
        private void LizardAI_Update(On.LizardAI.orig_Update orig, LizardAI self)
        {
            orig(self);
            if (!ProtectiveBlizzards) return;
            if (self is { lizard.blizzardModule: not null } && ProtectiveBlizzards)
            {
                Creature creature;
                if (self.lizard.blizzardModule.beamTimer == 0 && (creature = FriendInDanger(self)) != null && self.VisualContact(creature.mainBodyChunk) && creature != self.lizard)
                {
                    self.lizard.blizzardModule.targetInViewTime = Mathf.Min(self.lizard.blizzardModule.targetInViewTime + 10, 220);
                    float distance = Vector2.Distance(creature.mainBodyChunk.pos, self.lizard.firstChunk.pos);
                    float viewFraction = Mathf.Min(self.lizard.blizzardModule.targetInViewTime / 220f, 1f);
                    if (distance < 1200f && Random.value < 0.03 * viewFraction)
                    {
                        // Setting beamTimer to 1 starts the charge that the module update then
                        // advances.
                        self.lizard.blizzardModule.beamTimer = 1;
                        self.lizard.room.AddObject(new ShockWave(self.lizard.firstChunk.pos, 530f, 0.045f, 9, false));
                        self.lizard.room.PlaySound(WatcherEnums.WatcherSoundID.BlizLiz_Pop, self.lizard.firstChunk.pos, 0.5f, 1f);
                        self.lizard.room.PlaySound(WatcherEnums.WatcherSoundID.BlizLiz_Charge, self.lizard.firstChunk.pos, 1f, 1f);
                    }
                    else if (distance >= 1200f && Random.value < 0.05 * viewFraction)
                    {
                        self.lizard.blizzardModule.beamTimer = 1;
                        self.lizard.room.AddObject(new ShockWave(self.lizard.firstChunk.pos, 530f, 0.045f, 9, false));
                        self.lizard.room.PlaySound(WatcherEnums.WatcherSoundID.BlizLiz_Pop, self.lizard.firstChunk.pos, 0.5f, 1f);
                        self.lizard.room.PlaySound(WatcherEnums.WatcherSoundID.BlizLiz_Charge, self.lizard.firstChunk.pos, 1f, 1f);
                    }
                }
                else if (self.lizard.blizzardModule.targetInViewTime > 0)
                {
                    self.lizard.blizzardModule.targetInViewTime--;
                }
            }

        }
        /// <summary>
        /// While the beam is active and the tamed friend is grabbed by another creature in the same
        /// room, the game's animation is replaced with aiming at that grabber. The jaw opens, the
        /// head is pulled toward the grabber's best-guess position bobbing up to 80 units
        /// vertically, and the legs push when there is no fall risk. A new tracker representation
        /// is created on each call.
        /// </summary>
        private float Lizard_ActAnimation(On.Lizard.orig_ActAnimation orig, Lizard self)
        {
            if(!ProtectiveBlizzards) return orig(self);
            if (self.blizzardModule != null && self.blizzardModule.HasBeam && TamedBlizzardLizardFix && GetFriend(self) is Player player && player.dangerGrasp != null && player.dangerGrasp.grabber is Creature dangerGrasp && dangerGrasp != self && self.abstractCreature.abstractAI.RealAI.CreateTrackerRepresentationForCreature(dangerGrasp.abstractCreature) is Tracker.CreatureRepresentation rep && rep.representedCreature != null && rep.representedCreature.Room == self.room.abstractRoom)
            {
                self.bodyWiggleCounter = 0;
                self.JawOpen = Mathf.Clamp(self.JawOpen + 0.2f, 0f, 1f);
                Vector2 a = self.room.MiddleOfTile(rep.BestGuessForPosition()) + new Vector2(0f, Mathf.Sin(self.blizzardModule.beamUpBobTime * 0.08f) * 80);
                Vector2 vector = self.room.MiddleOfTile(self.bodyChunks[1].pos);
                self.mainBodyChunk.vel += Vector2.ClampMagnitude(vector - RWCustom.Custom.DirVec(vector, a) * self.bodyChunkConnections[0].distance - self.mainBodyChunk.pos, 10f) / 5f;
                self.bodyChunks[1].vel += Vector2.ClampMagnitude(vector - self.bodyChunks[1].pos, 10f) / 5f;
                if (!self.AI.UnpleasantFallRisk(self.room.GetTilePosition(self.mainBodyChunk.pos)))
                {
                    Vector2 a2 = Vector2.Lerp(RWCustom.Custom.DirVec(self.mainBodyChunk.pos, a), RWCustom.Custom.DirVec(self.bodyChunks[1].pos, self.bodyChunks[0].pos), 0.5f);
                    self.mainBodyChunk.vel += a2 * 4f * self.LegsGripping;
                    self.bodyChunks[1].vel -= a2 * 2f * self.LegsGripping;
                    self.bodyChunks[2].vel -= a2 * 2f * self.LegsGripping;
                }
                self.JawOpen = 1f;
                return 0f;
            }
            return orig(self);
        }


        private void Player_Update(On.Player.orig_Update orig, Player self, bool eu)
        {
            orig(self, eu);
            if (!Plugin.PoisonHeal) return;
            if (self.injectedPoison > 0f)
            {
                // With PoisonHeal, poison falls by 0.0006277778 × poison per tick, with a floor of
                // 0.05 so small amounts still drain. For example, poison 1 drops 0.000628 per
                // tick, and any amount under 0.05 drops about 0.0000314.
                float decay = 0.0006277778f * Mathf.Max(self.injectedPoison, 0.05f);
                self.injectedPoison = Mathf.Max(self.injectedPoison - decay, 0f);
            }
        }

        /// <summary>
        /// Replaces the game's blizzard module update entirely; orig is never called. Beam timing,
        /// shield wind, charge shockwaves, sounds, smoke and beam damage are all produced here,
        /// with the option checks applied inside.
        /// </summary>
        private void LizardBlizzardModule_Update(On.Watcher.LizardBlizzardModule.orig_Update orig, LizardBlizzardModule self)
        {
            // An unconscious lizard with a spinning shield has a 4% chance per tick to jump its
            // beam timer to 900.
            if (!self.lizard.Consious && self.shieldSpinSpeed != 0f && UnityEngine.Random.value < 0.04f)
            {
                self.beamTimer = 900;
            }
            self.beamUpBobTime++;
            // The shield is open only while not charging and alive.
            self.openShield = (self.beamTimer == 0 && !self.lizard.dead);
            if (self.beamTimer > 0)
            {
                self.beamTimer++;
                // The timer advances faster while the lizard is conscious with prey, or defending
                // a grabbed friend under ProtectiveBlizzards while holding something, or whenever
                // it holds something. The extra is +7 (or +3 without ProtectiveBlizzards) with the
                // beam and +5 while charging. At 1000 the cycle resets.
                if ((self.lizard.Consious && ((self.lizard.AI != null && self.lizard.AI.preyTracker.MostAttractivePrey != null) || (self.lizard.grasps[0] != null && FriendInDanger(self.lizard) != null && self.lizard != FriendInDanger(self.lizard) && ProtectiveBlizzards))) || self.lizard.grasps[0] != null)
                {
                    self.beamTimer += self.HasBeam ? (ProtectiveBlizzards ? 7 : 3) : 5;
                }
                if (self.beamTimer >= 1000)
                {
                    self.beamTimer = 0;
                }
            }
            if (self.openShield)
            {
                if (self.shieldSpinSpeed == 0f)
                {
                    // A new spin starts at ±0.01 in a random direction and then ramps 0.01 per
                    // tick toward ±1.
                    self.shieldSpinSpeed = ((UnityEngine.Random.value > 0.5f) ? 0.01f : -0.01f);
                }
                self.shieldSpinSpeed = Mathf.MoveTowards(self.shieldSpinSpeed, self.shieldSpinSpeed > 0f ? 1f : -1f, 0.01f);
                for (int j = 0; j < self.lizard.room.physicalObjects.Length; j++)
                {
                    for (int k = 0; k < self.lizard.room.physicalObjects[j].Count; k++)
                    {
                        // Wind skips everything under NoBlizzardWind, as well as ripplespace
                        // players and the lizard itself. It also skips the whole shelter under
                        // BlizzardShelterFix, and friend players and dead creatures under
                        // TamedBlizzardLizardFix.
                        if (NoBlizzardWind) continue;
                        if (self.lizard.room.physicalObjects[j][k] is Player pl && InRipplespace(pl))
                        {
                            continue;
                        }
                        if (self.lizard.room.physicalObjects[j][k] == self.lizard)
                        {
                            continue;
                        }
                        if (InShelter(self.lizard) && BlizzardShelterFix)
                        {
                            continue;
                        }
                        if (TamedBlizzardLizardFix)
                        {
                            if (self.lizard.room.physicalObjects[j][k] is Player player && ((IsFriend(self.lizard, player) && TamedBlizzardLizardFix)))
                            {
                                continue;
                            }
                            if (self.lizard.room.physicalObjects[j][k] is Creature cret && cret.dead)
                            {
                                continue;
                            }
                        }
                        for (int l = 0; l < self.lizard.room.physicalObjects[j][k].bodyChunks.Length; l++)
                        {
                            BodyChunk bodyChunk = self.lizard.room.physicalObjects[j][k].bodyChunks[l];
                            if (Vector2.Distance(self.lizard.firstChunk.pos, bodyChunk.pos) < 170f)
                            {
                                // The push falls off linearly to 0 at 170 units. It is doubled
                                // with line of sight and halved without, gets a sideways part of
                                // 0.3 × spin, and the velocity change is divided by mass and
                                // capped at 10. For example, a visible chunk 85 units away gets an
                                // outward push of 1 before the mass division.
                                Vector2 vector = RWCustom.Custom.DirVec(self.lizard.firstChunk.pos, bodyChunk.pos) * (1f - Vector2.Distance(self.lizard.firstChunk.pos, bodyChunk.pos) / 170f) * (self.lizard.room.VisualContact(self.lizard.firstChunk.pos, bodyChunk.pos) ? 2f : 0.5f);
                                vector += RWCustom.Custom.PerpendicularVector(vector) * 0.3f * self.shieldSpinSpeed;
                                bodyChunk.vel += Vector2.ClampMagnitude(vector / bodyChunk.mass, 10f);
                            }
                        }
                    }
                }
            }
            else
            {
                self.shieldSpinSpeed = Mathf.MoveTowards(self.shieldSpinSpeed, 0f, 0.01f);
            }
            // Charge intensity is timer / 85, capped at 1. It is 0 past 85, at 0, or for a
            // conscious lizard with no prey and an empty mouth; otherwise it is cubed and doubled.
            // For example, timer 68 gives 0.8³ × 2 = 1.024, and a shockwave appears with chance
            // 0.4 × intensity.
            float chargeIntensity = Mathf.Min(self.beamTimer / 85f, 1f);
            if (self.beamTimer > 85 || self.beamTimer == 0 || (self.lizard.Consious && self.lizard.AI != null && self.lizard.AI.preyTracker.MostAttractivePrey == null && self.lizard.grasps[0] == null))
            {
                chargeIntensity = 0f;
            }
            else
            {
                chargeIntensity = Mathf.Pow(chargeIntensity, 3f) * 2f;
                if (UnityEngine.Random.value < chargeIntensity * 0.4f)
                {
                    Vector2 a = self.lizard.firstChunk.pos + RWCustom.Custom.DirVec(self.lizard.bodyChunks[1].pos, self.lizard.firstChunk.pos) * 40f;
                    self.lizard.room.AddObject(new ShockWave(a, 50f + 50f * chargeIntensity, 0.005f + 0.04f * chargeIntensity, 5, false));
                }
            }
            self.beamSound.Update();
            self.beamSound.pitch = 1f;
            self.beamSound.volume = (self.HasBeam ? 1f : 0f);
            // A spinning shield with no beam plays at half pitch and at a volume of |spin| × 0.25.
            // Cosmetic sprites between 20 and 300 units from the body swirl with the spin and are
            // drawn inward, more strongly the closer they are.
            if (self.shieldSpinSpeed != 0f)
            {
                self.beamSound.pos = self.lizard.firstChunk.pos;
                self.beamSound.pitch = (self.HasBeam ? 1f : 0.5f);
                self.beamSound.volume = (self.HasBeam ? 1f : Mathf.Abs(self.shieldSpinSpeed) * 0.25f);
                for (int i = 0; i < self.lizard.room.updateList.Count; i++)
                {
                    if (self.lizard.room.updateList[i] is CosmeticSprite && !(self.lizard.room.updateList[i] is Smoke.SmokeSystem))
                    {
                        var cosm = self.lizard.room.updateList[i] as CosmeticSprite;
                        float pushStrength = 0.5f;
                        Vector2 v = RWCustom.Custom.DirVec(self.lizard.bodyChunks[1].pos + Random.insideUnitCircle * 20f, cosm.pos);
                        if (Vector2.Distance(self.lizard.bodyChunks[1].pos, cosm.pos) > 20f)
                        {
                            float d = Vector2.Distance(self.lizard.bodyChunks[1].pos, cosm.pos);
                            if (d < 300f)
                            {
                                pushStrength *= 1f - d / 300f;
                                cosm.vel += RWCustom.Custom.PerpendicularVector(v) * self.shieldSpinSpeed * pushStrength * 3f;
                                cosm.vel += v * -2.5f * pushStrength;
                            }
                        }
                    }
                }
            }
            else
            {
                self.beamSound.pos = self.lizard.bodyChunks[0].pos;
            }
            if (self.lizard.graphicsModule != null)
            {
                // Smoke emitters are created lazily and only when the lizard has graphics.
                if (self.breathSmoke == null)
                {
                    self.breathSmoke = new Watcher.BlizzardBeamSmoke(self.lizard.room);
                    self.lizard.room.AddObject(self.breathSmoke);
                }
                if (self.shieldSmoke == null)
                {
                    self.shieldSmoke = new Watcher.BlizzardShieldSmoke(self.lizard.room);
                    self.lizard.room.AddObject(self.shieldSmoke);
                }
                Vector2 endPos = self.lizard.bodyChunks[0].pos;
                if (self.HasBeam)
                {
                    Vector2 vector = self.RayTraceBeamHitPos();
                    endPos = vector;
                    Vector2 a = RWCustom.Custom.DirVec(self.lizard.bodyChunks[0].pos, vector);
                    float beamLength = Vector2.Distance(self.lizard.bodyChunks[0].pos, vector);
                    for (int i = 0; i < 5; i++)
                    {
                        self.breathSmoke.EmitSmoke(self.lizard.firstChunk.pos, RWCustom.Custom.DirVec(self.lizard.bodyChunks[1].pos, self.lizard.bodyChunks[0].pos) * (30f + 20f * Random.value) + Random.insideUnitCircle * 10f, Random.value < 0.5f, 50f);
                    }
                    for (int i = 0; i < 4; i++)
                    {
                        self.breathSmoke.EmitSmoke(vector, RWCustom.Custom.DirVec(vector, self.lizard.bodyChunks[1].pos) * (5f + 20f * Random.value) + Random.insideUnitCircle * 5f, Random.value < 0.5f, 30f);
                    }
                    // A creature is hit when its nearest chunk's surface is within 10 units of the
                    // beam segment and that chunk is closer to the mouth than the beam's end.
                    for (int i = 0; i < self.lizard.room.abstractRoom.creatures.Count; i++)
                    {
                        if (self.lizard.room.abstractRoom.creatures[i].realizedCreature != null && self.lizard.room.abstractRoom.creatures[i].realizedCreature != self.lizard)
                        {
                            Creature creature = self.lizard.room.abstractRoom.creatures[i].realizedCreature;
                            float closestDistance = 1000f;
                            int closestChunk = -1;
                            for (int j = 0; j < creature.bodyChunks.Length; j++)
                            {
                                float chunkDistance = Vector2.Distance(RWCustom.Custom.ClosestPointOnLineSegment(self.lizard.bodyChunks[0].pos, vector, creature.bodyChunks[j].pos), creature.bodyChunks[j].pos) - creature.bodyChunks[j].rad;
                                if (chunkDistance < closestDistance)
                                {
                                    closestDistance = chunkDistance;
                                    closestChunk = j;
                                }
                            }
                            if (closestChunk != -1 && closestDistance < 10f && Vector2.Distance(self.lizard.bodyChunks[0].pos, creature.bodyChunks[closestChunk].pos) < beamLength)
                            {
                                if (creature is Player player)
                                {
                                    // A player takes 1.5 explosion damage on 20% of ticks. The
                                    // friend is spared when either ProtectiveBlizzards or
                                    // TamedBlizzardLizardFix is on, and any player is spared
                                    // inside a shelter under BlizzardShelterFix or while in
                                    // ripplespace.
                                    if ((!ProtectiveBlizzards && !TamedBlizzardLizardFix || !IsFriend(self.lizard, player)) && (!InShelter(self.lizard) || !BlizzardShelterFix) && Random.value < 0.2f && !InRipplespace(player))
                                    {
                                        creature.Violence(self.lizard.mainBodyChunk, a * 4f, creature.bodyChunks[closestChunk], null, Creature.DamageType.Explosion, 1.5f, 0f);
                                    }
                                }
                                else if (Random.value < 0.2f)
                                {
                                    // Other creatures are hit on 20% of ticks. With the protective
                                    // options, the friend's grabber takes 0.35 explosion damage
                                    // with 2 stun. While the friend is dead and `killer` qualifies
                                    // for revenge, whichever creature the beam hits takes 2
                                    // explosion damage with 2 stun. Otherwise, and without those
                                    // options, the hit is a 0.1 electric zap.
                                    if (ProtectiveBlizzards || TamedBlizzardLizardFix)
                                    {
                                        Creature friendInDanger = FriendInDanger(self.lizard);
                                        if (friendInDanger != null && friendInDanger != self.lizard && creature == friendInDanger)
                                        {
                                            creature.Violence(self.lizard.mainBodyChunk, a * 4f, creature.bodyChunks[closestChunk], null, Creature.DamageType.Explosion, 0.35f, 2f);
                                        }
                                        else if (GetFriend(self.lizard) is Creature crit && crit.dead && killer != null && (!killer.dead || killer is Scavenger) && !killer.abstractCreature.InDen)
                                        {
                                            creature.Violence(self.lizard.mainBodyChunk, a * 4f, creature.bodyChunks[closestChunk], null, Creature.DamageType.Explosion, 2f, 2f);
                                        }
                                        else
                                        {
                                            creature.Violence(self.lizard.mainBodyChunk, a * 4f, creature.bodyChunks[closestChunk], null, Creature.DamageType.Electric, 0.1f, 0f);
                                        }
                                    }
                                    else
                                    {
                                        creature.Violence(self.lizard.mainBodyChunk, a * 4f, creature.bodyChunks[closestChunk], null, Creature.DamageType.Electric, 0.1f, 0f);
                                    }
                                }
                                for (int k = 0; k < 2; k++)
                                {
                                    self.breathSmoke.EmitSmoke(creature.bodyChunks[closestChunk].pos, Random.insideUnitCircle * 15f, Random.value < 0.5f, 30f);
                                }
                                // The beam's sound endpoint moves to the hit chunk; with several
                                // hits, the last creature checked wins.
                                endPos = creature.bodyChunks[closestChunk].pos;
                            }
                        }
                    }
                    // Cosmetic sprites within 100 units of the beam are pushed along it by up to
                    // 5.
                    for (int i = 0; i < self.lizard.room.updateList.Count; i++)
                    {
                        if (self.lizard.room.updateList[i] is CosmeticSprite && !(self.lizard.room.updateList[i] is Smoke.SmokeSystem))
                        {
                            var cosmeticSprite = self.lizard.room.updateList[i] as CosmeticSprite;
                            float spriteDistance = Vector2.Distance(RWCustom.Custom.ClosestPointOnLineSegment(self.lizard.bodyChunks[0].pos, vector, cosmeticSprite.pos), cosmeticSprite.pos);
                            if (spriteDistance < 100f)
                            {
                                cosmeticSprite.vel += a * 5f * (1f - spriteDistance / 100f);
                            }
                        }
                    }
                }
                self.beamHitSound.Update();
                self.beamHitSound.pos = Vector2.Lerp(endPos, self.lizard.firstChunk.pos, 0.5f);
                self.beamHitSound.pitch = 1f;
                self.beamHitSound.volume = (self.HasBeam ? 1f : 0f);
                if (self.shieldSpinSpeed != 0f)
                {
                    for (int i = 0; i < 1; i++)
                    {
                        self.shieldSmoke.EmitSmoke(self.lizard.bodyChunks[Random.Range(0, 3)].pos + Random.insideUnitCircle * 80f, Random.insideUnitCircle.normalized * (3f + Random.value * 2f), self, Random.value < 0.3f, 100f);
                    }
                }
            }
            else
            {
                self.beamHitSound.Update();
                self.beamHitSound.pos = self.lizard.bodyChunks[0].pos;
                self.beamHitSound.volume = 0f;
            }
            // Smoke references are dropped once deleted or left in another room, so the next tick
            // recreates them in the lizard's current room.
            if (self.breathSmoke != null && (self.breathSmoke.slatedForDeletetion || !(self.breathSmoke.room == self.lizard.room)))
            {
                self.breathSmoke = null;
            }
            if (self.shieldSmoke != null && (self.shieldSmoke.slatedForDeletetion || !(self.shieldSmoke.room == self.lizard.room)))
            {
                self.shieldSmoke = null;
            }
            if (self.lizard.dead)
            {
                self.openShield = false;
            }
        }

        /// <summary>
        /// The AbstractCreature overloads require a realised Lizard.
        /// </summary>
        private bool IsRotted(Lizard lizard) => lizard.LizardState.rotType != LizardState.RotType.None;

        private bool IsRotted(LizardAI lizardAI) => lizardAI.lizard.LizardState.rotType != LizardState.RotType.None;

        private bool IsRotted(AbstractCreature abstractlizard) => (abstractlizard.realizedCreature as Lizard).LizardState.rotType != LizardState.RotType.None;

        /// <summary>
        /// Rot factor: Slight gives 1, Opossum 2, Full 3, and anything else 0.
        /// </summary>
        private int RotFac(Lizard lizard) => lizard.LizardState.rotType == LizardState.RotType.Slight ? 1 : lizard.LizardState.rotType == LizardState.RotType.Opossum ? 2 : lizard.LizardState.rotType == LizardState.RotType.Full ? 3 : 0;

        private int RotFac(LizardAI lizardAI) => lizardAI.lizard.LizardState.rotType == LizardState.RotType.Slight ? 1 : lizardAI.lizard.LizardState.rotType == LizardState.RotType.Opossum ? 2 : lizardAI.lizard.LizardState.rotType == LizardState.RotType.Full ? 3 : 0;

        private int RotFac(AbstractCreature abstractlizard) => (abstractlizard.realizedCreature as Lizard).LizardState.rotType == LizardState.RotType.Slight ? 1 : (abstractlizard.realizedCreature as Lizard).LizardState.rotType == LizardState.RotType.Opossum ? 2 : (abstractlizard.realizedCreature as Lizard).LizardState.rotType == LizardState.RotType.Full ? 3 : 0;


        /// <summary>
        /// Replaces the game's gift handling; orig is never called. Rotted lizards ignore gifts
        /// unless TameableRottedLizards is on. When like is above -0.9, like and temporary like
        /// rise by amounts that depend on whether the gift is dead and on rot. For example, a live
        /// gift to a fully rotted lizard gives 0.375 and 0.45, and a dead gift to an unrotted one
        /// gives 1.2 and 1.7, each divided by the taming difficulty.
        /// </summary>
        private void LizardAI_GiftRecieved(On.LizardAI.orig_GiftRecieved orig, LizardAI self, SocialEventRecognizer.OwnedItemOnGround giftOfferedToMe)
        {
            SocialMemory.Relationship socialMemory = self.creature.realizedCreature.State.socialMemory.GetOrInitiateRelationship(giftOfferedToMe.owner.abstractCreature.ID);
            if (IsRotted(self) && !TameableRottedLizards) return;
            bool deadness = giftOfferedToMe.item is Creature && (giftOfferedToMe.item as Creature).dead;
            if (socialMemory.like > -0.9f)
            {
                if (ModManager.MSC && self.lizard.room.game.session is ArenaGameSession && self.lizard.room.game.GetArenaGameSession.arenaSitting.gameTypeSetup.gameType == MoreSlugcats.MoreSlugcatsEnums.GameTypeID.Challenge && self.lizard.room.game.GetArenaGameSession.arenaSitting.gameTypeSetup.challengeMeta.tamingDifficultyMultiplier > 0)
                {
                    // In MSC challenge arenas the divisor is the challenge's taming multiplier /
                    // 10, so a multiplier of 20 halves the gain.
                    float multiplier = self.lizard.room.game.GetArenaGameSession.arenaSitting.gameTypeSetup.challengeMeta.tamingDifficultyMultiplier / 10f;

                    socialMemory.InfluenceLike((deadness ? (IsRotted(self) ? 1f - (0.125f * RotFac(self)) : 1.2f) : IsRotted(self) ? 0.5f - (0.0416f * RotFac(self)) : 0.6f) / multiplier);
                    socialMemory.InfluenceTempLike((deadness ? (IsRotted(self) ? 1.4f - (0.16666f * RotFac(self)) : 1.7f) : IsRotted(self) ? 0.7f - (0.08333f * RotFac(self)) : 0.9f) / multiplier);
                }
                else
                {

                    socialMemory.InfluenceLike((deadness ? (IsRotted(self) ? 1f - (0.125f * RotFac(self)) : 1.2f) : IsRotted(self) ? 0.5f - (0.0416f * RotFac(self)) : 0.6f) / self.friendTracker.tamingDifficlty);
                    socialMemory.InfluenceTempLike((deadness ? (IsRotted(self) ? 1.4f - (0.16666f * RotFac(self)) : 1.7f) : IsRotted(self) ? 0.7f - (0.08333f * RotFac(self)) : 0.9f) / self.friendTracker.tamingDifficlty);
                }
            }
            if (giftOfferedToMe.owner is Player)
            {
                // A player giver also raises the community's like of that player: the player
                // number in story sessions, player 0 elsewhere.
                self.creature.world.game.session.creatureCommunities.InfluenceLikeOfPlayer(self.creature.creatureTemplate.communityID, self.creature.world.RegionNumber, self.creature.world.game.session is StoryGameSession ? (giftOfferedToMe.owner as Player).playerState.playerNumber : 0, 0.1f, 0.2f, 0.1f);
            }
            if (ModManager.MMF && MoreSlugcats.MMF.cfgExtraLizardSounds.Value && self.lizard.voice.articulationIndex != MoreSlugcats.MMFEnums.LizardVoiceEmotion.Love.Index)
            {
                self.lizard.voice.MakeSound(MoreSlugcats.MMFEnums.LizardVoiceEmotion.Love, 1f);
            }
        }
        /// <summary>
        /// The game's collision runs unchanged unless a conscious, live barnacle touches a
        /// non-barnacle creature while BarnacleImprovements or AngryBugs is on. The panic length is
        /// drawn from 600 to 1999 ticks for players and scavengers, and from 400 to 1799 ticks for
        /// other creatures.
        /// </summary>
        public void Barnacle_Collide(On.Watcher.Barnacle.orig_Collide orig, Watcher.Barnacle self, PhysicalObject otherObject, int myChunk, int otherChunk)
        {
            if (!(otherObject is Creature crit && !(otherObject is Watcher.Barnacle) && !self.dead && self.Consious) || (!BarnacleImprovements && !AngryBugs)) 
            { 
                orig(self, otherObject, myChunk, otherChunk);
            }
            else
            {
                double panic = Random.Range(otherObject is Player || otherObject is Scavenger ? 600 : 400, otherObject is Player || otherObject is Scavenger ? 2000 : 1800);
                // A kill attempt requires a shelled barnacle, a conscious target, an expired shake
                // cooldown, and idle or travelling behaviour.
                bool kill = self.hasShell && otherObject is Creature && (otherObject as Creature).Consious && self.shakeCooldown <= 0 && (self.AI.behavior == BarnacleAI.Behavior.Idle || self.AI.behavior == BarnacleAI.Behavior.Travelling);
                // Under AngryBugs, a fire bug drops its eggs and multiplies the panic by 50.
                // Without BarnacleImprovements, panic is applied right after the game's collision
                // and the held-item scaling is skipped.
                if (kill && AngryBugs)
                {
                    if (otherObject is EggBug egg && egg.FireBug)
                    {
                        egg.DropEggs();
                        panic *= 50;
                    }
                    if (!BarnacleImprovements)
                    {
                        orig(self, otherObject, myChunk, otherChunk);
                        self.AI.temporaryPanic = (int)panic;
                        self.AI.ShufflePanicSpot(false);
                        return;
                    }
                }
                // Each held item multiplies the panic: rock or unswollen water nut 1.05, lily puck
                // 1.15, spear 1.2, electric spear 1.35, explosive spear 1.5, scavenger bomb 2,
                // fire egg 2.1, singularity bomb 4 with a call, and barnacle 20 shelled or 10 bare
                // with a call. Two spears compound to 1.44.
                if (crit.grasps != null && BarnacleImprovements)
                {
                    foreach (var g in crit.grasps)
                    {
                        if (g == null || g?.grabbed == null)
                            continue;
                        if (g.grabbed is Rock || g.grabbed is WaterNut)
                        {
                            if (g.grabbed is WaterNut wn)
                            {
                                if (wn.swellCounter > 0)
                                    continue;
                            }
                            panic *= 1.05;
                        }
                        else if (g.grabbed is MoreSlugcats.LillyPuck)
                        {
                            panic *= 1.15;
                        }
                        else if ((g.grabbed is Spear && !(g.grabbed is ExplosiveSpear)) || g.grabbed is MoreSlugcats.ElectricSpear)
                        {
                            panic *= g.grabbed is MoreSlugcats.ElectricSpear ? 1.35f : 1.2f;
                        }
                        else if (g.grabbed is ExplosiveSpear)
                        {
                            panic *= 1.5;
                        }
                        else if (g.grabbed is ScavengerBomb)
                        {
                            panic *= 2;
                        }
                        else if (g.grabbed is MoreSlugcats.FireEgg)
                        {
                            panic *= 2.1;
                        }
                        else if (g.grabbed is MoreSlugcats.SingularityBomb)
                        {
                            panic *= 4;
                            self.room.PlaySound(WatcherEnums.WatcherSoundID.Barnacle_Travel_Call, self.mainBodyChunk, false, kill ? 0.1f : 0.2f, 1f);
                        }
                        else if (g.grabbed is Watcher.Barnacle barn)
                        {
                            panic *= barn.hasShell ? 20 : 10;
                            self.room.PlaySound(WatcherEnums.WatcherSoundID.Barnacle_Travel_Call, self.mainBodyChunk, false, kill ? 0.3f : 0.6f, 1f);
                        }

                    }
                }
                // A contact that is not a kill attempt panics 1.4 times longer; for example, a
                // base of 1000 with one spear gives 1680. Panic is set after orig so it replaces
                // whatever value the game's collision left.
                panic *= kill ? 1f : 1.4f;
                orig(self, otherObject, myChunk, otherChunk);
                self.AI.temporaryPanic = (int)panic;
                self.AI.ShufflePanicSpot(false);
            }
        }
    }
}
