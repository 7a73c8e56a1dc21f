/*
 * Tests the mod's scoring: a per-cycle score kept in the static Plugin.CurrentCycleScore, an
 * on-screen counter with popups on the story HUD, one-time bonuses for story events, tickers on
 * the sleep and death screens, and the statistics screen opened from the select menu. Most tests
 * build a fresh Setup and start a HUD through Hud, which resets the cycle score. They then measure
 * what a single action adds with Gain. Settings are switched through Setup.Set or ModManager.MSC
 * before the action they should affect, because the hooks read them when that action runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Menu;
using UnityEngine;
using Xunit;
using MSCName = MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName;
using Stats = Menu.StoryGameStatisticsScreen;

namespace WatcherQOL.Tests;

public class ScoreTests
{
    // A story HUD started as the game starts a cycle; this resets the cycle score to 10.
    static HUD.HUD Hud(Setup s)
    {
        // The second container is the one Texts reads; the counter's label, the popups and the
        // kill icons all end up there.
        var hud = new HUD.HUD(new[] { new FContainer(), new FContainer() }, s.rainWorld, s.player);
        // This call is where the cycle score is reset and, only when cfgIngameScoreTicker is on,
        // the ScoreCounter part is added, as the first check in
        // PopupsStackByColourShowIconsAndFadeAway shows.
        hud.InitSinglePlayerHud(s.game.cameras[0]);
        return hud;
    }

    static int Gain(Action act)
    {
        // The score is static, so it outlives a Setup; Gain reads the difference and gives 0 for
        // an action the hooks ignore.
        int before = Plugin.CurrentCycleScore;
        act();
        return Plugin.CurrentCycleScore - before;
    }

    static Creature Crit(Setup s, CreatureTemplate.Type type) => s.Add(new Creature(s.Abstract(type)));

    static PhysicalObject Item(Setup s, AbstractPhysicalObject.AbstractObjectType type) => s.Add(new PhysicalObject(new AbstractPhysicalObject(s.world, type, null, default, s.game.GetNewID())));

    static DataPearl Pearl(Setup s, DataPearl.AbstractDataPearl.DataPearlType type) => s.Add(new DataPearl(new DataPearl.AbstractDataPearl(s.world, default, s.game.GetNewID(), type)));

    /// <summary>
    /// Labels give their text and sprites their element name, so icons appear as names such as
    /// "Kill_PinkLizard"; a child that is neither a label nor a sprite would fail the cast.
    /// </summary>
    static string[] Texts(HUD.HUD hud) => hud.fContainers[1].children.Select(n => n is FLabel l ? l.text : ((FSprite)n).element).ToArray();

    // The counter starts at 10, food stacks into one popup, and a kill lands after its delay.
    [Fact]
    public void ScoreCounterShowsCycleScoreAndLandsKillAfterItsDelay()
    {
        var s = new Setup();
        Setup.Set("cfgIngameScoreTicker", true);
        var hud = Hud(s);
        var counter = hud.parts.OfType<ScoreCounter>().Single();
        Assert.Equal(10, counter.DisplayedScore);
        s.player.AddFood(1);
        s.player.AddFood(2);
        // Worked score: 10 from the reset + 1 + 2 food + 4 for a green lizard = 17, already
        // counted before any HUD update.
        s.room.socialEventRecognizer.Killing(s.player, Crit(s, CreatureTemplate.Type.GreenLizard));
        Assert.Equal(17, Plugin.CurrentCycleScore);
        hud.Update();
        // Both food gains sit in one "+3" popup, and the kill has no popup yet because its delay
        // has not run out.
        Assert.Equal(new[] { "0", "+3" }, Texts(hud));
        for (int i = 1; i < 199; i++) hud.Update();
        // After 199 updates only the food has landed: 10 + 3 = 13.
        Assert.Equal(13, counter.DisplayedScore);
        hud.Update();
        // On the 200th update the kill lands and the counter catches up with the stored score.
        Assert.Equal(Plugin.CurrentCycleScore, counter.DisplayedScore);
        Assert.Contains("+4", Texts(hud));
    }

    // Only popups of one colour stack; icons show beside popups; all fade out with their sprites.
    [Fact]
    public void PopupsStackByColourShowIconsAndFadeAway()
    {
        var s = new Setup();
        // With the ticker setting still at its default, the HUD has no counter.
        Assert.Empty(Hud(s).parts.OfType<ScoreCounter>());
        Setup.Set("cfgIngameScoreTicker", true);
        // With no kill delay the kill popup and its icon show on the first update.
        Setup.Set("cfgKillDelay", 0f);
        var hud = Hud(s);
        s.player.AddFood(1);
        s.player.SubtractFood(1);
        s.player.AddFood(1);
        s.room.socialEventRecognizer.Killing(s.player, Crit(s, CreatureTemplate.Type.PinkLizard));
        hud.Update();
        // The two +1 food gains share a colour and stack into "+2"; the -1 from vomiting has
        // another colour, so it gets its own popup between them.
        Assert.Equal(new[] { "0", "+2", "-1", "+7", "Kill_PinkLizard" }, Texts(hud));
        // 10 + 1 - 1 + 1 + 7 for a pink lizard = 18.
        Assert.Equal(18, hud.parts.OfType<ScoreCounter>().Single().DisplayedScore);
        for (int i = 0; i < 161; i++) hud.Update();
        // After 161 more updates every popup and icon is gone and only the counter label is left.
        Assert.Equal(new[] { "0" }, Texts(hud));
    }

    // Food and vomit by amount, kills by the creature's kill score (the player's only); off, nothing.
    [Fact]
    public void CycleScoreFollowsFoodVomitAndKills()
    {
        foreach (bool on in new[] { true, false })
        {
            var s = new Setup();
            Setup.Set("cfgScoreGalore", on);
            Hud(s);
            // k turns each expected gain into 0 when cfgScoreGalore is off, so one set of asserts
            // covers both runs.
            int k = on ? 1 : 0;
            Assert.Equal(3 * k, Gain(() => s.player.AddFood(3)));
            Assert.Equal(-2 * k, Gain(() => s.player.SubtractFood(2)));
            // The save's food total changes by 3 - 2 = 1 whether scoring is on or off.
            Assert.Equal(1, s.save.totFood);
            var rec = s.room.socialEventRecognizer;
            Assert.Equal(4 * k, Gain(() => rec.Killing(s.player, Crit(s, CreatureTemplate.Type.GreenLizard))));
            Assert.Equal(25 * k, Gain(() => rec.Killing(s.player, Crit(s, CreatureTemplate.Type.DaddyLongLegs))));
            // A kill made by a scavenger scores nothing, even with the setting on.
            Assert.Equal(0, Gain(() => rec.Killing(Crit(s, CreatureTemplate.Type.Scavenger), Crit(s, CreatureTemplate.Type.PinkLizard))));
            // A minute of story time costs 1 when scoring is on.
            Assert.Equal(-k, Gain(() => s.game.GetStorySession.TimeTick(60f)));
        }
    }

    // Each 2400 ticks cost 1, and the count starts again with the next cycle's HUD.
    [Fact]
    public void TimeCostsOnePer2400TicksAndRestartsEachCycle()
    {
        var s = new Setup();
        Hud(s);
        var story = s.game.GetStorySession;
        Assert.Equal(0, Gain(() => story.TimeTick(59.9f)));
        // The 59.9 already ticked is carried over, so 0.1 more reaches 60 and costs 1.
        Assert.Equal(-1, Gain(() => story.TimeTick(0.1f)));
        // 120 more costs 2 at once.
        Assert.Equal(-2, Gain(() => story.TimeTick(120f)));
        var next = new Setup();
        Hud(next);
        // A fresh HUD starts the time count again, so 60 costs exactly 1 once more.
        Assert.Equal(-1, Gain(() => next.game.GetStorySession.TimeTick(60f)));
    }

    // Friend, oracle, pearl and feast bonuses need MSC and skip Red/Artificer as the rules say;
    // each comes once, and the moon's revival scores 100 for anyone.
    [Fact]
    public void StoryBonusesFollowMscAndCharacter()
    {
        // Without MSC every bonus but the moon's revival is 0; Artificer gets no friend or oracle
        // bonus, and Red gets no oracle or pearl bonus.
        var cases = new[]
        {
            (msc: true, name: SlugcatStats.Name.White, friend: 15, oracle: 40, pearl: 20, feast: 300),
            (msc: false, name: SlugcatStats.Name.White, friend: 0, oracle: 0, pearl: 0, feast: 0),
            (msc: true, name: MSCName.Artificer, friend: 0, oracle: 0, pearl: 20, feast: 300),
            (msc: true, name: SlugcatStats.Name.Red, friend: 15, oracle: 0, pearl: 0, feast: 300),
        };
        foreach (var c in cases)
        {
            var s = new Setup();
            Hud(s);
            // MSC is set after the HUD starts and before each scored action, since the hooks check
            // it as the action runs.
            ModManager.MSC = c.msc;
            s.save.saveStateNumber = c.name;
            s.Add(new Lizard(s.Abstract(CreatureTemplate.Type.GreenLizard))).AI.friendTracker.friend = s.player;
            // Ending the cycle alive with the lizard's friend tracker pointing at the player earns
            // the friend bonus.
            Assert.Equal(c.friend, Gain(() => s.save.SessionEnded(s.game, true, false)));
            var ss = new Oracle(s.room, Oracle.OracleID.SS);
            var sl = new Oracle(s.room, Oracle.OracleID.SL);
            // Two updates of the same oracle pay once, so a meeting scores a single time.
            Assert.Equal(c.oracle, Gain(() => { ss.Update(false); ss.Update(false); }));
            Assert.Equal(c.oracle, Gain(() => { sl.Update(false); sl.Update(false); }));
            var moon = new SLOracleBehaviorHasMark(sl);
            var pearl = Pearl(s, DataPearl.AbstractDataPearl.DataPearlType.Misc);
            // Grabbing the same pearl twice scores it once.
            Assert.Equal(c.pearl, Gain(() => { moon.GrabObject(pearl); moon.GrabObject(pearl); }));
            var swarmer = s.Add(new NSHSwarmer(new AbstractPhysicalObject(s.world, AbstractPhysicalObject.AbstractObjectType.NSHSwarmer, null, default, s.game.GetNewID())));
            var wake = new SLOracleWakeUpProcedure(s.room, swarmer);
            // The revival pays 100 in every case, MSC and character notwithstanding.
            Assert.Equal(100, Gain(() => { wake.Update(false); wake.Update(false); }));
            s.save.deathPersistentSaveData.winState.endgameTrackers.Add(new WinState.GourFeastTracker(MoreSlugcats.MoreSlugcatsEnums.EndgameID.Gourmand, new[] { "DangleFruit", "GreenLizard" }));
            var fruit = Item(s, AbstractPhysicalObject.AbstractObjectType.DangleFruit);
            var record = s.game.GetStorySession.playerSessionRecords[0];
            // Eating only the fruit leaves the feast list unfinished and scores nothing.
            Assert.Equal(0, Gain(() => record.AddEat(fruit)));
            // Together the lizard and the second fruit yield the feast bonus a single time, not
            // once per food.
            Assert.Equal(c.feast, Gain(() => { record.AddEat(Crit(s, CreatureTemplate.Type.GreenLizard)); record.AddEat(fruit); }));
        }
    }

    // A pearl pebbles reads scores 20 with MSC unless the moon read it before.
    [Fact]
    public void PebblesPearlScoresOnlyWhenNew()
    {
        var s = new Setup();
        Hud(s);
        ModManager.MSC = true;
        var sl = new Oracle(s.room, Oracle.OracleID.SL);
        var pebbles = new SSOracleBehavior(new Oracle(s.room, Oracle.OracleID.SS));
        var misc = Pearl(s, DataPearl.AbstractDataPearl.DataPearlType.Misc);
        new SLOracleBehaviorHasMark(sl).GrabObject(misc);
        // The moon read this pearl first, so pebbles reading it adds nothing.
        Assert.Equal(0, Gain(() => pebbles.StartItemConversation(misc)));
        // The CC pearl has not been read before, so it scores 20.
        Assert.Equal(20, Gain(() => pebbles.StartItemConversation(Pearl(s, DataPearl.AbstractDataPearl.DataPearlType.CC))));
    }

    static SleepAndDeathScreen Screen(Setup s, ProcessManager.ProcessID id)
    {
        var screen = new SleepAndDeathScreen(s.manager, id);
        // The screen takes its numbers from the save, including the cycle score that SessionEnded
        // stored.
        screen.GetDataFromGame(new KarmaLadderScreen.SleepDeathScreenDataPackage(s.save));
        return screen;
    }

    static string[] Read(SleepAndDeathScreen screen, int updates)
    {
        // Each call advances page 0 so the tickers count up; the returned text is a snapshot at
        // that point.
        for (int i = 0; i < updates; i++) screen.pages[0].Update();
        return screen.pages[0].subObjects.OfType<ScoreTicker>().Select(t => t.label.text + " " + t.number.text).ToArray();
    }

    // The sleep screen's three tickers count, one after another, to the cycle score, the
    // save's total and its average.
    [Fact]
    public void SleepScreenTickersCountToCycleTotalAndAverage()
    {
        var s = new Setup();
        Hud(s);
        var d = s.save.deathPersistentSaveData;
        (s.save.totFood, s.save.totTime, d.survives, d.deaths) = (20, 480, 2, 1);
        s.save.kills.Add(new(CreatureSymbol.SymbolDataFromCreature(s.Abstract(CreatureTemplate.Type.GreenLizard)), 1));
        // This cycle: 2 food + 10 survived + 4 for a green lizard - 2 minutes = 14, kept by the save.
        s.player.AddFood(2);
        s.room.socialEventRecognizer.Killing(s.player, s.Add(new Lizard(s.Abstract(CreatureTemplate.Type.GreenLizard))));
        s.game.GetStorySession.TimeTick(120f);
        s.save.SessionEnded(s.game, true, false);
        // total = 22 food + 3 * 10 survives + 2 * 4 kills - 3 * 1 death - 600 / 60 time = 47; 47 / 4 cycles = 11.75
        var screen = Screen(s, ProcessManager.ProcessID.SleepScreen);
        // After 60 updates the cycle ticker is done but the total and average are still counting;
        // after 100 more they show 47 and 11.75 shown as 12.
        Assert.Equal(new[] { "Cycle : +14", "Total : 33", "Average : 10" }, Read(screen, 60));
        Assert.Equal(new[] { "Cycle : +14", "Total : 47", "Average : 12" }, Read(screen, 100));
    }

    // A death shows -3 for the cycle, coloured red below the average; with the setting off
    // there are no tickers.
    [Fact]
    public void DeathScreenShowsMinusThreeAndHiddenShowsNone()
    {
        var s = new Setup();
        Hud(s);
        var death = Screen(s, ProcessManager.ProcessID.DeathScreen);
        // A death with nothing else scored shows -3 for the cycle.
        Assert.Equal("Cycle : -3", Read(death, 100)[0]);
        Color red = death.pages[0].subObjects.OfType<ScoreTicker>().First().number.label.color;
        // Red is checked by its channels: red above both green and blue.
        Assert.True(red.r > red.g && red.r > red.b);
        Setup.Set("cfgShowSleepScreen", false);
        // With cfgShowSleepScreen off no ticker is made at all.
        Assert.Empty(Read(Screen(s, ProcessManager.ProcessID.SleepScreen), 1));
    }

    // Checked with a save the select menu opens the statistics screen, whose scene follows the
    // save; unchecked, or without a save, it starts the game.
    [Fact]
    public void StatCheckBoxOpensStatisticsWithTheSavesScene()
    {
        var s = new Setup();
        var menu = new SlugcatSelectMenu(s.manager);
        var box = menu.pages[0].subObjects.OfType<StatCheckBox>().Single();
        // The stat box sits on the same row as the restart checkbox.
        Assert.Equal(menu.restartCheckbox.pos.y, box.pos.y);
        menu.StartGame(SlugcatStats.Name.White);
        // Unchecked, starting a game goes straight to the game.
        Assert.Equal(ProcessManager.ProcessID.Game, s.manager.requestedProcess);
        box.Clicked();
        s.manager.requestedProcess = null;
        menu.StartGame(SlugcatStats.Name.Red);
        // Checked, but Red has no save yet, so the game still starts.
        Assert.Equal(ProcessManager.ProcessID.Game, s.manager.requestedProcess);
        var red = s.rainWorld.progression.GetOrInitiateSaveState(SlugcatStats.Name.Red, null, null, false);
        // Red now has a save whose redsDeath flag the statistics scene reads.
        red.deathPersistentSaveData.redsDeath = true;
        var cases = new[]
        {
            (name: SlugcatStats.Name.White, ascended: true, scene: MenuScene.SceneID.Red_Ascend),
            (name: SlugcatStats.Name.Red, ascended: false, scene: MenuScene.SceneID.RedsDeathStatisticsBkg),
            (name: SlugcatStats.Name.White, ascended: false, scene: MenuScene.SceneID.SleepScreen),
        };
        foreach (var c in cases)
        {
            s.manager.requestedProcess = null;
            s.save.deathPersistentSaveData.ascended = c.ascended;
            // The statistics screen picks its scene from the save in this slot.
            RainWorld.lastActiveSaveSlot = c.name;
            menu.StartGame(c.name);
            Assert.Equal(ProcessManager.ProcessID.Statistics, s.manager.requestedProcess);
            var stats = new Stats(s.manager);
            stats.AddBkgIllustration();
            Assert.Equal(c.scene, stats.scene.sceneID);
        }
        s.save.deathPersistentSaveData.ascended = true;
        var later = new Stats(s.manager);
        later.AddBkgIllustration();
        // A statistics screen created outside StartGame shows the sleep scene even with ascended
        // set.
        Assert.Equal(MenuScene.SceneID.SleepScreen, later.scene.sceneID);
        // The slot is static, so it is cleared to keep it from leaking into other tests.
        RainWorld.lastActiveSaveSlot = null;
    }

    // Each finished ticker adds to the score keeper by its kind (MSC ones only with MSC); off, nothing.
    [Fact]
    public void FinishedTickersAddToScoreKeeperByKind()
    {
        var s = new Setup();
        var kill = new IconSymbol(CreatureSymbol.SymbolDataFromCreature(s.Abstract(CreatureTemplate.Type.GreenLizard)), new FContainer());
        var tickers = new List<Stats.Ticker>
        {
            new(Stats.TickerID.Food, 20), new(Stats.TickerID.Survives, 3), new(Stats.TickerID.Deaths, 1), new(Stats.TickerID.Quits, 1),
            new(Stats.TickerID.Time, 600), new(Stats.TickerID.Payload, 1), new(Stats.TickerID.FivePebbles, 1), new(Stats.TickerID.Ascension, 1),
            new Stats.KillsTable.KillTicker(kill, 2), new(MoreSlugcats.MoreSlugcatsEnums.TickerID.MetMoon, 1),
            new(MoreSlugcats.MoreSlugcatsEnums.TickerID.MetPebbles, 1), new(MoreSlugcats.MoreSlugcatsEnums.TickerID.PearlsRead, 2),
            new(MoreSlugcats.MoreSlugcatsEnums.TickerID.GourmandQuestFinished, 1), new(MoreSlugcats.MoreSlugcatsEnums.TickerID.FriendsSaved, 2),
        };
        // 20 + 30 - 3 - 3 - 10 + 100 + 40 + 300 + 8 = 482, and with MSC 40 + 40 + 40 + 300 + 30 = 450 more
        foreach (var (msc, galore, expected) in new[] { (false, true, 482), (true, true, 932), (true, false, 0) })
        {
            ModManager.MSC = msc;
            Setup.Set("cfgScoreGalore", galore);
            // Each pass builds a new screen so its score keeper starts from 0.
            var stats = new Stats(s.manager);
            // Every ticker is reported as done in turn; each adds its own amount, and the MSC ones
            // add only with MSC on.
            tickers.ForEach(stats.TickerIsDone);
            Assert.Equal(expected, stats.scoreKeeper.score);
        }
    }

    // Coming back from Red's statistics marks Red dead after the last cycle or an ascension.
    [Fact]
    public void ComingFromRedsStatisticsSetsRedIsDead()
    {
        var s = new Setup();
        var menu = new SlugcatSelectMenu(s.manager);
        var cases = new (SlugcatSelectMenu.SaveGameData data, bool dead)[]
        {
            (new() { redsDeath = true, cycle = 20 }, true),
            (new() { redsDeath = true, cycle = 20, redsExtraCycles = true }, false),
            (new() { ascended = true }, true),
            (null, false),
        };
        foreach (var (data, dead) in cases)
        {
            menu.saveGameData[SlugcatStats.Name.Red] = data;
            // redIsDead starts opposite to the expected value, so each assert shows the call
            // itself set it.
            menu.redIsDead = !dead;
            menu.ComingFromRedsStatistics();
            Assert.Equal(dead, menu.redIsDead);
        }
    }
}
