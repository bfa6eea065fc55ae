/*
 * Gives UI callbacks that open fixed web pages in the system browser, plus one that builds a map
 * query from the current image's GPS position, read from a static on LocalGallery.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class ExternalProgramLauncher : MonoBehaviour
{
    public LocalGallery localGallery;
    Vector3 coordinatesLeipzigUT32 = new Vector3(51.328068f, 12.341914f, 0);

    public void OpenNallicWebsiteInBrowser()
    {
        Application.OpenURL("https://vr-tools.example/convert_VR180");
    }
    public void OpenADBWebsiteBrowser()
    {
        Application.OpenURL("https://androidmtk.com/download-minimal-adb-and-fastboot-tool");
    }
    public void OpenGeneratorDownloadPageInBrowser()
    {
        Application.OpenURL("https://gallery-maker.example/generator.html");
    }

    public void OpenStereoAutoAlignWebsiteBrowser()
    {
        Application.OpenURL("https://stereo-tools.example/stereoautoalign/index_wine.html");
    }

    public void OpenWebsiteInBrowser()
    {
        Application.OpenURL("https://gallery-maker.example");
    }

    public void OpenGpsInBrowser()
    {
        // Both coordinates at zero counts as no position, so nothing opens; x is read as longitude
        // and y as latitude.
        if (LocalGallery.currentImageDrariTec.gpsLongLatAltitude.x != 0 || LocalGallery.currentImageDrariTec.gpsLongLatAltitude.y != 0)
        {

            // Hemisphere letters replace signs, so magnitudes are written with Abs; e.g. y =
            // 51.328068, x = 12.341914 gives N51.328068,E12.341914.
            string url = "https://www.google.com/maps?q=" + (LocalGallery.currentImageDrariTec.gpsLongLatAltitude.y >= 0 ? "N" : "S");
            if (LocalGallery.currentImageDrariTec.gpsLongLatAltitude.x > 0)
            {
                // InvariantCulture keeps a dot decimal separator in every locale, so it can't
                // clash with the comma between coordinates; F6 fixes six decimals.
                url += Mathf.Abs(LocalGallery.currentImageDrariTec.gpsLongLatAltitude.y).ToString("F6", CultureInfo.InvariantCulture) + ",E";
                url += LocalGallery.currentImageDrariTec.gpsLongLatAltitude.x.ToString("F6", CultureInfo.InvariantCulture);
            }
            else
            {
                url += Mathf.Abs(LocalGallery.currentImageDrariTec.gpsLongLatAltitude.y).ToString("F6", CultureInfo.InvariantCulture) + ",W";
                url += Mathf.Abs(LocalGallery.currentImageDrariTec.gpsLongLatAltitude.x).ToString("F6", CultureInfo.InvariantCulture);
            }

            Debug.Log("OpenGpsInBrowser. Generated URL: " + url);

            Application.OpenURL(url);
        }
    }
}
