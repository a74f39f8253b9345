/*
 * Attribute that stores, for a serialized field, an optional help-box message with its height,
 * label text, tooltip and a type. Each shorter constructor forwards to the five-argument one,
 * filling missing strings with null and the height with 0.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
    public ReadOnlyAttribute(string message, float height, string text, string toolTip, System.Type objType = null)
    {
        this.Message = message;
        this.HelpBoxHeight = height;
        Tooltip = toolTip;
        Text = text;
        ObjType = objType;
    }

    public ReadOnlyAttribute(string toolTip, System.Type objType = null) : this(null, 0f, null, toolTip, objType) { }

    public ReadOnlyAttribute(string text, string toolTip, System.Type objType = null) : this(null, 0f, text, toolTip, objType) { }

    public ReadOnlyAttribute(string message, float height, System.Type objType = null) : this(message, height, null, null, objType) { }

    /// <summary>
    /// Takes the third string as the tooltip, leaving Text null.
    /// </summary>
    public ReadOnlyAttribute(string message, float height, string toolTip, System.Type objType = null) : this(message, height, null, toolTip, objType) { }

    public ReadOnlyAttribute(System.Type objType = null) : this(null, 0f, null, null, objType) { }

    /// <summary>
    /// Setters are protected, so only this class and its subclasses can change the values after
    /// construction.
    /// </summary>
    public string Message
    {
        get;
        protected set;
    }

    public float HelpBoxHeight
    {
        get;
        protected set;
    }

    public string Tooltip
    {
        get;
        protected set;
    }

    public string Text
    {
        get;
        protected set;
    }

    public System.Type ObjType
    {
        get;
        protected set;
    }

}
