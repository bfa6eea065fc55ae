/*
 * Startup fixes number and date formatting to en-US and logs the app's identity, version, clock
 * and data paths. It then turns off automatic physics, logs the quality level and resets the
 * texture mipmap limit. Next it starts a coroutine that reports the garbage collector mode a few
 * frames later, and finally starts the drag-and-drop handler.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Diagnostics;
using System.Globalization;

/// <summary>
/// Startup sets the culture, logs application information, configures quality settings 
/// and starts the file drag and drop handling. 
/// </summary>
public class Startup : MonoBehaviour {

    public const int BUNDLE_VERSION_CODE = 12;
    public const string versionDateString = "2026-08-16";

    public FileDragAndDrop fileDragAndDrop;

    // Use this for initialization
    void Start () {

        // Threads with no explicit culture then format numbers with a decimal point, so output
        // does not change with the machine's locale.
        CultureInfo cultureInfo = new CultureInfo("en-US");
        CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
        CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;

        UnityEngine.Debug.Log("Company: " + Application.companyName);
		UnityEngine.Debug.Log("Product: " + Application.productName);
		UnityEngine.Debug.Log("Version: " + Application.version + " " + BUNDLE_VERSION_CODE + " " + versionDateString);
        UnityEngine.Debug.Log("Date local: " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        UnityEngine.Debug.Log("Date  UTC: " + TimeZoneInfo.ConvertTimeToUtc(System.DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss"));
        UnityEngine.Debug.Log("Application.dataPath: " + Application.dataPath);
		UnityEngine.Debug.Log("Application.persistentDataPath: " + Application.persistentDataPath);

		// Physics only steps when code calls Physics.Simulate explicitly.
		Physics.autoSimulation = false;
         
        QualitySettingsInitialization1();
 
        StartCoroutine(PrintGarbageCollector());
 

         
            // The field must be assigned in the Inspector; the call runs only after logging and
            // settings are done.
            fileDragAndDrop.Start();

        
    }

    void QualitySettingsInitialization1()
    {
        int qualityLevel = QualitySettings.GetQualityLevel();
        string qualityName = QualitySettings.names[qualityLevel];
        UnityEngine.Debug.Log("Current Quality Level: " + qualityName);
        // Zero keeps textures at full resolution, with no mip levels skipped.
        QualitySettings.globalTextureMipmapLimit = 0;
        UnityEngine.Debug.Log("Global Texture Mipmap Limit: " + QualitySettings.globalTextureMipmapLimit);
    }

    IEnumerator PrintGarbageCollector()
    {
        // Three yields delay the GC log by three frames, so it appears after startup logging.
        yield return null;
        yield return null;
        yield return null;
        UnityEngine.Debug.Log("Garbage Collector is: " + UnityEngine.Scripting.GarbageCollector.GCMode.ToString());
        yield break;
    }

}
