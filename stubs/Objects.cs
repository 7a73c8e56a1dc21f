// Plain stand-in for the host game's objects, creatures and their states, which can't be had here:
// plain fields, and methods that leave their effect where it can be read back.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UpdatableAndDeletable
{
    public Room room;
    public bool slatedForDeletetion;

    public virtual void Update(bool eu)
    {
    }

    public virtual void Destroy()
    {
        slatedForDeletetion = true;
    }
}

public class CosmeticSprite : UpdatableAndDeletable
{
    public Vector2 pos;
    public Vector2 vel;
}

public class ShockWave : UpdatableAndDeletable
{
    public Vector2 pos;

    /// <summary>
    /// Keeps only the position in this stub: size, intensity, lifetime and layer are ignored,
    /// unlike the game's shock wave, which uses them to draw and expand the wave.
    /// </summary>
    public ShockWave(Vector2 pos, float size, float intensity, int lifeTime, bool highLayer)
    {
        this.pos = pos;
    }
}

public class Spark : CosmeticSprite
{
    /// <summary>
    /// Keeps only position and velocity in this stub: color, graphics module and both lifetimes are
    /// ignored, unlike the game's spark, which uses them.
    /// </summary>
    public Spark(Vector2 pos, Vector2 vel, Color color, GraphicsModule graphicsModule, int standardLife, int exceptionalLife)
    {
        this.pos = pos;
        this.vel = vel;
    }
}

namespace Smoke
{
    public class SmokeSystem : UpdatableAndDeletable
    {
        public SmokeSystem(Room room)
        {
            this.room = room;
        }
    }
}

public struct WorldCoordinate
{
    public int room, x, y, abstractNode;

    public WorldCoordinate(int room, int x, int y, int abstractNode)
    {
        this.room = room;
        this.x = x;
        this.y = y;
        this.abstractNode = abstractNode;
    }
}

public struct EntityID
{
    public int spawner, number;

    public EntityID(int spawner, int number)
    {
        this.spawner = spawner;
        this.number = number;
    }
}

public class AbstractPhysicalObject
{
    public World world;
    public AbstractObjectType type;
    public PhysicalObject realizedObject;
    public WorldCoordinate pos;
    public EntityID ID;
    public int rippleLayer;

    public AbstractPhysicalObject(World world, AbstractObjectType type, PhysicalObject realizedObject, WorldCoordinate pos, EntityID ID)
    {
        this.world = world;
        this.type = type;
        this.realizedObject = realizedObject;
        this.pos = pos;
        this.ID = ID;
    }

    public class AbstractObjectType : ExtEnum<AbstractObjectType>
    {
        public AbstractObjectType(string value, bool register = false) : base(value, register)
        {
        }

        public static readonly AbstractObjectType Creature = new AbstractObjectType("Creature", true);
        public static readonly AbstractObjectType Rock = new AbstractObjectType("Rock", true);
        public static readonly AbstractObjectType Spear = new AbstractObjectType("Spear", true);
        public static readonly AbstractObjectType DataPearl = new AbstractObjectType("DataPearl", true);
        public static readonly AbstractObjectType DangleFruit = new AbstractObjectType("DangleFruit", true);
        public static readonly AbstractObjectType NSHSwarmer = new AbstractObjectType("NSHSwarmer", true);
    }
}

public class AbstractCreature : AbstractPhysicalObject
{
    public CreatureTemplate creatureTemplate;
    public AbstractCreatureAI abstractAI;
    public CreatureState state;
    public bool InDen;
    public bool rippleBothSides;

    public AbstractCreature(World world, CreatureTemplate creatureTemplate, Creature realizedCreature, WorldCoordinate pos, EntityID ID)
        : base(world, AbstractObjectType.Creature, realizedCreature, pos, ID)
    {
        this.creatureTemplate = creatureTemplate;
        abstractAI = new AbstractCreatureAI();
        state = creatureTemplate.type == CreatureTemplate.Type.Slugcat ? new PlayerState() : creatureTemplate.type.value.EndsWith("Lizard") ? new LizardState() : new HealthState();
    }

    public Creature realizedCreature => realizedObject as Creature;

    public AbstractRoom Room => world?.GetAbstractRoom(pos.room);

    /// <summary>
    /// Does nothing in this stub, unlike the game, where realizing builds the creature's physical
    /// object.
    /// </summary>
    public void Realize()
    {
    }

    public void RealizeInRoom()
    {
    }
}

public class AbstractCreatureAI
{
    public ArtificialIntelligence RealAI;
}

public class BodyChunk
{
    public PhysicalObject owner;
    public int index;
    public Vector2 pos, lastPos, vel;
    public float rad, mass;

    public BodyChunk(PhysicalObject owner, int index, Vector2 pos, float rad, float mass)
    {
        this.owner = owner;
        this.index = index;
        this.pos = lastPos = pos;
        this.rad = rad;
        this.mass = mass;
    }
}

public class GraphicsModule
{
    public Watcher.RippleHybridVFX.RippleSide rippleMaskSide;
    public Watcher.RippleHybridVFX.HybridState rippleHybridState;
    public int rippleActivationTime;

