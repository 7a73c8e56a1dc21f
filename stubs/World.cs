// Plain stand-in for the host game's world, regions, rooms and what lives in a room, which can't be
// had here. The region table holds the entries that the example and the tests use.
using System.Collections.Generic;
using System.Linq;
using RWCustom;
using UnityEngine;

public class Region
{
    public string name;

    public Region(string name)
    {
        this.name = name;
    }

    // acronym: full name, Watcher vanilla, sentient rot resistance, ancient urban
    static readonly Dictionary<string, (string fullName, bool vanilla, bool resistant, bool ancientUrban)> regions = new Dictionary<string, (string, bool, bool, bool)>
    {
        ["wbog"] = ("Sodden Bog", true, false, false),
        ["wkil"] = ("Ember Kiln", false, false, true),
        ["wvlt"] = ("Vaulted Hollow", true, true, false),
        ["wora"] = ("Outer Rim", true, false, false),
    };

    static bool Find(string acronym, out (string fullName, bool vanilla, bool resistant, bool ancientUrban) region) => regions.TryGetValue(acronym?.ToLower() ?? "", out region);

    /// <summary>
    /// slugcatIndex is ignored here; the game can give a region a different name for some slugcats.
    /// </summary>
    public static string GetRegionFullName(string regionAcro, SlugcatStats.Name slugcatIndex) => Find(regionAcro, out var region) ? region.fullName : regionAcro;

    public static bool IsWatcherVanillaRegion(string regionAcro) => Find(regionAcro, out var region) && region.vanilla;

    public static bool HasSentientRotResistance(string regionAcro) => Find(regionAcro, out var region) && region.resistant;

    public static bool IsAncientUrbanRegion(string regionAcro) => Find(regionAcro, out var region) && region.ancientUrban;
}

public class RegionState
{
    public string regionName;
    public Dictionary<string, SentientRotState> sentientRotProgression = new Dictionary<string, SentientRotState>();

    public RegionState(string regionName)
    {
        this.regionName = regionName;
    }

    public class SentientRotState
    {
        public float rotIntensity;

        public SentientRotState(float rotIntensity)
        {
            this.rotIntensity = rotIntensity;
        }
    }
}

public class World
{
    public RainWorldGame game;
    public Region region;
    public RegionState regionState;
    public AbstractRoom[] abstractRooms = new AbstractRoom[0];
    public List<Watcher.SpinningTop> spinningTopPresences = new List<Watcher.SpinningTop>();
    public int RegionNumber;

    public World(RainWorldGame game, Region region)
    {
        this.game = game;
        this.region = region;
    }

    public string name => region?.name;

    public AbstractRoom GetAbstractRoom(int index) => abstractRooms.FirstOrDefault(r => r.index == index);
}

public class AbstractRoom
{
    public string name;
    public int index;
    public World world;
    public bool shelter;
    public int[] connections = new int[0];
    public List<AbstractCreature> creatures = new List<AbstractCreature>();

    public AbstractRoom(string name, int index, World world)
    {
        this.name = name;
        this.index = index;
        this.world = world;
    }
}

public class RoomSettings
{
    /// <summary>
    /// Always 0 here; the game returns the amount set for that effect in the room's settings, or 0
    /// when the room lacks it.
    /// </summary>
    public float GetEffectAmount(RoomEffect.Type type) => 0f;

    public class RoomEffect
    {
        public class Type : ExtEnum<Type>
        {
            public Type(string value, bool register = false) : base(value, register)
            {
            }

            public static readonly Type VoidMelt = new Type("VoidMelt", true);
        }
    }
}

public class RoomCamera
{
    public HUD.HUD hud;
    public Room room;
}

public class SoundEmitter
{
    public Vector2 pos;
    public float pitch = 1f;
    public float volume;

    public void Update()
    {
    }
}

public class Room
{
    public RainWorldGame game;
    public World world;
    public AbstractRoom abstractRoom;
    public List<UpdatableAndDeletable> updateList = new List<UpdatableAndDeletable>();
    public List<PhysicalObject>[] physicalObjects = { new List<PhysicalObject>(), new List<PhysicalObject>(), new List<PhysicalObject>() };
    public List<VoidSpawn> voidSpawns = new List<VoidSpawn>();
    public Vector2[] cameraPositions = { Vector2.zero };
    public RoomSettings roomSettings = new RoomSettings();
    public SocialEventRecognizer socialEventRecognizer;
    public bool BeingViewed = true;
    /// <summary>
    /// Fixed here; in the game a room's tile size comes from its loaded geometry.
    /// </summary>
    public int TileWidth = 48;
    public int TileHeight = 35;

