/*
 * Drives a UI button that either starts drawing a rectangle of its phobia type, and turns itself
 * the selected color, or, as an X button, asks the PhobiaRect manager to delete that type's
 * rectangle. Non-X instances join a shared static list on Start and leave it on OnDestroy. The
 * static methods use that list to reset colors or toggle interactability on every registered
 * button at once. Start must run before those helpers reach an instance, since it assigns button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(Button))]
public class PhobiaButtonColorChanger : MonoBehaviour
{
    public PhobiaRect phobiaRectManager;
    public PhobiaRect.PhobiaType phobiaType = PhobiaRect.PhobiaType.None;
    public bool isXButton;      // If this is the X button (for deleting specific phobia rectangles)
    private Button button;
    private static Color normalColor = new Color(0.14901961f, 0.14901961f, 0.14901961f, 1.0f); // #262626
    private static Color selectedColor = new Color(0.2509804f, 0.49411765f, 0.7882353f, 1.0f); // #407EC9
    /// <summary>
    /// Holds only non-X buttons, so the static helpers never touch X buttons.
    /// </summary>
    private static List<PhobiaButtonColorChanger> buttonInstances = new List<PhobiaButtonColorChanger>();
    void Start()
    {
        button = GetComponent<Button>();
        if (!isXButton)
        {
            buttonInstances.Add(this);
        }

        // None is only logged as an error; the component keeps running.
        if (phobiaType == PhobiaRect.PhobiaType.None)
        {
            Debug.LogError("phobiaType must be a defined value");
        }
    }
    void OnDestroy()
    {
        // For an X button, Remove finds nothing and returns false.
        buttonInstances.Remove(this);
    }
    public void ButtonPressed()
    {
        if (!isXButton)
        {
            // Only this button changes color; others stay selected until ResetAllPhobiasButtons
            // runs.
            SetButtonSelectedColor();
            phobiaRectManager.CreatingDrawableRectangle(phobiaType);
        }
        else
        {
            phobiaRectManager.DeleteRectangle(phobiaType);
        }
    }
    public static void ResetAllPhobiasButtons()
    {
        foreach (PhobiaButtonColorChanger buttonInstance in buttonInstances)
        {
            buttonInstance.ResetButtonColor();
        }
    }
    public static void DisableAllPhobiasButtons()
    {
        foreach (PhobiaButtonColorChanger buttonInstance in buttonInstances)
        {
            buttonInstance.button.interactable = false;
        }
    }
    public static void EnableAllPhobiasButtons()
    {
        foreach (PhobiaButtonColorChanger buttonInstance in buttonInstances)
        {
            buttonInstance.button.interactable = true;
        }
    }
    private void ResetButtonColor()
    {
        // ColorBlock is a struct, so it is copied, edited and assigned back; only normalColor
        // changes.
        ColorBlock colors = button.colors;
        colors.normalColor = normalColor;
        button.colors = colors;
    }
    private void SetButtonSelectedColor()
    {
        ColorBlock colors = button.colors;
        colors.normalColor = selectedColor;
        button.colors = colors;
    }
}
