// Plain stand-in for the host game's Remix option menu classes, which can't be had here:
// configurables hold and clamp their values, controls keep what they are bound to, tabs keep their
// items, and the connector keeps each mod's option interface by its id.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class MachineConnector
{
    static readonly Dictionary<string, Menu.Remix.MixedUI.OptionInterface> registered = new Dictionary<string, Menu.Remix.MixedUI.OptionInterface>();

    public static void SetRegisteredOI(string modID, Menu.Remix.MixedUI.OptionInterface oi)
    {
        registered[modID] = oi;
    }

    public static Menu.Remix.MixedUI.OptionInterface GetRegisteredOI(string modID) => registered.TryGetValue(modID, out var oi) ? oi : null;
}

public abstract class ConfigurableBase
{
    public string key;
    public string defaultValue;
    public Menu.Remix.MixedUI.ConfigurableInfo info;
}

public class Configurable<T> : ConfigurableBase where T : IComparable
{
    T value;
    public Menu.Remix.MixedUI.ConfigAcceptableRange<T> range;

    public Configurable(T defaultValue, Menu.Remix.MixedUI.ConfigurableInfo info)
    {
        this.defaultValue = Convert.ToString(defaultValue, CultureInfo.InvariantCulture);
        this.info = info;
        value = defaultValue;
    }

    public T Value
    {
        get => value;
        set => this.value = range == null ? value : range.Clamp(value);
    }
}

namespace Menu.Remix.MixedUI
{
    public class ConfigurableInfo
    {
        public string description;

        public ConfigurableInfo(string description)
        {
            this.description = description;
        }
    }

    public class ConfigAcceptableRange<T> where T : IComparable
    {
        public T min, max;

        public ConfigAcceptableRange(T min, T max)
        {
            this.min = min;
            this.max = max;
        }

        public T Clamp(T value) => value.CompareTo(min) < 0 ? min : value.CompareTo(max) > 0 ? max : value;
    }

    public class OptionInterface
    {
        public ConfigHolder config;
        public OpTab[] Tabs;

        public OptionInterface()
        {
            config = new ConfigHolder(this);
        }

        public virtual void Initialize()
        {
        }

        public class ConfigHolder
        {
            public OptionInterface owner;
            public List<ConfigurableBase> configurables = new List<ConfigurableBase>();

            public ConfigHolder(OptionInterface owner)
            {
                this.owner = owner;
            }

            public Configurable<T> Bind<T>(string key, T defaultValue, ConfigAcceptableRange<T> range = null) where T : IComparable
            {
                Configurable<T> configurable = new Configurable<T>(defaultValue, null) { key = key, range = range };
                configurables.Add(configurable);
                return configurable;
            }
        }
    }

    public class OpTab
    {
        public OptionInterface owner;
        public string name;
        public List<UIelement> items = new List<UIelement>();

        public OpTab(OptionInterface owner, string name)
        {
            this.owner = owner;
            this.name = name;
        }

        public void AddItems(params UIelement[] elements)
        {
            items.AddRange(elements);
        }
    }

    public class UIelement
    {
        public Vector2 pos;
        public Vector2 size;

        public UIelement(Vector2 pos, Vector2 size)
        {
            this.pos = pos;
            this.size = size;
        }
    }

    public class UIfocusable : UIelement
    {
        public UIfocusable(Vector2 pos, Vector2 size) : base(pos, size)
        {
        }
    }

    // A control that shows and sets one configurable.
    public class UIconfigurable : UIfocusable
    {
        public ConfigurableBase configurable;

        public UIconfigurable(ConfigurableBase configurable, Vector2 pos, Vector2 size) : base(pos, size)
        {
            this.configurable = configurable;
        }
    }

    public class OpLabel : UIelement
    {
        public string text;
        public bool bigText;
        public FLabelAlignment alignment;

        public OpLabel(Vector2 pos, Vector2 size, string text = "TEXT", FLabelAlignment alignment = FLabelAlignment.Center, bool bigText = false) : base(pos, size)
        {
            this.text = text;
            this.alignment = alignment;
            this.bigText = bigText;
        }

        public OpLabel(float posX, float posY, string text = "TEXT", bool bigText = false) : this(new Vector2(posX, posY), new Vector2(100f, 20f), text, FLabelAlignment.Left, bigText)
        {
        }
    }

    public class OpCheckBox : UIconfigurable
    {
        public OpCheckBox(Configurable<bool> config, Vector2 pos) : base(config, pos, new Vector2(24f, 24f))
        {
        }
    }

    public class OpFloatSlider : UIconfigurable
    {
        public byte decimalNum;
        public bool vertical;

        public OpFloatSlider(Configurable<float> config, Vector2 pos, int length, byte decimalNum = 1, bool vertical = false) : base(config, pos, vertical ? new Vector2(24f, length) : new Vector2(length, 24f))
        {
            this.decimalNum = decimalNum;
            this.vertical = vertical;
        }
    }

    public class OpSimpleButton : UIfocusable
    {
        public string text;

        public delegate void OnSignalHandler(UIfocusable trigger);

        public event OnSignalHandler OnClick;

        public OpSimpleButton(Vector2 pos, Vector2 size, string displayText = "") : base(pos, size)
        {
            text = displayText;
        }

        /// <summary>
        /// Raises OnClick by hand; in the game the event fires when the player presses the button.
        /// </summary>
        public void Click()
        {
            OnClick?.Invoke(this);
        }
    }
}
