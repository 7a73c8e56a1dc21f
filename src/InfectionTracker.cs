/*
 * Shows a HUD readout near the lower right corner with the current region's full name and an
 * estimated rot percentage for it, typed in a character at a time while the map is revealed.
 * GetInfectProgress averages the rot table over the region's rooms. The constructor and Update
 * rebuild two TypeWriter objects whenever the region name changes, and the estimate starts typing
 * only after the name has finished. Update advances visibility, fades and text each tick and
 * stores the previous values so Draw can interpolate them with timeStacker.
 */
using RWCustom;
using System;
using UnityEngine;

namespace WatcherQOL;

public class InfectionTracker : HUD.HudPart
{
    public Player owner
    {
        // Null when the HUD belongs to something other than a Player, which makes world null and
        // regionname "UNKNOWN".
        get => hud.owner is Player p ? p : null;
    }

    public World world
    {
        get
        {
            if (owner == null || owner.room == null || owner.room.world == null || owner.room.world == null) return null;
            return owner.room.world;
        }
    }

    public string regionname
    {
        get
        {
            if (world == null || world.region == null) return "UNKNOWN";
            return Region.GetRegionFullName(world.region.name, null);
        }
    }

    /// <summary>
    /// Null until GetInfectProgress finds a region state; until then the estimate line is empty.
    /// </summary>
    public float? InfectIntensity;

    public void GetInfectProgress()
    {
        // Without a region state the method returns early and keeps the previous value.
        if (world?.regionState == null) return;

        InfectIntensity = 0f;

        foreach (var rm in world.abstractRooms)
        {
            try
            {
                // A room with no entry in the rot table throws here; it has no rot, so it adds
                // nothing and the sum goes on.
                InfectIntensity += world.regionState.sentientRotProgression[rm.name].rotIntensity;
            }
            catch { }
        }

        // Averages over every room, counting rooms without rot entries as zero. Dividing by 0.5
        // doubles the result for vanilla Watcher regions, and the result is then turned into a
        // percentage: 10 rooms summing to 2.5 give 25%, or 50% in a vanilla Watcher region.
        InfectIntensity = InfectIntensity / world.abstractRooms.Length / (Region.IsWatcherVanillaRegion(world?.region.name) ? 0.5f : 1f) * 100;
    }

    readonly FLabel infectionText;

    readonly FSprite darkGradient, lightGradient;

    Vector2 pos;
    Vector2 lastPos;

    float alpha;
    float lastAlpha;

    float bump;
    float lastBump;

    int remainVisible;

    int clock;

    int incrementDelay;
    int incrementCounter;

    bool IsInitialInfection;

    int TextProg;

    int TextSpeed = 100;
    TypeWriter rName;
    TypeWriter infPerc;

    public InfectionTracker(HUD.HUD hud) : base(hud)
    {
        // Anchors the readout 20 pixels in from the right and bottom screen edges.
        this.pos = new Vector2(hud.rainWorld.screenSize.x - 20f + 0.01f, 20.01f);
        hud.fContainers[0].AddChild(infectionText = new FLabel(Custom.GetDisplayFont(), "0"));

        hud.fContainers[0].AddChild(darkGradient = new FSprite("Futile_White", true)
        {
            color = new Color(0f, 0f, 0f),
            shader = hud.rainWorld.Shaders["FlatLight"]
        });
        hud.fContainers[0].AddChild(lightGradient = new FSprite("Futile_White", true)
        {
            shader = hud.rainWorld.Shaders["FlatLight"]
        });

        GetInfectProgress();

        // The name takes 100 updates to type in fully, then the estimate another 100.
        rName = new TypeWriter(regionname, TextSpeed);
        // Rounded to two decimals, so 23.456 becomes "23.46% Infected".
        infPerc = new TypeWriter(InfectIntensity == null ? "" : Math.Round(InfectIntensity.Value, 2) + "% Infected", TextSpeed);
    }

