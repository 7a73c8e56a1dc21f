// Plain stand-in for the host game's HUD, which can't be had here: parts are kept, updated and
// drawn, and the map and dialog box hold plain values.
using System.Collections.Generic;
using System.Linq;

namespace HUD
{
    public interface IOwnAHUD
    {
        bool RevealMap { get; }
    }

    public class HUD
    {
        public IOwnAHUD owner;
        public RainWorld rainWorld;
        public FContainer[] fContainers;
        public List<HudPart> parts = new List<HudPart>();
        public Map map = new Map();

        public HUD(FContainer[] fContainers, RainWorld rainWorld, IOwnAHUD owner)
        {
            this.fContainers = fContainers;
            this.rainWorld = rainWorld;
            this.owner = owner;
        }

        public void AddPart(HudPart part)
        {
            parts.Add(part);
        }

        /// <summary>
        /// Hooks here run around a body that only sets the camera's hud. The game's method also
        /// adds the single-player HUD parts, which this stub never does.
        /// </summary>
        public void InitSinglePlayerHud(RoomCamera cam) => On.HUD.HUD.Run_InitSinglePlayerHud((self, c) => c.hud = self)(this, cam);

        // Parts slated for deletion are cleared and dropped.
        public void Update()
        {
            foreach (HudPart part in parts.ToList())
            {
                part.Update();
                if (part.slatedForDeletion)
                {
                    part.ClearSprites();
                    parts.Remove(part);
                }
            }
        }

        public void Draw(float timeStacker)
        {
            foreach (HudPart part in parts)
            {
                part.Draw(timeStacker);
            }
        }
    }

    public class HudPart
    {
        public HUD hud;
        public bool slatedForDeletion;

        public HudPart(HUD hud)
        {
            this.hud = hud;
        }

        public virtual void Update()
        {
        }

        public virtual void Draw(float timeStacker)
        {
        }

        public virtual void ClearSprites()
        {
        }
    }

    public class Map
    {
        public MapData mapData = new MapData();
        public List<WarpRegionIcon> warpRegionIcons = new List<WarpRegionIcon>();

        public class MapData
        {
            public MapType type = MapType.Normal;
        }

        public class MapType : ExtEnum<MapType>
        {
            public MapType(string value, bool register = false) : base(value, register)
            {
            }

            public static readonly MapType Normal = new MapType("Normal", true);
            public static readonly MapType WarpLinks = new MapType("WarpLinks", true);
        }

        public class WarpRegionIcon
        {
            public string region;
            public bool selected, visited, infected;

            public WarpRegionIcon(string region)
            {
                this.region = region;
            }
        }
    }

    public class DialogBox
    {
        public List<Message> messages = new List<Message>();

        public Message CurrentMessage => messages.FirstOrDefault();

        public void Interrupt(string text, int extraLinger)
        {
            messages.Clear();
            NewMessage(text, extraLinger);
        }

        public void NewMessage(string text, int extraLinger)
        {
            messages.Add(new Message(text, extraLinger));
        }

        public class Message
        {
            public string text;
            public int linger;

            public Message(string text, int linger)
            {
                this.text = text;
                this.linger = linger;
            }
        }
    }
}
