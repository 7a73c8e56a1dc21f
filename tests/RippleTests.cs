using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Watcher;
using Xunit;
using Source = Room.RippleSpawnSource;
using Kind = VoidSpawn.SpawnType;

namespace WatcherQOL.Tests;

public class RippleTests
{
    readonly Setup setup = new Setup();

    T At<T>(T obj, int layer) where T : PhysicalObject
    {
        obj.abstractPhysicalObject.rippleLayer = layer;
        return setup.Add(obj);
    }

    // Places one spawn through the hooks (after clearing the room's) and returns it, or null.
    VoidSpawn Spawn(Source source)
    {
        setup.room.voidSpawns.Clear();
        setup.room.MaterializeRippleSpawn(Vector2.zero, source);
        return setup.room.voidSpawns.SingleOrDefault();
    }

    // Entering camo at ripple level 5 takes the player to layer 1; grasps and rot tentacles of
    // creatures left on layer 0 let go, those on layer 1 keep hold; GhostTentacles off, all keep hold.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ToggleCamoReleasesOnlyCreaturesOnTheOtherLayer(bool ghostTentacles)
    {
        Setup.Set("cfgGhostTentacles", ghostTentacles);
        Player player = setup.player;
        player.rippleLevel = 5f;
        var lizards = new List<Lizard>();
        var daddies = new List<DaddyLongLegs>();
        foreach (int layer in new[] { 0, 1 })
        {
            Lizard lizard = At(new Lizard(setup.Abstract(CreatureTemplate.Type.GreenLizard)), layer);
            lizard.Grab(player, 0, 0, Creature.Grasp.Shareability.CanOnlyShareWithNonExclusive, 1f, true, false);
            lizard.rotModule = new LizardRotModule(lizard);
            lizard.rotModule.RotTentacles[0].connectedChunk = player.mainBodyChunk;
            DaddyLongLegs daddy = At(new DaddyLongLegs(setup.Abstract(CreatureTemplate.Type.DaddyLongLegs)), layer);
            daddy.RotTentacles[1].grabChunk = player.mainBodyChunk;
            lizards.Add(lizard);
            daddies.Add(daddy);
        }
        player.ToggleCamo();
        Assert.Equal(1, player.abstractPhysicalObject.rippleLayer);
        for (int layer = 0; layer < 2; layer++)
        {
            bool released = ghostTentacles && layer == 0;
            Assert.Equal(released, lizards[layer].grasps[0] == null);
            foreach (DaddyTentacle tentacle in new[] { lizards[layer].rotModule.RotTentacles[0], daddies[layer].RotTentacles[1] })
            {
                Assert.Equal(released ? 10 : 0, tentacle.stun);
                Assert.Equal(released ? 0f : 1f, tentacle.sticky);
            }
            Assert.Equal(0, daddies[layer].RotTentacles[0].stun);
        }
        Assert.Equal(ghostTentacles ? 1 : 2, player.grabbedBy.Count);
    }

    // After an update a long legs' rippleBothSides is the opposite of RippleRot.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DaddyLongLegsUpdateFollowsRippleRot(bool rippleRot)
    {
        Setup.Set("cfgRippleRot", rippleRot);
        DaddyLongLegs daddy = setup.Add(new DaddyLongLegs(setup.Abstract(CreatureTemplate.Type.DaddyLongLegs)));
        daddy.abstractCreature.rippleBothSides = rippleRot;
        daddy.Update(false);
        Assert.Equal(!rippleRot, daddy.abstractCreature.rippleBothSides);
    }

    // HiddenRipples fades a ripple by 1% an update, NoRippleTears hides its tear; each alone.
    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void CosmeticRippleUpdateFadesAndHidesTearsEachBySetting(bool hidden, bool noTears)
    {
        Setup.Set("cfgHiddenRipples", hidden);
        Setup.Set("cfgNoRippleTears", noTears);
        CosmeticRipple ripple = setup.Add(new CosmeticRipple { ripple = new CosmeticRipple.Tear() });
        ripple.Update(false);
        ripple.Update(false);
        float faded = hidden ? 0.99f * 0.99f : 1f;
        Assert.Equal(faded, ripple.displayIntensity, 5);
        Assert.Equal(faded, ripple.displayScale, 5);
        Assert.Equal(!noTears, ripple.ripple.IsVisible);
    }

