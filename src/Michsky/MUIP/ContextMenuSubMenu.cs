/*
 * Rebuilds and shows a context menu's submenu whenever the pointer enters it. Old children under
 * itemParent are destroyed, then one preset per entry in the submenu list chosen by subMenuIndex
 * is instantiated, and button entries get their text, icon and click handlers. OnEnable has to run
 * first so anchorPOS is cached, because OnPointerEnter sets its pivot from the manager's bounds. A
 * submenu button runs the entry's action and then closes the whole context menu through the
 * manager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;

namespace Michsky.MUIP
{
    public class ContextMenuSubMenu : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        // Resources
        public ContextMenuManager cmManager;
        public ContextMenuContent cmContent;
        public Animator subMenuAnimator;
        public Transform itemParent;
        public GameObject trigger;

        // Hidden variables
        [HideInInspector] public int subMenuIndex;
        [HideInInspector] public bool enableFadeOut = true; // OBSOLETE

        // Private variables
        GameObject itemPreset;
        Image itemIcon;
        TextMeshProUGUI itemText;
        Sprite tempSprite;
        string tempText;
        /// <summary>
        /// Cached in OnEnable from itemParent's parent; OnPointerEnter only ever changes its pivot.
        /// </summary>
        RectTransform anchorPOS;

        public void OnPointerExit(PointerEventData eventData)
        {
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Delete item presets
            foreach (Transform child in itemParent)
            {
                // Destroy takes effect at the end of the frame, so the old children still exist
                // while the new items are created in this same call.
                GameObject.Destroy(child.gameObject);
            }

            // Loop for the new items
            for (int s = 0; s < cmContent.contexItems[subMenuIndex].subMenuItems.Count; s++)
            {
                // Marks an entry whose type has no assigned preset on the manager; that entry is
                // logged and skipped, and the loop moves on to the next one.
                bool pError = false;

                // Separator entries get the separator preset and are left as instantiated, with no
                // text, icon or listener.
                if (cmContent.contexItems[subMenuIndex].subMenuItems[s].contextItemType == ContextMenuContent.ContextItemType.Button
                    && cmManager.contextButton != null)
                    itemPreset = cmManager.contextButton;

                else if (cmContent.contexItems[subMenuIndex].subMenuItems[s].contextItemType == ContextMenuContent.ContextItemType.Separator
                    && cmManager.contextSeparator != null)
                    itemPreset = cmManager.contextSeparator;

                else
                {
                    Debug.LogError("<b>[Context Menu]</b> At least one of the item presets is missing. You can assign a new variable " +
                        "in Resources (Context Menu) tab. All default presets can be found in <b>Modern UI Pack > Prefabs > Context Menu</b> folder.", this);
                    pError = true;
                }

                if (pError == false)
                {
                    GameObject createdItem = Instantiate(itemPreset, new Vector3(0, 0, 0), Quaternion.identity);
                    // With worldPositionStays false, the preset keeps its local layout values
                    // instead of being offset from the world origin it was created at.
                    createdItem.transform.SetParent(itemParent, false);

                    if (cmContent.contexItems[subMenuIndex].subMenuItems[s].contextItemType == ContextMenuContent.ContextItemType.Button)
                    {
                        itemText = createdItem.GetComponentInChildren<TextMeshProUGUI>();
                        tempText = cmContent.contexItems[subMenuIndex].subMenuItems[s].itemText;
                        itemText.text = tempText;

                        Transform contextIconObj = createdItem.gameObject.transform.Find("Icon");
                        itemIcon = contextIconObj.GetComponent<Image>();
                        tempSprite = cmContent.contexItems[subMenuIndex].subMenuItems[s].itemIcon;
                        itemIcon.sprite = tempSprite;

                        // With no sprite, the icon becomes fully transparent instead of drawing
                        // the Image's default solid rectangle.
                        if (tempSprite == null)
                            itemIcon.color = new Color(0, 0, 0, 0);

                        Button pButton = createdItem.GetComponent<Button>();
                        // Listeners fire in the order added, so the entry's own action runs before
                        // CloseOnClick shuts the menu.
                        pButton.onClick.AddListener(cmContent.contexItems[subMenuIndex].subMenuItems[s].onClick.Invoke);
                        pButton.onClick.AddListener(CloseOnClick);
                        // One coroutine starts per button entry, and each one waits 0.01 s of
                        // unscaled time.
                        StartCoroutine(RefreshLayout(0.01f));
                    }
                }
            }

            // For example, a Left bound sets pivot x to 0, so the panel extends rightward from its
            // position. A Top bound sets pivot y to 0, so it extends upward.
            if (cmManager.autoSubMenuPosition)
            {
                if (cmManager.horizontalBound == ContextMenuManager.HorizontalBound.Left)
                    anchorPOS.pivot = new Vector2(0, anchorPOS.pivot.y);

                else if (cmManager.horizontalBound == ContextMenuManager.HorizontalBound.Right)
                    anchorPOS.pivot = new Vector2(1, anchorPOS.pivot.y);

                if (cmManager.verticalBound == ContextMenuManager.VerticalBound.Top)
                    anchorPOS.pivot = new Vector2(anchorPOS.pivot.x, 0);

                else if (cmManager.verticalBound == ContextMenuManager.VerticalBound.Bottom)
                    anchorPOS.pivot = new Vector2(anchorPOS.pivot.x, 1);
            }

            // In Hover mode, entering both rebuilds and opens the submenu. In Click mode, opening
            // is left to OnPointerClickOld.
            if (cmManager.subMenuBehaviour == ContextMenuManager.SubMenuBehaviour.Hover)
                subMenuAnimator.Play("Menu In");
        }

        void OnEnable()
        {
            if (itemParent == null)
            {
                Debug.Log("<b>[Context Menu]</b> Item Parent is missing.", this);
                return;
            }

            // Requires itemParent to have a parent with a RectTransform.
            anchorPOS = itemParent.parent.gameObject.GetComponent<RectTransform>();
        }

        public void OnPointerClickOld(PointerEventData eventData)
        {
            // Toggles on the state of animator layer 0: from "Menu In" it plays "Menu Out" and
            // hides the trigger, otherwise it opens the submenu and shows the trigger.
            if (cmManager.subMenuBehaviour == ContextMenuManager.SubMenuBehaviour.Click)
            {
                if (subMenuAnimator.GetCurrentAnimatorStateInfo(0).IsName("Menu In"))
                {
                    subMenuAnimator.Play("Menu Out");

                    if (trigger != null)
                    {
                        trigger.SetActive(false);
                        return;
                    }
                }

                else
                {
                    subMenuAnimator.Play("Menu In");

                    if (trigger != null)
                        trigger.SetActive(true);
                }
            }
        }

        public void CloseOnClick()
        {
            // Closes the parent context menu, not just this submenu, and clears the manager's open
            // flag.
            cmManager.contextAnimator.Play("Menu Out");
            cmManager.isOn = false;
            trigger.SetActive(false);
        }

        IEnumerator RefreshLayout(float time) // SubmenuLayout seems to be broken
        {
            // A realtime wait still elapses when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(time);
            // Turning itemParent off and on again makes its layout components recalculate with the
            // newly added children.
            itemParent.gameObject.SetActive(false);
            itemParent.gameObject.SetActive(true);
            StopCoroutine(RefreshLayout(0.01f));
            StopCoroutine("RefreshLayout");
        }
    }
}
