// Plain stand-in for the host game's Watcher and More Slugcats content, which can't be had here.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Watcher
{
    public static class WatcherEnums
    {
        public static class CreatureTemplateType
        {
            public static readonly CreatureTemplate.Type Barnacle = new CreatureTemplate.Type("Barnacle", true);
            public static readonly CreatureTemplate.Type BasiliskLizard = new CreatureTemplate.Type("BasiliskLizard", true);
            public static readonly CreatureTemplate.Type BigMoth = new CreatureTemplate.Type("BigMoth", true);
            public static readonly CreatureTemplate.Type BigSandGrub = new CreatureTemplate.Type("BigSandGrub", true);
            public static readonly CreatureTemplate.Type BlizzardLizard = new CreatureTemplate.Type("BlizzardLizard", true);
            public static readonly CreatureTemplate.Type BoxWorm = new CreatureTemplate.Type("BoxWorm", true);
            public static readonly CreatureTemplate.Type DrillCrab = new CreatureTemplate.Type("DrillCrab", true);
            public static readonly CreatureTemplate.Type FireSprite = new CreatureTemplate.Type("FireSprite", true);
            public static readonly CreatureTemplate.Type Frog = new CreatureTemplate.Type("Frog", true);
            public static readonly CreatureTemplate.Type IndigoLizard = new CreatureTemplate.Type("IndigoLizard", true);
            public static readonly CreatureTemplate.Type Loach = new CreatureTemplate.Type("Loach", true);
            public static readonly CreatureTemplate.Type Rat = new CreatureTemplate.Type("Rat", true);
            public static readonly CreatureTemplate.Type Rattler = new CreatureTemplate.Type("Rattler", true);
            public static readonly CreatureTemplate.Type RotLoach = new CreatureTemplate.Type("RotLoach", true);
            public static readonly CreatureTemplate.Type SandGrub = new CreatureTemplate.Type("SandGrub", true);
            public static readonly CreatureTemplate.Type ScavengerDisciple = new CreatureTemplate.Type("ScavengerDisciple", true);
            public static readonly CreatureTemplate.Type ScavengerTemplar = new CreatureTemplate.Type("ScavengerTemplar", true);
            public static readonly CreatureTemplate.Type SkyWhale = new CreatureTemplate.Type("SkyWhale", true);
            public static readonly CreatureTemplate.Type SmallMoth = new CreatureTemplate.Type("SmallMoth", true);
            public static readonly CreatureTemplate.Type Tardigrade = new CreatureTemplate.Type("Tardigrade", true);
        }

        public static class AbstractObjectType
        {
            public static readonly AbstractPhysicalObject.AbstractObjectType RippleSpawn = new AbstractPhysicalObject.AbstractObjectType("RippleSpawn", true);
        }

        public static class WatcherSoundID
        {
            public static readonly SoundID BlizLiz_Pop = new SoundID("BlizLiz_Pop", true);
            public static readonly SoundID BlizLiz_Charge = new SoundID("BlizLiz_Charge", true);
            public static readonly SoundID Barnacle_Travel_Call = new SoundID("Barnacle_Travel_Call", true);
        }
    }

    public static class RippleHybridVFX
    {
        public enum RippleSide
        {
            Both,
            Cosmetic,
            Gameplay
        }

        public enum HybridState
        {
            Off,
            Cosmetic,
            Gameplay
        }
    }

    public class SpinningTop
    {
        public AbstractRoom ghostRoom;
    }

    public class Frog : Creature
    {
        /// <summary>
        /// The world argument is ignored here; the game's creature constructors pass it on to their
        /// base class.
        /// </summary>
        public Frog(AbstractCreature abstractCreature, World world) : base(abstractCreature)
        {
        }
    }

    public class DrillCrab : Creature
    {
        public int spinOutTimer;
        public int hideTimer;

        public DrillCrab(AbstractCreature abstractCreature) : base(abstractCreature)
        {
        }

        public void Hide(bool spin) => On.Watcher.DrillCrab.Run_Hide((self, s) => { })(this, spin);

        public void Panic() => On.Watcher.DrillCrab.Run_Panic(self => { })(this);
    }

    public class BarnacleAI
    {
        public Behavior behavior = Behavior.Idle;
        public int temporaryPanic;

        public void ShufflePanicSpot(bool far)
        {
        }

        public class Behavior : ExtEnum<Behavior>
        {
            public Behavior(string value, bool register = false) : base(value, register)
            {
            }

            public static readonly Behavior Idle = new Behavior("Idle", true);
            public static readonly Behavior Travelling = new Behavior("Travelling", true);
        }
    }

    public class Barnacle : Creature
    {
        public bool hasShell = true;
        public int shakeCooldown;
        public BarnacleAI AI = new BarnacleAI();

        public Barnacle(AbstractCreature abstractCreature) : base(abstractCreature)
        {
        }

        public override void Collide(PhysicalObject otherObject, int myChunk, int otherChunk) => On.Watcher.Barnacle.Run_Collide((self, o, m, c) => { })(this, otherObject, myChunk, otherChunk);
    }

    public class BlizzardBeamSmoke : Smoke.SmokeSystem
    {
        public BlizzardBeamSmoke(Room room) : base(room)
        {
        }

        /// <summary>
        /// Emits nothing here; the game's smoke systems add a particle at pos moving with vel.
        /// </summary>
        public void EmitSmoke(Vector2 pos, Vector2 vel, bool big, float lifeTime)
        {
        }
    }

    public class BlizzardShieldSmoke : Smoke.SmokeSystem
    {
        public BlizzardShieldSmoke(Room room) : base(room)
        {
        }

        public void EmitSmoke(Vector2 pos, Vector2 vel, LizardBlizzardModule owner, bool big, float lifeTime)
        {
        }
    }

    public class LizardBlizzardModule
    {
        public Lizard lizard;
        public int beamTimer;
        public int beamUpBobTime;
        public int targetInViewTime;
        public float shieldSpinSpeed;
        public bool openShield;
        public SoundEmitter beamSound = new SoundEmitter();
        public SoundEmitter beamHitSound = new SoundEmitter();
        public BlizzardBeamSmoke breathSmoke;
        public BlizzardShieldSmoke shieldSmoke;

        public LizardBlizzardModule(Lizard lizard)
        {
            this.lizard = lizard;
        }

        // The beam is out once its charge (the first 85 updates of beamTimer) is over.
        public bool HasBeam => beamTimer > 85;

        public Vector2 RayTraceBeamHitPos() => lizard.bodyChunks[0].pos + RWCustom.Custom.DirVec(lizard.bodyChunks[1].pos, lizard.bodyChunks[0].pos) * 600f;

        public void Update() => On.Watcher.LizardBlizzardModule.Run_Update(self => { })(this);
    }

    public class CosmeticRipple : UpdatableAndDeletable
    {
        public Vector2 pos;
        public float displayIntensity = 1f;
        public float displayScale = 1f;
        public bool persistentTear;
        public Tear ripple;
        public RippleData data = new RippleData();

        public Vector2 PointToTear(Vector2 point) => point;

        public override void Update(bool eu) => On.Watcher.CosmeticRipple.Run_Update((self, e) => base.Update(e))(this, eu);

        public void RippleUpdate() => On.Watcher.CosmeticRipple.Run_RippleUpdate(self => { })(this);

        public class Tear
        {
            public bool IsVisible = true;
        }

        public class RippleData
        {
            public bool isGameplay;
            public int cycleExpiry;
            public float scale = 100f;
        }
    }

    public class PrinceBehavior
    {
        public Creature prince;
        public Player player;
        public Conversation currentConversation;
        public HUD.DialogBox dialogBox = new HUD.DialogBox();
        public bool giftTalk, paralyzed, hasNoticedPlayer, saidHello;
        public Vector2 lookPoint;
        public Pose pose = Pose.Away;

        public PrinceBehavior(Creature prince, Player player)
        {
            this.prince = prince;
            this.player = player;
        }

        /// <summary>
        /// Returns s as is; the game translates it through its in-game translator.
        /// </summary>
        public string Translate(string s) => s;

        public bool WillingToInspectItem(PhysicalObject item) => item != null;

        public void Update() => On.Watcher.PrinceBehavior.Run_Update(self => { })(this);

        // The game's own reaction to a gift starts its gift talk.
        public void AcknowledgePlayerGift() => On.Watcher.PrinceBehavior.Run_AcknowledgePlayerGift(self => self.giftTalk = true)(this);

        public void AcknowledgePlayerCamouflage() => On.Watcher.PrinceBehavior.Run_AcknowledgePlayerCamouflage(self => self.lookPoint = self.player.mainBodyChunk.pos)(this);

        public void TalkToDeadPlayer() => On.Watcher.PrinceBehavior.Run_TalkToDeadPlayer(self => self.lookPoint = self.player.mainBodyChunk.pos)(this);

        public class Pose : ExtEnum<Pose>
        {
            public Pose(string value, bool register = false) : base(value, register)
            {
            }

            public static readonly Pose Lean = new Pose("Lean", true);
            public static readonly Pose Away = new Pose("Away", true);
        }
    }
}

