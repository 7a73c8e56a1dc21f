// The start: does the mod loader's and the game's part on the stand-in, and prints what the mod's
// code made of it.
using System;
using System.Linq;
using System.Reflection;
using BepInEx;
using Menu;
using Menu.Remix.MixedUI;

// 1. The loader finds the plugin by its attribute, creates it and enables it.
Assembly mod = Assembly.Load("WatcherQOL");
// Takes the first type that derives from BaseUnityPlugin and carries BepInPlugin; First throws if
// the assembly has none.
Type pluginType = mod.GetTypes().First(t => typeof(BaseUnityPlugin).IsAssignableFrom(t) && t.GetCustomAttribute<BepInPlugin>() != null);
string modID = pluginType.GetCustomAttribute<BepInPlugin>().GUID;
object plugin = Activator.CreateInstance(pluginType);
// GetMethod with a name alone finds public methods only, so the plugin's OnEnable must be public
// for this call to work.
pluginType.GetMethod("OnEnable").Invoke(plugin, null);
Console.WriteLine($"Enabled {pluginType.FullName} ({modID})");

// 2. The game initialises its mods; the settings menu is built.
RainWorld rainWorld = new RainWorld();
ProcessManager manager = new ProcessManager(rainWorld);
rainWorld.OnModsInit();
OptionInterface options = MachineConnector.GetRegisteredOI(modID);
options.Initialize();
foreach (OpTab tab in options.Tabs)
{
    Console.WriteLine($"Tab \"{tab.name}\": {tab.items.Count} controls");
}

// 3. One short story cycle, with the in-game score counter and the rot tracker on.
void Set(string key, bool value) => ((Configurable<bool>)options.config.configurables.First(c => c.key == key)).Value = value;
// Set finds the configurable by key with First, so an unknown key throws, and the cast needs a
// Configurable<bool>.
Set("cfgIngameScoreTicker", true);
Set("cfgRotTracker", true);

// Creates the White save on the first call and also makes it progression.currentSaveState.
SaveState save = rainWorld.progression.GetOrInitiateSaveState(SlugcatStats.Name.White, null, manager.menuSetup, false);
RainWorldGame game = new RainWorldGame(manager);
game.session = new StoryGameSession(game, save);
World world = game.world = new World(game, new Region("wbog")) { regionState = new RegionState("wbog") };
world.abstractRooms = new[] { new AbstractRoom("wbog_a01", 0, world), new AbstractRoom("wbog_a02", 1, world) };
// Only the first room gets a rot state, at 0.3; the second room has no entry.
world.regionState.sentientRotProgression["wbog_a01"] = new RegionState.SentientRotState(0.3f);
save.regionStates = new[] { world.regionState };
Room room = new Room(game, world, world.abstractRooms[0]);

AbstractCreature NewCreature(CreatureTemplate.Type type) => new AbstractCreature(world, new CreatureTemplate(type), null, new WorldCoordinate(0, 10, 10, -1), game.GetNewID());
Player player = new Player(NewCreature(CreatureTemplate.Type.Slugcat));
room.AddObject(player);
game.session.Players.Add(player.abstractCreature);
Lizard lizard = new Lizard(NewCreature(CreatureTemplate.Type.GreenLizard));
room.AddObject(lizard);

HUD.HUD hud = new HUD.HUD(new[] { new FContainer(), new FContainer() }, rainWorld, player);
hud.InitSinglePlayerHud(game.cameras[0]);
player.RevealMap = true;

player.AddFood(1);
player.AddFood(2);
room.socialEventRecognizer.Killing(player, lizard);
// 2400 ticks of 1/40 s each: the stub body adds round(0.025 × 40) = 1 to the session record per
// tick, so time reaches 2400, and SessionEnded later adds 2400 / 40 = 60 to totTime.
for (int tick = 0; tick < 2400; tick++)
{
    game.GetStorySession.TimeTick(1f / 40f);
}
var counter = hud.parts.OfType<WatcherQOL.ScoreCounter>().First();
// Stops once the shown score equals the plugin's cycle score, or after 400 updates if it never
// does.
for (int update = 0; update < 400 && counter.DisplayedScore != WatcherQOL.Plugin.CurrentCycleScore; update++)
{
    hud.Update();
    hud.Draw(1f);
}
// These 200 updates outlast a popup's 160-update life (120 shown, 40 fading), so popups already on
// screen are gone by the end.
for (int update = 0; update < 200; update++)
{
    hud.Update();
}
hud.Draw(1f);

// A survived, not malnourished end: the stub counts a survive, adds the time and kills, and
// advances cycleNumber.
save.SessionEnded(game, true, false);
SleepAndDeathScreen sleepScreen = new SleepAndDeathScreen(manager, ProcessManager.ProcessID.SleepScreen);
sleepScreen.GetDataFromGame(new KarmaLadderScreen.SleepDeathScreenDataPackage(save));
for (int update = 0; update < 200; update++)
{
    sleepScreen.pages[0].Update();
}

// 4. What the mod made of it.
Console.WriteLine($"Score counter shows {counter.DisplayedScore}; cycle score {WatcherQOL.Plugin.CurrentCycleScore}");
Console.WriteLine("Rot tracker: " + hud.fContainers[0].children.OfType<FLabel>().First().text.Replace("\n", " | "));
foreach (var ticker in sleepScreen.pages[0].subObjects.OfType<WatcherQOL.ScoreTicker>())
{
    Console.WriteLine($"Sleep screen {ticker.label.text} {ticker.number.text}");
}
