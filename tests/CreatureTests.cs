using System;
using System.Linq;
using Menu;
using Menu.Remix.MixedUI;
using MoreSlugcats;
using Watcher;
using Xunit;
using static WatcherQOL.Plugin;
using Random = UnityEngine.Random;

namespace WatcherQOL.Tests;

public class CreatureTests
{
    static AbstractPhysicalObject Item(Setup s, int x = 10) => new AbstractPhysicalObject(s.world, AbstractPhysicalObject.AbstractObjectType.Rock, null, new WorldCoordinate(0, x, 10, -1), s.game.GetNewID());

    static void Hold(Creature holder, params PhysicalObject[] items)
    {
        holder.LoseAllGrasps();
        for (int i = 0; i < items.Length; i++)
        {
            holder.Grab(items[i], i, 0, Creature.Grasp.Shareability.CanOnlyShareWithNonExclusive, 1f, false, false);
        }
    }

    static PrinceBehavior Prince(Setup s) => new PrinceBehavior(s.Add(new Creature(s.Abstract(CreatureTemplate.Type.Scavenger))), s.player) { saidHello = true, hasNoticedPlayer = true };

    // Four rooms in the Watcher vanilla "wbog", two with rot (0.3, 0.5) and two without.
    static Setup RotWorld()
    {
        var s = new Setup();
        Setup.Set("cfgRotTracker", true);
        s.world.abstractRooms = new[] { s.world.abstractRooms[0], new AbstractRoom("wbog_a02", 1, s.world), new AbstractRoom("wbog_a03", 2, s.world), new AbstractRoom("wbog_a04", 3, s.world) };
        s.world.regionState.sentientRotProgression["wbog_a01"] = new RegionState.SentientRotState(0.3f);
        s.world.regionState.sentientRotProgression["wbog_a02"] = new RegionState.SentientRotState(0.5f);
        return s;
    }

    // The drain rate per leech kind, the 0.05 floor, and no more taken than the player has.
    [Fact]
    public void LeechDrainsPlayersPoisonIntoItselfByKind()
    {
        foreach (var (on, jungle, sea, poison, left) in new[] {
            (true, true, false, 1f, 1f - 10f / 3600f), (true, false, true, 1f, 1f - 0.14f / 180f), (true, false, false, 1f, 1f - 0.064f / 360f),
            (true, true, false, 0.02f, 0.02f - 10f / 3600f * 0.05f), (true, true, false, 0.0001f, 0f), (false, true, false, 1f, 1f) })
        {
            var s = new Setup();
            Setup.Set("cfgLeechLeeching", on);
            var leech = s.Add(new Leech(s.Abstract(CreatureTemplate.Type.Leech)) { jungleLeech = jungle, seaLeech = sea });
            Hold(leech, s.player);
            s.player.injectedPoison = poison;
            leech.Update(false);
            Assert.Equal(left, s.player.injectedPoison, 6);
            Assert.Equal(poison - left, leech.injectedPoison, 6);
        }
    }

    // Poison falls once by its rate per update and never below 0.
    [Fact]
    public void PoisonHealLowersPoisonOncePerUpdateAndNotBelowZero()
    {
        foreach (var (on, poison, left) in new[] { (true, 1f, 1f - 0.0006277778f), (true, 0.00002f, 0f), (false, 1f, 1f) })
        {
            var s = new Setup();
            Setup.Set("cfgPoisonHeal", on);
            s.player.injectedPoison = poison;
            s.player.Update(false);
            Assert.Equal(left, s.player.injectedPoison, 7);
        }
    }

    // Locusts ignore the player only with LocustSpray; other creatures keep the game's score.
    [Fact]
    public void LocustsScoreZeroForPlayerOnlyWithLocustSpray()
    {
        var s = new Setup();
        var locusts = new LocustSystem();
        Assert.Equal(1f, locusts.SwarmScore_Creature(s.player));
        Setup.Set("cfgLocustSpray", true);
        Assert.Equal(0f, locusts.SwarmScore_Creature(s.player));
        Assert.Equal(1f, locusts.SwarmScore_Creature(new Lizard(s.Abstract(CreatureTemplate.Type.GreenLizard))));
    }

