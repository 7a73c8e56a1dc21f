// Plain stand-in for Futile (the game's sprite library), which can't be had here.
using System.Collections.Generic;
using UnityEngine;

public class FNode
{
    public float x, y, rotation;
    public float alpha = 1f;
    public float scale = 1f;
    public bool isVisible = true;
    public FContainer container;

    public void RemoveFromContainer() => container?.RemoveChild(this);
}

public class FContainer : FNode
{
    public readonly List<FNode> children = new List<FNode>();

    public void AddChild(FNode node)
    {
        if (node.container == this) return;
        node.RemoveFromContainer();
        children.Add(node);
        node.container = this;
    }

    public void RemoveChild(FNode node)
    {
        if (node.container != this) return;
        children.Remove(node);
        node.container = null;
    }
}

public class FShader
{
    public string name;

    public FShader(string name = null) { this.name = name; }
}

public class FSprite : FNode
{
    public string element;
    public Color color = Color.white;
    public FShader shader;

    /// <summary>
    /// Any name is kept; Futile fails on an element missing from its atlases.
    /// </summary>
    public FSprite(string elementName, bool quadType = true) { element = elementName; }
}

public enum FLabelAlignment { Center, Left, Right }

public class FLabel : FNode
{
    public string text;
    public Color color = Color.white;
    public float anchorX = 0.5f;
    public float anchorY = 0.5f;
    public FLabelAlignment alignment;

    /// <summary>
    /// fontName is ignored; Futile lays the text out with that font.
    /// </summary>
    public FLabel(string fontName, string text) { this.text = text; }
}

public static class RXRectExtensions
{
    public static Rect CloneWithExpansion(this Rect rect, float expansion) =>
        new Rect(new Vector2(rect.x - expansion, rect.y - expansion),
                 new Vector2(rect.width + 2f * expansion, rect.height + 2f * expansion));
}
