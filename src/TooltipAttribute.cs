/*
 * Attribute holding optional label text, a tooltip and a type; the one-argument constructor sets
 * only the tooltip.
 */
using UnityEngine;

public class TooltipAttribute : PropertyAttribute
{
    public readonly string text;
    public readonly string tooltip;
    public readonly System.Type objType;

    public TooltipAttribute(string tooltip) : this(null, tooltip, null) { }

    public TooltipAttribute(string text, string tooltip, System.Type objType = null)
    {
        this.text = text;
        this.tooltip = tooltip;
        this.objType = objType;
    }
}
