using RWCustom;
using System.Collections.Generic;
using UnityEngine;

namespace WatcherQOL;

/// <summary>
/// In-game counter for the cycle score, near the top left of the screen. Each bonus waits its delay,
/// then pops up below the counter and only then moves the shown score by its amount.
/// </summary>
public class ScoreCounter : HUD.HudPart
{
    public int DisplayedScore;

    readonly FLabel scoreText;

    readonly List<Bonus> waiting = new();
    readonly List<Popup> popups = new();

    Vector2 pos;

    public ScoreCounter(HUD.HUD hud) : base(hud)
    {
        // Top-left corner, 40 pixels in from each edge.
        pos = new Vector2(40.01f, hud.rainWorld.screenSize.y - 40.01f);
        hud.fContainers[1].AddChild(scoreText = new FLabel(Custom.GetDisplayFont(), "0") { alignment = FLabelAlignment.Left });
    }

    public void AddBonus(int score, Color color, IconSymbol.IconSymbolData? icon, int delay = 0)
    {
        waiting.Add(new Bonus(score, color, icon, delay, false));
    }

    /// <summary>
    /// A stacking bonus joins the newest popup of its colour still on screen, so three +1s read +3.
    /// </summary>
    public void AddBonus(int score, Color color, IconSymbol.IconSymbolData? icon, bool stacks)
    {
        waiting.Add(new Bonus(score, color, icon, 0, stacks));
    }

    public override void Update()
    {
        base.Update();
        // A bonus lands on the update where its delay runs out; one without a delay on the next.
        for (int i = 0; i < waiting.Count; i++)
        {
            if (--waiting[i].delay > 0)
            {
                continue;
            }
            Land(waiting[i]);
            waiting.RemoveAt(i--);
        }
        for (int i = 0; i < popups.Count; i++)
        {
            Popup popup = popups[i];
            popup.lastAlpha = popup.alpha;
            popup.life++;
            // Shown fully for 120 updates, then fading out over 40 and removed.
            popup.alpha = 1f - Mathf.InverseLerp(Popup.Shown, Popup.Shown + 40, popup.life);
            if (popup.life > Popup.Shown + 40)
            {
                popup.RemoveSprites();
                popups.RemoveAt(i--);
            }
        }
    }

    void Land(Bonus bonus)
    {
        Popup joined = null;
        if (bonus.stacks)
        {
            for (int i = popups.Count - 1; i >= 0 && joined == null; i--)
            {
                if (popups[i].stacks && popups[i].color.Equals(bonus.color))
                {
                    joined = popups[i];
                }
            }
        }
        if (joined != null)
        {
            joined.score += bonus.score;
            joined.life = 0;
        }
        else
        {
            popups.Add(joined = new Popup(hud.fContainers[1], bonus));
        }
        joined.label.text = Plugin.FmtAdd(joined.score);
        DisplayedScore += bonus.score;
    }

    public override void Draw(float timeStacker)
    {
        base.Draw(timeStacker);
        scoreText.x = pos.x;
        scoreText.y = pos.y;
        scoreText.text = DisplayedScore.ToString();
        // Popups stack downwards from the counter, newest lowest.
        for (int i = 0; i < popups.Count; i++)
        {
            Popup popup = popups[i];
            float alpha = Mathf.Lerp(popup.lastAlpha, popup.alpha, timeStacker);
            popup.label.x = pos.x + 24f;
            popup.label.y = pos.y - 26f * (i + 1);
            popup.label.alpha = alpha;
            if (popup.icon != null)
            {
                popup.icon.symbolSprite.x = pos.x + 8f;
                popup.icon.symbolSprite.y = popup.label.y;
                popup.icon.symbolSprite.alpha = alpha;
            }
        }
    }

    public override void ClearSprites()
    {
        base.ClearSprites();
        scoreText.RemoveFromContainer();
        foreach (Popup popup in popups)
        {
            popup.RemoveSprites();
        }
    }

    class Bonus
    {
        public int score;
        public Color color;
        public IconSymbol.IconSymbolData? icon;
        public int delay;
        public bool stacks;

        public Bonus(int score, Color color, IconSymbol.IconSymbolData? icon, int delay, bool stacks)
        {
            this.score = score;
            this.color = color;
            this.icon = icon;
            this.delay = delay;
            this.stacks = stacks;
        }
    }

    class Popup
    {
        public const int Shown = 120;

        public readonly FLabel label;
        public readonly IconSymbol icon;
        public readonly Color color;
        public readonly bool stacks;
        public int score;
        public int life;
        public float alpha = 1f;
        public float lastAlpha = 1f;

        public Popup(FContainer container, Bonus bonus)
        {
            color = bonus.color;
            stacks = bonus.stacks;
            score = bonus.score;
            container.AddChild(label = new FLabel(Custom.GetDisplayFont(), "") { alignment = FLabelAlignment.Left, color = color });
            if (bonus.icon is IconSymbol.IconSymbolData data)
            {
                icon = IconSymbol.CreateIconSymbol(data, container);
                icon.symbolSprite.color = color;
            }
        }

        public void RemoveSprites()
        {
            label.RemoveFromContainer();
            icon?.RemoveSprites();
        }
    }
}