    public void ActivateRippleHybrid(int activationTime, Watcher.RippleHybridVFX.RippleSide side)
    {
        rippleActivationTime = activationTime;
    }
}

public class PhysicalObject : UpdatableAndDeletable
{
    public AbstractPhysicalObject abstractPhysicalObject;
    public BodyChunk[] bodyChunks;
    public BodyChunkConnection[] bodyChunkConnections = new BodyChunkConnection[0];
    public GraphicsModule graphicsModule;
    public List<Creature.Grasp> grabbedBy = new List<Creature.Grasp>();
    public float collisionRange = 50f;

    public PhysicalObject(AbstractPhysicalObject abstractPhysicalObject, int chunkCount = 1)
    {
        this.abstractPhysicalObject = abstractPhysicalObject;
        abstractPhysicalObject.realizedObject = this;
        bodyChunks = new BodyChunk[chunkCount];
        for (int i = 0; i < chunkCount; i++)
        {
            bodyChunks[i] = new BodyChunk(this, i, new Vector2(abstractPhysicalObject.pos.x * 20f + 10f, abstractPhysicalObject.pos.y * 20f + 10f), 8f, 0.5f);
        }
    }

    public BodyChunk firstChunk => bodyChunks[0];

    public float TotalMass => bodyChunks.Sum(c => c.mass);

    public virtual void Collide(PhysicalObject otherObject, int myChunk, int otherChunk)
    {
    }

    public void ChangeRippleLayer(int newRippleLayer) => On.PhysicalObject.Run_ChangeRippleLayer((self, layer) => self.abstractPhysicalObject.rippleLayer = layer)(this, newRippleLayer);

    public class Appendage
    {
    }

    public class BodyChunkConnection
    {
        public float distance;
    }
}

public class CreatureTemplate
{
    public Type type;
    public string name;
    public CreatureCommunities.CommunityID communityID;

    public CreatureTemplate(Type type)
    {
        this.type = type;
        name = type.value;
    }

    public class Type : ExtEnum<Type>
    {
        public Type(string value, bool register = false) : base(value, register)
        {
        }

        public static readonly Type Slugcat = new Type("Slugcat", true);
        public static readonly Type GreenLizard = new Type("GreenLizard", true);
        public static readonly Type PinkLizard = new Type("PinkLizard", true);
        public static readonly Type Scavenger = new Type("Scavenger", true);
        public static readonly Type DaddyLongLegs = new Type("DaddyLongLegs", true);
        public static readonly Type Leech = new Type("Leech", true);
        public static readonly Type EggBug = new Type("EggBug", true);
        public static readonly Type Fly = new Type("Fly", true);
    }

    public class Relationship
    {
        public Type type;
        public float intensity;

        public Relationship(Type type, float intensity)
        {
            this.type = type;
            this.intensity = intensity;
        }

        public bool GoForKill => type == Type.Eats;

        public class Type : ExtEnum<Type>
        {
            public Type(string value, bool register = false) : base(value, register)
            {
            }

            public static readonly Type Ignores = new Type("Ignores", true);
            public static readonly Type Eats = new Type("Eats", true);
            public static readonly Type AgressiveRival = new Type("AgressiveRival", true);
        }
    }
}

public class CreatureState
{
    public SocialMemory socialMemory = new SocialMemory();
}

public class HealthState : CreatureState
{
    public float health = 1f;
}

public class PlayerState : HealthState
{
    public int playerNumber;
}

public class LizardState : HealthState
{
    public RotType rotType = RotType.None;

    public class RotType : ExtEnum<RotType>
    {
        public RotType(string value, bool register = false) : base(value, register)
        {
        }

        public static readonly RotType None = new RotType("None", true);
        public static readonly RotType Slight = new RotType("Slight", true);
        public static readonly RotType Opossum = new RotType("Opossum", true);
        public static readonly RotType Full = new RotType("Full", true);
    }
}

public class SocialMemory
{
    public List<Relationship> relationShips = new List<Relationship>();

    public Relationship GetOrInitiateRelationship(EntityID subjectID)
    {
        Relationship relationship = relationShips.FirstOrDefault(r => r.subjectID.Equals(subjectID));
        if (relationship == null)
        {
            relationShips.Add(relationship = new Relationship(subjectID));
        }
        return relationship;
    }

    public float GetTempLike(EntityID subjectID) => relationShips.FirstOrDefault(r => r.subjectID.Equals(subjectID))?.tempLike ?? 0f;

    public class Relationship
    {
        public EntityID subjectID;
        public float like;
        public float tempLike;

        public Relationship(EntityID subjectID)
        {
            this.subjectID = subjectID;
        }

        public void InfluenceLike(float influence)
        {
            like += influence;
        }

        public void InfluenceTempLike(float influence)
        {
            tempLike += influence;
        }
    }
}

public class Creature : PhysicalObject
{
    public Grasp[] grasps;
    public bool dead;
    public int stun;
    public int newToRoomInvinsibility;
    public bool safariControlled;
    public float injectedPoison;
    public Color injectedPoisonColor;
    public int mudAmount, mudDuration;

