/*
 * Tests for the mod's lizard changes: each fact builds a Setup, sets option keys with Setup.Set,
 * places lizards, scavengers and the player, then drives one Update, Collide, Bite or blizzard
 * module tick and asserts on the mushroom counter, poison, velocity, health, social relationship
 * or mud. The static helpers create and position creatures (Liz, Scav, At), seed prey and
 * hostility (Track, Hostile), and wrap each measured interaction (Counter, Bump, Pushed, Beam,
 * Gift, Bite) so the facts read as input and expected output. Where beam damage or AI timing
 * depends on chance, UnityEngine.Random.InitState fixes the sequence first.
 */
using System;
using UnityEngine;
using Xunit;
using Rel = CreatureTemplate.Relationship;
using T = CreatureTemplate.Type;
using W = Watcher.WatcherEnums.CreatureTemplateType;

namespace WatcherQOL.Tests;

public class LizardTests
{
    static Lizard Liz(Setup s, T type, Player friend = null)
    {
        Lizard l = s.Add(new Lizard(s.Abstract(type)));
        // A null friend leaves the lizard untamed; passing s.player is how these tests model a
        // lizard tamed by the player.
        l.AI.friendTracker.friend = friend;
        return l;
    }

    static Scavenger Scav(Setup s, bool dead = false) => s.Add(new Scavenger(s.Abstract(T.Scavenger)) { dead = dead });

    static C At<C>(C o, float x, float y = 100f) where C : PhysicalObject
    {
        foreach (BodyChunk c in o.bodyChunks)
        {
            c.pos = new Vector2(x, y);
            // Zeroing velocity is what lets Pushed read any nonzero velocity after one module
            // update as a push by the wind.
            c.vel = Vector2.zero;
        }
        return o;
    }

    /// <summary>
    /// Each abstract creature is wrapped in a representation and added as prey, giving the lizard
    /// rival prey that the protective facts expect it to drop.
    /// </summary>
    static void Track(Lizard l, params AbstractCreature[] prey) => Array.ForEach(prey, p => l.AI.preyTracker.AddPrey(new Tracker.CreatureRepresentation(p)));

    /// <summary>
    /// Overwrites the lizard's relationship with the whole type as Eats at intensity 1, making it
    /// hostile to that type.
    /// </summary>
    static void Hostile(Lizard l, T type) => l.AI.relationships[type] = new Rel(Rel.Type.Eats, 1f);

    // The mushroom counter after one update of a lizard befriended (or not) with the player.
    static int Counter(bool friend, float ripple = 0f, bool shelter = false, T type = null)
    {
        var s = new Setup();
        Setup.Set("cfgTamedBasiliskFix", true);
        s.room.abstractRoom.shelter = shelter;
        // A ripple level of 5 counts as ripplespace and 4.9 does not, as the facts below check;
        // isCamo is set on every call so the ripple level alone decides.
        s.player.rippleLevel = ripple;
        s.player.isCamo = true;
        // Starting at 100 makes a reset read 0 and an untouched counter read 100.
        s.player.mushroomCounter = 100;
        Liz(s, type ?? W.BasiliskLizard, friend ? s.player : null).Update(false);
        return s.player.mushroomCounter;
    }

    // The poison that one basilisk collision gives c.
    static float Bump(Setup s, Creature c, bool hostile = false, Player friend = null)
    {
        Lizard b = Liz(s, W.BasiliskLizard, friend);
        if (hostile)
        {
            Hostile(b, c.Template.type);
        }
        // Clearing poison first makes the result exactly what this one collision added, 0.0125 for
        // any poisoning touch in the facts below.
        c.injectedPoison = 0f;
        b.Collide(c, 0, 0);
        return c.injectedPoison;
    }

    // Whether the open shield's wind of a blizzard lizard befriended with the player pushes c.
    static bool Pushed(Setup s, Creature c, float x = 150f)
    {
        Lizard l = At(Liz(s, W.BlizzardLizard, s.player), 100f);
        // With the lizard at x 100, the default x 150 puts c 50 away; the fact passing 300 expects
        // no push at that range.
        At(c, x);
        l.blizzardModule.Update();
        return c.firstChunk.vel != Vector2.zero;
    }

