using System.Linq;
using Menu.Remix.MixedUI;
using Xunit;

namespace WatcherQOL.Tests;

public class SettingsTests
{
    // The mod registers its settings, and the menu binds a control to each shown setting.
    [Fact]
    public void ModsInitRegistersOptionsWithSevenTabsOfBoundControls()
    {
        _ = new Setup();
        OptionInterface options = Setup.Options;
        Assert.NotNull(options);
        options.Initialize();
        Assert.Equal(7, options.Tabs.Length);
        var bound = options.Tabs.SelectMany(t => t.items).OfType<UIconfigurable>().Select(c => c.configurable).ToList();
        Assert.All(bound, c => Assert.Contains(c, options.config.configurables));
        Assert.Equal(bound.Count, bound.Distinct().Count());
    }
}
