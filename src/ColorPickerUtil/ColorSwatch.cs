/*
 * Keeps a palette of colors shown on a fixed set of child buttons under buttonHolder, where button
 * i shows colors[i] and buttons past the list's end are hidden. Picking a button selects it, moves
 * the indicator over it, copies its color to targetGraphic and raises onPickColor. AddColor and
 * RemoveColor then act on the selected slot if there is one, otherwise on the end of the list,
 * taking new colors from sourceGraphic. Awake fills buttons, so it must run before these calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace ColorPickerUtil
{
    public class ColorSwatch: MonoBehaviour
    {
        [SerializeField]
        private Transform buttonHolder;
        [SerializeField]
        private RectTransform indicator;
        public Image targetGraphic;
        public Image sourceGraphic;
        public ColorPickerColorEvent onPickColor;
        public List<Color> colors = new List<Color>();

        private ColorSwatchButton[] buttons;
        private ColorSwatchButton selectedButton;

        /// <summary>
        /// Re-applies colors from startIndex on but only hides buttons past the list's end, never
        /// shows them; after removing index 2 from 5 colors, slots 2 and 3 take the shifted colors
        /// and slot 4 is hidden.
        /// </summary>
        private void RefreshButtons(int startIndex = 0)
        {
            for (int i = startIndex; i < buttons.Length; i++)
            {
                if (i < colors.Count)
                {
                    buttons[i].SetColor(colors[i]);
                }
                else
                {
                    buttons[i].gameObject.SetActive(false);
                }
            }
        }

        private void Awake()
        {
            InitializeButtons();
        }

        /// <summary>
        /// Without a selection this pops the last color and hides its button; with one it removes
        /// that slot, shifts later colors down one place, then clears the selection.
        /// </summary>
        public void RemoveColor()
        {
            if (selectedButton == null)
            {
                if (colors.Count > 0)
                {
                    int i = colors.Count - 1;
                    colors.RemoveAt(colors.Count - 1);
                    buttons[i].gameObject.SetActive(false);
                }
            }
            else
            {
                colors.RemoveAt(selectedButton.Index);
                RefreshButtons(selectedButton.Index);
                Deselect();
            }
        }

        private void OnEnable()
        {
            // Selection does not survive disabling, so the indicator is hidden on each enable.
            Deselect();
        }

        public void Deselect()
        {
            selectedButton = null;
            indicator.gameObject.SetActive(false);
        }

        public void AddColor()
        {
            if (sourceGraphic == null)
            {
                return;
            }
            // With a selection, the selected slot is overwritten rather than a color being
            // appended.
            if (selectedButton != null)
            {
                colors[selectedButton.Index] = sourceGraphic.color;
                selectedButton.SetColor(sourceGraphic.color);
                Deselect();
                return;
            }
            // Colors never outnumber buttons; when every button holds a color the last slot is
            // replaced, so with 8 buttons and 8 colors, colors[7] takes the new color.
            if (colors.Count < buttons.Length)
            {
                colors.Add(sourceGraphic.color);
                int i = colors.Count - 1;
                buttons[i].SetColor(sourceGraphic.color);
                buttons[i].gameObject.SetActive(true);
            }
            else
            {
                colors[colors.Count - 1] = sourceGraphic.color;
                buttons[colors.Count - 1].SetColor(sourceGraphic.color);
            }
        }

        public void OnPickColor(ColorSwatchButton button)
        {
            if ((targetGraphic != null))
            {
                targetGraphic.color = colors[button.Index];
            }
            selectedButton = button;
            indicator.gameObject.SetActive(true);
            // The indicator takes the button's anchored position, and InitializeButtons sizes it
            // to the grid cell so it covers the button.
            indicator.anchoredPosition = button.GetComponent<RectTransform>().anchoredPosition;
            onPickColor.Invoke(colors[button.Index]);
        }

        private void InitializeButtons()
        {
            // Passing true includes inactive children, so hidden slots are found too; their order
            // sets each button's index.
            buttons = buttonHolder.GetComponentsInChildren<ColorSwatchButton>(true);

            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Initialize(this, i);

                if (i < colors.Count)
                {
                    buttons[i].SetColor(colors[i]);
                }
                else
                {
                    buttons[i].gameObject.SetActive(false);
                }
            }

            indicator.sizeDelta = buttonHolder.GetComponent<GridLayoutGroup>().cellSize;
        }
    }
}