    // The health c loses to the first beam hit (none in 200 updates gives 0).
    static float Beam(Lizard l, Creature c)
    {
        // Chunk 0 is set apart from the rest at x 120, on the side where c stands at x 300.
        At(l, 100f).bodyChunks[0].pos.x = 120f;
        l.graphicsModule = new GraphicsModule();
        At(c, 300f);
        var h = (HealthState)c.State;
        float start = h.health;
        // The beam timer is set back to 100 before every tick, and the loop ends at the first
        // health change, so only the first hit counts.
        for (int i = 0; i < 200 && h.health == start; i++)
        {
            l.blizzardModule.beamTimer = 100;
            l.blizzardModule.Update();
        }
        return start - h.health;
    }

    static SocialMemory.Relationship Gift(Setup s, LizardState.RotType rot, bool dead, float like = 0f)
    {
        Lizard l = Liz(s, T.GreenLizard);
        l.LizardState.rotType = rot;
        var r = l.LizardState.socialMemory.GetOrInitiateRelationship(s.player.abstractCreature.ID);
        r.like = like;
        // The gift is a scavenger, dead or alive, owned by the player; the relationship is
        // returned so both like and tempLike can be checked.
        l.AI.GiftRecieved(new SocialEventRecognizer.OwnedItemOnGround(Scav(s, dead), s.player));
        return r;
    }

    // An indigo (or other) lizard that eats players bites the player at the given IndigoSpitDuration.
    static Player Bite(float mult, Action<Setup, Lizard> arrange = null, T type = null)
    {
        var s = new Setup();
        Setup.Set("cfgIndigoSpitDuration", mult);
        Lizard l = Liz(s, type ?? W.IndigoLizard);
        Hostile(l, T.Slugcat);
        // Arrange runs before the real bite, so the facts use it to block the bite:
        // invulnerability, a grasp already taken, or an earlier bite.
        arrange?.Invoke(s, l);
        l.Bite(s.player.firstChunk);
        return s.player;
    }

    // A tamed basilisk no longer gives its friend the mushroom effect.
    [Fact]
    public void TamedBasiliskResetsFriendsMushroomCounter()
    {
        Assert.Equal(0, Counter(true));
    }

    [Fact]
    public void BasiliskResetsCounterOnlyForFriendRipplespaceOrShelter()
    {
        Assert.Equal(100, Counter(false));
        Assert.Equal(0, Counter(false, ripple: 5f));
        Assert.Equal(100, Counter(false, ripple: 4.9f));
        Assert.Equal(0, Counter(false, shelter: true));
        // A tamed green lizard in ripplespace and a shelter leaves the counter at 100, so the
        // reset comes from the basilisk alone.
        Assert.Equal(100, Counter(true, 5f, true, T.GreenLizard));
        var s = new Setup();
        // This Setup has no tamed fix set and the shelter fix off, so a tamed basilisk in a
        // shelter leaves the counter at 100.
        Setup.Set("cfgBasiliskShelterFix", false);
        s.room.abstractRoom.shelter = true;
        s.player.mushroomCounter = 100;
        Liz(s, W.BasiliskLizard, s.player).Update(false);
        Assert.Equal(100, s.player.mushroomCounter);
    }

