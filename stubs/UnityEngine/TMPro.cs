// Stand-in for TextMesh Pro (namespace TMPro): texts hold their strings, the input field and dropdown keep
// their values and fire their events as the real ones do. Fonts and meshes are not rebuilt; vertex data a script
// changes reaches the CanvasRenderer's mesh on UpdateVertexData.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516, BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, Justified = 544, Midline = 4610 }
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, Strikethrough = 64 }
    public enum TextOverflowModes { Overflow, Ellipsis, Masking, Truncate, ScrollRect, Page, Linked }
    [Flags] public enum TMP_VertexDataUpdateFlags { None = 0, Vertices = 1, Uv0 = 2, Uv2 = 4, Uv4 = 8, Colors32 = 16, All = 255, Colors = 16 }

    public class TMP_FontAsset : ScriptableObject { }
    public class TMP_SpriteAsset : ScriptableObject { }

    public struct TMP_CharacterInfo
    {
        public char character;
        public bool isVisible;
        public int materialReferenceIndex;
        public int vertexIndex;
    }
    public struct TMP_MeshInfo
    {
        public Color32[] colors32;
        public Vector3[] vertices;
    }
    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[1] { new TMP_MeshInfo { colors32 = new Color32[0], vertices = new Vector3[0] } };
        /// <summary>
        /// lineCount is always 1 in this stub, unlike TMP, which counts the lines after wrapping
        /// and line breaks.
        /// </summary>
        public int lineCount => 1;
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        protected string m_text = "";
        TMP_TextInfo info;
        public virtual string text { get => m_text; set { m_text = value ?? ""; havePropertiesChanged = true; } }
        public void SetText(string sourceText) => text = sourceText;
        /// <summary>TMP's format: {0} the number as it is, {0:n} with n decimals.</summary>
        public void SetText(string sourceText, float arg0) =>
            text = System.Text.RegularExpressions.Regex.Replace(sourceText, @"\{0(?::(\d))?\}", m => arg0.ToString(m.Groups[1].Success ? "F" + m.Groups[1].Value : "0.##", System.Globalization.CultureInfo.InvariantCulture));
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36;
        public float fontSizeMin { get; set; } = 18;
        public float fontSizeMax { get; set; } = 72;
        public bool enableAutoSizing { get; set; }
        public FontStyles fontStyle { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public bool enableWordWrapping { get; set; } = true;
        public TextWrappingModes textWrappingMode { get; set; } = TextWrappingModes.Normal;
        public bool autoSizeTextContainer { get; set; }
        public TextOverflowModes overflowMode { get; set; }
        public bool richText { get; set; } = true;
        public Vector4 margin { get; set; }
        public int maxVisibleCharacters { get; set; } = 99999;
        public int firstVisibleCharacter { get; set; }
        public bool havePropertiesChanged { get; set; }
        /// <summary>
        /// Never reports overflow here; TMP sets it when the laid-out text does not fit its
        /// rectangle.
        /// </summary>
        public bool isTextOverflowing => false;
        public Color32 faceColor { get => color; set => color = value; }
        /// <summary>
        /// Preferred sizes are estimated from the character count (half the font size per
        /// character, 1.2 times the font size per line) rather than from glyph metrics as in TMP;
        /// for example "Hello" at size 36 gives 90 wide and 43.2 high.
        /// </summary>
        public float preferredWidth => m_text.Length * fontSize * 0.5f;
        public float preferredHeight => (m_text.Count(c => c == '\n') + 1) * fontSize * 1.2f;
        public Vector2 GetPreferredValues() => new Vector2(preferredWidth, preferredHeight);
        public Vector2 GetPreferredValues(string t) => new Vector2(t.Length * fontSize * 0.5f, fontSize * 1.2f);
        public TMP_TextInfo textInfo { get { if (info == null || havePropertiesChanged) ForceMeshUpdate(); return info; } }
        public void ForceMeshUpdate() => ForceMeshUpdate(false, false);
        public void ForceMeshUpdate(bool ignoreActiveState, bool forceTextReparsing)
        {
            // Every character of the string, rich text tags included, becomes one character with
            // four vertices here, all left at the origin; TMP leaves parsed tags out of
            // characterCount and lays out real glyph positions.
            info = new TMP_TextInfo { characterCount = m_text.Length };
            info.characterInfo = m_text.Select((c, i) => new TMP_CharacterInfo { character = c, isVisible = !char.IsWhiteSpace(c), vertexIndex = i * 4 }).ToArray();
            info.meshInfo[0].colors32 = Enumerable.Repeat((Color32)color, m_text.Length * 4).ToArray();
            info.meshInfo[0].vertices = new Vector3[m_text.Length * 4];
            havePropertiesChanged = false;
        }
        /// <summary>Hands the text info's vertex data on to the mesh its CanvasRenderer draws (the colours when flagged), as TMP does.</summary>
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags)
        {
            if (info == null) return;
            var mesh = canvasRenderer.GetMesh() ?? new Mesh { name = name };
            mesh.vertices = info.meshInfo[0].vertices.ToArray();
            if ((flags & TMP_VertexDataUpdateFlags.Colors32) != 0 || mesh.colors32.Length != mesh.vertices.Length) mesh.colors32 = info.meshInfo[0].colors32.ToArray();
            canvasRenderer.SetMesh(mesh);
        }
        public void UpdateVertexData() => UpdateVertexData(TMP_VertexDataUpdateFlags.All);
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }

    [Serializable]
    public abstract class TMP_InputValidator : ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }

    public class TMP_InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public enum CharacterValidation { None, Digit, Integer, Decimal, Alphanumeric, Name, Regex, EmailAddress, CustomValidator }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }
        [Serializable] public class TextSelectionEvent : UnityEvent<string, int, int> { }

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
        public SelectionEvent onSelect { get; set; } = new SelectionEvent();
        public SelectionEvent onDeselect { get; set; } = new SelectionEvent();
        public TextSelectionEvent onTextSelection { get; set; } = new TextSelectionEvent();
        public OnValidateInput onValidateInput { get; set; }
        public TMP_InputValidator inputValidator { get; set; }
        public CharacterValidation characterValidation { get; set; }
        public ContentType contentType { get; set; }
        public LineType lineType { get; set; }
        public bool multiLine => lineType != LineType.SingleLine;
        public int characterLimit { get; set; }
        public TMP_Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public RectTransform textViewport { get; set; }
        public bool readOnly { get; set; }
        public bool richText { get; set; } = true;
        public int caretPosition { get; set; }
        public int stringPosition { get => caretPosition; set => caretPosition = value; }
        public int selectionAnchorPosition { get; set; }
        public int selectionFocusPosition { get; set; }
        public float pointSize { get; set; } = 14;
        public bool isFocused { get; private set; }
        public bool shouldHideMobileInput { get; set; }

        string m_Text = "";
        public string text { get => m_Text; set => SetText(value, true); }
        public void SetTextWithoutNotify(string input) => SetText(input, false);
        void SetText(string v, bool notify)
        {
            v = (v ?? "").Replace("\0", "");
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (m_Text == v) return;
            m_Text = v;
            caretPosition = Math.Min(caretPosition, v.Length);
            ForceLabelUpdate();
            if (notify) onValueChanged.Invoke(v);
        }
        public void ForceLabelUpdate()
        {
            if (textComponent != null) textComponent.text = contentType == ContentType.Password || contentType == ContentType.Pin ? new string('*', m_Text.Length) : m_Text;
        }

        /// <summary>One typed character, through the validators as the real field applies them.</summary>
        public void Append(char c)
        {
            if (readOnly) return;
            if (characterLimit > 0 && m_Text.Length >= characterLimit) return;
            string t = m_Text; int pos = caretPosition;
            if (inputValidator != null)
            {
                inputValidator.Validate(ref t, ref pos, c);
                caretPosition = pos;
                text = t;
                return;
            }
            if (onValidateInput != null) c = onValidateInput(m_Text, caretPosition, c);
            else c = ValidateChar(c);
            if (c == '\0') return;
            text = m_Text.Insert(Math.Min(caretPosition, m_Text.Length), c.ToString());
            caretPosition++;
        }
        char ValidateChar(char c)
        {
            var v = characterValidation;
            if (v == CharacterValidation.None)
                v = contentType == ContentType.IntegerNumber ? CharacterValidation.Integer : contentType == ContentType.DecimalNumber ? CharacterValidation.Decimal
                  : contentType == ContentType.Pin ? CharacterValidation.Digit : contentType == ContentType.Alphanumeric ? CharacterValidation.Alphanumeric : CharacterValidation.None;
            switch (v)
            {
                case CharacterValidation.Digit: return char.IsDigit(c) ? c : '\0';
                case CharacterValidation.Integer: return char.IsDigit(c) || c == '-' && caretPosition == 0 && !m_Text.Contains("-") ? c : '\0';
                case CharacterValidation.Decimal: return char.IsDigit(c) || c == '-' && caretPosition == 0 && !m_Text.Contains("-") || (c == '.' || c == ',') && !m_Text.Contains(".") && !m_Text.Contains(",") ? c : '\0';
                case CharacterValidation.Alphanumeric: return char.IsLetterOrDigit(c) ? c : '\0';
                default: return c;
            }
        }

        public void ActivateInputField()
        {
            if (isFocused) return;
            isFocused = true;
            caretPosition = m_Text.Length;
            onSelect.Invoke(m_Text);
        }
        public void DeactivateInputField() => DeactivateInputField(false);
        public void DeactivateInputField(bool clearSelection)
        {
            if (!isFocused) return;
            isFocused = false;
            onEndEdit.Invoke(m_Text);
            onDeselect.Invoke(m_Text);
        }
        /// <summary>
        /// The shift argument is ignored in both moves: the caret jumps but no selection is
        /// extended, as the real field does with shift held.
        /// </summary>
        public void MoveTextEnd(bool shift) => caretPosition = m_Text.Length;
        public void MoveTextStart(bool shift) => caretPosition = 0;
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) => ActivateInputField();
        public virtual void OnSubmit(BaseEventData eventData) { onSubmit.Invoke(m_Text); }
    }

    public class TMP_Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable] public class OptionData { public string text { get; set; } public Sprite image { get; set; } public OptionData() { } public OptionData(string text) { this.text = text; } public OptionData(string text, Sprite image) { this.text = text; this.image = image; } public OptionData(Sprite image) { this.image = image; } }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public TMP_Text captionText { get; set; }
        public Image captionImage { get; set; }
        public TMP_Text itemText { get; set; }
        public RectTransform template { get; set; }
        public bool IsExpanded { get; private set; }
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
        public void RefreshShownValue() { if (captionText != null) captionText.text = valueValue >= 0 && valueValue < options.Count ? options[valueValue].text : ""; }
        public void AddOptions(List<string> list) { options.AddRange(list.Select(s => new OptionData(s))); RefreshShownValue(); }
        public void AddOptions(List<OptionData> list) { options.AddRange(list); RefreshShownValue(); }
        public void AddOptions(List<Sprite> list) { options.AddRange(list.Select(s => new OptionData(s))); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); valueValue = 0; RefreshShownValue(); }
        /// <summary>
        /// Show only flags the list as expanded here; TMP also builds and shows the option list
        /// from the template.
        /// </summary>
        public void Show() => IsExpanded = true;
        public void Hide() => IsExpanded = false;
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) Show(); }
    }
}
