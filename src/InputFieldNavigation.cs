/*
 * Moves keyboard focus through a fixed list of TMP input fields with Tab and Shift+Tab, skipping
 * fields that are not interactable or whose parent is inactive. Both Update and the end-edit
 * listener registered in Start find the selected field's index, step to the neighbouring usable
 * one, and select it through SelectInputField. The class also reports whether a slider, focused
 * field or open dropdown is in use, marks the project unsaved after edits, and clears every entry.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputFieldNavigation : MonoBehaviour
{
	public TMP_InputField[] inputFields;

	/// <summary>
	/// True only inside SelectInputField, so an end-edit raised synchronously while the selection
	/// changes does not start a second navigation.
	/// </summary>
	private bool isNavigating;

	public TMP_Dropdown[] dropdowns;

	public UnityEngine.UI.Slider[] sliders;

	/// <summary>
	/// Set by SelectSlider and cleared only by DisableSlider.
	/// </summary>
	private bool isSliderSelected;

	public ProjectManager projectManager;

    /// <summary>
    /// True while a slider is marked selected, any input field has focus, or any dropdown is
    /// expanded.
    /// </summary>
    public bool LrSwitchShouldBeDisabled()
    {
        if (isSliderSelected)
        {
            return true;
        }


        if (anyInputFieldFocused())
        {
            return true;
        }

        foreach (TMP_Dropdown dropdown in dropdowns)
        {
            if (dropdown.IsExpanded)
            {
                return true;
            }
        }

        return false;
    }

	private void Update()
	{
		if (!isNavigating && Input.GetKeyDown(KeyCode.Tab))
		{
			if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			{
				// With nothing selected the index is -1, so with four fields the previous step
				// lands on index 2.
				int currentIndex = GetSelectedInputFieldIndex();
				int previousIndex = GetPreviousInputFieldIndex(currentIndex);
				SelectInputField(previousIndex);
			}
			else
			{
				int currentIndex = GetSelectedInputFieldIndex();
				int index = GetNextInputFieldIndex(currentIndex);
				SelectInputField(index);
			}
		}
	}

	private void SelectInputField(int index)
	{
		isNavigating = true;
		// Clears the current selection first, then selects the field and activates it for typing.
		EventSystem.current.SetSelectedGameObject(null);
		EventSystem.current.SetSelectedGameObject(inputFields[index].gameObject);
		inputFields[index].ActivateInputField();
		isNavigating = false;
	}

	private int GetPreviousInputFieldIndex(int currentIndex)
	{
		// Wraps backwards. An empty array makes the modulo throw.
		int candidate = (currentIndex - 1 + inputFields.Length) % inputFields.Length;
		int firstCandidate = candidate;
		// If no field is usable, stops after one full cycle and returns the first candidate.
		while (!inputFields[candidate].interactable || !inputFields[candidate].transform.parent.gameObject.activeInHierarchy)
		{
			candidate = (candidate - 1 + inputFields.Length) % inputFields.Length;
			if (candidate == firstCandidate)
			{
				break;
			}
		}
		return candidate;
	}

	private void OnInputFieldEndEdit(string text)
	{
		if (!isNavigating && Input.GetKeyDown(KeyCode.Tab))
		{
			if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			{
				int currentIndex = GetSelectedInputFieldIndex();
				int previousIndex = GetPreviousInputFieldIndex(currentIndex);
				SelectInputField(previousIndex);
			}
			else
			{
				int currentIndex = GetSelectedInputFieldIndex();
				int index = GetNextInputFieldIndex(currentIndex);
				SelectInputField(index);
			}
		}
		// Runs after every end edit, whether or not Tab was pressed.
		projectManager.SetUnsavedChangesTrue();
	}

	private int GetSelectedInputFieldIndex()
	{
		for (int i = 0; i < inputFields.Length; i++)
		{
			if (EventSystem.current.currentSelectedGameObject == inputFields[i].gameObject)
			{
				return i;
			}
		}
		// Neither step method checks for -1. The next step maps it to index 0.
		return -1;
	}

	public void DisableSlider()
	{
		isSliderSelected = false;
	}

    public bool anyInputFieldFocused()
    {
        foreach (TMP_InputField inputField in inputFields)
        {
            if (inputField.isFocused)
            {
                return true;
            }
        }
        return false;
    }

    public void ChangeTextToLowerCase(TMP_InputField inputField)
	{
		inputField.text = inputField.text.ToLower();
	}

	public void SelectSlider(UnityEngine.UI.Slider slider)
	{
		if (slider.interactable)
		{
			isSliderSelected = true;
		}
	}

	public void clearAllEntries()
	{
		foreach (TMP_InputField inputField in inputFields)
		{
			// The WithoutNotify setters skip listeners, so clearing raises no end-edit and does
			// not mark changes unsaved.
			inputField.SetTextWithoutNotify(string.Empty);
		}
		foreach (TMP_Dropdown dropdown in dropdowns)
		{
			dropdown.SetValueWithoutNotify(0);
		}
	}

	private void Start()
	{
		foreach (TMP_InputField inputField in inputFields)
		{
			inputField.onEndEdit.AddListener(OnInputFieldEndEdit);
		}
	}

	private int GetNextInputFieldIndex(int currentIndex)
	{
		// Wraps forward. With three fields, index 2 goes to 0.
		int candidate = (currentIndex + 1) % inputFields.Length;
		int firstCandidate = candidate;
		while (!inputFields[candidate].interactable || !inputFields[candidate].transform.parent.gameObject.activeInHierarchy)
		{
			candidate = (candidate + 1) % inputFields.Length;
			if (candidate == firstCandidate)
			{
				break;
			}
		}
		return candidate;
	}
}