    // Who a basilisk's touch poisons under each setting; other basilisks never.
    [Fact]
    public void BasiliskCollidePoisonsByEachSetting()
    {
        var s = new Setup();
        Assert.Equal(0.0125f, Bump(s, s.player));
        Assert.Equal(0f, Bump(s, Liz(s, T.GreenLizard), true));
        Assert.Equal(0f, Bump(s, Liz(s, W.BasiliskLizard), true));
        s.player.rippleLevel = 5f;
        s.player.isCamo = true;
        Assert.Equal(0f, Bump(s, s.player));
        s = new Setup();
        // NoPoisonBasilisks changes the targets: the player is spared even by a hostile basilisk,
        // while a green lizard is poisoned even without hostility.
        Setup.Set("cfgNoPoisonBasilisks", true);
        Assert.Equal(0f, Bump(s, s.player, true));
        Assert.Equal(0.0125f, Bump(s, Liz(s, T.GreenLizard)));
        Assert.Equal(0f, Bump(s, Liz(s, W.BasiliskLizard)));
        s = new Setup();
        s.room.abstractRoom.shelter = true;
        Assert.Equal(0f, Bump(s, s.player));
        Setup.Set("cfgBasiliskShelterFix", false);
        Assert.Equal(0.0125f, Bump(s, s.player));
        s = new Setup();
        // With the tamed fix, only the friend is spared; an untamed hostile basilisk still poisons
        // the player, and a green lizard is poisoned only when the basilisk is hostile.
        Setup.Set("cfgTamedBasiliskFix", true);
        Assert.Equal(0f, Bump(s, s.player, friend: s.player));
        Assert.Equal(0.0125f, Bump(s, s.player, true));
        Assert.Equal(0.0125f, Bump(s, Liz(s, T.GreenLizard), true));
        Assert.Equal(0f, Bump(s, Liz(s, T.GreenLizard)));
    }

    // A tamed blizzard lizard's wind spares its friend and still pushes others.
    [Fact]
    public void TamedBlizzardWindSkipsFriend()
    {
        var s = new Setup();
        Setup.Set("cfgTamedBlizzardLizardFix", true);
        Assert.False(Pushed(s, s.player));
        Assert.True(Pushed(s, Scav(s)));
    }

    [Fact]
    public void BlizzardWindSkipsShelterRipplespaceDeadAndStopsWhenDisabled()
    {
        var s = new Setup();
        Assert.True(Pushed(s, s.player));
        // By default even a dead scavenger is pushed; the tamed fix below stops that.
        Assert.True(Pushed(s, Scav(s, true)));
        Assert.False(Pushed(s, Scav(s), 300f));
        s.player.rippleLevel = 5f;
        s.player.isCamo = true;
        Assert.False(Pushed(s, s.player));
        s.room.abstractRoom.shelter = true;
        Assert.False(Pushed(s, Scav(s)));
        Setup.Set("cfgBlizzardShelterFix", false);
        Assert.True(Pushed(s, Scav(s)));
        Setup.Set("cfgTamedBlizzardLizardFix", true);
        Assert.False(Pushed(s, Scav(s, true)));
        Setup.Set("cfgNoBlizzardWind", true);
        Assert.False(Pushed(s, Scav(s)));
    }

    // The beam hurts a friend only without either friend setting, never in a shelter or ripplespace.
    [Fact]
    public void BlizzardBeamDamageByFriendStatus()
    {
        // The fixed seed keeps the beam damage values below stable.
        UnityEngine.Random.InitState(7);
        var s = new Setup();
        Assert.Equal(1.5f, Beam(Liz(s, W.BlizzardLizard, s.player), s.player), 3);
        Assert.Equal(0.1f, Beam(Liz(s, W.BlizzardLizard, s.player), Scav(s)), 3);
        // Either key alone spares the friend, while a second player who is not the friend still
        // takes the full 1.5.
        foreach (string key in new[] { "cfgTamedBlizzardLizardFix", "cfgProtectiveBlizzards" })
        {
            s = new Setup();
            Setup.Set(key, true);
            Player other = s.Add(new Player(s.Abstract(T.Slugcat)));
            Assert.Equal(0f, Beam(Liz(s, W.BlizzardLizard, s.player), s.player));
            Assert.Equal(1.5f, Beam(Liz(s, W.BlizzardLizard, s.player), other), 3);
            other.rippleLevel = 5f;
            other.isCamo = true;
            Assert.Equal(0f, Beam(Liz(s, W.BlizzardLizard, s.player), other));
        }
        s = new Setup();
        s.room.abstractRoom.shelter = true;
        Assert.Equal(0f, Beam(Liz(s, W.BlizzardLizard), s.player));
    }

