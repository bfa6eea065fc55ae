// Stand-in for the colour picker pack's ColorPicker (the pack's other scripts are in src/ColorPickerUtil), written
// from what the callers use (ColorPickingButton, PickArea, PickBar): the picker that joins a PickBar (one channel)
// and a PickArea (the other two) in one of nine modes, holds the colour they make, and ends with onEndPick (the
// user's OK) or onCancel. Which channel each widget holds follows the gradients PickArea and PickBar draw:
//   HSV_H: bar hue, area x saturation / y value;  HSV_S: bar saturation, area x hue / y value;
//   HSV_V: bar value, area x hue / y saturation;   RGB_R: bar r, area x b / y g;  RGB_G: bar g, area x b / y r;
//   RGB_B: bar b, area x r / y g;  Lab_L: bar L, area x a / y b;  Lab_a: bar a, area x b / y L;
//   Lab_b: bar b, area x a / y L  (Lab a and b run -128..127 over 0..1, L 0..100).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ColorPickerUtil
{
    public class ColorPicker : MonoBehaviour
    {
        public enum ColorMode { HSV_H, HSV_S, HSV_V, RGB_R, RGB_G, RGB_B, Lab_L, Lab_a, Lab_b }

        public PickArea pickArea;
        public PickBar pickBar;
        /// <summary>Shows the colour being picked (optional).</summary>
        public Image colorPreview;
        [SerializeField]
        ColorMode mode = ColorMode.HSV_H;

        /// <summary>Raised whenever the user changes the colour in the area or on the bar.</summary>
        public ColorPickerColorEvent onValueChanged = new ColorPickerColorEvent();
        /// <summary>Raised with the colour when the user confirms it (EndPick).</summary>
        public ColorPickerColorEvent onEndPick = new ColorPickerColorEvent();
        /// <summary>Raised when the user cancels (Cancel).</summary>
        public UnityEvent onCancel = new UnityEvent();

        Color color = Color.white;
        Vector2 areaValue;
        float barValue;
        bool listening;

        /// <summary>The picked colour. Setting it moves the area and the bar to it without raising onValueChanged.</summary>
        public Color Color
        {
            get => color;
            set
            {
                color = value;
                FromColor(value, mode, out areaValue, out barValue);
                PushToWidgets();
            }
        }

        /// <summary>The channel layout; changing it keeps the colour.</summary>
        public ColorMode Mode
        {
            get => mode;
            set
            {
                mode = value;
                FromColor(color, mode, out areaValue, out barValue);
                PushToWidgets();
            }
        }

        /// <summary>For a mode dropdown: the ColorMode by its index.</summary>
        public void SetMode(int index) => Mode = (ColorMode)Mathf.Clamp(index, 0, 8);

        /// <summary>The user's OK: raises onEndPick with the colour and closes the picker.</summary>
        public void EndPick()
        {
            onEndPick.Invoke(color);
            gameObject.SetActive(false);
        }

        /// <summary>The user's Cancel: raises onCancel and closes the picker.</summary>
        public void Cancel()
        {
            onCancel.Invoke();
            gameObject.SetActive(false);
        }

        void Awake() => Listen();

        void Start() => PushToWidgets();

        void Listen()
        {
            if (listening) return;
            listening = true;
            if (pickArea != null)
            {
                if (pickArea.onValueChanged == null) pickArea.onValueChanged = new ColorPickerVector2Event();
                pickArea.onValueChanged.AddListener(OnAreaChanged);
            }
            if (pickBar != null)
            {
                if (pickBar.onValueChanged == null) pickBar.onValueChanged = new ColorPickerFloatEvent();
                pickBar.onValueChanged.AddListener(OnBarChanged);
            }
        }

        void OnAreaChanged(Vector2 value)
        {
            areaValue = value;
            color = ToColor(areaValue, barValue, mode, color.a);
            if (pickBar != null) { pickBar.pickAreaValue = areaValue; pickBar.Refresh(); }
            if (pickArea != null) pickArea.lValue = new LabColor(color).Lightness;
            Changed();
        }

        void OnBarChanged(float value)
        {
            barValue = value;
            color = ToColor(areaValue, barValue, mode, color.a);
            if (pickArea != null) { pickArea.pickBarValue = barValue; pickArea.lValue = new LabColor(color).Lightness; pickArea.Refresh(); }
            Changed();
        }

        void Changed()
        {
            if (colorPreview != null) colorPreview.color = color;
            onValueChanged.Invoke(color);
        }

        /// <summary>Hands the mode and values to the area and the bar (they redraw; neither raises its event).</summary>
        void PushToWidgets()
        {
            Listen();
            if (colorPreview != null) colorPreview.color = color;
            if (pickArea != null)
            {
                pickArea.mode = mode;
                pickArea.pickBarValue = barValue;
                pickArea.lValue = new LabColor(color).Lightness;
                pickArea.NormalizedPosition = areaValue;
            }
            if (pickBar != null)
            {
                pickBar.mode = mode;
                pickBar.pickAreaValue = areaValue;
                pickBar.Value = barValue;
            }
        }

        static float Lab01(float v) => Mathf.Clamp01((v + 128f) / 255f);
        static float LabAB(float v01) => v01 * 255f - 128f;

        internal static Color ToColor(Vector2 area, float bar, ColorMode mode, float alpha)
        {
            Color c;
            switch (mode)
            {
                case ColorMode.HSV_H: c = new HsvColor(bar * 360f, area.x, area.y).ToRgb(); break;
                case ColorMode.HSV_S: c = new HsvColor(area.x * 360f, bar, area.y).ToRgb(); break;
                case ColorMode.HSV_V: c = new HsvColor(area.x * 360f, area.y, bar).ToRgb(); break;
                case ColorMode.RGB_R: c = new Color(bar, area.y, area.x); break;
                case ColorMode.RGB_G: c = new Color(area.y, bar, area.x); break;
                case ColorMode.RGB_B: c = new Color(area.x, area.y, bar); break;
                case ColorMode.Lab_L: c = new LabColor(bar * 100f, LabAB(area.x), LabAB(area.y)).ToRgb(); break;
                case ColorMode.Lab_a: c = new LabColor(area.y * 100f, LabAB(bar), LabAB(area.x)).ToRgb(); break;
                default: c = new LabColor(area.y * 100f, LabAB(area.x), LabAB(bar)).ToRgb(); break;
            }
            c.a = alpha;
            return c;
        }

        internal static void FromColor(Color c, ColorMode mode, out Vector2 area, out float bar)
        {
            switch (mode)
            {
                case ColorMode.HSV_H: case ColorMode.HSV_S: case ColorMode.HSV_V:
                {
                    var hsv = new HsvColor(c);
                    float h = hsv.Hue / 360f, s = hsv.Saturation, v = hsv.Value;
                    if (mode == ColorMode.HSV_H) { bar = h; area = new Vector2(s, v); }
                    else if (mode == ColorMode.HSV_S) { bar = s; area = new Vector2(h, v); }
                    else { bar = v; area = new Vector2(h, s); }
                    break;
                }
                case ColorMode.RGB_R: bar = c.r; area = new Vector2(c.b, c.g); break;
                case ColorMode.RGB_G: bar = c.g; area = new Vector2(c.b, c.r); break;
                case ColorMode.RGB_B: bar = c.b; area = new Vector2(c.r, c.g); break;
                default:
                {
                    var lab = new LabColor(c);
                    float l = Mathf.Clamp01(lab.Lightness / 100f), a = Lab01(lab.GreenRed), b = Lab01(lab.BlueYellow);
                    if (mode == ColorMode.Lab_L) { bar = l; area = new Vector2(a, b); }
                    else if (mode == ColorMode.Lab_a) { bar = a; area = new Vector2(b, l); }
                    else { bar = b; area = new Vector2(a, l); }
                    break;
                }
            }
            area = new Vector2(Mathf.Clamp01(area.x), Mathf.Clamp01(area.y));
            bar = Mathf.Clamp01(bar);
        }
    }
}
