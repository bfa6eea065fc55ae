/*
 * Plays an icon's "In" and "Out" animator states on pointer hover or through ClickEvent, depending
 * on playType. In Hover mode, entering plays In and exiting plays Out, while ClickEvent toggles
 * between the two using isClicked.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Michsky.MUIP
{
    [RequireComponent(typeof(Animator))]
    public class AnimatedIconHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [HeaderAttribute("Settings")]
        public InteractionTrigger playType;
        public Animator iconAnimator;
        /// <summary>
        /// Starts false, so the first ClickEvent plays In and the next plays Out.
        /// </summary>
        private bool isClicked;

        public void ClickEvent()
        {
            if (isClicked)
            {
                PlayOut();
                isClicked = false;
                return;
            }
            PlayIn();
            isClicked = true;
        }

        public void OnPointerClickOld(PointerEventData eventData)
        {
            if (playType == InteractionTrigger.Click)
            {
                ClickEvent();
            }
        }

        public void PlayIn()
        {
            iconAnimator.Play("In");
        }

        void Start()
        {
            // Falls back to the Animator that RequireComponent guarantees on this object when the
            // field is left unassigned.
            if (iconAnimator == null)
            {
                iconAnimator = gameObject.GetComponent<Animator>();
            }
        }

        public enum InteractionTrigger
        {
            Click,
            Hover,
            /// <summary>
            /// None disables the hover handlers, but ClickEvent, PlayIn and PlayOut still work when
            /// called directly.
            /// </summary>
            None
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (playType == InteractionTrigger.Hover)
            {
                iconAnimator.Play("Out");
            }
        }

        public void PlayOut()
        {
            iconAnimator.Play("Out");
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (playType == InteractionTrigger.Hover)
            {
                iconAnimator.Play("In");
            }
        }
    }
}
