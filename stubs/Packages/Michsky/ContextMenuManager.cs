// Stand-in for the Michsky Modern UI Pack's ContextMenuManager, written from what its caller uses
// (ContextMenuSubMenu): the item presets the sub-menu clones, the bounds that place the sub-menu list, how
// sub-menus open, the menu's animator and whether it is open. The enums are named after the fields that hold them.
using UnityEngine;

namespace Michsky.MUIP
{
    public class ContextMenuManager : MonoBehaviour
    {
        /// <summary>How a sub-menu opens.</summary>
        public enum SubMenuBehaviour { Hover, Click }
        /// <summary>The horizontal bound the manager reports (the sub-menu list then grows right for Left, left for Right).</summary>
        public enum HorizontalBound { Left, Right }
        /// <summary>The vertical bound the manager reports (the sub-menu list then grows up for Top, down for Bottom).</summary>
        public enum VerticalBound { Top, Bottom }

        // Resources
        public Animator contextAnimator;
        public GameObject contextButton;
        public GameObject contextSeparator;

        // Settings
        public bool autoSubMenuPosition = true;
        public SubMenuBehaviour subMenuBehaviour = SubMenuBehaviour.Hover;
        public HorizontalBound horizontalBound = HorizontalBound.Left;
        public VerticalBound verticalBound = VerticalBound.Top;

        /// <summary>Whether the context menu is open.</summary>
        [HideInInspector] public bool isOn;
    }
}