    // The corner overlay types the region's name, then its estimate over all rooms (rooms
    // without rot count 0), shows while the map is revealed and fades out after; a HUD built
    // before the player is in a room takes the region up once the player is in one.
    [Fact]
    public void RotTrackerOverlayShowsRegionNameAndEstimate()
    {
        var s = RotWorld();
        var hud = new HUD.HUD(new[] { new FContainer(), new FContainer() }, s.rainWorld, s.player);
        s.player.room = null;
        hud.InitSinglePlayerHud(s.game.cameras[0]);
        s.player.room = s.room;
        s.player.RevealMap = true;
        for (int i = 0; i < 200; i++) hud.Update();
        hud.Draw(1f);
        FLabel label = hud.fContainers[0].children.OfType<FLabel>().Single();
        Assert.Equal("Sodden Bog\n40% Infected", label.text);
        Assert.True(label.alpha > 0f);
        s.player.RevealMap = false;
        for (int i = 0; i < 60; i++) hud.Update();
        hud.Draw(1f);
        Assert.Equal(0f, label.alpha);
    }

    // The warp-map text after a TimeTick: name, status and the recorded percentage, which is
    // left out for resistant regions and regions with no record; an unvisited region reads ???.
    [Fact]
    public void WarpMapTextReadsRegionStatusAndRecordedRot()
    {
        var s = RotWorld();
        s.game.GetStorySession.TimeTick(1f);
        var screen = new SleepAndDeathScreen(s.manager, ProcessManager.ProcessID.SleepScreen) { saveState = s.save, RevealMap = true };
        screen.hud.map.mapData.type = HUD.Map.MapType.WarpLinks;
        foreach (var (region, visited, text) in new[] { ("wbog", true, "Sodden Bog\n|Corrupted|\n80% Infected"), ("wvlt", true, "Vaulted Hollow\n|Pure|"), ("wkil", true, "Ember Kiln\n|Corrupted|"), ("wbog", false, "???") })
        {
            screen.hud.map.warpRegionIcons = new() { new HUD.Map.WarpRegionIcon(region) { selected = true, visited = visited, infected = true } };
            Assert.Equal(text, screen.UpdateInfoText());
        }
    }

    // A gift near the prince gets the lines for its kind; a far gift, or MoreDialogue off, none.
    [Fact]
    public void PrinceSpeaksGiftLinesByKind()
    {
        foreach (var (on, gift, line) in new (bool, Func<Setup, PhysicalObject>, string)[] {
            (true, s => new Creature(s.Abstract(CreatureTemplate.Type.Fly)) { dead = true }, "Oh! You have retrieved more organic matter?"),
            (true, s => new Lizard(s.Abstract(CreatureTemplate.Type.GreenLizard)), "Oh! A new host?"),
            (true, s => { var l = new Lizard(s.Abstract(CreatureTemplate.Type.GreenLizard)); l.LizardState.rotType = LizardState.RotType.Slight; return l; }, "Ah, I can see you have brought one of my own."),
            (true, s => new Creature(s.Abstract(CreatureTemplate.Type.Fly)), "Oh! A new subject?"),
            (true, s => new Rock(Item(s)), "Oh, you have brought sundries?"),
            (true, s => new Rock(Item(s, 60)), null),
            (false, s => new Rock(Item(s)), null) })
        {
            var s = new Setup();
            Setup.Set("cfgMoreDialogue", on);
            var prince = Prince(s);
            PhysicalObject item = s.Add(gift(s));
            s.room.socialEventRecognizer.ownedItemsOnGround.Add(new SocialEventRecognizer.OwnedItemOnGround(item, s.player));
            prince.Update();
            Assert.Equal(line, prince.dialogBox.CurrentMessage?.text);
            Assert.Equal(line == null ? 0 : 4, prince.dialogBox.messages.Count);
            prince.giftTalk = false;
            prince.AcknowledgePlayerGift();
            Assert.Equal(!on, prince.giftTalk);
        }
    }

