/// <summary>
/// Flags that let GrayOutButtons hold a button greyed out while its action is still running.
/// Every button is allowed to be interactable until something pauses it.
/// </summary>
public static class ButtonPauser
{
    public static bool applyCopyRightToAllButtonIsAllowedToBeInteractable = true;
    public static bool resetGPSButtonIsAllowedToBeInteractable = true;
    public static bool applyGPSToAllButtonIsAllowedToBeInteractable = true;
    public static bool applyAudioToAllButtonIsAllowedToBeInteractable = true;
    public static bool applyTimeAndDateButtonIsAllowedToBeInteractable = true;
    public static bool resetTimeAndDateButtonIsAllowedToBeInteractable = true;
}
