/*
 * Applies the selector color, highlighted color and font from a shared UIManager asset to lists of
 * images and TextMeshPro texts. Awake finds the asset and, when dynamic updates are off, applies
 * the style once and disables the component. Otherwise Update reapplies it every frame, in the
 * editor as well. The two override flags let one object keep its own colors or font.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Michsky.MUIP
{
    [ExecuteInEditMode]
    public class UIManagerHSelector : MonoBehaviour
    {
        [HeaderAttribute("Settings")]
        [SerializeField] private UIManager UIManagerAsset;
        [HideInInspector] public bool overrideColors;
        [HideInInspector] public bool overrideFonts;
        /// <summary>
        /// Selector color last written to the images; image tinting is skipped while the asset's
        /// selectorColor still equals it.
        /// </summary>
        Color lastSelectorColor;

        // Resources
        [HeaderAttribute("Resources")]
        [SerializeField] private List<GameObject> images = new List<GameObject>();
        [SerializeField] private List<GameObject> imagesHighlighted = new List<GameObject>();
        [SerializeField] private List<GameObject> texts = new List<GameObject>();

        void Awake()
        {
            if (UIManagerAsset == null)
                UIManagerAsset = Resources.Load<UIManager>("MUIP Manager");
            enabled = true;

            if (!UIManagerAsset.enableDynamicUpdate)
            {
                UpdateSelector();
                // Disabling stops Update, so later changes to the asset don't reach this object.
                enabled = false;
            }
        }

        void Update()
        {
            if (UIManagerAsset == null)
            {
                return;
            }

            if (UIManagerAsset.enableDynamicUpdate == true)
            {
                UpdateSelector();
            }
        }

        void UpdateSelector()
        {
            if (!overrideColors)
            {
                if (lastSelectorColor != UIManagerAsset.selectorColor)
                {
                    for (int i = 0; i < images.Count; i++)
                    {
                        Image img = images[i].GetComponent<Image>();
                        // Only RGB comes from the asset; each image keeps its own alpha, so a
                        // half-transparent image stays half-transparent.
                        img.color = new Color(UIManagerAsset.selectorColor.r, UIManagerAsset.selectorColor.g, UIManagerAsset.selectorColor.b, img.color.a);
                    }

                    for (int i = 0; i < imagesHighlighted.Count; i++)
                    {
                        Image img = imagesHighlighted[i].GetComponent<Image>();
                        img.color = new Color(UIManagerAsset.selectorHighlightedColor.r, UIManagerAsset.selectorHighlightedColor.g, UIManagerAsset.selectorHighlightedColor.b, img.color.a);
                    }

                    lastSelectorColor = UIManagerAsset.selectorColor;
                }
            }

            // Texts aren't gated by the cached color, so their color and font are rewritten on
            // every call.
            for (int i = 0; i < texts.Count; i++)
            {
                TextMeshProUGUI text = texts[i].GetComponent<TextMeshProUGUI>();

                if (!overrideColors)
                    text.color = new Color(UIManagerAsset.selectorColor.r, UIManagerAsset.selectorColor.g, UIManagerAsset.selectorColor.b, text.color.a);
                if (!overrideFonts)
                    text.font = UIManagerAsset.selectorFont;
            }
        }
    }
}
