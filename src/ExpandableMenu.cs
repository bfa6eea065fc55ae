/*
 * Opens and closes a panel, and closes it again when a click lands outside it. Opening attaches a
 * GlobalClickListener to the main camera that calls CloseMenuOnOutsideClick; both closing paths
 * destroy it, and isFileMenuOpen decides what the next toggle does.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExpandableMenu : MonoBehaviour
{
    public GameObject fileMenuPanel;
    public bool isFileMenuOpen;

    public void ToggleFileMenu()
    {
        if (isFileMenuOpen)
        {
            this.isFileMenuOpen = false;
            this.fileMenuPanel.SetActive(false);
            this.RemoveClickListener();
        }
        else
        {
            this.isFileMenuOpen = true;
            this.fileMenuPanel.SetActive(true);
            this.AddClickListener();
        }
    }

    /// <summary>
    /// Clears only the flag; the panel's active state and any camera listener are left as they are.
    /// </summary>
    public void SetIsFileMenuOpenFalse()
    {
        isFileMenuOpen = false;
    }

    void AddClickListener()
    {
        Camera.main.gameObject.AddComponent<GlobalClickListener>().onGlobalClick = this.CloseMenuOnOutsideClick;
    }

    void CloseMenuOnOutsideClick()
    {
        if (this.fileMenuPanel != null && this.fileMenuPanel.activeInHierarchy && !RectTransformUtility.RectangleContainsScreenPoint(this.fileMenuPanel.GetComponent<RectTransform>(), Input.mousePosition))
        {
            var button = this.GetComponent<Button>();
            // Clicks on this object's own button are ignored here, leaving the panel, flag and
            // listener unchanged.
            if (button != null && RectTransformUtility.RectangleContainsScreenPoint(button.GetComponent<RectTransform>(), Input.mousePosition))
            {
                return; // If button is clicked, don't toggle the menu
            }
            this.isFileMenuOpen = false;
            this.fileMenuPanel.SetActive(false);
            this.RemoveClickListener();
        }
    }

    void RemoveClickListener()
    {
        var listener = Camera.main.gameObject.GetComponent<GlobalClickListener>();
        if (listener != null)
        {
            Object.Destroy(listener);
        }
    }
}
