/*
 * Adds an auto-sized, centred, non-wrapping TextMeshPro component at start, then rewrites its text
 * every frame from a running float counter.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class SimpleScript : MonoBehaviour
    {
        private TextMeshPro m_textMeshPro;

        /// <summary>
        /// SetText substitutes the float argument into the {0:2} placeholder.
        /// </summary>
        private const string label = "The <#0050FF>count is: </color>{0:2}";

        private float m_frame;

        void Start()
        {
            // Add new TextMeshPro Component
            m_textMeshPro = gameObject.AddComponent<TextMeshPro>();

            // Set Auto Size
            m_textMeshPro.autoSizeTextContainer = true;

            // Set the font size
            m_textMeshPro.fontSize = 48;

            // Set the text alignment
            m_textMeshPro.alignment = TextAlignmentOptions.Center;

            m_textMeshPro.textWrappingMode = TextWrappingModes.NoWrap;
        }

        void Update()
        {
            // The modulo wraps the shown value below 1000, so 1003.5 displays as 3.5.
            m_textMeshPro.SetText(label, m_frame % 1000);
            // Adding Time.deltaTime means the counter tracks elapsed seconds, not frames.
            m_frame += 1 * Time.deltaTime;
        }
    }
}