    public Room(RainWorldGame game, World world, AbstractRoom abstractRoom)
    {
        this.game = game;
        this.world = world;
        this.abstractRoom = abstractRoom;
        socialEventRecognizer = new SocialEventRecognizer(this);
    }

    // Physical objects also join their collision layer (creatures 1, items 2), and creatures the
    // abstract room.
    public void AddObject(UpdatableAndDeletable obj) => On.Room.Run_AddObject((self, o) =>
    {
        self.updateList.Add(o);
        o.room = self;
        if (o is PhysicalObject physicalObject)
        {
            self.physicalObjects[o is Creature ? 1 : 2].Add(physicalObject);
            physicalObject.abstractPhysicalObject.pos.room = self.abstractRoom.index;
        }
        if (o is Creature creature && !self.abstractRoom.creatures.Contains(creature.abstractCreature))
        {
            self.abstractRoom.creatures.Add(creature.abstractCreature);
        }
    })(this, obj);

    /// <summary>
    /// Plays nothing here; the game's PlaySound starts the sound through its audio system.
    /// </summary>
    public void PlaySound(SoundID soundId, Vector2 pos, float vol, float pitch)
    {
    }

    public void PlaySound(SoundID soundId, BodyChunk chunk, bool loop, float vol, float pitch)
    {
    }

    public Vector2 RandomPos() => new Vector2(Random.value * TileWidth * 20f, Random.value * TileHeight * 20f);

    public WorldCoordinate GetWorldCoordinate(Vector2 pos) => new WorldCoordinate(abstractRoom.index, (int)(pos.x / 20f), (int)(pos.y / 20f), -1);

    public IntVector2 GetTilePosition(Vector2 pos) => new IntVector2((int)(pos.x / 20f), (int)(pos.y / 20f));

    public Vector2 MiddleOfTile(WorldCoordinate pos) => new Vector2(pos.x * 20f + 10f, pos.y * 20f + 10f);

    public Vector2 MiddleOfTile(Vector2 pos) => new Vector2((int)(pos.x / 20f) * 20f + 10f, (int)(pos.y / 20f) * 20f + 10f);

    /// <summary>
    /// Always true here; the game checks the tiles on the straight line between the points for
    /// solid terrain.
    /// </summary>
    public bool VisualContact(Vector2 a, Vector2 b) => true;

    public void MaterializeRippleSpawn(Vector2 spawnPos, RippleSpawnSource source) => On.Room.Run_MaterializeRippleSpawn((self, pos, s) =>
    {
        new VoidSpawn(new AbstractPhysicalObject(self.world, Watcher.WatcherEnums.AbstractObjectType.RippleSpawn, null, self.GetWorldCoordinate(pos), self.game.GetNewID()), 0f, false, VoidSpawn.SpawnType.RippleSpawn).PlaceInRoom(self);
    })(this, spawnPos, source);

    public enum RippleSpawnSource
    {
        Ripple,
        Dimension,
        WarpPoint,
        PlayerTrail
    }
}

public class SocialEventRecognizer
{
    public Room room;
    public List<OwnedItemOnGround> ownedItemsOnGround = new List<OwnedItemOnGround>();

    public SocialEventRecognizer(Room room)
    {
        this.room = room;
    }

    // A player's kill in a story session goes into that player's session record.
    public void Killing(Creature killer, Creature victim) => On.SocialEventRecognizer.Run_Killing((self, k, v) =>
    {
        v.dead = true;
        if (k is Player player && self.room.game.GetStorySession is StoryGameSession story)
        {
            story.playerSessionRecords[player.playerState.playerNumber].kills.Add(CreatureSymbol.SymbolDataFromCreature(v.abstractCreature));
        }
    })(this, killer, victim);

    public class OwnedItemOnGround
    {
        public PhysicalObject item;
        public Creature owner;

