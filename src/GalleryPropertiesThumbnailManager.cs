/*
 * Shows one, two or three input rows in a panel, adding or removing one row per plus or minus
 * button press. A private state field tracks how many rows are shown. Each step toggles the
 * matching input object and sets the layout element's preferred height to 40 per visible row. It
 * also disables whichever button has reached its limit.
 */
using UnityEngine;
using UnityEngine.UI;

public class GalleryPropertiesThumbnailManager : MonoBehaviour
{
    [SerializeField] private GameObject Input2;
    [SerializeField] private GameObject Input3;
    [SerializeField] private Button buttonPlus;
    [SerializeField] private Button buttonMinus;
    [SerializeField] private LayoutElement layoutElement;
    /// <summary>
    /// Starts as One, the enum's default value, so only the first input counts as visible at first.
    /// </summary>
    private PanelState currentState;
    private const float OneInputHeight = 40f;
    private const float TwoInputsHeight = 80f;
    private const float ThreeInputsHeight = 120f;
    public void MinusButtonPressed()
    {
        // Any removal leaves room to add again, so plus is re-enabled before the switch. In state
        // One nothing else changes.
        buttonPlus.interactable = true;
        switch (currentState)
        {
            case PanelState.Two:
                Input2.SetActive(false);
                currentState = PanelState.One;
                layoutElement.preferredHeight = OneInputHeight;
                buttonMinus.interactable = false;
                break;
            case PanelState.Three:
                Input3.SetActive(false);
                currentState = PanelState.Two;
                layoutElement.preferredHeight = TwoInputsHeight;
                break;
        }
    }
    private void Start()
    {
    }
    public void PlusButtonPressed()
    {
        // Any addition leaves room to remove, so minus is re-enabled first. In state Three the
        // switch changes nothing further.
        buttonMinus.interactable = true;
        switch (currentState)
        {
            case PanelState.One:
                Input2.SetActive(true);
                currentState = PanelState.Two;
                layoutElement.preferredHeight = TwoInputsHeight;
                break;
            case PanelState.Two:
                Input3.SetActive(true);
                currentState = PanelState.Three;
                layoutElement.preferredHeight = ThreeInputsHeight;
                buttonPlus.interactable = false;
                break;
        }
    }
    private enum PanelState
    {
        One,
        Two,
        Three,
        Zero
    }
}
