using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ExampleProject : MonoBehaviour
{
    //This is an example project using MetadataExtractorForUnity.

    //Image to put input file preview/input image into
    public Image imageLoaded;

    //InputFields to type file paths/URLs into
    public InputField inputFieldDisk;
    public InputField inputFieldURL;

    //Texts for error feedback
    public Text textError;

    //Example Texts for some metadata
    public Text textDateTime;
    public Text textMake;
    public Text textCompression;
    public Text textSoftware;

    //Access to object in scene to interract with (see components of object in editor)
    public MetadataInspector myMetadataInspector;

    //Sprite of a loaded file
    Sprite fileLoadedSprite;

    //Called when button "LoadFromDisk" is pressed
    public void LoadFromDisk()
    {
        // StopAllCoroutines cancels any pending wipe, so a new error always gets the full three
        // seconds instead of being cleared early by an older timer.
        if (inputFieldDisk.text == "" || inputFieldDisk.text == null) { textError.text = "Invalid file path!"; StopAllCoroutines(); StartCoroutine(ErrorMessageWipeCoroutine(3.0f)); return; }

        //Call MetadataExtractor for Unity-Plugin on input field text
        myMetadataInspector.LoadMetadataFromURL(inputFieldDisk.text);

        // The loop runs straight after the load call, so it lists whatever the metadata holds once
        // that call returns.
        foreach (string lKey in myMetadataInspector.metadata.Keys)
        {
            //and read out all values
            Debug.Log(lKey + ": " + myMetadataInspector.metadata[lKey]);
        }

        //Use the output (metadata and image)
        UseExtractedDateAndImage();
    }

    //Called when button "LoadFromURL" is pressed
    public void LoadFromURL()
    {
        if (inputFieldURL.text == "" || inputFieldURL.text == null) { textError.text = "Invalid URL!"; StopAllCoroutines(); StartCoroutine(ErrorMessageWipeCoroutine(3.0f)); return; }

        //Call MetadataExtractor for Unity-Plugin on input field text
        myMetadataInspector.LoadMetadataFromURL(inputFieldURL.text);

        foreach (string lKey in myMetadataInspector.metadata.Keys)
        {
            //and read out all values
            Debug.Log(lKey + ": " + myMetadataInspector.metadata[lKey]);
        }

        //Use the output (metadata and image)
        UseExtractedDateAndImage();
    }

    void UseExtractedDateAndImage()
    {
        // The text fields are cleared first so that values from the previous file never remain
        // when the new file lacks them.
        textDateTime.text = "";
        textMake.text = "";
        textCompression.text = "";
        textSoftware.text = "";

        ReadDate();

        // The sprite covers the whole texture with its pivot at the bottom-left corner, for
        // example a 640x480 image gives Rect(0, 0, 640, 480).
        imageLoaded.sprite = Sprite.Create(myMetadataInspector.image, new Rect(0, 0, myMetadataInspector.image.width, myMetadataInspector.image.height), new Vector2(0, 0));
    }

    void ReadDate()
    {
        // Every matching key overwrites the text, so the shown date is the last key in the
        // dictionary's enumeration order that contains "date" or "Date"; it stays empty if none
        // match.
        foreach (string lKey in myMetadataInspector.metadata.Keys)
        {
            if (lKey.Contains("date") || lKey.Contains("Date"))
            {
                textDateTime.text = myMetadataInspector.metadata[lKey];
            }
        }
    }

    IEnumerator ErrorMessageWipeCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        textError.text = "";
    }
}
