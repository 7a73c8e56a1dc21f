using System.Linq;
using WatcherQOL;
using Xunit;

// The mod keeps static state, as it does in the game.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WatcherQOL.Tests;

/// <summary>
/// A story game on the stand-in with the plugin enabled once, as the loader does, and the mod's
/// settings freshly registered (all at their defaults): one region, one room and a player in it.
/// </summary>
public class Setup
{
    public const string ModID = "quarovik.watcher-qol";

    static readonly Plugin plugin = Enable();

    static Plugin Enable()
    {
        Plugin enabled = new Plugin();
        enabled.OnEnable();
        return enabled;
    }

    public readonly RainWorld rainWorld = new RainWorld();
    public readonly ProcessManager manager;
    public readonly SaveState save;
    public readonly RainWorldGame game;
    public readonly World world;
    public readonly Room room;
    public readonly Player player;

    public Setup()
    {
        _ = plugin;
        manager = new ProcessManager(rainWorld);
        rainWorld.OnModsInit();
        ModManager.MSC = false;
        ModManager.MMF = false;
        save = rainWorld.progression.GetOrInitiateSaveState(SlugcatStats.Name.White, null, null, false);
        game = new RainWorldGame(manager);
        game.session = new StoryGameSession(game, save);
        world = game.world = new World(game, new Region("wbog")) { regionState = new RegionState("wbog") };
        world.abstractRooms = new[] { new AbstractRoom("wbog_a01", 0, world) };
        room = new Room(game, world, world.abstractRooms[0]);
        player = Add(new Player(Abstract(CreatureTemplate.Type.Slugcat)));
        game.session.Players.Add(player.abstractCreature);
    }

    public static Menu.Remix.MixedUI.OptionInterface Options => MachineConnector.GetRegisteredOI(ModID);

    public static void Set<T>(string key, T value) where T : System.IComparable => ((Configurable<T>)Options.config.configurables.First(c => c.key == key)).Value = value;

    public AbstractCreature Abstract(CreatureTemplate.Type type) => new AbstractCreature(world, new CreatureTemplate(type), null, new WorldCoordinate(0, 10, 10, -1), game.GetNewID());

    public T Add<T>(T obj) where T : UpdatableAndDeletable
    {
        room.AddObject(obj);
        return obj;
    }
}
