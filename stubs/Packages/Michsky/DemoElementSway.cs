// Stand-in for the Michsky Modern UI Pack demo's DemoElementSway, written from what its caller uses
// (DemoElementSwayParent): one element of the demo's list, selected or deselected as the window manager's current
// one, and shown active, dissolved or highlighted; each change plays the animator state of that name.
using UnityEngine;

namespace Michsky.MUIP
{
    [RequireComponent(typeof(Animator))]
    public class DemoElementSway : MonoBehaviour
    {
        [HideInInspector] public bool wmSelected;

        public void WindowManagerSelect() { wmSelected = true; Play("Select"); }
        public void WindowManagerDeselect() { wmSelected = false; Play("Deselect"); }
        public void Active() => Play("Active");
        public void Dissolve() => Play("Dissolve");
        public void Highlight() => Play("Highlight");

        void Play(string state) => GetComponent<Animator>().Play(state);
    }
}
