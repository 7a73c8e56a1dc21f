// Plain stand-in for the hook namespace that MonoMod HookGen generates from the game's assembly,
// which can't be had here. Each On.X.Y event holds the handlers for the stand-in's method X.Y; the
// stand-in's method runs them around its own plain body: the last registered hook is outermost,
// each gets the next as orig, and the innermost orig is the body.
using System;

namespace On
{
    internal static class HookChain
    {
        internal static TOrig Wrap<THook, TOrig>(THook hooks, TOrig body, Func<THook, TOrig, TOrig> bind) where THook : Delegate
        {
            if (hooks != null)
            {
                foreach (THook hook in hooks.GetInvocationList())
                {
                    body = bind(hook, body);
                }
            }
            return body;
        }
    }
}

namespace On
{
    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public static event hook_OnModsInit OnModsInit;
        internal static orig_OnModsInit Run_OnModsInit(orig_OnModsInit body) => HookChain.Wrap(OnModsInit, body, (hook, orig) => (self) => hook(orig, self));
    }

    public static class SocialEventRecognizer
    {
        public delegate void orig_Killing(global::SocialEventRecognizer self, global::Creature killer, global::Creature victim);
        public delegate void hook_Killing(orig_Killing orig, global::SocialEventRecognizer self, global::Creature killer, global::Creature victim);
        public static event hook_Killing Killing;
        internal static orig_Killing Run_Killing(orig_Killing body) => HookChain.Wrap(Killing, body, (hook, orig) => (self, killer, victim) => hook(orig, self, killer, victim));
    }

    public static class PlayerSessionRecord
    {
        public delegate void orig_AddEat(global::PlayerSessionRecord self, global::PhysicalObject eatenObject);
        public delegate void hook_AddEat(orig_AddEat orig, global::PlayerSessionRecord self, global::PhysicalObject eatenObject);
        public static event hook_AddEat AddEat;
        internal static orig_AddEat Run_AddEat(orig_AddEat body) => HookChain.Wrap(AddEat, body, (hook, orig) => (self, eatenObject) => hook(orig, self, eatenObject));
    }

    public static class Player
    {
        public delegate void orig_AddFood(global::Player self, int add);
        public delegate void hook_AddFood(orig_AddFood orig, global::Player self, int add);
        public static event hook_AddFood AddFood;
        internal static orig_AddFood Run_AddFood(orig_AddFood body) => HookChain.Wrap(AddFood, body, (hook, orig) => (self, add) => hook(orig, self, add));

        public delegate void orig_SubtractFood(global::Player self, int sub);
        public delegate void hook_SubtractFood(orig_SubtractFood orig, global::Player self, int sub);
        public static event hook_SubtractFood SubtractFood;
        internal static orig_SubtractFood Run_SubtractFood(orig_SubtractFood body) => HookChain.Wrap(SubtractFood, body, (hook, orig) => (self, sub) => hook(orig, self, sub));

        public delegate void orig_ToggleCamo(global::Player self);
        public delegate void hook_ToggleCamo(orig_ToggleCamo orig, global::Player self);
        public static event hook_ToggleCamo ToggleCamo;
        internal static orig_ToggleCamo Run_ToggleCamo(orig_ToggleCamo body) => HookChain.Wrap(ToggleCamo, body, (hook, orig) => (self) => hook(orig, self));

        public delegate void orig_Update(global::Player self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Player self, bool eu);
        public static event hook_Update Update;
        internal static orig_Update Run_Update(orig_Update body) => HookChain.Wrap(Update, body, (hook, orig) => (self, eu) => hook(orig, self, eu));

        public delegate void orig_CamoUpdate(global::Player self);
        public delegate void hook_CamoUpdate(orig_CamoUpdate orig, global::Player self);
        public static event hook_CamoUpdate CamoUpdate;
        internal static orig_CamoUpdate Run_CamoUpdate(orig_CamoUpdate body) => HookChain.Wrap(CamoUpdate, body, (hook, orig) => (self) => hook(orig, self));

        public delegate void orig_RippleSpawnInteractions(global::Player self);
        public delegate void hook_RippleSpawnInteractions(orig_RippleSpawnInteractions orig, global::Player self);
        public static event hook_RippleSpawnInteractions RippleSpawnInteractions;
        internal static orig_RippleSpawnInteractions Run_RippleSpawnInteractions(orig_RippleSpawnInteractions body) => HookChain.Wrap(RippleSpawnInteractions, body, (hook, orig) => (self) => hook(orig, self));
    }

    public static class StoryGameSession
    {
        public delegate void orig_TimeTick(global::StoryGameSession self, float dt);
        public delegate void hook_TimeTick(orig_TimeTick orig, global::StoryGameSession self, float dt);
        public static event hook_TimeTick TimeTick;
        internal static orig_TimeTick Run_TimeTick(orig_TimeTick body) => HookChain.Wrap(TimeTick, body, (hook, orig) => (self, dt) => hook(orig, self, dt));
    }

    public static class SaveState
    {
        public delegate void orig_SessionEnded(global::SaveState self, global::RainWorldGame game, bool survived, bool newMalnourished);
        public delegate void hook_SessionEnded(orig_SessionEnded orig, global::SaveState self, global::RainWorldGame game, bool survived, bool newMalnourished);
        public static event hook_SessionEnded SessionEnded;
        internal static orig_SessionEnded Run_SessionEnded(orig_SessionEnded body) => HookChain.Wrap(SessionEnded, body, (hook, orig) => (self, game, survived, newMalnourished) => hook(orig, self, game, survived, newMalnourished));
    }

    public static class Oracle
    {
        public delegate void orig_Update(global::Oracle self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Oracle self, bool eu);
        public static event hook_Update Update;
        internal static orig_Update Run_Update(orig_Update body) => HookChain.Wrap(Update, body, (hook, orig) => (self, eu) => hook(orig, self, eu));
    }

    public static class SLOracleWakeUpProcedure
    {
        public delegate void orig_Update(global::SLOracleWakeUpProcedure self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::SLOracleWakeUpProcedure self, bool eu);
        public static event hook_Update Update;
        internal static orig_Update Run_Update(orig_Update body) => HookChain.Wrap(Update, body, (hook, orig) => (self, eu) => hook(orig, self, eu));
    }

    public static class SLOracleBehaviorHasMark
    {
        public delegate void orig_GrabObject(global::SLOracleBehaviorHasMark self, global::PhysicalObject item);
        public delegate void hook_GrabObject(orig_GrabObject orig, global::SLOracleBehaviorHasMark self, global::PhysicalObject item);
        public static event hook_GrabObject GrabObject;
        internal static orig_GrabObject Run_GrabObject(orig_GrabObject body) => HookChain.Wrap(GrabObject, body, (hook, orig) => (self, item) => hook(orig, self, item));
    }

    public static class SSOracleBehavior
    {
        public delegate void orig_StartItemConversation(global::SSOracleBehavior self, global::DataPearl item);
        public delegate void hook_StartItemConversation(orig_StartItemConversation orig, global::SSOracleBehavior self, global::DataPearl item);
        public static event hook_StartItemConversation StartItemConversation;
        internal static orig_StartItemConversation Run_StartItemConversation(orig_StartItemConversation body) => HookChain.Wrap(StartItemConversation, body, (hook, orig) => (self, item) => hook(orig, self, item));
    }

    public static class Lizard
    {
        public delegate void orig_Collide(global::Lizard self, global::PhysicalObject otherObject, int myChunk, int otherChunk);
        public delegate void hook_Collide(orig_Collide orig, global::Lizard self, global::PhysicalObject otherObject, int myChunk, int otherChunk);
        public static event hook_Collide Collide;
        internal static orig_Collide Run_Collide(orig_Collide body) => HookChain.Wrap(Collide, body, (hook, orig) => (self, otherObject, myChunk, otherChunk) => hook(orig, self, otherObject, myChunk, otherChunk));

        public delegate void orig_Update(global::Lizard self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Lizard self, bool eu);
        public static event hook_Update Update;
        internal static orig_Update Run_Update(orig_Update body) => HookChain.Wrap(Update, body, (hook, orig) => (self, eu) => hook(orig, self, eu));

        public delegate float orig_ActAnimation(global::Lizard self);
        public delegate float hook_ActAnimation(orig_ActAnimation orig, global::Lizard self);
        public static event hook_ActAnimation ActAnimation;
        internal static orig_ActAnimation Run_ActAnimation(orig_ActAnimation body) => HookChain.Wrap(ActAnimation, body, (hook, orig) => (self) => hook(orig, self));

        public delegate void orig_Bite(global::Lizard self, global::BodyChunk chunk);
        public delegate void hook_Bite(orig_Bite orig, global::Lizard self, global::BodyChunk chunk);
        public static event hook_Bite Bite;
        internal static orig_Bite Run_Bite(orig_Bite body) => HookChain.Wrap(Bite, body, (hook, orig) => (self, chunk) => hook(orig, self, chunk));
    }

    public static class LizardAI
    {
        public delegate void orig_GiftRecieved(global::LizardAI self, global::SocialEventRecognizer.OwnedItemOnGround giftOfferedToMe);
        public delegate void hook_GiftRecieved(orig_GiftRecieved orig, global::LizardAI self, global::SocialEventRecognizer.OwnedItemOnGround giftOfferedToMe);
        public static event hook_GiftRecieved GiftRecieved;
        internal static orig_GiftRecieved Run_GiftRecieved(orig_GiftRecieved body) => HookChain.Wrap(GiftRecieved, body, (hook, orig) => (self, giftOfferedToMe) => hook(orig, self, giftOfferedToMe));

        public delegate void orig_Update(global::LizardAI self);
        public delegate void hook_Update(orig_Update orig, global::LizardAI self);
        public static event hook_Update Update;
        internal static orig_Update Run_Update(orig_Update body) => HookChain.Wrap(Update, body, (hook, orig) => (self) => hook(orig, self));
    }

    public static class RainWorldGame
    {
        public delegate void orig_GoToDeathScreen(global::RainWorldGame self);
        public delegate void hook_GoToDeathScreen(orig_GoToDeathScreen orig, global::RainWorldGame self);
        public static event hook_GoToDeathScreen GoToDeathScreen;
        internal static orig_GoToDeathScreen Run_GoToDeathScreen(orig_GoToDeathScreen body) => HookChain.Wrap(GoToDeathScreen, body, (hook, orig) => (self) => hook(orig, self));
    }

    public static class Spear
    {
        public delegate void orig_HitSomethingWithoutStopping(global::Spear self, global::PhysicalObject obj, global::BodyChunk chunk, global::PhysicalObject.Appendage appendage);
        public delegate void hook_HitSomethingWithoutStopping(orig_HitSomethingWithoutStopping orig, global::Spear self, global::PhysicalObject obj, global::BodyChunk chunk, global::PhysicalObject.Appendage appendage);
        public static event hook_HitSomethingWithoutStopping HitSomethingWithoutStopping;
        internal static orig_HitSomethingWithoutStopping Run_HitSomethingWithoutStopping(orig_HitSomethingWithoutStopping body) => HookChain.Wrap(HitSomethingWithoutStopping, body, (hook, orig) => (self, obj, chunk, appendage) => hook(orig, self, obj, chunk, appendage));
    }

    public static class MudPit
    {
        public delegate void orig_Update(global::MudPit self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::MudPit self, bool eu);
        public static event hook_Update Update;
        internal static orig_Update Run_Update(orig_Update body) => HookChain.Wrap(Update, body, (hook, orig) => (self, eu) => hook(orig, self, eu));
    }

    public static class Leech
    {
        public delegate void orig_Update(global::Leech self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Leech self, bool eu);
        public static event hook_Update Update;
        internal static orig_Update Run_Update(orig_Update body) => HookChain.Wrap(Update, body, (hook, orig) => (self, eu) => hook(orig, self, eu));
    }

    public static class Room
    {
        public delegate void orig_AddObject(global::Room self, global::UpdatableAndDeletable obj);
        public delegate void hook_AddObject(orig_AddObject orig, global::Room self, global::UpdatableAndDeletable obj);
        public static event hook_AddObject AddObject;
        internal static orig_AddObject Run_AddObject(orig_AddObject body) => HookChain.Wrap(AddObject, body, (hook, orig) => (self, obj) => hook(orig, self, obj));

        public delegate void orig_MaterializeRippleSpawn(global::Room self, global::UnityEngine.Vector2 spawnPos, global::Room.RippleSpawnSource source);
        public delegate void hook_MaterializeRippleSpawn(orig_MaterializeRippleSpawn orig, global::Room self, global::UnityEngine.Vector2 spawnPos, global::Room.RippleSpawnSource source);
        public static event hook_MaterializeRippleSpawn MaterializeRippleSpawn;
        internal static orig_MaterializeRippleSpawn Run_MaterializeRippleSpawn(orig_MaterializeRippleSpawn body) => HookChain.Wrap(MaterializeRippleSpawn, body, (hook, orig) => (self, spawnPos, source) => hook(orig, self, spawnPos, source));
    }

    public static class LocustSystem
    {
        public delegate float orig_SwarmScore_Creature(global::LocustSystem self, global::Creature crit);
        public delegate float hook_SwarmScore_Creature(orig_SwarmScore_Creature orig, global::LocustSystem self, global::Creature crit);
        public static event hook_SwarmScore_Creature SwarmScore_Creature;
        internal static orig_SwarmScore_Creature Run_SwarmScore_Creature(orig_SwarmScore_Creature body) => HookChain.Wrap(SwarmScore_Creature, body, (hook, orig) => (self, crit) => hook(orig, self, crit));
    }

    public static class VoidSpawn
    {
        public delegate void orig_Update(global::VoidSpawn self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::VoidSpawn self, bool eu);
        public static event hook_Update Update;
        internal static orig_Update Run_Update(orig_Update body) => HookChain.Wrap(Update, body, (hook, orig) => (self, eu) => hook(orig, self, eu));
    }

    public static class DaddyLongLegs
    {
        public delegate void orig_Update(global::DaddyLongLegs self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::DaddyLongLegs self, bool eu);
        public static event hook_Update Update;
        internal static orig_Update Run_Update(orig_Update body) => HookChain.Wrap(Update, body, (hook, orig) => (self, eu) => hook(orig, self, eu));
    }

    public static class PhysicalObject
    {
        public delegate void orig_ChangeRippleLayer(global::PhysicalObject self, int newRippleLayer);
        public delegate void hook_ChangeRippleLayer(orig_ChangeRippleLayer orig, global::PhysicalObject self, int newRippleLayer);
        public static event hook_ChangeRippleLayer ChangeRippleLayer;
        internal static orig_ChangeRippleLayer Run_ChangeRippleLayer(orig_ChangeRippleLayer body) => HookChain.Wrap(ChangeRippleLayer, body, (hook, orig) => (self, newRippleLayer) => hook(orig, self, newRippleLayer));
    }

    public static class RegionState
    {
        /// <summary>
        /// Only the orig delegate is declared for this method, with no hook delegate, event or Run_
        /// method, so no handler can be registered for it here; HookGen generates all three for
        /// each hookable method.
        /// </summary>
        public delegate bool orig_InfectRegionRoomWithSentientRot(global::RegionState self, float amount, string roomName);
    }
}

