/*
 * Starts SRDebugger and opens its panel after repeated logo presses with a matching name.
 */
using UnityEngine;
using TMPro;
using SRDebugger;
using UnityEngine.UI;

public class SRDebugManager : MonoBehaviour
{
    private int m_cylinderClicks;

    public TMP_InputField inputFieldName;

    // Enable SRDebugger automatically on start
    private void Start()
    {
        SRDebug.Init();
    }

    public void pressedLogo()
    {
        m_cylinderClicks++;
        // The counter never resets, so from the fourth press on, each press opens the panel if the
        // name contains this text, ignoring case.
        if (m_cylinderClicks > 3 && inputFieldName.text.Contains("caldevel", System.StringComparison.InvariantCultureIgnoreCase))
            ShowDebugPanel();
    }

    private void ShowDebugPanel()
    {
        SRDebug.Instance.ShowDebugPanel(true);
    }
}
