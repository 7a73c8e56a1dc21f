/*
 * Creates two white, horizontally centered text labels near the top of the screen in the HUD's
 * second container, and removes them when the HUD clears its sprites.
 */
using RWCustom;
using UnityEngine;

namespace WatcherQOL;

public class InfectionPopup : HUD.HudPart
{
    public InfectionPopup(HUD.HUD hud) : base(hud)
    {
        labels = new FLabel[2];
        lines = new string[2];
        for (int i = 0; i < 2; i++)
        {
            labels[i] = new("vcrosdmono", "")
            {
                anchorX = 0.5f,
            };
            labels[i].x = hud.rainWorld.screenSize.x / 2;
            // Label 0 sits at 90% of screen height at scale 0.65; label 1 sits 27 pixels lower at
            // scale 1.2.
            labels[i].y = hud.rainWorld.screenSize.y * 0.9f + (i == 1 ? -27 : 0);
            labels[i].scale = i == 0 ? 0.65f : 1.2f;
            labels[i].color = Color.white;
            hud.fContainers[1].AddChild(labels[i]);
        }
    }

    public FLabel[] labels;

    public string[] lines;

    public bool display;
    public bool displayLine;

    public float fadeOut;
    public float lastFadeOut;

    public int pause;

    public bool done;

    public override void Update()
    {
        base.Update();
    }

    public override void ClearSprites()
    {
        base.ClearSprites();
        foreach (FLabel label in labels) label.RemoveFromContainer();
    }
}