namespace On.HUD
{
    public static class HUD
    {
        public delegate void orig_InitSinglePlayerHud(global::HUD.HUD self, global::RoomCamera cam);
        public delegate void hook_InitSinglePlayerHud(orig_InitSinglePlayerHud orig, global::HUD.HUD self, global::RoomCamera cam);
        public static event hook_InitSinglePlayerHud InitSinglePlayerHud;
        internal static orig_InitSinglePlayerHud Run_InitSinglePlayerHud(orig_InitSinglePlayerHud body) => HookChain.Wrap(InitSinglePlayerHud, body, (hook, orig) => (self, cam) => hook(orig, self, cam));
    }
}

namespace On.Menu
{
    public static class SleepAndDeathScreen
    {
        public delegate void orig_GetDataFromGame(global::Menu.SleepAndDeathScreen self, global::Menu.KarmaLadderScreen.SleepDeathScreenDataPackage package);
        public delegate void hook_GetDataFromGame(orig_GetDataFromGame orig, global::Menu.SleepAndDeathScreen self, global::Menu.KarmaLadderScreen.SleepDeathScreenDataPackage package);
        public static event hook_GetDataFromGame GetDataFromGame;
        internal static orig_GetDataFromGame Run_GetDataFromGame(orig_GetDataFromGame body) => HookChain.Wrap(GetDataFromGame, body, (hook, orig) => (self, package) => hook(orig, self, package));

