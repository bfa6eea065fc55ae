// Stand-in for the colour picker pack's event types (the pack's other scripts are in src/ColorPickerUtil), written
// from what the callers use: a colour event and a 2-D position event, serializable so a scene holds them.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ColorPickerUtil
{
    /// <summary>Raised with a colour (picked, sampled, changed).</summary>
    [Serializable]
    public class ColorPickerColorEvent : UnityEvent<Color> { }

    /// <summary>Raised with a normalised 2-D position (PickArea's picked point).</summary>
    [Serializable]
    public class ColorPickerVector2Event : UnityEvent<Vector2> { }
}
