using UnityEngine;
using UnityEngine.UI;

public class RightSideToggleButtons : MonoBehaviour {
    public Image arrowImage; // Assign in inspector
	public GameObject content; // Assign in inspector
    public Sprite
        roundBottomTopTexture,
        roundTopOnlyTexture;
    private bool isMenuOpen = true;
	                                          
	void Awake() {
        // Content is active only while isMenuOpen is false, so it starts hidden and the arrow
        // starts at 0 degrees.
        content.SetActive(!isMenuOpen);
        float a =!isMenuOpen ? -90 : 0;

        arrowImage.transform.rotation = Quaternion.Euler(0, 0, a);
    }

    public void ToggleMenu() {
        isMenuOpen = !isMenuOpen; // Toggle the menu state
        content.SetActive(!isMenuOpen);	
        // Rotate the arrow image -90 degrees on the Z-axis while the content is shown
        float a =!isMenuOpen ? -90 : 0;

        arrowImage.transform.rotation = Quaternion.Euler(0, 0, a);

        // Toggle between different button textures
        if (isMenuOpen) {
            // Content is hidden here, so the button gets the sprite rounded at both top and
            // bottom.
            GetComponent<Image>().sprite = roundBottomTopTexture;
        } else {
            // Content is shown below the button, so only its top corners are rounded.
            GetComponent<Image>().sprite = roundTopOnlyTexture;
        }
    }
}