    // A singularity bomb gets one tracker, its lines when it goes off (kept on a dead player
    // until it stops looking), and while it is active
    // the game's camouflage and dead-player reactions are held off (only with MoreDialogue on).
    [Fact]
    public void SingularityBombGetsOneTrackerAndItsLines()
    {
        var s = new Setup();
        Setup.Set("cfgMoreDialogue", true);
        var prince = Prince(s);
        var bomb = s.Add(new SingularityBomb(Item(s, 20)));
        prince.Update();
        prince.Update();
        SingularityThrown tracker = Assert.Single(s.room.updateList.OfType<SingularityThrown>());
        prince.AcknowledgePlayerCamouflage();
        Assert.Equal(s.player.mainBodyChunk.pos, prince.lookPoint);
        bomb.activateSingularity = true;
        tracker.Update(false);
        Assert.Equal("Hm? What is this, Friend?", prince.dialogBox.CurrentMessage.text);
        prince.AcknowledgePlayerCamouflage();
        prince.TalkToDeadPlayer();
        Assert.Equal(bomb.firstChunk.pos, prince.lookPoint);
        Setup.Set("cfgMoreDialogue", false);
        prince.TalkToDeadPlayer();
        Assert.Equal(s.player.mainBodyChunk.pos, prince.lookPoint);
        Setup.Set("cfgMoreDialogue", true);
        bomb.Destroy();
        s.player.dead = true;
        for (int i = 0; i < 100; i++) tracker.Update(false);
        Assert.Equal("..Ah.", prince.dialogBox.CurrentMessage.text);
        Assert.Equal("Friend?", prince.dialogBox.messages.Last().text);
        Assert.False(tracker.slatedForDeletetion);
        while (!tracker.StopLooking) tracker.Update(false);
        Assert.True(tracker.slatedForDeletetion);
    }

    // Panic scales by held items (bomb x2, spear x1.2, shelled barnacle x20, swelling nut
    // nothing), x1.4 when the touch is no kill; with AngryBugs a fire bug drops its eggs (x50).
    [Fact]
    public void BarnaclePanicScalesWithHeldItemsAndFireBugsDropEggs()
    {
        var s = new Setup();
        var barnacle = s.Add(new Barnacle(s.Abstract(WatcherEnums.CreatureTemplateType.Barnacle)));
        int Touch(Creature c, params PhysicalObject[] held)
        {
            Hold(c, held);
            Random.InitState(7);
            barnacle.AI.temporaryPanic = 0;
            barnacle.Collide(c, 0, 0);
            return barnacle.AI.temporaryPanic;
        }
        int bare = Touch(s.player);
        Assert.InRange(bare, 600, 1999);
        Assert.InRange(Touch(s.player, new ScavengerBomb(Item(s)), new Spear(Item(s))), bare * 2.4 - 1, bare * 2.4);
        Assert.InRange(Touch(s.player, new WaterNut(Item(s)) { swellCounter = 1 }, new Barnacle(s.Abstract(WatcherEnums.CreatureTemplateType.Barnacle))), bare * 20 - 1, bare * 20);
        barnacle.hasShell = false;
        Assert.InRange(Touch(s.player), bare * 1.4 - 1, bare * 1.4);
        barnacle.hasShell = true;
        var bug = new EggBug(s.Abstract(CreatureTemplate.Type.EggBug)) { FireBug = true };
        Touch(bug);
        Assert.False(bug.droppedEggs);
        Setup.Set("cfgBarnacleImprovements", false);
        Assert.Equal(0, Touch(s.player));
        Setup.Set("cfgAngryBugs", true);
        Assert.InRange(Touch(bug), 400 * 50, 1800 * 50);
        Assert.True(bug.droppedEggs);
    }

    // Off the default, a spin-out from hiding and a panic last 260 and 200 times the
    // multiplier; the reset button puts it back to 1, which leaves the game's own timers.
    [Fact]
    public void DrillDurationScalesSpinOutAndResetRestoresDefault()
    {
        var s = new Setup();
        var crab = new DrillCrab(s.Abstract(WatcherEnums.CreatureTemplateType.DrillCrab)) { hideTimer = 10 };
        crab.Hide(true);
        Assert.Equal(0, crab.spinOutTimer);
        Setup.Set("cfgDrillcrabDrillDuration", 2f);
        crab.Hide(false);
        crab.hideTimer = 80;
        crab.Hide(true);
        Assert.Equal(0, crab.spinOutTimer);
        crab.hideTimer = 10;
        crab.Hide(true);
        Assert.Equal(520, crab.spinOutTimer);
        crab.Panic();
        Assert.Equal((10, 520), (crab.hideTimer, crab.spinOutTimer));
        crab.spinOutTimer = 0;
        crab.Panic();
        Assert.Equal((400, 400), (crab.hideTimer, crab.spinOutTimer));
        Setup.Options.Initialize();
        Setup.Options.Tabs[6].items.OfType<OpSimpleButton>().Single().Click();
        Assert.Equal(1f, ((Configurable<float>)Setup.Options.config.configurables.First(c => c.key == "cfgDrillcrabDrillDuration")).Value);
        crab.spinOutTimer = 0;
        crab.Panic();
        Assert.Equal(0, crab.spinOutTimer);
    }
}
