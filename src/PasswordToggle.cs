/*
 * Toggles a TextMeshPro input field between plain and masked text, and activates exactly one of
 * two button objects to match.
 */
using UnityEngine;
using TMPro;

public class PasswordToggle : MonoBehaviour
{
    public TMP_InputField inputField;
    public GameObject showButton;
    public GameObject hideButton;

    // 🔹 הצגת הסיסמה כטקסט רגיל
    public void ShowPassword()
    {
        inputField.contentType = TMP_InputField.ContentType.Standard;
        // Redraws the displayed label right away so the new content type shows at once.
        inputField.ForceLabelUpdate();
        showButton.SetActive(true);
        hideButton.SetActive(false);
    }

    // 🔹 הסתרת הסיסמה
    public void HidePassword()
    {
        inputField.contentType = TMP_InputField.ContentType.Password;
        inputField.ForceLabelUpdate();
        showButton.SetActive(false);
        hideButton.SetActive(true);
    }
}