    public override void Update()
    {
        base.Update();
        lastPos = pos;
        lastAlpha = alpha;
        lastBump = bump;

        bump = Custom.LerpAndTick(bump, 0f, 0.04f, 0.033333335f);

        clock++;

        if (hud.owner.RevealMap)
        {
            // While the map is revealed the countdown stays at 10 or more, so the readout lingers
            // for 10 updates after release before it fades.
            remainVisible = Math.Max(remainVisible, 10);
        }
        else if (remainVisible > 0)
        {
            remainVisible--;
        }

        // Shown while remainVisible lasts, fading in and out the way bump decays.
        alpha = Custom.LerpAndTick(alpha, remainVisible > 0 ? 1f : 0f, 0.04f, 0.033333335f);

        // A region that is new to the tracker (or the first one once the player is in a room) is
        // typed in anew with its own estimate.
        if (rName.text != regionname)
        {
            GetInfectProgress();
            rName = new TypeWriter(regionname, TextSpeed);
            infPerc = new TypeWriter(InfectIntensity == null ? "" : Math.Round(InfectIntensity.Value, 2) + "% Infected", TextSpeed);
        }

        rName.Update();
        // The estimate only starts typing once every character of the name is shown.
        if (rName.currenttext.Length == rName.text.Length) infPerc.Update();

        infectionText.text = rName.currenttext + "\n" + infPerc.currenttext;
    }
    public override void Draw(float timeStacker)
    {
        base.Draw(timeStacker);
        Vector2 Mypos = Vector2.Lerp(lastPos, pos, timeStacker);

        infectionText.x = Mypos.x;
        infectionText.y = Mypos.y;

        float shownAlpha = Mathf.Lerp(lastAlpha, alpha, timeStacker);
        bool reachedEnd = rName.currenttext.Length == rName.text.Length;
        // The text is half as opaque while the name is still typing.
        infectionText.alpha = shownAlpha * (reachedEnd ? 1f : 0.5f);

        darkGradient.x = Mypos.x;
        darkGradient.y = Mypos.y;

        // The dark glow grows from 35/16 to 40/16 scale as the readout fades in.
        darkGradient.scale = Mathf.Lerp(35f, 40f, shownAlpha) / 16f;

        float shownBump = Mathf.Lerp(lastBump, bump, timeStacker);
        // When fully visible with no bump this gives 0.17; the bump adds up to 0.1 more, halved
        // while the name is typing.
        darkGradient.alpha = 0.17f * Mathf.Pow(shownAlpha, 2f) + 0.1f * shownBump * (reachedEnd ? 1f : 0.5f);
        lightGradient.x = Mypos.x;
        lightGradient.y = Mypos.y;
        // The light gradient shows only while bump is above zero and widens with its square.
        lightGradient.scale = Mathf.Lerp(40f, 50f, Mathf.Pow(shownBump, 2f)) / 16f;
        lightGradient.alpha = shownBump * 0.2f;
    }

    public override void ClearSprites()
    {
        base.ClearSprites();
        infectionText.RemoveFromContainer();
        darkGradient.RemoveFromContainer();
        lightGradient.RemoveFromContainer();
    }

    public class TypeWriter
    {
        public string text;

        public int duration;

        public int prog;

        public string currenttext
        {
            get
            {
                // Shows the fraction prog/duration of the text, rounded down: with 20 characters
                // and a duration of 100, prog 37 shows 7 characters.
                return text.Substring(0, (int)Math.Floor((double)prog / duration * text.Length));
            }
        }

        public TypeWriter(string input, int duration)
        {
            text = input;
            this.duration = duration;
        }

        bool FullTextShown
        {
            get
            {
                // Progress stops once the duration is reached or all characters show; an empty
                // text counts as finished at once.
                return prog >= duration || text.Length == currenttext.Length;
            }
        }

        public void Update()
        {
            if (FullTextShown) return;

            prog++;
        }
    }
}
