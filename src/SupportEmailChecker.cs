/*
 * Gates a send button around a submission: marking one in progress hides the success notice and
 * disables the button, a failure restores the button, and a success runs a timed notice before
 * re-enabling it. When flagged, it finds a GallerySubmitter at startup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SupportEmailChecker : MonoBehaviour
{
    public TMP_InputField inputFieldEmail;
    public TMP_InputField inputFieldName;
    public TMP_InputField inputFieldMessage;
    public TMP_Text successNotif;

	[HideInInspector]
	public GallerySubmitter gallerySubmitter;

	[SerializeField]
	public bool isGallerySubmitterEmailChecker = false;

	private bool submissionInProgress = false;
	public Button emailButton;

	// Start is called before the first frame update
	void Start()
    {
		if (isGallerySubmitterEmailChecker)
		{
			gallerySubmitter = FindAnyObjectByType<GallerySubmitter>();
		}
	}

	public void SetSubmissionInProgress()
	{
		submissionInProgress = true;
		successNotif.gameObject.SetActive(false);
		updateSendButtonState(false);
	}

	public void RestoreAfterFailedSubmission()
	{
		submissionInProgress = false;
		successNotif.gameObject.SetActive(false);
		updateSendButtonState(true);
	}

	/// <summary>
	/// While a submission is in progress, the button stays disabled whatever forceEnable says;
	/// otherwise forceEnable sets it directly.
	/// </summary>
	void updateSendButtonState(bool forceEnable)
	{
		if (submissionInProgress)
		{
			emailButton.interactable = false;
		} else {
			emailButton.interactable = forceEnable;
		}
	}

	/// <summary>
	/// Runs as a coroutine: the button stays locked and the notice stays visible for the given
	/// seconds, then both revert.
	/// </summary>
	public IEnumerator showMessageSentNotification(int seconds)
    {
		submissionInProgress = true;
		updateSendButtonState(false);
		successNotif.gameObject.SetActive(true);
		yield return new WaitForSeconds(seconds);
		submissionInProgress = false;
		updateSendButtonState(true);
		successNotif.gameObject.SetActive(false);
	}
}