        public delegate string orig_UpdateInfoText(global::Menu.SleepAndDeathScreen self);
        public delegate string hook_UpdateInfoText(orig_UpdateInfoText orig, global::Menu.SleepAndDeathScreen self);
        public static event hook_UpdateInfoText UpdateInfoText;
        internal static orig_UpdateInfoText Run_UpdateInfoText(orig_UpdateInfoText body) => HookChain.Wrap(UpdateInfoText, body, (hook, orig) => (self) => hook(orig, self));
    }

    public static class SlugcatSelectMenu
    {
        public delegate void orig_ctor(global::Menu.SlugcatSelectMenu self, global::ProcessManager manager);
        public delegate void hook_ctor(orig_ctor orig, global::Menu.SlugcatSelectMenu self, global::ProcessManager manager);
        public static event hook_ctor ctor;
        internal static orig_ctor Run_ctor(orig_ctor body) => HookChain.Wrap(ctor, body, (hook, orig) => (self, manager) => hook(orig, self, manager));

        public delegate void orig_StartGame(global::Menu.SlugcatSelectMenu self, global::SlugcatStats.Name storyGameCharacter);
        public delegate void hook_StartGame(orig_StartGame orig, global::Menu.SlugcatSelectMenu self, global::SlugcatStats.Name storyGameCharacter);
        public static event hook_StartGame StartGame;
        internal static orig_StartGame Run_StartGame(orig_StartGame body) => HookChain.Wrap(StartGame, body, (hook, orig) => (self, storyGameCharacter) => hook(orig, self, storyGameCharacter));