    // Each NoMoreRipple... option destroys only its own kind of ripple spawn.
    [Theory]
    [InlineData("cfgNoMoreRippleSpawn", 0)]
    [InlineData("cfgNoMoreRippleNoodles", 1)]
    [InlineData("cfgNoMoreRippleJellies", 2)]
    [InlineData("NoMoreRippleAmoebae", 3)]
    public void VoidSpawnUpdateDestroysOnlyTheChosenKind(string key, int kind)
    {
        Setup.Set(key, true);
        Kind[] kinds = { Kind.RippleSpawn, Kind.RippleNoodle, Kind.RippleJelly, Kind.RippleAmoeba };
        var spawns = kinds.Select(k => setup.Add(new VoidSpawn(new AbstractPhysicalObject(setup.world, WatcherEnums.AbstractObjectType.RippleSpawn, null, default, setup.game.GetNewID()), 0f, false, k))).ToList();
        spawns.ForEach(v => v.Update(false));
        Assert.Equal(kinds.Select((_, i) => i == kind), spawns.Select(v => v.slatedForDeletetion));
    }

    // Off its default, RippleSpawnrate adds a dimension spawn (on layer 1) only in full
    // ripplespace, camo at level 5; the chance scales with the room's cameras (12 at rate 10: 1).
    [Fact]
    public void RippleSpawnInteractionsAddsDimensionSpawnsOnlyInFullRipplespace()
    {
        Player player = setup.player;
        setup.room.cameraPositions = new Vector2[12];
        setup.save.deathPersistentSaveData.rippleLevel = 5f;
        Setup.Set("cfgAmoebaOdds", 10f);
        player.isCamo = true;
        player.rippleLevel = 5f;
        player.RippleSpawnInteractions();
        Assert.Empty(setup.room.voidSpawns);
        Setup.Set("cfgRippleSpawnrate", 10f);
        foreach ((bool camo, float level) in new[] { (false, 5f), (true, 4.9f) })
        {
            (player.isCamo, player.rippleLevel) = (camo, level);
            player.RippleSpawnInteractions();
            Assert.Empty(setup.room.voidSpawns);
        }
        (player.isCamo, player.rippleLevel) = (true, 5f);
        player.RippleSpawnInteractions();
        Assert.Equal(1, Assert.Single(setup.room.voidSpawns).abstractPhysicalObject.rippleLayer);
    }

    // At the default AmoebaOdds the game's own materialization runs, even at ripple level 0.
    [Fact]
    public void MaterializeRippleSpawnAtDefaultLeavesTheGameAlone()
    {
        VoidSpawn spawn = Spawn(Source.Ripple);
        Assert.Equal(Kind.RippleSpawn, spawn.variant);
        Assert.Null(spawn.behavior);
    }

