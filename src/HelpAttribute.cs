using System;
using UnityEngine;

/// <summary>
/// Help text shown above a field in the editor's inspector. It has no effect at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class HelpAttribute : PropertyAttribute
{
    public readonly string text;

    public HelpAttribute(string text)
    {
        this.text = text;
    }
}
