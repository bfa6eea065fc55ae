using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Add this component to your button to reset the selected UI GameObject to none
/// after the user has interacted with it.
/// </summary>
public class ResetButtonSelection : MonoBehaviour, ISelectHandler
{
    /// <summary>
    /// When a submit event reaches the button, the selected GameObject is
    /// reset to null after one frame delay.
    /// </summary>
    /// <param name="data">Selection event data.</param>
    public void OnSubmitClearAfterFrame(BaseEventData data)
    {
        // Apart from OnSelect, these handlers run only if wired to events elsewhere. Each call
        // starts its own coroutine, and repeated clears do no harm.
        StartCoroutine(ClearCoroutine());
    }

    /// <summary>
    /// Set the selected UI element to null one frame after the pointer enters.
    /// </summary>
    /// <param name="data">Selection event data.</param>
    public void OnPointerEnterWaitClear(BaseEventData data)
    {
        StartCoroutine(ClearOnExitCoroutine());
    }

    /// <summary>
    /// Set the selected UI element to null one frame after a drag begins.
    /// </summary>
    /// <param name="data">Selection event data.</param>
    public void OnBeginDragWaitClear(BaseEventData data)
    {
        StartCoroutine(ClearOnExitCoroutine());
    }

    /// <summary>
    /// Set the selected UI element to null one frame after it is selected.
    /// </summary>
    /// <param name="data">Selection event data.</param>
    public void OnSelect(BaseEventData data)
    {
        // The EventSystem rejects SetSelectedGameObject while a selection is still in progress, so
        // this clear has to wait a frame instead of using ExitNicely.
        StartCoroutine(ClearOnExitCoroutine());
    }

    /// <summary>
    /// Set the selected UI element to null right away when the pointer exits.
    /// </summary>
    /// <param name="data">Selection event data.</param>
    public void OnPointerExitClearNow(BaseEventData data)
    {
        StartCoroutine(ExitNicely());
    }

    /// <summary>
    /// StartCoroutine runs this body up to its first yield before it returns, so the clear happens
    /// before the calling handler returns.
    /// </summary>
    private IEnumerator ExitNicely()
    {
        // Needs an active EventSystem.current. With none in the scene, this throws.
        EventSystem.current.SetSelectedGameObject(null);
        yield break;
    }

    /// <summary>
    /// Set the selected UI element to null right away when the pointer is released.
    /// </summary>
    /// <param name="data">Selection event data.</param>
    public void OnPointerUpClearNow(BaseEventData data)
    {
        StartCoroutine(ExitNicely());
    }

    /// <summary>
    /// Set the selected UI element to null right away when it is deselected.
    /// </summary>
    /// <param name="data">Selection event data.</param>
    public void OnDeselectClearNow(BaseEventData data)
    {
        StartCoroutine(ExitNicely());
    }

    /// <summary>
    /// Set the selected UI element to null right away when a drag ends.
    /// </summary>
    /// <param name="data">Selection event data.</param>
    public void OnDragEndClearNow(BaseEventData data)
    {
        StartCoroutine(ExitNicely());
    }

    /// <summary>
    /// Set the selected UI element to null right away on a drop.
    /// </summary>
    /// <param name="data">Selection event data.</param>
    public void OnDropClearNow(BaseEventData data)
    {
        StartCoroutine(ExitNicely());
    }

    /// <summary>
    /// Set the selected UI element to null right away on a click.
    /// </summary>
    /// <param name="data">Selection event data.</param>
    public void OnPointerClickClearNow(BaseEventData data)
    {
        StartCoroutine(ExitNicely());
    }

    /// <summary>
    /// Coroutine used to clear the selected UI GameObject.
    /// </summary>
    /// <returns>An IEnumerator</returns>
    private IEnumerator ClearCoroutine()
    {
        // Resumes on the next frame. If this component or its GameObject is disabled first, the
        // coroutine stops and the selection stays.
        yield return null;

        EventSystem.current.SetSelectedGameObject(null);
    }

    /// <summary>
    /// Clear the selected UI object coroutine.
    /// </summary>
    /// <returns>IEnumerator.</returns>
    private IEnumerator ClearOnExitCoroutine()
    {
        yield return null;
        EventSystem.current.SetSelectedGameObject(null);
    }
}