namespace Watcher.UrbanToys
{
    public class SpinToy : PhysicalObject
    {
        public SpinToy(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject)
        {
        }
    }
}

namespace MoreSlugcats
{
    public static class MoreSlugcatsEnums
    {
        public static class SlugcatStatsName
        {
            public static readonly SlugcatStats.Name Artificer = new SlugcatStats.Name("Artificer", true);
            public static readonly SlugcatStats.Name Saint = new SlugcatStats.Name("Saint", true);
        }

        public static class EndgameID
        {
            public static readonly WinState.EndgameID Gourmand = new WinState.EndgameID("Gourmand", true);
        }

        public static class GameTypeID
        {
            public static readonly ArenaSetup.GameTypeID Challenge = new ArenaSetup.GameTypeID("Challenge", true);
        }

        public static class TickerID
        {
            public static readonly Menu.StoryGameStatisticsScreen.TickerID MetMoon = new Menu.StoryGameStatisticsScreen.TickerID("MetMoon", true);
            public static readonly Menu.StoryGameStatisticsScreen.TickerID MetPebbles = new Menu.StoryGameStatisticsScreen.TickerID("MetPebbles", true);
            public static readonly Menu.StoryGameStatisticsScreen.TickerID PearlsRead = new Menu.StoryGameStatisticsScreen.TickerID("PearlsRead", true);
            public static readonly Menu.StoryGameStatisticsScreen.TickerID GourmandQuestFinished = new Menu.StoryGameStatisticsScreen.TickerID("GourmandQuestFinished", true);
            public static readonly Menu.StoryGameStatisticsScreen.TickerID FriendsSaved = new Menu.StoryGameStatisticsScreen.TickerID("FriendsSaved", true);
        }
    }

    public static class MMF
    {
        public static Configurable<bool> cfgExtraLizardSounds = new Configurable<bool>(false, null);
    }

    public static class MMFEnums
    {
        public class LizardVoiceEmotion : ExtEnum<LizardVoiceEmotion>
        {
            public LizardVoiceEmotion(string value, bool register = false) : base(value, register)
            {
            }

            public static readonly LizardVoiceEmotion Love = new LizardVoiceEmotion("Love", true);
        }
    }

    public class SingularityBomb : Weapon
    {
        public bool activateSingularity;

        public SingularityBomb(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject)
        {
        }
    }

    public class ElectricSpear : Spear
    {
        public ElectricSpear(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject)
        {
        }
    }

    public class LillyPuck : Weapon
    {
        public LillyPuck(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject)
        {
        }
    }

    public class FireEgg : Weapon
    {
        public FireEgg(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject)
        {
        }
    }
}