        public delegate void orig_ComingFromRedsStatistics(global::Menu.SlugcatSelectMenu self);
        public delegate void hook_ComingFromRedsStatistics(orig_ComingFromRedsStatistics orig, global::Menu.SlugcatSelectMenu self);
        public static event hook_ComingFromRedsStatistics ComingFromRedsStatistics;
        internal static orig_ComingFromRedsStatistics Run_ComingFromRedsStatistics(orig_ComingFromRedsStatistics body) => HookChain.Wrap(ComingFromRedsStatistics, body, (hook, orig) => (self) => hook(orig, self));
    }

    public static class StoryGameStatisticsScreen
    {
        public delegate void orig_AddBkgIllustration(global::Menu.StoryGameStatisticsScreen self);
        public delegate void hook_AddBkgIllustration(orig_AddBkgIllustration orig, global::Menu.StoryGameStatisticsScreen self);
        public static event hook_AddBkgIllustration AddBkgIllustration;
        internal static orig_AddBkgIllustration Run_AddBkgIllustration(orig_AddBkgIllustration body) => HookChain.Wrap(AddBkgIllustration, body, (hook, orig) => (self) => hook(orig, self));

        public delegate void orig_TickerIsDone(global::Menu.StoryGameStatisticsScreen self, global::Menu.StoryGameStatisticsScreen.Ticker ticker);
        public delegate void hook_TickerIsDone(orig_TickerIsDone orig, global::Menu.StoryGameStatisticsScreen self, global::Menu.StoryGameStatisticsScreen.Ticker ticker);
        public static event hook_TickerIsDone TickerIsDone;
        internal static orig_TickerIsDone Run_TickerIsDone(orig_TickerIsDone body) => HookChain.Wrap(TickerIsDone, body, (hook, orig) => (self, ticker) => hook(orig, self, ticker));
    }
}