    public Creature(AbstractCreature abstractCreature, int chunkCount = 1, int graspCount = 2) : base(abstractCreature, chunkCount)
    {
        grasps = new Grasp[graspCount];
    }

    public AbstractCreature abstractCreature => abstractPhysicalObject as AbstractCreature;

    public CreatureState State => abstractCreature.state;

    public CreatureTemplate Template => abstractCreature.creatureTemplate;

    public bool Consious => !dead && stun == 0;

    public BodyChunk mainBodyChunk => bodyChunks[0];

    public void InjectPoison(float amount, Color color)
    {
        injectedPoison += amount;
        injectedPoisonColor = color;
    }

    /// <summary>
    /// Only subtracts the raw damage from health in this stub: source, direction, hit chunk,
    /// appendage, damage type and stun bonus are ignored, unlike the game, where a hit can also
    /// stun and push the creature.
    /// </summary>
    public void Violence(BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, Appendage hitAppendage, DamageType type, float damage, float stunBonus)
    {
        if (State is HealthState healthState)
        {
            healthState.health -= damage;
        }
    }

    public void Stun(int st)
    {
        stun = st;
    }

    public void AddMud(int amount, int duration, Color color)
    {
        mudAmount = amount;
        mudDuration = duration;
    }

    /// <summary>
    /// Always succeeds in this stub and ignores shareability, dominance and pacifying, unlike the
    /// game, where a grab can fail or be contested by other grabbers.
    /// </summary>
    public bool Grab(PhysicalObject obj, int graspUsed, int chunkGrabbed, Grasp.Shareability shareability, float dominance, bool overrideEquallyDominant, bool pacifying)
    {
        grasps[graspUsed] = new Grasp(this, obj, graspUsed, chunkGrabbed);
        obj.grabbedBy.Add(grasps[graspUsed]);
        return true;
    }

    public void LoseAllGrasps()
    {
        foreach (Grasp grasp in grasps)
        {
            grasp?.Release();
        }
    }

    public class DamageType : ExtEnum<DamageType>
    {
        public DamageType(string value, bool register = false) : base(value, register)
        {
        }

        public static readonly DamageType Explosion = new DamageType("Explosion", true);
        public static readonly DamageType Electric = new DamageType("Electric", true);
    }

    public class Grasp
    {
        public Creature grabber;
        public PhysicalObject grabbed;
        public int graspUsed, chunkGrabbed;

        public Grasp(Creature grabber, PhysicalObject grabbed, int graspUsed, int chunkGrabbed)
        {
            this.grabber = grabber;
            this.grabbed = grabbed;
            this.graspUsed = graspUsed;
            this.chunkGrabbed = chunkGrabbed;
        }

        // Callers may be walking the grabbed object's grabbedBy list, so it is replaced rather
        // than changed.
        public void Release()
        {
            if (grabber.grasps[graspUsed] == this)
            {
                grabber.grasps[graspUsed] = null;
            }
            if (grabbed != null)
            {
                grabbed.grabbedBy = grabbed.grabbedBy.Where(g => g != this).ToList();
                grabbed = null;
            }
        }

        public enum Shareability
        {
            CanOnlyShareWithNonExclusive
        }
    }
}

public class Weapon : PhysicalObject
{
    public Creature thrownBy;

    public Weapon(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject)
    {
    }
}

public class Spear : Weapon
{
    public PhysicalObject stuckInObject;

    public Spear(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject)
    {
    }

    public void HitSomethingWithoutStopping(PhysicalObject obj, BodyChunk chunk, Appendage appendage) => On.Spear.Run_HitSomethingWithoutStopping((self, o, c, a) => { })(this, obj, chunk, appendage);
}

public class ExplosiveSpear : Weapon
{
    public ExplosiveSpear(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject)
    {
    }
}

public class Rock : Weapon
{
    public Rock(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject)
    {
    }
}

public class ScavengerBomb : Weapon
{
    public ScavengerBomb(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject)
    {
    }
}

public class WaterNut : PhysicalObject
{
    public int swellCounter;

    public WaterNut(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject)
    {
    }
}

public class NSHSwarmer : PhysicalObject
{
    public NSHSwarmer(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject)
    {
    }
}

public class DataPearl : PhysicalObject
{
    public DataPearl(AbstractDataPearl abstractPearl) : base(abstractPearl)
    {
    }

    public AbstractDataPearl AbstractPearl => abstractPhysicalObject as AbstractDataPearl;

    public class AbstractDataPearl : AbstractPhysicalObject
    {
        public DataPearlType dataPearlType;

        public AbstractDataPearl(World world, WorldCoordinate pos, EntityID ID, DataPearlType dataPearlType)
            : base(world, AbstractObjectType.DataPearl, null, pos, ID)
        {
            this.dataPearlType = dataPearlType;
        }

        public class DataPearlType : ExtEnum<DataPearlType>
        {
            public DataPearlType(string value, bool register = false) : base(value, register)
            {
            }

            public static readonly DataPearlType Misc = new DataPearlType("Misc", true);
            public static readonly DataPearlType CC = new DataPearlType("CC", true);
        }
    }
}