    // With ProtectiveBlizzards a friend in danger makes the lizard hunt the grabber (forgetting
    // its other prey, realized or not) and hurry its beam.
    [Fact]
    public void ProtectiveBlizzardHuntsGrabberOfFriendInDanger()
    {
        UnityEngine.Random.InitState(3);
        var s = new Setup();
        Setup.Set("cfgProtectiveBlizzards", true);
        Setup.Set("cfgTamedBlizzardLizardFix", true);
        Lizard l = Liz(s, W.BlizzardLizard, s.player);
        Scavenger grabber = Scav(s);
        // A danger grasp by the scavenger is what marks the friend as in danger.
        s.player.dangerGrasp = new Creature.Grasp(grabber, s.player, 0, 0);
        // One realized green lizard and one unrealized pink lizard are both expected to be dropped
        // from prey.
        Track(l, Liz(s, T.GreenLizard).abstractCreature, s.Abstract(T.PinkLizard));
        l.Update(false);
        Assert.Equal(LizardAI.Behavior.Hunt, l.AI.behavior);
        Assert.Equal(grabber.abstractCreature, Assert.Single(l.AI.preyTracker.prey).representedCreature);
        // AI updates run until the beam timer leaves 0; it is expected to start at exactly 1.
        for (int i = 0; i < 300 && l.blizzardModule.beamTimer == 0; i++)
        {
            l.AI.Update();
        }
        Assert.Equal(1, l.blizzardModule.beamTimer);
        l.blizzardModule.beamTimer = 100;
        l.blizzardModule.Update();
        // One module tick takes the timer from 100 to 108, while the animation reads 0 and the jaw
        // is fully open.
        Assert.Equal(108, l.blizzardModule.beamTimer);
        Assert.Equal(0f, l.ActAnimation());
        Assert.Equal(1f, l.JawOpen);
        // The grabber takes 0.35 against 0.1 for a bystander scavenger.
        Assert.Equal(0.35f, Beam(l, grabber), 3);
        Assert.Equal(0.1f, Beam(l, Scav(s)), 3);
    }

    // A spear stuck in a player records its thrower, whom alone the lizard hunts and beams hard; the death screen forgets it.
    [Fact]
    public void SpearKillerIsHuntedUntilDeathScreen()
    {
        UnityEngine.Random.InitState(5);
        var s = new Setup();
        Setup.Set("cfgProtectiveBlizzards", true);
        Lizard l = Liz(s, W.BlizzardLizard, s.player);
        Scavenger thrower = Scav(s);
        var spear = new Spear(new AbstractPhysicalObject(s.world, AbstractPhysicalObject.AbstractObjectType.Spear, null, default, s.game.GetNewID())) { thrownBy = thrower };
        s.player.dead = true;
        // The spear is stuck in the dead player before the hit, so the hit records its thrower.
        spear.stuckInObject = s.player;
        spear.HitSomethingWithoutStopping(s.player, s.player.firstChunk, null);
        // An extra scavenger is added but is not expected among the prey.
        Scav(s);
        Track(l, Liz(s, T.GreenLizard).abstractCreature, Liz(s, T.PinkLizard).abstractCreature);
        l.Update(false);
        Assert.Equal(thrower.abstractCreature, Assert.Single(l.AI.preyTracker.prey).representedCreature);
        // The recorded thrower takes 2 against the usual 0.1, until the death screen clears the
        // record.
        Assert.Equal(2f, Beam(l, thrower), 3);
        s.game.GoToDeathScreen();
        Assert.Equal(0.1f, Beam(l, thrower), 3);
        // Two more hits, the last with the spear stuck in a scavenger, still leave the thrower at
        // ordinary damage.
        spear.HitSomethingWithoutStopping(s.player, s.player.firstChunk, null);
        spear.stuckInObject = Scav(s);
        spear.HitSomethingWithoutStopping(s.player, s.player.firstChunk, null);
        Assert.Equal(0.1f, Beam(l, thrower), 3);
    }