namespace On.Watcher
{
    public static class LizardBlizzardModule
    {
        public delegate void orig_Update(global::Watcher.LizardBlizzardModule self);
        public delegate void hook_Update(orig_Update orig, global::Watcher.LizardBlizzardModule self);
        public static event hook_Update Update;
        internal static orig_Update Run_Update(orig_Update body) => HookChain.Wrap(Update, body, (hook, orig) => (self) => hook(orig, self));
    }

    public static class Barnacle
    {
        public delegate void orig_Collide(global::Watcher.Barnacle self, global::PhysicalObject otherObject, int myChunk, int otherChunk);
        public delegate void hook_Collide(orig_Collide orig, global::Watcher.Barnacle self, global::PhysicalObject otherObject, int myChunk, int otherChunk);
        public static event hook_Collide Collide;
        internal static orig_Collide Run_Collide(orig_Collide body) => HookChain.Wrap(Collide, body, (hook, orig) => (self, otherObject, myChunk, otherChunk) => hook(orig, self, otherObject, myChunk, otherChunk));
    }

    public static class CosmeticRipple
    {
        public delegate void orig_Update(global::Watcher.CosmeticRipple self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Watcher.CosmeticRipple self, bool eu);
        public static event hook_Update Update;
        internal static orig_Update Run_Update(orig_Update body) => HookChain.Wrap(Update, body, (hook, orig) => (self, eu) => hook(orig, self, eu));

