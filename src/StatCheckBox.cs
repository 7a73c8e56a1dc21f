using Menu;
using UnityEngine;

namespace WatcherQOL;

/// <summary>
/// Checkbox on the select menu's first page, level with the restart checkbox. While it is checked,
/// starting a character with a saved game opens that save's statistics instead.
/// </summary>
public class StatCheckBox : CheckBox
{
    public StatCheckBox(SlugcatSelectMenu menu, float x) : base(menu, menu.pages[0], new Vector2(x, menu.restartCheckbox.pos.y), menu.Translate("Stats"))
    {
    }
}
