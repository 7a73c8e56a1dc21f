// Plain stand-in for the host game's creatures and their AI, which can't be had here. Each hooked
// method runs its On.* hooks around a plain body.
using System.Collections.Generic;
using System.Linq;
using RWCustom;
using UnityEngine;

public class Player : Creature, HUD.IOwnAHUD
{
    public float rippleLevel;
    public bool isCamo;
    public Grasp dangerGrasp;
    public int mushroomCounter;
    public bool devMaxLevelRipple;
    public static float devMaxLevelRippleValue = 5f;
    public Vector2[] lastPositions = new Vector2[100];
    public RippleData rippleData = new RippleData();

    public Player(AbstractCreature abstractCreature) : base(abstractCreature, 2)
    {
    }

    public bool RevealMap { get; set; }

    public PlayerState playerState => State as PlayerState;

    /// <summary>
    /// Unlike the game's AddFood, this never fills the player's stomach; only a story save's
    /// totFood moves.
    /// </summary>
    public void AddFood(int add) => On.Player.Run_AddFood((self, a) =>
    {
        if (self.abstractCreature.world.game.session is StoryGameSession story)
        {
            story.saveState.totFood += a;
        }
    })(this, add);

    public void SubtractFood(int sub) => On.Player.Run_SubtractFood((self, s) =>
    {
        if (self.abstractCreature.world.game.session is StoryGameSession story)
        {
            story.saveState.totFood -= s;
        }
    })(this, sub);

    public void ToggleCamo() => On.Player.Run_ToggleCamo(self =>
    {
        self.isCamo = !self.isCamo;
        if (self.rippleLevel >= 5f)
        {
            self.ChangeRippleLayer(self.isCamo ? 1 : 0);
        }
    })(this);

    public override void Update(bool eu) => On.Player.Run_Update((self, e) => base.Update(e))(this, eu);

    public void CamoUpdate() => On.Player.Run_CamoUpdate(self => { })(this);

    public void RippleSpawnInteractions() => On.Player.Run_RippleSpawnInteractions(self => { })(this);

    public class RippleData
    {
        public float TrailAmount;
        public float trailPaletteAmount;
    }
}

public class Scavenger : Creature
{
    public Scavenger(AbstractCreature abstractCreature) : base(abstractCreature)
    {
    }
}

public class EggBug : Creature
{
    public bool FireBug;
    public bool droppedEggs;

    public EggBug(AbstractCreature abstractCreature) : base(abstractCreature)
    {
    }

    /// <summary>
    /// Only sets the flag; the game's DropEggs also puts the bug's eggs into the room.
    /// </summary>
    public void DropEggs()
    {
        droppedEggs = true;
    }
}

public class Leech : Creature
{
    public bool jungleLeech;
    public bool seaLeech;

    public Leech(AbstractCreature abstractCreature) : base(abstractCreature)
    {
    }

    public override void Update(bool eu) => On.Leech.Run_Update((self, e) => base.Update(e))(this, eu);
}

public class DaddyTentacle
{
    public PhysicalObject owner;
    public BodyChunk grabChunk;
    public BodyChunk connectedChunk;
    public int stun;
    public float sticky = 1f;

    public DaddyTentacle(PhysicalObject owner)
    {
        this.owner = owner;
    }
}

public class DaddyLongLegs : Creature
{
    public DaddyTentacle[] RotTentacles;

    public DaddyLongLegs(AbstractCreature abstractCreature) : base(abstractCreature)
    {
        RotTentacles = new[] { new DaddyTentacle(this), new DaddyTentacle(this) };
    }

    public override void Update(bool eu) => On.DaddyLongLegs.Run_Update((self, e) => base.Update(e))(this, eu);
}

public class LizardRotModule
{
    public DaddyTentacle[] RotTentacles;

    public LizardRotModule(Lizard lizard)
    {
        RotTentacles = new[] { new DaddyTentacle(lizard) };
    }
}

public class LizardBreedParams
{
    public float biteDominance = 0.5f;
}

public class LizardVoice
{
    public int articulationIndex = -1;

    /// <summary>
    /// Only records the emotion's index; no sound is played, as it would be in the game.
    /// </summary>
    public void MakeSound(MoreSlugcats.MMFEnums.LizardVoiceEmotion emotion, float volume)
    {
        articulationIndex = emotion.Index;
    }
}

public class Lizard : Creature
{
    public LizardAI AI;
    public Color effectColor = new Color(0.3f, 0.3f, 1f);
    public Watcher.LizardBlizzardModule blizzardModule;
    public LizardRotModule rotModule;
    public Animation animation = Animation.Standard;
    public LizardBreedParams lizardParams = new LizardBreedParams();
    public LizardVoice voice = new LizardVoice();
    public int bodyWiggleCounter;
    public float JawOpen;
    public int LegsGripping = 2;

    public Lizard(AbstractCreature abstractCreature) : base(abstractCreature, 3, 1)
    {
        bodyChunkConnections = new[] { new BodyChunkConnection { distance = 17f } };
        AI = new LizardAI(abstractCreature, this);
        abstractCreature.abstractAI.RealAI = AI;
        if (Template.type == Watcher.WatcherEnums.CreatureTemplateType.BlizzardLizard)
        {
            blizzardModule = new Watcher.LizardBlizzardModule(this);
        }
    }

    public LizardState LizardState => State as LizardState;

    /// <summary>
    /// Empty: the game's AttemptBite makes the lizard try to bite the creature, but here nothing
    /// happens.
    /// </summary>
    public void AttemptBite(Creature creature)
    {
    }