        public delegate void orig_RippleUpdate(global::Watcher.CosmeticRipple self);
        public delegate void hook_RippleUpdate(orig_RippleUpdate orig, global::Watcher.CosmeticRipple self);
        public static event hook_RippleUpdate RippleUpdate;
        internal static orig_RippleUpdate Run_RippleUpdate(orig_RippleUpdate body) => HookChain.Wrap(RippleUpdate, body, (hook, orig) => (self) => hook(orig, self));
    }

    public static class PrinceBehavior
    {
        public delegate void orig_Update(global::Watcher.PrinceBehavior self);
        public delegate void hook_Update(orig_Update orig, global::Watcher.PrinceBehavior self);
        public static event hook_Update Update;
        internal static orig_Update Run_Update(orig_Update body) => HookChain.Wrap(Update, body, (hook, orig) => (self) => hook(orig, self));

        public delegate void orig_AcknowledgePlayerGift(global::Watcher.PrinceBehavior self);
        public delegate void hook_AcknowledgePlayerGift(orig_AcknowledgePlayerGift orig, global::Watcher.PrinceBehavior self);
        public static event hook_AcknowledgePlayerGift AcknowledgePlayerGift;
        internal static orig_AcknowledgePlayerGift Run_AcknowledgePlayerGift(orig_AcknowledgePlayerGift body) => HookChain.Wrap(AcknowledgePlayerGift, body, (hook, orig) => (self) => hook(orig, self));

        public delegate void orig_AcknowledgePlayerCamouflage(global::Watcher.PrinceBehavior self);
        public delegate void hook_AcknowledgePlayerCamouflage(orig_AcknowledgePlayerCamouflage orig, global::Watcher.PrinceBehavior self);
        public static event hook_AcknowledgePlayerCamouflage AcknowledgePlayerCamouflage;
        internal static orig_AcknowledgePlayerCamouflage Run_AcknowledgePlayerCamouflage(orig_AcknowledgePlayerCamouflage body) => HookChain.Wrap(AcknowledgePlayerCamouflage, body, (hook, orig) => (self) => hook(orig, self));

        public delegate void orig_TalkToDeadPlayer(global::Watcher.PrinceBehavior self);
        public delegate void hook_TalkToDeadPlayer(orig_TalkToDeadPlayer orig, global::Watcher.PrinceBehavior self);
        public static event hook_TalkToDeadPlayer TalkToDeadPlayer;
        internal static orig_TalkToDeadPlayer Run_TalkToDeadPlayer(orig_TalkToDeadPlayer body) => HookChain.Wrap(TalkToDeadPlayer, body, (hook, orig) => (self) => hook(orig, self));
    }

    public static class DrillCrab
    {
        public delegate void orig_Hide(global::Watcher.DrillCrab self, bool spin);
        public delegate void hook_Hide(orig_Hide orig, global::Watcher.DrillCrab self, bool spin);
        public static event hook_Hide Hide;
        internal static orig_Hide Run_Hide(orig_Hide body) => HookChain.Wrap(Hide, body, (hook, orig) => (self, spin) => hook(orig, self, spin));

        public delegate void orig_Panic(global::Watcher.DrillCrab self);
        public delegate void hook_Panic(orig_Panic orig, global::Watcher.DrillCrab self);
        public static event hook_Panic Panic;
        internal static orig_Panic Run_Panic(orig_Panic body) => HookChain.Wrap(Panic, body, (hook, orig) => (self) => hook(orig, self));
    }
}
