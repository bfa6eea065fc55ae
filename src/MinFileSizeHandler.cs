using UnityEngine;
using UnityEngine.UI;

public class MinFileSizeHandler : MonoBehaviour
{
    /// <summary>
    /// Zero is the smallest allowed file size.
    /// </summary>
    public static float getMinFileSize()
    {
        return 0f;
    }
}

[RequireComponent(typeof(TMPro.TMP_InputField))]
public class InputFieldCorrector : MonoBehaviour
{
    private TMPro.TMP_InputField inputField;

    /// <summary>
    /// The maximum allowed value for the input field. Used if the sepcialValue not triggers and the input value is > maximumValue.
    /// </summary>
    public float maximumValue = 180.0f;

    /// <summary>
    /// The minimum allowed value for the input field. Used if the specialValue not triggers and the input value is < minumumValue.
    /// </summary>
    public float minumumValue = 0f;

    /// <summary>
    /// Special Value.
    /// </summary>
    public float specialValue = 0f;


    // Start is called before the first frame update
    void Start()
    {
        // CorrectField reads this field, so it relies on Start having already run.
        inputField = GetComponent<TMPro.TMP_InputField>();
    }

    /// <summary>
    /// Called from the inputField OnValueChanged() 
    /// </summary>
    public void CorrectField()
    {
        float value = 0;

        Parsers.parseFloat(inputField.text, ref value, "CorrectField");
        // Special value is tested first, so it is kept even when it lies outside the minimum to
        // maximum range. With the defaults, 200 becomes 180 and -5 becomes 0.
        if(value == specialValue) {
            value = specialValue;
            } else if(value < minumumValue) {
            value = minumumValue;
            } else if(value > maximumValue) {
            value = maximumValue;
        }
        inputField.text = value.ToString();
    }

}
