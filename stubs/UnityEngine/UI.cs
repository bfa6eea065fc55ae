// Stand-in for UnityEngine.UI: controls keep their values and fire their events as Unity's do (only on a
// change; the WithoutNotify setters never fire). Layout and rendering are not rebuilt: sizes are data.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
        protected virtual void OnEnable() => SetAllDirty();
        public virtual void SetAllDirty() => SetVerticesDirty();
        /// <summary>Marks the mesh for the rebuild before drawing; only a graphic whose script builds its own mesh (overrides OnPopulateMesh) has one here.</summary>
        public virtual void SetVerticesDirty()
        {
            if (GetType().GetMethod("OnPopulateMesh", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new[] { typeof(VertexHelper) }, null).DeclaringType != typeof(Graphic))
                dirtyMeshes.Add(this);
        }
        protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();
        static readonly HashSet<Graphic> dirtyMeshes = new HashSet<Graphic>();
        /// <summary>The canvas update before drawing: each marked graphic builds its mesh into its CanvasRenderer.</summary>
        internal static void RebuildMeshes()
        {
            foreach (var g in dirtyMeshes.ToArray())
                if (g && g.isActiveAndEnabled)
                {
                    var vh = new VertexHelper();
                    g.OnPopulateMesh(vh);
                    var mesh = new Mesh { name = g.name };
                    vh.FillMesh(mesh);
                    g.canvasRenderer.SetMesh(mesh);
                }
            dirtyMeshes.Clear();
        }
        public virtual void SetLayoutDirty() { }
        public virtual void SetNativeSize() { }
        /// <summary>
        /// Unlike Unity, which fades the CanvasRenderer's alpha over the given duration and leaves
        /// color untouched, this stub writes the alpha into color at once and ignores duration and
        /// ignoreTimeScale.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
        /// <summary>
        /// Unlike Unity, which tweens the CanvasRenderer's color over time and leaves color alone,
        /// this stub replaces color at once and ignores duration, ignoreTimeScale and useAlpha.
        /// </summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) => color = targetColor;
    }
    public class MaskableGraphic : Graphic { public bool maskable { get; set; } = true; }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public enum OriginHorizontal { Left, Right }
        public enum Origin360 { Bottom, Right, Top, Left }
        public Sprite sprite { get; set; }
        /// <summary>
        /// In Unity, overrideSprite is a separate slot that takes priority over sprite and never
        /// overwrites it; here both names read and write the same sprite.
        /// </summary>
        public Sprite overrideSprite { get => sprite; set => sprite = value; }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        public int fillOrigin { get; set; }
        public bool fillClockwise { get; set; } = true;
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public bool preserveAspect { get; set; }
        public float alphaHitTestMinimumThreshold { get; set; }
        public Texture mainTexture => sprite != null ? sprite.texture : null;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public class Text : MaskableGraphic
    {
        string value = "";
        public virtual string text { get => value; set => this.value = value ?? ""; }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
        /// <summary>
        /// Unity measures these with its text generator and font; this stub estimates them from
        /// character count and font size (10 characters at size 14 give 70 wide, 16.8 high).
        /// </summary>
        public float preferredWidth => value.Length * fontSize * 0.5f;
        public float preferredHeight => fontSize * 1.2f;
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color selectedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
        public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), pressedColor = new Color(0.78f, 0.78f, 0.78f), selectedColor = new Color(0.96f, 0.96f, 0.96f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1, fadeDuration = 0.1f };
    }

    [Serializable]
    public struct Navigation
    {
        [Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    [Serializable]
    public class SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite selectedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        static readonly List<Selectable> all = new List<Selectable>();
        public static Selectable[] allSelectablesArray => all.Where(s => s != null && s.IsActive()).ToArray();
        public static int allSelectableCount => allSelectablesArray.Length;

        bool interactableValue = true;
        /// <summary>
        /// Unity's setter also refreshes the transition state and drops the selection when a
        /// selected control turns non-interactable; this stub only stores the flag.
        /// </summary>
        public bool interactable { get => interactableValue; set => interactableValue = value; }
        public Graphic targetGraphic { get; set; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public Navigation navigation { get; set; } = Navigation.defaultNavigation;
        public Transition transition { get; set; } = Transition.ColorTint;
        public SpriteState spriteState { get; set; } = new SpriteState();
        protected bool isPointerInside { get; private set; }
        protected bool isPointerDown { get; private set; }
        bool hasSelection;

        protected virtual void OnEnable() { if (!all.Contains(this)) all.Add(this); }
        protected virtual void OnDisable() { all.Remove(this); }
        protected virtual void OnDestroy() { }
        protected override void Awake() { if (targetGraphic == null) targetGraphic = GetComponent<Graphic>(); }
        public virtual bool IsInteractable() => interactableValue;
        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
        /// <summary>
        /// In Unity, with automatic or one-axis navigation these search nearby selectables by
        /// position; this stub returns only the explicit navigation fields, so they give null
        /// unless those fields are set.
        /// </summary>
        public Selectable FindSelectableOnDown() => navigation.selectOnDown;
        public Selectable FindSelectableOnUp() => navigation.selectOnUp;
        public Selectable FindSelectableOnLeft() => navigation.selectOnLeft;
        public Selectable FindSelectableOnRight() => navigation.selectOnRight;
        protected bool IsHighlighted() => isPointerInside;
        protected bool IsPressed() => isPointerDown;
        public virtual void OnPointerEnter(PointerEventData eventData) => isPointerInside = true;
        public virtual void OnPointerExit(PointerEventData eventData) => isPointerInside = false;
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            isPointerDown = true;
        }
        public virtual void OnPointerUp(PointerEventData eventData) => isPointerDown = false;
        public virtual void OnSelect(BaseEventData eventData) => hasSelection = true;
        public virtual void OnDeselect(BaseEventData eventData) => hasSelection = false;
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
        public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ToggleTransition { None, Fade }
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;
        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        ToggleGroup groupValue;
        bool isOnValue;
        public ToggleGroup group
        {
            get => groupValue;
            set { groupValue?.Unregister(this); groupValue = value; groupValue?.Register(this); if (isOnValue) groupValue?.NotifyToggleOn(this, false); }
        }
        public bool isOn { get => isOnValue; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);
        void Set(bool value, bool notify)
        {
            if (isOnValue == value) return;
            isOnValue = value;
            if (groupValue != null && IsActive())
            {
                if (isOnValue) groupValue.NotifyToggleOn(this, notify);
                else if (!groupValue.allowSwitchOff && !groupValue.AnyTogglesOn()) isOnValue = true;
            }
            // Unity's Toggle shows its graphic by fading the graphic's CanvasRenderer alpha, not
            // by enabling or disabling the component as this stub does.
            if (graphic != null) graphic.enabled = isOnValue;
            if (notify) onValueChanged.Invoke(isOnValue);
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
        public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }
        internal void Register(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        internal void Unregister(Toggle t) => toggles.Remove(t);
        public void RegisterToggle(Toggle t) => Register(t);
        public void UnregisterToggle(Toggle t) => Unregister(t);
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (var t in toggles.Where(t => t != toggle).ToArray())
                if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
        }
        public bool AnyTogglesOn() => toggles.Any(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t.isOn);
        public Toggle GetFirstActiveToggle() => ActiveToggles().FirstOrDefault();
        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool old = allowSwitchOff; allowSwitchOff = true;
            foreach (var t in toggles.ToArray()) if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
            allowSwitchOff = old;
        }
    }

    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        float minValueValue, maxValueValue = 1f, valueValue;
        bool wholeNumbersValue;
        public RectTransform fillRect { get; set; }
        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; }
        public float minValue { get => minValueValue; set { minValueValue = value; Set(valueValue, true); } }
        public float maxValue { get => maxValueValue; set { maxValueValue = value; Set(valueValue, true); } }
        public bool wholeNumbers { get => wholeNumbersValue; set { wholeNumbersValue = value; Set(valueValue, true); } }
        public virtual float value { get => wholeNumbersValue ? Mathf.Round(valueValue) : valueValue; set => Set(value, true); }
        public float normalizedValue
        {
            get => Mathf.Approximately(minValueValue, maxValueValue) ? 0 : Mathf.InverseLerp(minValueValue, maxValueValue, value);
            set => this.value = Mathf.Lerp(minValueValue, maxValueValue, value);
        }
        public virtual void SetValueWithoutNotify(float input) => Set(input, false);
        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, Mathf.Min(minValueValue, maxValueValue), Mathf.Max(minValueValue, maxValueValue));
            if (wholeNumbersValue) v = Mathf.Round(v);
            if (valueValue == v) return;
            valueValue = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
        /// <summary>
        /// Unity moves the value to follow the pointer while dragging; this stub's drag does
        /// nothing, so a slider changes only through its setters.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => eventData.useDragThreshold = false;
    }

    public class Scrollbar : Selectable, IDragHandler, IBeginDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        float valueValue;
        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; }
        public float size { get; set; } = 0.2f;
        public int numberOfSteps { get; set; }
        public float value { get => valueValue; set => Set(value, true); }
        public void SetValueWithoutNotify(float input) => Set(input, false);
        void Set(float input, bool notify)
        {
            float v = Mathf.Clamp01(input);
            if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
            if (valueValue == v) return;
            valueValue = v;
            if (notify) onValueChanged.Invoke(v);
        }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public bool inertia { get; set; } = true;
        public float scrollSensitivity { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public Scrollbar horizontalScrollbar { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        Vector2 normalized;
        public Vector2 normalizedPosition { get => normalized; set { if (normalized == value) return; normalized = value; onValueChanged.Invoke(value); } }
        public float horizontalNormalizedPosition { get => normalized.x; set => normalizedPosition = new Vector2(Mathf.Clamp01(value), normalized.y); }
        public float verticalNormalizedPosition { get => normalized.y; set => normalizedPosition = new Vector2(normalized.x, Mathf.Clamp01(value)); }
        public void StopMovement() => velocity = Vector2.zero;
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        /// <summary>
        /// Unity moves the content on drag and scroll and updates normalizedPosition from it; these
        /// handlers are empty, and the position setters above store the value and fire the event
        /// without moving content.
        /// </summary>
        public virtual void OnScroll(PointerEventData data) { }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable] public class OptionData { public string text { get; set; } public Sprite image { get; set; } public OptionData() { } public OptionData(string text) { this.text = text; } public OptionData(string text, Sprite image) { this.text = text; this.image = image; } public OptionData(Sprite image) { this.image = image; } }
        [Serializable] public class OptionDataList { public List<OptionData> options { get; set; } = new List<OptionData>(); }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public Text captionText { get; set; }
        public RectTransform template { get; set; }
        int valueValue;
        public int value { get => valueValue; set => Set(value, true); }
        public void SetValueWithoutNotify(int input) => Set(input, false);
        void Set(int v, bool notify)
        {
            v = Mathf.Clamp(v, 0, options.Count - 1);
            if (valueValue == v) return;
            valueValue = v;
            RefreshShownValue();
            if (notify) onValueChanged.Invoke(v);
        }
        public void RefreshShownValue() { if (captionText != null) captionText.text = options.Count > valueValue && valueValue >= 0 ? options[valueValue].text : ""; }
        public void AddOptions(List<string> list) { options.AddRange(list.Select(s => new OptionData(s))); RefreshShownValue(); }
        public void AddOptions(List<OptionData> list) { options.AddRange(list); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); valueValue = 0; RefreshShownValue(); }
        /// <summary>
        /// Unity builds and shows the option list from the template; Show and Hide do nothing here,
        /// so a click opens no list.
        /// </summary>
        public void Show() { }
        public void Hide() { }
        public virtual void OnPointerClick(PointerEventData eventData) => Show();
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public ContentType contentType { get; set; }
        public LineType lineType { get; set; }
        public int characterLimit { get; set; }
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public bool readOnly { get; set; }
        public bool isFocused { get; private set; }
        string value = "";
        public string text { get => value; set => Set(value, true); }
        public void SetTextWithoutNotify(string input) => Set(input, false);
        void Set(string v, bool notify)
        {
            v = v ?? "";
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (value == v) return;
            value = v;
            if (textComponent != null) textComponent.text = v;
            if (notify) onValueChanged.Invoke(v);
        }
        public void ActivateInputField() => isFocused = true;
        public void DeactivateInputField() => isFocused = false;
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); isFocused = true; }
        public override void OnDeselect(BaseEventData eventData) { isFocused = false; base.OnDeselect(eventData); }
    }

    public class LayoutElement : UIBehaviour, ILayoutIgnorer
    {
        public bool ignoreLayout { get; set; }
        public float minWidth { get; set; } = -1;
        public float minHeight { get; set; } = -1;
        public float preferredWidth { get; set; } = -1;
        public float preferredHeight { get; set; } = -1;
        public float flexibleWidth { get; set; } = -1;
        public float flexibleHeight { get; set; } = -1;
    }

    [Serializable] public class RectOffset { public int left, right, top, bottom; public RectOffset() { } public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; } public int horizontal => left + right; public int vertical => top + bottom; }
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
        protected void SetDirty() => LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
        protected DrivenRectTransformTracker m_Tracker;
        protected void SetProperty<T>(ref T currentValue, T newValue)
        {
            if (Equals(currentValue, newValue)) return;
            currentValue = newValue;
            SetDirty();
        }
    }
    /// <summary>Places the active children one after another from the start edge, each at its own size (no stretching).</summary>
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        protected void Arrange(bool horizontal)
        {
            float along = horizontal ? padding.left : -padding.top;
            foreach (Transform child in transform)
            {
                var rt = child as RectTransform;
                if (rt == null || !child.gameObject.activeSelf || child.GetComponent<LayoutElement>() is LayoutElement e && e.ignoreLayout) continue;
                var size = rt.sizeDelta;
                var p = rt.anchoredPosition;
                if (horizontal) { rt.anchoredPosition = new Vector2(along + size.x * rt.pivot.x, p.y); along += size.x + spacing; }
                else { rt.anchoredPosition = new Vector2(p.x, along - size.y * (1 - rt.pivot.y)); along -= size.y + spacing; }
            }
            // A content size fitter set to the preferred size makes the group as long as its children.
            var fitter = GetComponent<ContentSizeFitter>();
            var own = (RectTransform)transform;
            if (horizontal && fitter != null && fitter.horizontalFit == ContentSizeFitter.FitMode.PreferredSize)
                own.sizeDelta = new Vector2(Math.Max(0, along - spacing) + padding.right, own.sizeDelta.y);
            if (!horizontal && fitter != null && fitter.verticalFit == ContentSizeFitter.FitMode.PreferredSize)
                own.sizeDelta = new Vector2(own.sizeDelta.x, Math.Max(0, -along - spacing) + padding.bottom);
        }
        /// <summary>
        /// Arrange never reads these four flags, so children keep their own size, whereas Unity's
        /// groups size children to fill or fit when they are set.
        /// </summary>
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { public override void SetLayoutHorizontal() => Arrange(true); }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { public override void SetLayoutVertical() => Arrange(false); }
    /// <summary>
    /// Unity places children in a grid of cellSize cells; this stub only stores the settings and
    /// moves no children.
    /// </summary>
    public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize { get; set; } = new Vector2(100, 100); public Vector2 spacing { get; set; } }
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
    }
    public class Mask : UIBehaviour { public bool showMaskGraphic { get; set; } = true; }
    public class RectMask2D : UIBehaviour { }
    public class Shadow : UIBehaviour { public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f); public Vector2 effectDistance { get; set; } = new Vector2(1, -1); }
    public class Outline : Shadow { }
    public class CanvasScaler : UIBehaviour { }
    public class GraphicRaycaster : BaseRaycaster { }
    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender, MaxUpdateValue }
    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
        void LayoutComplete();
        void GraphicUpdateComplete();
        bool IsDestroyed();
    }

    /// <summary>Layout groups place their children when marked (a child added, removed, moved or shown) at the end of the frame, or at once when forced.</summary>
    public static class LayoutRebuilder
    {
        static readonly HashSet<RectTransform> dirty = new HashSet<RectTransform>();
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            foreach (var group in layoutRoot.GetComponentsInChildren<LayoutGroup>(true))
            {
                group.SetLayoutHorizontal();
                group.SetLayoutVertical();
            }
        }
        public static void MarkLayoutForRebuild(RectTransform rect) { if (rect != null && rect.GetComponent<LayoutGroup>() != null) dirty.Add(rect); }
        internal static void RebuildMarked()
        {
            foreach (var rect in dirty.ToArray())
                if (rect) { rect.GetComponent<LayoutGroup>().SetLayoutHorizontal(); rect.GetComponent<LayoutGroup>().SetLayoutVertical(); }
            dirty.Clear();
        }
    }
    public static class LayoutUtility
    {
        /// <summary>
        /// Unity computes preferred sizes from the element's layout components; this stub returns
        /// the current sizeDelta.
        /// </summary>
        public static float GetPreferredWidth(RectTransform rect) => rect.sizeDelta.x;
        public static float GetPreferredHeight(RectTransform rect) => rect.sizeDelta.y;
    }
}

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
    public class CanvasRenderer : Component
    {
        Mesh mesh;
        /// <summary>
        /// Unity stores this alpha and multiplies it into drawing; this stub ignores the value, and
        /// GetAlpha always returns 1.
        /// </summary>
        public void SetAlpha(float alpha) { }
        public float GetAlpha() => 1f;
        public void SetMesh(Mesh mesh) => this.mesh = mesh;
        public Mesh GetMesh() => mesh;
    }
}