    public void Bite(BodyChunk chunk) => On.Lizard.Run_Bite((self, c) => { })(this, chunk);

    public override void Collide(PhysicalObject otherObject, int myChunk, int otherChunk) => On.Lizard.Run_Collide((self, o, m, c) => { })(this, otherObject, myChunk, otherChunk);

    public override void Update(bool eu) => On.Lizard.Run_Update((self, e) => base.Update(e))(this, eu);

    public float ActAnimation() => On.Lizard.Run_ActAnimation(self => 0f)(this);

    public class Animation : ExtEnum<Animation>
    {
        public Animation(string value, bool register = false) : base(value, register)
        {
        }

        public static readonly Animation Standard = new Animation("Standard", true);
        public static readonly Animation Lounge = new Animation("Lounge", true);
    }
}

public class Tracker
{
    public List<CreatureRepresentation> creatures = new List<CreatureRepresentation>();

    public void SeeCreature(AbstractCreature creature)
    {
        RepresentationForCreature(creature, true);
    }

    public CreatureRepresentation RepresentationForCreature(AbstractCreature creature, bool addIfMissing)
    {
        CreatureRepresentation rep = creatures.FirstOrDefault(c => c.representedCreature == creature);
        if (rep == null && addIfMissing)
        {
            creatures.Add(rep = new CreatureRepresentation(creature));
        }
        return rep;
    }

    public CreatureRepresentation RepresentationForObject(PhysicalObject obj, bool addIfMissing) => RepresentationForCreature((obj as Creature)?.abstractCreature, addIfMissing);

    public class CreatureRepresentation
    {
        public AbstractCreature representedCreature;
        public bool VisualContact = true;

        public CreatureRepresentation(AbstractCreature representedCreature)
        {
            this.representedCreature = representedCreature;
        }

        /// <summary>
        /// Returns the creature's true current position even when it is unseen; the game's guess
        /// rests on where it was last seen.
        /// </summary>
        public WorldCoordinate BestGuessForPosition() => representedCreature.pos;
    }
}

public class FriendTracker
{
    public Creature friend;
    public float tamingDifficlty = 1f;
}

public class PreyTracker
{
    public List<Tracker.CreatureRepresentation> prey = new List<Tracker.CreatureRepresentation>();
    public float frustration;

    public int TotalTrackedPrey => prey.Count;

    public Tracker.CreatureRepresentation MostAttractivePrey => prey.FirstOrDefault();

    public Tracker.CreatureRepresentation GetTrackedPrey(int index) => prey[index];

    public void ForgetPrey(AbstractCreature creature)
    {
        prey.RemoveAll(p => p.representedCreature == creature);
    }

    public void AddPrey(Tracker.CreatureRepresentation creature)
    {
        if (!prey.Contains(creature))
        {
            prey.Add(creature);
        }
    }
}

public class AgressionTracker
{
    public Dictionary<Tracker.CreatureRepresentation, float> anger = new Dictionary<Tracker.CreatureRepresentation, float>();

    public void IncrementAnger(Tracker.CreatureRepresentation rep, float amount)
    {
        if (rep != null)
        {
            anger[rep] = (anger.TryGetValue(rep, out float a) ? a : 0f) + amount;
        }
    }
}

public class ArtificialIntelligence
{
    public AbstractCreature creature;
    public FriendTracker friendTracker;
    public PreyTracker preyTracker = new PreyTracker();
    public Tracker tracker = new Tracker();
    // What this creature makes of each other kind of creature; unlisted kinds are ignored.
    public Dictionary<CreatureTemplate.Type, CreatureTemplate.Relationship> relationships = new Dictionary<CreatureTemplate.Type, CreatureTemplate.Relationship>();

    public ArtificialIntelligence(AbstractCreature creature)
    {
        this.creature = creature;
    }

    public CreatureTemplate.Relationship DynamicRelationship(AbstractCreature other) => relationships.TryGetValue(other.creatureTemplate.type, out var relationship) ? relationship : new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Ignores, 0f);

    public Tracker.CreatureRepresentation CreateTrackerRepresentationForCreature(AbstractCreature other) => tracker.RepresentationForCreature(other, true);

    /// <summary>
    /// Always true; the game checks whether the chunk can actually be seen.
    /// </summary>
    public bool VisualContact(BodyChunk chunk) => true;
}

public class LizardAI : ArtificialIntelligence
{
    public Lizard lizard;
    public AgressionTracker agressionTracker = new AgressionTracker();
    public AbstractCreature submittedTo;
    public Behavior behavior = Behavior.Idle;

    public LizardAI(AbstractCreature creature, Lizard lizard) : base(creature)
    {
        this.lizard = lizard;
        friendTracker = new FriendTracker();
    }

    public float LikeOfPlayer(Tracker.CreatureRepresentation player) => player == null ? 0f : lizard.State.socialMemory.GetOrInitiateRelationship(player.representedCreature.ID).like;

    /// <summary>
    /// Always false; the game checks the tile for a dangerous drop.
    /// </summary>
    public bool UnpleasantFallRisk(IntVector2 tile) => false;

    public void GiftRecieved(SocialEventRecognizer.OwnedItemOnGround giftOfferedToMe) => On.LizardAI.Run_GiftRecieved((self, g) => { })(this, giftOfferedToMe);

    public void Update() => On.LizardAI.Run_Update(self => { })(this);

    public class Behavior : ExtEnum<Behavior>
    {
        public Behavior(string value, bool register = false) : base(value, register)
        {
        }

        public static readonly Behavior Idle = new Behavior("Idle", true);
        public static readonly Behavior Hunt = new Behavior("Hunt", true);
    }
}
