/*
 * Shows a hover panel once the pointer rests on this UI element for delayTime seconds, and hides
 * it when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InfoHoverButtons : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject hoverPanel;

    [SerializeField] private float delayTime = 1f;

    private ImageDrariTec ImageController;

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Schedules ShowHoverPanel by name to run once after the delay.
        Invoke("ShowHoverPanel", delayTime);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Cancelling first keeps a pending show from reopening the panel after exit.
        CancelInvoke("ShowHoverPanel");
        hoverPanel.SetActive(false);
    }

    public void ShowHoverPanel()
    {
        hoverPanel.SetActive(true);
    }

    private void Start()
    {
        hoverPanel.SetActive(false);
        ImageController = GetComponent<ImageDrariTec>();
    }
}
