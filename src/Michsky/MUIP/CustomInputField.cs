/*
 * Drives an Animator on a TextMeshPro input field so that it shows an empty or a filled pose that
 * follows the text. Awake finds the components and hooks the field's select, end-edit and
 * value-changed events, which lead to AnimateIn or AnimateOut. The canAnimate flag records which
 * pose was played last, so each fade plays once per change. Every play enables the Animator and
 * restarts DisableAnimator, which switches it off after half a second of unscaled time. Update can
 * fire onSubmit on Return and then clear the field.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using System.Collections;
using UnityEngine.EventSystems;

namespace Michsky.MUIP
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(TMP_InputField))]
    public class CustomInputField : MonoBehaviour
    {
        // Resources
        [Header("Resources")]
        public TMP_InputField inputText;
        public Animator inputFieldAnimator;

        // Settings
        [Header("Settings")]
        public bool processSubmit;
        public bool clearOnSubmit = true;
        /// <summary>
        /// Seconds of unscaled time that the Animator stays enabled after each play before
        /// DisableAnimator switches it off.
        /// </summary>
        private float animationWaitSeconds = 0.5f;
        private string fadeIn = "In";
        private string fadeOut = "Out";
        private string instantIn = "Instant In";
        private string instantOut = "Instant Out";
        /// <summary>
        /// True after the filled pose was played. AnimateIn runs only while it is false and
        /// AnimateOut only while it is true, so repeated events don't replay a fade.
        /// </summary>
        private bool canAnimate;

        [Header("Events")]
        public UnityEvent onSubmit;

        // Make the layout fluid based on the text state.
        // This should be called whenever the text state is changed, so if the inputText
        // is changed manually from a different script, call UpdateState function there too
        public void UpdateStateInstant()
        {
            #region State Check

            inputFieldAnimator.enabled = true;
            // Stopping by name first restarts the timer, so an earlier pending DisableAnimator
            // can't switch the Animator off partway through the new clip.
            StopCoroutine("DisableAnimator");
            StartCoroutine("DisableAnimator");

            if (inputText.text.Length == 0)
            {
                canAnimate = false;
                inputFieldAnimator.Play(instantOut);
            }

            else
            {
                canAnimate = true;
                inputFieldAnimator.Play(instantIn);
            }

            #endregion
        }

        public void AnimateIn()
        {
            // The activeInHierarchy check is needed because coroutines can't start on an inactive
            // object.
            if (inputFieldAnimator.gameObject.activeInHierarchy == true && canAnimate == false)
            {
                StopCoroutine("DisableAnimator");
                StartCoroutine("DisableAnimator");
                canAnimate = true;
                inputFieldAnimator.enabled = true;
                inputFieldAnimator.Play(fadeIn);
            }
        }

        public void AnimateOut()
        {
            // The field keeps the filled pose while any text remains. For example, ending an edit
            // with "abc" in the field leaves the filled pose in place.
            if (inputFieldAnimator.gameObject.activeInHierarchy == true && inputText.text.Length == 0 && canAnimate == true)
            {
                StopCoroutine("DisableAnimator");
                StartCoroutine("DisableAnimator");
                canAnimate = false;
                inputFieldAnimator.enabled = true;
                inputFieldAnimator.Play(fadeOut);
            }
        }

        public void UpdateState()
        {
            if (inputText.text.Length == 0)
                AnimateOut();
            else
                AnimateIn();
        }

        void OnEnable()
        {
            if (inputText == null)
                return;

            if (gameObject.activeInHierarchy == true)
                StartCoroutine("DisableAnimator");

            // The label is refreshed before the pose is chosen from the text length.
            inputText.ForceLabelUpdate();
            UpdateStateInstant();
        }

        void Awake()
        {
            if (inputText == null)
                inputText = gameObject.GetComponent<TMP_InputField>();

            if (inputFieldAnimator == null)
                inputFieldAnimator = gameObject.GetComponent<Animator>();

            // The listeners ignore the string the event passes and read inputText.text directly.
            inputText.onSelect.AddListener(delegate { OnInputSelect(inputText.text); });
            inputText.onEndEdit.AddListener(delegate { OnInputEndEdit(inputText.text); });
            inputText.onValueChanged.AddListener(delegate { OnInputValueChanged(inputText.text); });
            UpdateStateInstant();
        }

        private void OnInputSelect(string _text)
        {
            AnimateIn();
        }

        private void OnInputEndEdit(string _text)
        {
            HandleEndEdit();
        }

        void OnInputValueChanged(string _text)
        {
            UpdateState();
        }

        private void HandleEndEdit()
        {
            // The empty field is deselected only if it still holds the selection and no selection
            // change is already in progress.
            if (string.IsNullOrEmpty(inputText.text) && !EventSystem.current.alreadySelecting && EventSystem.current.currentSelectedGameObject == inputText.gameObject)
                EventSystem.current.SetSelectedGameObject(null);

            AnimateOut();
        }

        void Update()
        {
            if (processSubmit == true)
            {
                // Empty text never submits, even when Return is pressed.
                if (string.IsNullOrEmpty(inputText.text) == false && EventSystem.current.currentSelectedGameObject == inputText.gameObject && Input.GetKeyDown(KeyCode.Return))
                {
                    onSubmit.Invoke();
                    // Because the text is now empty, UpdateState plays the fade out. If setting
                    // the text also raises onValueChanged, the canAnimate guard turns the second
                    // call into a no-op.
                    if (clearOnSubmit == true) { inputText.text = ""; UpdateState(); }
                }
            }
        }

        IEnumerator DisableAnimator()
        {
            yield return new WaitForSecondsRealtime(animationWaitSeconds);
            // Disabling the Animator once the clip has had time to play stops it from being
            // evaluated every frame while idle.
            inputFieldAnimator.enabled = false;
        }
    }
}