    // Off the default, the mod's copy reads the level from the save (or the dev flag): nothing
    // below 2; amoebas (certain at level 5 with odds 10) only at level 4+, from ripples or
    // dimensions, not in an ancient urban region or a spinning top's room; dimension spawns capped.
    [Fact]
    public void MaterializeRippleSpawnOffDefaultRollsAmoebasByLevelSourceAndPlace()
    {
        Setup.Set("cfgAmoebaOdds", 10f);
        Random.InitState(1);
        DeathPersistentSaveData data = setup.save.deathPersistentSaveData;
        data.rippleLevel = 1.9f;
        Assert.Null(Spawn(Source.Ripple));
        data.rippleLevel = 5f;
        Assert.Equal(Kind.RippleAmoeba, Spawn(Source.Ripple).variant);
        Assert.Equal(Kind.RippleAmoeba, Spawn(Source.Dimension).variant);
        Assert.NotEqual(Kind.RippleAmoeba, Spawn(Source.PlayerTrail).variant);
        Assert.NotEqual(Kind.RippleAmoeba, Spawn(Source.WarpPoint).variant);
        data.rippleLevel = 3.9f;
        Assert.NotEqual(Kind.RippleAmoeba, Spawn(Source.Ripple).variant);
        setup.player.devMaxLevelRipple = true;
        Assert.Equal(Kind.RippleAmoeba, Spawn(Source.Ripple).variant);
        setup.world.spinningTopPresences.Add(new SpinningTop { ghostRoom = setup.room.abstractRoom });
        Assert.NotEqual(Kind.RippleAmoeba, Spawn(Source.Ripple).variant);
        setup.world.spinningTopPresences.Clear();
        setup.world.region = new Region("wkil");
        Assert.NotEqual(Kind.RippleAmoeba, Spawn(Source.Ripple).variant);
        (setup.room.TileWidth, setup.room.TileHeight) = (10, 8);
        setup.room.MaterializeRippleSpawn(Vector2.zero, Source.Dimension);
        Assert.Single(setup.room.voidSpawns);
        setup.room.MaterializeRippleSpawn(Vector2.zero, Source.Ripple);
        Assert.Equal(2, setup.room.voidSpawns.Count);
    }

    // Off the default, each spawn gets the behaviour of its kind and source, a fadeout by
    // kind and level, and layer 1 only from a dimension; a pass-through goes to an existing room.
    [Fact]
    public void MaterializeRippleSpawnOffDefaultGivesBehaviourFadeoutAndLayer()
    {
        Setup.Set("cfgAmoebaOdds", 10f);
        setup.room.abstractRoom.connections = new[] { 0, 7 };
        Random.InitState(2);
        var seen = new HashSet<string>();
        foreach (float level in new[] { 2.5f, 3.5f, 4.5f, 6f })
        {
            setup.save.deathPersistentSaveData.rippleLevel = level;
            for (int i = 0; i < 60; i++)
            {
                foreach (Source source in new[] { Source.Ripple, Source.Dimension })
                {
                    VoidSpawn v = Spawn(source);
                    bool dim = source == Source.Dimension;
                    string b = v.behavior.GetType().Name;
                    seen.Add(v.variant.value + (v.variant == Kind.RippleSpawn ? source.ToString() : "") + b);
                    Assert.Equal(dim ? 1 : 0, v.abstractPhysicalObject.rippleLayer);
                    (int min, int max) = v.variant == Kind.RippleAmoeba ? (level <= 5f ? (800, 1600) : (1200, 3600)) : level < 3f ? (40, 200) : level < 4f ? (200, 400) : (400, 1200);
                    Assert.InRange(v.timeUntilFadeout, min, max - 1);
                    Assert.Equal(0, (v.behavior as VoidSpawn.PassThrough)?.toRoom ?? 0);
                }
            }
        }
        Assert.Equal(new[] { "RippleAmoebaChasePlayer", "RippleJellyBezierSwarm", "RippleSpawnDimensionBezierSwarm", "RippleSpawnDimensionEggAndAway", "RippleSpawnDimensionPassThrough", "RippleSpawnRippleChasePlayer", "RippleSpawnRippleEggAndAway" }, seen.OrderBy(s => s, System.StringComparer.Ordinal));
    }

    // Off its default, RippleSpawnrate makes a viewed, unexpired gameplay ripple spawn about
    // 1/300 x rate an update; none at the default, nor from a cosmetic, expired or unviewed ripple.
    [Fact]
    public void RippleUpdateSpawnsOnlyFromLiveGameplayRipplesOffDefault()
    {
        Random.InitState(3);
        int Spawns(bool gameplay, int expiry, bool tear = false, bool viewed = true)
        {
            setup.room.voidSpawns.Clear();
            setup.room.BeingViewed = viewed;
            CosmeticRipple ripple = setup.Add(new CosmeticRipple { ripple = new CosmeticRipple.Tear(), persistentTear = tear });
            (ripple.data.isGameplay, ripple.data.cycleExpiry) = (gameplay, expiry);
            for (int i = 0; i < 600; i++)
            {
                ripple.RippleUpdate();
            }
            return setup.room.voidSpawns.Count;
        }
        Assert.Equal(0, Spawns(true, 1));
        Setup.Set("cfgRippleSpawnrate", 10f);
        Assert.InRange(Spawns(true, 1), 10, 30);
        Assert.InRange(Spawns(true, 1, true), 10, 30);
        Assert.Equal(0, Spawns(false, 1));
        Assert.Equal(0, Spawns(true, 0));
        Assert.Equal(0, Spawns(true, 1, viewed: false));
    }

