using System;
using System.Collections;
using System.Collections.Generic;
using LibVLCSharp;
using UnityEngine;
using UnityEngine.Networking;

using System.Globalization;

public class DrariTecLoader : MonoBehaviour
{
    public static int MAGIC_DRARITECLOADER = -111;

    //
    // Support more than one source of content
    //    1. local files
    //    2. url
    //    3. embedded, compiled resources
    //
    // The callback is dispatched when done, with the filled in ImageDrariTec
    //
    // You need an empty instance of ImageDrariTec which will have most of its properties filled in
    // from the content loaded from url.  imageString is the path of the image itself.
    //

    public static IEnumerator loadDrariTecFile(Action<ImageDrariTec> callback,
                                                          String url,
                                                          ImageDrariTec inputImageDrariTec,
                                                          String imageString,
                                                          bool isResource = false)
    {
        if (String.IsNullOrEmpty(inputImageDrariTec.imageURL))
        {
            inputImageDrariTec.imageURL = imageString.Replace("\\", "/");
        }

        if (String.IsNullOrEmpty(inputImageDrariTec.originalURL))
        {
            inputImageDrariTec.originalURL = imageString.Replace("\\", "/");
        }
        /**
          * This is the place all of the files where loaded
          */
        url = url.Trim();
        bool isURLCase = url.StartsWith("http:", StringComparison.CurrentCultureIgnoreCase) ||
                              url.StartsWith("https:", StringComparison.CurrentCultureIgnoreCase);
        string preConvertedCSV = string.Empty;

        string finalUrl = url;
        if (finalUrl.StartsWith("file://file://"))
        {
            finalUrl = finalUrl.Substring(7);
        }
        UnityWebRequest www = UnityWebRequest.Get(finalUrl);
        yield return www.SendWebRequest();
        // On a failed request preConvertedCSV stays empty, so no fields are filled, but the
        // thumbnails are still checked and the callback still runs.
        if (www.result == UnityWebRequest.Result.Success)
        {
            preConvertedCSV = www.downloadHandler.text;
        }


        string fileName;
        // The small thumbnail is only looked up for local content and is only set when the file
        // exists on disk.
        if (!isURLCase)
        {
            string thumbnailPath = AlbumCommon.createStringToThumbnail(imageString, true);
            if (FileHelper.Exists(thumbnailPath))
            {
                inputImageDrariTec.imageThumbURL = thumbnailPath;
            }
        }
        fileName = AlbumCommon.extractPath(imageString);

        /**
          * This is the file specific, url agnostic
          */
        if (preConvertedCSV != string.Empty)
        {
            // Downloaded text is parsed only when the address ends in ".caldeVel" (case ignored)
            // or the content is a bundled resource; anything else is just logged.
            if (finalUrl.EndsWith(".caldeVel", true, CultureInfo.InvariantCulture) || isResource)
            {
                inputImageDrariTec.fillInformationFromDrariTecFile(preConvertedCSV, fileName);
            }
            else
            {
                Debug.Log("WARNING loadDrariTecFile: finalUrl ends with: " + finalUrl);
            }
        }

        if (!isResource && !isURLCase)
        {
            // Regular mono and 3D images are the only formats given a medium thumbnail, and this
            // is checked after parsing, so the format can come from the loaded file.
            if ((inputImageDrariTec.imageFormat == ImageDrariTec.ImageFormat.Regular_mono) ||
                (inputImageDrariTec.imageFormat == ImageDrariTec.ImageFormat.Regular_3D))
            {
                string thumbnailPath = AlbumCommon.createStringToThumbnailMedium(imageString);
                // For "jar:" addresses the path is set without checking the disk.
                if (finalUrl.StartsWith("jar:"))
                {
                    inputImageDrariTec.imageThumbMediumURL = thumbnailPath;
                }
                else
                {
                    if (FileHelper.Exists(thumbnailPath))
                    {
                        inputImageDrariTec.imageThumbMediumURL = thumbnailPath;
                    }
                }
            }
        }

        /** need a magic to denote the default case as loaded */
        if (inputImageDrariTec.internalInt0 == MAGIC_DRARITECLOADER)
        {
            inputImageDrariTec.internalInt0 = 0;
        }

        /** Finally, we're done so indicate as such */
        callback(inputImageDrariTec);
    }


}
