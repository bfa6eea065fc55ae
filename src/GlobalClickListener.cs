using System;
using UnityEngine;

/// <summary>
/// Reports every press of the left mouse button, wherever it lands. ExpandableMenu adds it to the
/// main camera while its panel is open, to close the panel on a click outside it.
/// </summary>
public class GlobalClickListener : MonoBehaviour
{
    public Action onGlobalClick;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            onGlobalClick?.Invoke();
        }
    }
}