    // NoRippleTrail zeroes the camo trail after the game's update; off, it is left alone.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void CamoUpdateClearsTheTrailOnlyWithNoRippleTrail(bool noTrail)
    {
        Setup.Set("NoNoRippleTrail", noTrail);
        Player.RippleData data = setup.player.rippleData;
        data.TrailAmount = data.trailPaletteAmount = 0.5f;
        setup.player.CamoUpdate();
        Assert.Equal(noTrail ? 0f : 0.5f, data.TrailAmount);
        Assert.Equal(noTrail ? 0f : 0.5f, data.trailPaletteAmount);
    }

    // Off its default, RippleSpawnrate drops trail spawns behind a moving camo player at
    // levels 3 to under 5, at one of the last 40 positions; none at the default or outside them.
    [Fact]
    public void CamoUpdateDropsTrailSpawnsBetweenLevelsThreeAndFive()
    {
        Player player = setup.player;
        player.isCamo = true;
        player.lastPositions = Enumerable.Range(0, 100).Select(i => new Vector2(i * 20f, 0f)).ToArray();
        player.mainBodyChunk.pos = new Vector2(0f, 500f);
        Random.InitState(4);
        int Spawns(float level)
        {
            setup.room.voidSpawns.Clear();
            player.rippleLevel = level;
            for (int i = 0; i < 600; i++)
            {
                player.CamoUpdate();
            }
            Assert.All(setup.room.voidSpawns, v => Assert.InRange(v.abstractPhysicalObject.pos.x, 0, 39));
            return setup.room.voidSpawns.Count;
        }
        Assert.Equal(0, Spawns(4f));
        Setup.Set("cfgRippleSpawnrate", 10f);
        Assert.InRange(Spawns(3f), 5, 25);
        Assert.InRange(Spawns(4.9f), 5, 25);
        Assert.Equal(0, Spawns(2.9f));
        Assert.Equal(0, Spawns(5f));
    }

    // With RipplespaceItems a spear in one hand (the other empty) follows the player into
    // ripplespace and its ripple graphics swap sides; off, it stays on layer 0 as it was.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void HeldSpearFollowsThePlayerIntoRipplespaceWithRipplespaceItems(bool items)
    {
        Setup.Set("cfgRipplespaceItems", items);
        Player player = setup.player;
        player.rippleLevel = 5f;
        Spear spear = setup.Add(new Spear(new AbstractPhysicalObject(setup.world, AbstractPhysicalObject.AbstractObjectType.Spear, null, default, setup.game.GetNewID())));
        spear.graphicsModule = new GraphicsModule { rippleMaskSide = RippleHybridVFX.RippleSide.Cosmetic, rippleHybridState = RippleHybridVFX.HybridState.Gameplay };
        player.Grab(spear, 0, 0, Creature.Grasp.Shareability.CanOnlyShareWithNonExclusive, 1f, true, false);
        player.ToggleCamo();
        Assert.Equal(1, player.abstractPhysicalObject.rippleLayer);
        Assert.Equal(items ? 1 : 0, spear.abstractPhysicalObject.rippleLayer);
        Assert.Equal(items ? RippleHybridVFX.RippleSide.Gameplay : RippleHybridVFX.RippleSide.Cosmetic, spear.graphicsModule.rippleMaskSide);
        Assert.Equal(items ? RippleHybridVFX.HybridState.Cosmetic : RippleHybridVFX.HybridState.Gameplay, spear.graphicsModule.rippleHybridState);
    }
}
