using Menu;
using UnityEngine;

namespace WatcherQOL;

/// <summary>
/// A labelled number on a menu page. Once its clock passes 0 the number counts from start to end,
/// then stays at end.
/// </summary>
public class ScoreTicker : PositionedMenuObject
{
    // The count from start to end takes 40 updates.
    const int CountDuration = 40;

    public int start;
    public int end;
    public bool fmtAdd;
    public Color numberColor = Color.white;
    // A negative clock waits that many updates before counting.
    public int animationClock;

    public readonly MenuLabel label;
    public readonly MenuLabel number;

    public ScoreTicker(MenuObject owner, Vector2 pos, string text) : base(owner.menu, owner, pos)
    {
        subObjects.Add(label = new MenuLabel(menu, this, text, Vector2.zero, new Vector2(110f, 30f), false));
        subObjects.Add(number = new MenuLabel(menu, this, "", new Vector2(120f, 0f), new Vector2(50f, 30f), false));
    }

    public override void Update()
    {
        base.Update();
        animationClock++;
        int shown = start + Mathf.RoundToInt((end - start) * Mathf.InverseLerp(0f, CountDuration, animationClock));
        number.text = fmtAdd ? Plugin.FmtAdd(shown) : shown.ToString();
        number.label.color = numberColor;
    }
}
