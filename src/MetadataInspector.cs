/*
 * Reads metadata for one file on a Unity component and fills capture-time fields from GPS strings.
 * LoadMetadataFile gets the file's bytes and passes them as an in-memory stream to
 * ReloadMetadataFromStream. It then starts a preview coroutine for the same path, but only when
 * the read completes without an exception. The static handleJpegGPSDateAndTime splits
 * colon-separated GPS date and time strings into the year through second fields of an
 * ImageDrariTec. CreateLoadRoutine hands back LoadMetadataRoutine's enumerator for a caller to
 * run.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.IO;


using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.FileType;

using MetadataExtractor;
using MetadataExtractor.Formats.Xmp;

using EnoxSoftware.vrModeForOpenCVWithMovie360;

using System.Xml.XPath;



using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Collections.Concurrent;


using System.IO.Compression;
using LibVLCSharp.Shared;

using System.Diagnostics;
using Debug = UnityEngine.Debug;


public partial class MetadataInspector : MonoBehaviour
{
    public FileData fileData;
    public Dictionary<string, string> metadata = new Dictionary<string, string>();

    public Texture2D image;




    private void OnValidate()
    {
   
    }




    public void LoadMetadataFile(string path)
    {
        // This call is outside the try block, so its exceptions reach the caller.
        var readBytes = LoadExrBytes(path);
        
        try
        {
            MemoryStream memoryStream = new MemoryStream(readBytes);
            ReloadMetadataFromStream(memoryStream);
            // Close runs only when ReloadMetadataFromStream returns normally.
            memoryStream.Close();
            Debug.Log("_180_LR");
            // The catch below also swallows failures here, so no preview coroutine starts and
            // nothing is logged.
            StartCoroutine(FetchMetadataPreviewCoroutine(path));
 
        }  
        
        catch (System.Exception e)
        {
        
        }    
    }


    public static void handleJpegGPSDateAndTime(string gpsDate, string gpsTime, ImageDrariTec image)
    {
        Debug.Log("handleJpegGPSDateAndTime gpsDate: " + gpsDate);
        char[] splitTimes = new char[1];
        splitTimes[0] = ':';
        StringSplitOptions options = StringSplitOptions.RemoveEmptyEntries;

        // The date is parsed only while all three date fields still hold -1, so a date that is
        // already set is never overwritten.
        if (gpsDate != "empty" && image.captureTimeYear == -1 && image.captureTimeMonth == -1 && image.captureTimeDay == -1)
        {
            if (gpsDate.Length > 4)
            {
                try
                {
                    // A value of the form yyyy:MM:dd splits into three parts. RemoveEmptyEntries
                    // drops empty pieces, and any count other than three assigns nothing.
                    string[] splitpart = gpsDate.Split(splitTimes, options);

                    const bool throwExIfFailed = true;
                    if (splitpart.Length == 3)
                    {
                        Parsers.parseInt(splitpart[0], ref image.captureTimeYear, throwExIfFailed);
                        Parsers.parseInt(splitpart[1], ref image.captureTimeMonth, throwExIfFailed);
                        Parsers.parseInt(splitpart[2], ref image.captureTimeDay, throwExIfFailed);
                    }
                }
                catch (System.ArgumentOutOfRangeException e)
                {
                    Debug.Log("handleJpegGPSDateAndTime. Split string " + gpsDate + ". ArgumentOutOfRangeException");
                }
                catch (System.ArgumentException e)
                {
                    Debug.Log("handleJpegGPSDateAndTime. Split string " + gpsDate + ". ArgumentException");
                }
                catch (System.Exception e)
                {
                    Debug.Log("handleJpegGPSDateAndTime. Split string " + gpsDate + " " + e.Message);
                }
                Debug.Log("gpsDate: " + gpsDate + " for " + image.imageURL);
            }
        }

        if (gpsTime != "empty" && gpsTime.Length > 4)
        {
            try
            {
                // "12:34:56.000" becomes "12:34:56". With no '.', IndexOf returns -1 and Substring
                // throws ArgumentOutOfRangeException, which is caught below.
                string croppedGpsTime = gpsTime.Substring(0, gpsTime.IndexOf('.'));
                string[] splitpart = croppedGpsTime.Split(splitTimes, options);

                Debug.Log("croppedGpsTime: " + croppedGpsTime);

                // Because the flag is true, any exception from parseInt is handled by these catch
                // blocks.
                const bool throwExIfFailed = true;
                if (splitpart.Length == 3)
                {

                    Parsers.parseInt(splitpart[0], ref image.captureTimeHour, throwExIfFailed);
                    Parsers.parseInt(splitpart[1], ref image.captureTimeMinute, throwExIfFailed);
                    Parsers.parseInt(splitpart[2], ref image.captureTimeSecond, throwExIfFailed);
                }
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                Debug.Log("handleJpegGPSDateAndTime. Split string " + gpsTime + ". ArgumentOutOfRangeException");
            }
            catch (System.ArgumentException e)
            {
                Debug.Log("handleJpegGPSDateAndTime. Split string " + gpsTime + ". ArgumentException");
            }
            catch (System.Exception e)
            {
                Debug.Log("handleJpegGPSDateAndTime. Split string " + gpsTime + " " + e.Message);
            }


            Debug.Log("gpsTime: " + gpsTime + " for " + image.imageURL);
        }
    }



    IEnumerator CreateLoadRoutine(string url)
    {
        // The enumerator is returned unchanged, and nothing here starts it.
        return LoadMetadataRoutine(url);
    }
}