    // With TameableRotLizards a rotted lizard takes a gift, by the rot-scaled amount.
    [Fact]
    public void TameableRotLizardTakesGift()
    {
        var s = new Setup();
        Setup.Set("cfgTameableRotLizards", true);
        Assert.Equal(0.4584f, Gift(s, LizardState.RotType.Slight, false).like, 4);
    }

    [Fact]
    public void GiftLikeScalesWithRotAndDeadness()
    {
        var s = new Setup();
        // Without the setting, a fully rotted lizard takes no like from a gift, while an unrotted
        // one gains 1.2 from a dead scavenger.
        Assert.Equal(0f, Gift(s, LizardState.RotType.Full, true).like);
        Assert.Equal(1.2f, Gift(s, LizardState.RotType.None, true).like, 4);
        Setup.Set("cfgTameableRotLizards", true);
        foreach (var (rot, dead, like, temp) in new[] { (LizardState.RotType.None, false, 0.6f, 0.9f), (LizardState.RotType.Opossum, false, 0.4168f, 0.53334f), (LizardState.RotType.Full, true, 0.625f, 0.90002f) })
        {
            var r = Gift(s, rot, dead);
            Assert.Equal(like, r.like, 4);
            Assert.Equal(temp, r.tempLike, 4);
        }
        // A relationship preset to -0.95 is left unchanged by a gift to a slightly rotted lizard.
        Assert.Equal(-0.95f, Gift(s, LizardState.RotType.Slight, true, -0.95f).like);
    }

    // Off the default, an indigo lizard's bite muds its prey for the scaled time.
    [Fact]
    public void IndigoBiteAddsScaledMud()
    {
        Player p = Bite(2f);
        // At multiplier 2 the mud duration is 6000 and the amount falls between 2000 and 2999.
        Assert.InRange(p.mudAmount, 2000, 2999);
        Assert.Equal(6000, p.mudDuration);
    }

    [Fact]
    public void IndigoBiteMudsOnlyOffDefaultWhenTheBiteTakes()
    {
        Assert.Equal(0, Bite(1f).mudAmount);
        // A player still protected on entering a room gets no mud.
        Assert.Equal(0, Bite(2f, (s, l) => s.player.newToRoomInvinsibility = 5).mudAmount);
        Assert.Equal(0, Bite(2f, (s, l) => l.Grab(Scav(s), 0, 0, Creature.Grasp.Shareability.CanOnlyShareWithNonExclusive, 1f, true, true)).mudAmount);
        Assert.Equal(0, Bite(2f, type: T.GreenLizard).mudAmount);
        // An earlier bite at no chunk does not stop the later bite from applying mud for 6000.
        Assert.Equal(6000, Bite(2f, (s, l) => l.Bite(null)).mudDuration);
    }

    // A mud pit muds a moving creature in it, scaled by MudDuration off the default.
    [Fact]
    public void MudPitScalesMudOfMovingCreatures()
    {
        // Multiplier 3 triples both values: 16 to 48 and 2400 to 7200.
        foreach (var (mult, mud) in new[] { (1f, (16, 2400)), (3f, (48, 7200)) })
        {
            var s = new Setup();
            Setup.Set("cfgMudDuration", mult);
            // The still scavenger is inside the pit without moving, and the other sits at x 600,
            // outside the pit's x range of 100 to 400; neither may get mud.
            Scavenger still = Scav(s), away = At(Scav(s), 600f, 210f);
            s.player.firstChunk.vel = away.firstChunk.vel = new Vector2(5f, 0f);
            s.Add(new MudPit(s.room, new Rect(new Vector2(100f, 100f), new Vector2(300f, 200f)), 10)).Update(false);
            Assert.Equal(mud, (s.player.mudAmount, s.player.mudDuration));
            Assert.Equal(0, still.mudAmount + away.mudAmount);
        }
    }
}
