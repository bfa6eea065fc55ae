/*
 * Shows a GPS reading by writing its latitude, longitude and altitude into three text input
 * fields.
 */
using UnityEngine;
using TMPro;

public class DataUpdater : MonoBehaviour
{
    public TMP_InputField inputGpsLat;
    public TMP_InputField inputGpsLong;
    public TMP_InputField inputGpsAlt;
    
    public void UseGpsData(float latitude, float longitude, float altitude)
    {
       // Formatting follows the current culture, so the decimal separator may be a comma.
       inputGpsLat.text = latitude.ToString();
       inputGpsLong.text = longitude.ToString();
       inputGpsAlt.text = altitude.ToString();
    }
}
