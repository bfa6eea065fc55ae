/*
 * Shows one icon from an icon library on the attached Image, choosing the entry whose title
 * matches the selected ID in one of four sprite sizes. Awake finds the library and Image and then
 * calls UpdateElement, and Update repeats that only while the library asks for constant updates.
 * The component switches itself off once the work is done. ChangeIcon and UpdateSpriteSize set a
 * sprite directly, by title or by index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Michsky.MUIP
{
    [RequireComponent(typeof(Image))]
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    [AddComponentMenu("Modern UI Pack/Image/Icon Manager")]
    public class IconManager : MonoBehaviour
    {
        // Resources
        public IconLibrary iconLibrary;

        // Settings
        public string selectedIconID;
        public int selectedIconIndex;
        /// <summary>
        /// Picks the sprite variant: 0 uses iconSprite32, 1 iconSprite64, 2 iconSprite128 and 3
        /// iconSprite256.
        /// </summary>
        [Range(0, 3)] public int spriteSize;

        // Helpers
        Image mainImage;
        [HideInInspector] public string currentSize;
        // Unity Editor Variables
        [HideInInspector] public bool size32;
        [HideInInspector] public bool size64;
        [HideInInspector] public bool size128;
        [HideInInspector] public bool size256;

        void Awake()
        {
            try
            {
                // If no library is assigned, the asset named Icon Library is loaded from
                // Resources; any exception in this block ends in the warning below.
                if (iconLibrary == null) { iconLibrary = Resources.Load<IconLibrary>("Icon Library"); }
                if (mainImage == null) { mainImage = gameObject.GetComponent<Image>(); }
                // Enabled first so that UpdateElement decides whether Update keeps running.
                enabled = true;
                UpdateElement();
            }

            catch { Debug.LogWarning("<b>Icon Library</b> is missing, but it should be assigned.", this); }
        }

        // Updates the element
        void Update()
        {
            if (iconLibrary.alwaysUpdate == true)
                UpdateElement();

            // Optimize in Play mode
            if (Application.isPlaying == true) { if (iconLibrary.optimizeUpdates == true) { enabled = false; } }
        }

        // Updates the element
        public void UpdateElement()
        {
            if (iconLibrary == null)
            {
                enabled = false;
                return;
            }

            for (int i = 0; i < iconLibrary.icons.Count; i++)
            {
                // The first entry whose title equals selectedIconID wins; an inactive object or no
                // match leaves the sprite as it was.
                if (selectedIconID == iconLibrary.icons[i].iconTitle && gameObject.activeInHierarchy)
                {
                    if (spriteSize == 0)
                    {
                        mainImage.sprite = iconLibrary.icons[i].iconSprite32;
                        break;
                    }

                    else if (spriteSize == 1)
                    {
                        mainImage.sprite = iconLibrary.icons[i].iconSprite64;
                        break;
                    }

                    else if (spriteSize == 2)
                    {
                        mainImage.sprite = iconLibrary.icons[i].iconSprite128;
                        break;
                    }

                    else if (spriteSize == 3)
                    {
                        mainImage.sprite = iconLibrary.icons[i].iconSprite256;
                        break;
                    }

                    else
                        break;
                }
            }

            // Switching off stops Update from calling this every frame.
            if (iconLibrary.alwaysUpdate == false)
                enabled = false;
        }

        // Changes the icon
        public void UpdateSpriteSize(int iconIndex, int sizeIndex)
        {
            // iconIndex must be a valid position in the icon list; a sizeIndex outside 0 to 3
            // leaves the sprite unchanged.
            if (sizeIndex == 0)
            {
                mainImage.sprite = iconLibrary.icons[iconIndex].iconSprite32;
                return;
            }

            else if (sizeIndex == 1)
            {
                mainImage.sprite = iconLibrary.icons[iconIndex].iconSprite64;
                return;
            }

            else if (sizeIndex == 2)
            {
                mainImage.sprite = iconLibrary.icons[iconIndex].iconSprite128;
                return;
            }

            else if (sizeIndex == 3)
            {
                mainImage.sprite = iconLibrary.icons[iconIndex].iconSprite256;
                return;
            }

            else
                return;
        }

        // Changes the icon via event
        public void ChangeIcon(string newIcon, int newSize)
        {
            // -1 means no match; a missing title only logs. selectedIconID is not changed, so a
            // later UpdateElement restores the selected icon.
            var iconIndex = -1;

            for (int i = 0; i < iconLibrary.icons.Count; i++)
            {
                if (newIcon == iconLibrary.icons[i].iconTitle)
                {
                    iconIndex = i;
                    break;
                }
            }

            if (iconIndex != -1)
                UpdateSpriteSize(iconIndex, newSize);
            else
                Debug.Log("<b>[Icon Manager]</b> Cannot find an icon named '" + newIcon + "'");
        }
    }
}