        public OwnedItemOnGround(PhysicalObject item, Creature owner)
        {
            this.item = item;
            this.owner = owner;
        }
    }
}

public class LocustSystem : UpdatableAndDeletable
{
    public float SwarmScore_Creature(Creature crit) => On.LocustSystem.Run_SwarmScore_Creature((self, c) => 1f)(this, crit);
}

public static class VoidSpawnKeeper
{
    public static bool DayLightMode(Room room) => false;
}

public class VoidSpawn : UpdatableAndDeletable
{
    public AbstractPhysicalObject abstractPhysicalObject;
    public SpawnType variant;
    public bool rippleSpawn;
    public Behavior behavior;
    public int timeUntilFadeout;

    public VoidSpawn(AbstractPhysicalObject abstractPhysicalObject, float voidMeltInRoom, bool dayLightMode, SpawnType variant)
    {
        this.abstractPhysicalObject = abstractPhysicalObject;
        this.variant = variant;
        rippleSpawn = variant != null;
    }

    public void PlaceInRoom(Room placeRoom)
    {
        placeRoom.AddObject(this);
        placeRoom.voidSpawns.Add(this);
    }

    public void ChangeRippleLayer(int layer, bool instant)
    {
        abstractPhysicalObject.rippleLayer = layer;
    }

    public override void Update(bool eu) => On.VoidSpawn.Run_Update((self, e) => base.Update(e))(this, eu);

    public class SpawnType : ExtEnum<SpawnType>
    {
        public SpawnType(string value, bool register = false) : base(value, register)
        {
        }

        public static readonly SpawnType RippleSpawn = new SpawnType("RippleSpawn", true);
        public static readonly SpawnType RippleNoodle = new SpawnType("RippleNoodle", true);
        public static readonly SpawnType RippleJelly = new SpawnType("RippleJelly", true);
        public static readonly SpawnType RippleAmoeba = new SpawnType("RippleAmoeba", true);
    }

    public class Behavior
    {
        public VoidSpawn owner;

        public Behavior(VoidSpawn owner)
        {
            this.owner = owner;
        }
    }

    public class ChasePlayer : Behavior
    {
        public ChasePlayer(VoidSpawn owner, Room room) : base(owner)
        {
        }
    }

    public class BezierSwarm : Behavior
    {
        public BezierSwarm(VoidSpawn owner, Room room) : base(owner)
        {
        }
    }

    public class EggAndAway : Behavior
    {
        public EggAndAway(VoidSpawn owner, Room room) : base(owner)
        {
        }
    }

    public class PassThrough : Behavior
    {
        public int toRoom;

        public PassThrough(VoidSpawn owner, int toRoom, Room room) : base(owner)
        {
            this.toRoom = toRoom;
        }
    }
}

public class MudPit : UpdatableAndDeletable
{
    public float[] heights, lastHeights, disturbance, lastDisturbance;
    public Rect Rect;
    public Color color = new Color(0.3f, 0.2f, 0.1f);

    public MudPit(Room room, Rect rect, int segmentCount)
    {
        this.room = room;
        Rect = rect;
        heights = new float[segmentCount + 1];
        lastHeights = new float[segmentCount + 1];
        disturbance = new float[segmentCount + 1];
        lastDisturbance = new float[segmentCount + 1];
    }

    public int SegmentCount => heights.Length - 1;

    public int GetPreviousPoint(float x) => (int)System.Math.Floor((x - Rect.xMin) / (Rect.width / SegmentCount));

    public void ChunkSlowdown(BodyChunk chunk, float amount)
    {
        chunk.vel *= 1f - 0.5f * amount;
    }

    public void ChunkSplash(BodyChunk chunk)
    {
    }

    public void SpawnBubbles()
    {
    }

    // A creature moving in the mud gets muddy.
    public override void Update(bool eu) => On.MudPit.Run_Update((self, e) =>
    {
        foreach (PhysicalObject obj in self.room.physicalObjects[1])
        {
            if (obj is Creature creature && creature.firstChunk.vel.magnitude > 1f && self.Rect.Overlaps(RXRectExtensions.CloneWithExpansion(new Rect(creature.firstChunk.pos, Vector2.zero), creature.firstChunk.rad)))
            {
                creature.AddMud(16, 2400, self.color);
            }
        }
    })(this, eu);
}
