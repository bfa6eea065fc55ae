/*
 * Builds derived file paths for album media from a source path: thumbnail and medium-thumbnail
 * paths in a subfolder beside the file, a "_map" variant, a swapped or appended extension, and the
 * file name or folder part. Each method works only on the given string and calls no other method
 * here. Failures return an empty string, and most failure paths log the method name through
 * Debug.Log.
 */
using System.Linq;
using UnityEngine;

public class AlbumCommon : MonoBehaviour {
    public static string createStringToThumbnail(string path, bool logError=true) {
        path = path.Replace('\\', '/');
        int slashIndex = path.LastIndexOf("/");
        if (slashIndex == -1) {
            if (logError) {
                Debug.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name + " error. Last / not found");
            }
            return string.Empty;
        }
        // Example: "a/b/pic.PNG" becomes "a/b/thumb/pic.PNG", matches ".png" ignoring case, and
        // ends as "a/b/thumb/pic.jpg". Other extensions keep their name unchanged.
        string thumbPath = path.Insert(slashIndex + 1, "thumb/");
        if (thumbPath.EndsWith(".jpg", true, System.Globalization.CultureInfo.InvariantCulture) || thumbPath.EndsWith(".png", true, System.Globalization.CultureInfo.InvariantCulture) || thumbPath.EndsWith(".mpo", true, System.Globalization.CultureInfo.InvariantCulture) || thumbPath.EndsWith(".jps", true, System.Globalization.CultureInfo.InvariantCulture)) {
            string fileName = System.IO.Path.GetFileNameWithoutExtension(thumbPath);
            // For web URLs the folder is cut at the last slash by plain string work, instead of
            // going through the directory helper.
            if (!FileHelper.isWebURL(thumbPath)) {
                thumbPath = LongPathDirectory.GetParentDirectory(thumbPath) + "/" + fileName + ".jpg";
            } else {
                int lastSlash = thumbPath.LastIndexOf("/");
                thumbPath = thumbPath.Substring(0, lastSlash) + "/" + fileName + ".jpg";
            }
        }
        thumbPath = thumbPath.Replace('\\', '/');
        return thumbPath;
    }

    public static string getFilenameFromFilenameWithPath(string path) {
        // Example: on a platform whose separator is '\\', "a/b\\" is trimmed to "a/b" and yields
        // "b".
        return path.TrimEnd(System.IO.Path.DirectorySeparatorChar).Split('/', System.StringSplitOptions.None).Last();
    }

    public static string createURLforMapProvided(string path) {
        string extension = System.IO.Path.GetExtension(path);
        int dotIndex = path.LastIndexOf('.');
        // A result of zero rejects a name that starts with its only dot, such as ".hidden", as
        // well as a path with no dot.
        if (dotIndex <= 0) {
            return "";
        }
        // Example: "a/pic.jpg" gives "a/pic_map.jpg".
        return path.Substring(0, dotIndex) + "_map" + extension;
    }

    public static string createStringWithDifferentExtension(string path, string newExtension) {
        int dotIndex = path.LastIndexOf(".");
        if (dotIndex < 1) {
            Debug.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name + " error trying to find last . in input: " + path);
            return "";
        }
        // The dot is kept, so newExtension is given without one: "a.png" with "jpg" gives "a.jpg".
        return path.Substring(0, dotIndex + 1) + newExtension;
    }

    public static string createStringToCaldeVelFile(string path) {
        return path + ".caldeVel";
    }

    public static string extractPath(string path) {
        path = path.Replace('\\', '/');
        int slashIndex = path.LastIndexOf("/");
        // A result below one also rejects a path whose only slash is at the start, such as
        // "/file".
        if (slashIndex < 1) {
            Debug.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name + " error trying to find last / in input: " + path);
            return "";
        }
        return path.Substring(0, slashIndex);
    }

    public static string createStringToThumbnailMedium(string path) {
        int slashIndex = path.LastIndexOf("/");
        if (slashIndex == -1) {
            Debug.Log(System.Reflection.MethodInfo.GetCurrentMethod().Name + " error. Last / not found");
            return string.Empty;
        }
        string thumbPath = path.Insert(slashIndex + 1, "thumbMedium/");
        if (thumbPath.EndsWith(".png", true, System.Globalization.CultureInfo.InvariantCulture) || thumbPath.EndsWith(".mpo", true, System.Globalization.CultureInfo.InvariantCulture) || thumbPath.EndsWith(".jps", true, System.Globalization.CultureInfo.InvariantCulture)) {
            // The matched suffix is four characters, so dropping the last three keeps the dot:
            // "x/p.mpo" becomes "x/thumbMedium/p.jpg".
            thumbPath = thumbPath.Substring(0, thumbPath.Length - 3) + "jpg";
        }
        return thumbPath;
    }
}
