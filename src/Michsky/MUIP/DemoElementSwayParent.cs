/*
 * Selects one child sway element by index, deselects the others and updates a pair of title texts
 * and their animation; it can also dissolve every child except one, or highlight them all. The
 * child list is filled once in Awake from direct children, and a selection requested while it is
 * empty is retried after a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

namespace Michsky.MUIP
{
    public class DemoElementSwayParent : MonoBehaviour
    {
        // Private variables
        List<DemoElementSway> childSway = new List<DemoElementSway>();
        /// <summary>
        /// Index shown by the previous selection, so the helper text can show the outgoing name; it
        /// starts at the first child.
        /// </summary>
        int lastIndex = 0;
        [SerializeField] private Animator titleAnimator;
        [SerializeField] private TextMeshProUGUI elementTitle;
        [SerializeField] private TextMeshProUGUI elementTitleHelper;

        // Initialize
        void Awake()
        {
            foreach (Transform child in transform) { childSway.Add(child.GetComponent<DemoElementSway>()); }
        }

        public void SetWindowManagerButton(int index)
        {
            // An empty list means Awake has not collected the children yet, so the same index is
            // retried 0.1 seconds later.
            if (childSway.Count == 0) { StartCoroutine(nameof(SetWindowManagerButtonWhenInitialized), index); return; }

            for (int i = 0; i < childSway.Count; i++)
            {
                if (i == index) { childSway[i].WindowManagerSelect(); }
                else if (childSway[i].wmSelected == true) { childSway[i].WindowManagerDeselect(); }
            }

            if (titleAnimator != null)
            {
                // Example: after selecting 2 then 4, the helper shows child 2's name and the title
                // shows child 4's.
                elementTitleHelper.text = childSway[lastIndex].gameObject.name;
                elementTitle.text = childSway[index].gameObject.name;
                // Playing Idle first restarts Transition even if it is already playing.
                titleAnimator.Play("Idle");
                titleAnimator.Play("Transition");
                lastIndex = index;
            }
        }

        IEnumerator SetWindowManagerButtonWhenInitialized(int index)
        {
            yield return new WaitForSeconds(0.1f);
            SetWindowManagerButton(index);
        }

        public void DissolveAll(DemoElementSway target)
        {
            for (int i = 0; i < childSway.Count; i++)
            {
                // Matched by reference; every other child dissolves.
                if (childSway[i] == target) { childSway[i].Active(); }
                else { childSway[i].Dissolve(); }
            }
        }

        public void HighlightAll()
        {
            for (int i = 0; i < childSway.Count; i++) { childSway[i].Highlight(); }
        }
    }
}
