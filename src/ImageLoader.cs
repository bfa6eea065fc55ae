/*
 * Turns an image path or URL into a Unity texture and maps remote URLs to files in a local cache
 * folder. loadImageIntoTextureSimple is a coroutine guarded by a static busy flag: it picks a
 * reduced decode scale from the image's stored dimensions and orientation, decodes through
 * DecodeImageFile, caps the result at 2048x1300 and hands the callback a texture. DecodeImageFile
 * and WriteImageFile try OpenCV's path-based read and write first, and switch to byte buffers read
 * or written through FileHelper when the path is non-ASCII, long, or the direct call fails.
 * getCachedURL, ensureCachedPathsExist and saveFileToCache build cache paths, create their folders
 * and write the bytes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using OpenCVForUnity.CoreModule;
using OpenCVForUnity.ImgcodecsModule;
using OpenCVForUnity.ImgprocModule;
using OpenCVForUnity.UnityUtils;
 
 
public class ImageLoader : MonoBehaviour
{
    /// <summary>
    /// Relative folder that getCachedURL places under the working directory; every cached file path
    /// starts with it.
    /// </summary>
    public const string CACHE_FOLDER = ".cache";
    public const string CACHE_MAP_FOLDER = ".cache/.map";
    
    /// <summary>
    /// Shared busy flag for loadImageIntoTextureSimple: a waiting coroutine yields one frame at a
    /// time until it is false, then sets it, so only one decode runs at once. Every exit path
    /// clears it in the finally block.
    /// </summary>
    static bool isImageLoaderRunning = false;
 
    private static int GetPreviewReadFlags(int scalePow2) {
        // Turns the divisor chosen by GetOptimalPreviewScale into the read flag handed to
        // DecodeImageFile. A divisor of 1, or any value not listed, gets the default flag.
        switch (scalePow2) {
            case 2: return 272;
            case 4: return 288;
            case 8: return 320;
            default: return 256;
        }
    }
 
    public static IEnumerator loadImage(string url, int isLocal, List<ImageDrariTec> images)
    {
        yield return null;
    }


public static IEnumerator loadImageIntoTextureSimple(Action<Texture2D> callback, string url, ImageDrariTec imageDrariTec)
{
    while (isImageLoaderRunning)
    {
        yield return null;
    }

    isImageLoaderRunning = true;

    Texture2D texture = null;
    Mat resultMat = null;

    try
    {
        url = url.Trim();
        Debug.Log(Time.frameCount + " loadImageIntoTextureSimple for url incoming: " + url);

        int imageWidth = (imageDrariTec != null) ? imageDrariTec.jpegOriginalWidth : 0;
        int imageHeight = (imageDrariTec != null) ? imageDrariTec.jpegOriginalHeight : 0;
        
        // Width and height are swapped for 90 or 270 degree orientations so the scale is chosen
        // against the image as it is displayed.
        if (imageDrariTec != null && isPortraitOrientation(imageDrariTec.jpegOrientation))
        {
            int swap = imageWidth;
            imageWidth = imageHeight;
            imageHeight = swap;
        }

        int PreviewScalePow2 = 8; // Default to 1/8 decode for maximum speed
        
        // If metadata is populated, optimize the reduced decode size
        if (imageWidth > 0 && imageHeight > 0)
        {
            PreviewScalePow2 = GetOptimalPreviewScale(imageWidth, imageHeight);
        }
        else 
        {
            Debug.LogError("Image metadata did not provide valid dimensions for " + url + ". Loading once at /8 as a safe fallback.");
        }

        int safeFlags = GetPreviewReadFlags(PreviewScalePow2);

        resultMat = DecodeImageFile(url, safeFlags);
        // Yields after the decode so the next steps run on a later frame.
        yield return null;


        // The early exits clear the flag themselves, and the finally block still runs after yield
        // break, so the callback receives the placeholder texture.
        if (resultMat == null || resultMat.empty())
        {
            Debug.LogError("OpenCV was not able to decode the image: " + url);
            isImageLoaderRunning = false;
            yield break;
        }


        // The RGB24 texture created below needs exactly three channels. Other channel counts are
        // rejected and the caller receives the placeholder.
        if (resultMat.channels() != 3)
        {
            Debug.LogError("OpenCV returned " + resultMat.channels() + " channels instead of RGB for: " + url);
            isImageLoaderRunning = false;
            yield break;
        }

        // A reduced decode can still exceed the cap, for example after the 1/8 fallback or when
        // the stored dimensions are wrong. Example: 3000x2000 gives min(0.6827, 0.65) = 0.65,
        // which resizes to 1950x1300.
        if (resultMat.width() > 2048 || resultMat.height() > 1300)
        {
            double downscale = Math.Min(
                2048d / resultMat.width(),
                1300d / resultMat.height()
            );

            int downscaledWidth = (int)Math.Round(resultMat.width() * downscale);
            int downscaledHeight = (int)Math.Round(resultMat.height() * downscale);

            Mat downscaledMat = new Mat();
            Imgproc.resize(
                resultMat,
                downscaledMat,
                new Size(downscaledWidth, downscaledHeight),
                0,
                0,
                Imgproc.INTER_AREA
            );

            // The larger Mat is disposed before resultMat is replaced, so the finally block
            // disposes only the resized one.
            resultMat.Dispose();
            resultMat = downscaledMat;
            yield return null;
        }

        texture = new Texture2D(resultMat.width(), resultMat.height(), TextureFormat.RGB24, true);
        Utils.matToTexture2D(resultMat, texture, true, 0, true, true);
        yield return null;
    }
    finally
    {
        // The finally block runs on success, on early exit and on an exception. A texture that was
        // never created is replaced by the placeholder before the callback.
        resultMat?.Dispose();

        if (texture == null)
        {
            texture = createMissingTexture2D();  // Placeholder texture for failed loads
        }

        texture.filterMode = FilterMode.Bilinear;
        texture.wrapMode = TextureWrapMode.Clamp;
        // The flag is cleared before the callback runs, so the callback can start another load at
        // once.
        isImageLoaderRunning = false;
        callback?.Invoke(texture);
    }
}


        private static Texture2D createMissingTexture2D()
        {
            // Two by two with no mip chain; twelve bytes at three bytes per pixel exactly fill it.
            Texture2D texture = new Texture2D(2, 2, TextureFormat.RGB24, false);

            byte[] pixeldata = new byte[]
            {
                255, 0, 0,
                0, 255, 0,
                0, 0, 255,
                255, 235, 4
            };

            texture.SetPixelData( pixeldata, 
                0, 0);

            // No mipmap update, and makeNoLongerReadable is true, so the CPU copy of the pixels is
            // released after upload.
            texture.Apply(false, true);
            return texture;
        }


public static string getCurrentFolder(string absoluteDirectoryTxtPath, string databaseKeyString, string databaseIntegerString)
{
    // Ignores all three arguments and returns the process working directory with forward slashes.
    return Directory.GetCurrentDirectory().Replace('\\', '/');
}


public static void saveFileToCache(string absoluteImageFilePath, byte[] buffers)
{
    ensureCachedPathsExist(absoluteImageFilePath);
    try
    {
        // The file is opened with FileMode.Create, so an existing cache file at that path is
        // overwritten.
        using (var fs = FileHelper.Open(absoluteImageFilePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
        {
            fs.Write(buffers, 0, buffers.Length);
        }
    }
    catch (IOException e)
    {
        Debug.Log("saveFileToCache. IOException for " + absoluteImageFilePath + " " + e.Message);
    }
    catch (UnauthorizedAccessException e)
    {
        Debug.Log("saveFileToCache. UnauthorizedAccessException for " + absoluteImageFilePath + " " + e.Message);
    }
    catch (Exception e)
    {
        Debug.Log("saveFileToCache. Exception for " + absoluteImageFilePath + " " + e.Message);
    }
}


public static string getCachedURL(string url, string databaseKeyString, string databaseIntegerString)
{
    string currentFolder = getCurrentFolder(databaseKeyString, databaseIntegerString).Replace('\\', '/');

    bool verbose = false;
    string cleaned = getCleanUrlNoProtocol(url, verbose);
    cleaned = cleaned.Replace('\\', '/');
    cleaned = cleaned.Replace(':', '_');
    
    // Strip leading '/' so "file:///C:/..." doesn't 
    // create a bogus drive-rooted path segment under .cache
    cleaned = cleaned.TrimStart('/');

    string result = currentFolder + "/" + ImageLoader.CACHE_FOLDER + "/" + cleaned;

    // Every listed extension is rewritten to ".jpg", with matching ignoring case. ".tiff" is
    // tested before ".tif", so once rewritten it no longer matches the shorter test.
    if (result.EndsWith(".mpo", true, CultureInfo.InvariantCulture))
    {
        result = result.Substring(0, result.Length - 3) + "jpg";
    }
    if (result.EndsWith(".jps", true, CultureInfo.InvariantCulture))
    {
        result = result.Substring(0, result.Length - 3) + "jpg";
    }
    if (result.EndsWith(".insp", true, CultureInfo.InvariantCulture))
    {
        result = result.Substring(0, result.Length - 4) + "jpg";
    }
    if (result.EndsWith(".bmp", true, CultureInfo.InvariantCulture))
    {
        result = result.Substring(0, result.Length - 3) + "jpg";
    }
    if (result.EndsWith(".webp", true, CultureInfo.InvariantCulture))
    {
        result = result.Substring(0, result.Length - 4) + "jpg";
    }
    if (result.EndsWith(".tiff", true, CultureInfo.InvariantCulture))
    {
        result = result.Substring(0, result.Length - 4) + "jpg";
    }
    if (result.EndsWith(".tif", true, CultureInfo.InvariantCulture))
    {
        result = result.Substring(0, result.Length - 3) + "jpg";
    }
    if (result.EndsWith(".gif", true, CultureInfo.InvariantCulture))
    {
        result = result.Substring(0, result.Length - 3) + "jpg";
    }

    // Treats any '=' as a query string: '?' becomes '_', and ".jpg" is added when the last segment
    // has no dot. Example: "host/img?id=5" becomes "host/img_id=5.jpg".
    if (result.Contains("="))
    {
        result = result.Replace('?', '_');
        if (result.Split('/').Last().Contains(".") == false)
        {
            result = result + ".jpg";
        }
    }

    return result;
}

public static void ensureCachedPathsExist(string absoluteImageFilePath)
{
    try
    {
        if (LongPathDirectory.DirectoryExists(LongPathDirectory.GetParentDirectory(absoluteImageFilePath)))
        {
            return; // parent folder already exists
        }
    }
    catch (Exception e)
    {
        Debug.Log("ensureCachedPathsExist failed: " + e + " for " + absoluteImageFilePath);
    }

    // Splits only on '/', so the path must already use forward slashes, as getCachedURL produces.
    // Example: "/a/b/c.jpg" builds "/a", then "/a/b".
    string[] pathParts = absoluteImageFilePath.Split('/');
    string pathBuilder = pathParts[0];

    // We stop before the filename (last element)
    for (int i = 1; i < pathParts.Length - 1; i++)
    {
        pathBuilder = pathBuilder + "/" + pathParts[i];

        FileHelper.createFolderIfItDoesNotExist(pathBuilder);
    }
}


	public static string removeWhitespace(string albumTitleFull)
	{
		// A null separator splits on whitespace and drops empty entries, so joining them removes
		// all whitespace: "My  Album 1" becomes "MyAlbum1".
		string[] split = albumTitleFull.Split((string[])null,StringSplitOptions.RemoveEmptyEntries);
		return string.Join("", split);
	}

	public static string getCleanUrlNoProtocol(string absoluteImageFilePath, bool verbose = true)
	{
		int doubleSlash = absoluteImageFilePath.IndexOf("//");
		if (doubleSlash == -1)
		{
			if (verbose) Debug.Log("getCleanUrlNoProtocol: did not find //: " + absoluteImageFilePath);
			return absoluteImageFilePath;
		}

		string urlWithoutProtocol = absoluteImageFilePath.Substring(doubleSlash + 2);
		return cleanStringForUnix(urlWithoutProtocol);
	}

	public static string getCurrentFolder(string absoluteDirectoryTxtPath, string databaseKeyString)
	{
		return Directory.GetCurrentDirectory().Replace('\\', '/');   // Unity‑friendly forward slashes
	}

	public static OpenCVForUnity.CoreModule.Mat DecodeImageFile(string path, int flags)
	{
		Mat result = null;

		if (!ShouldUseUnicodeOpenCVPathFallback(path))
		{
			try
			{
				// When imread returns an empty Mat or throws, that Mat is disposed and the
				// byte-buffer path below is tried.
				result = Imgcodecs.imread(path, flags);
				if (result != null && !result.empty()) return result;
			}
			catch (Exception e) { Debug.Log("OpenCV imread failed for " + path + ": " + e.Message); }
			result?.Dispose();
		}
		else
		{
			Debug.Log("Using Unicode-safe byte-buffer decoding for OpenCV path: " + path);
		}

		// Byte-buffer fallback for non-ASCII or long-path files
		return TryReadOpenCVByteBufferFallback(path, flags);
	}

	public static bool WriteImageFile(string path, Mat mat)
	{
		if (string.IsNullOrWhiteSpace(path) || mat == null || mat.empty())
			return false;

		if (!ShouldUseUnicodeOpenCVPathFallback(path))
		{
			try
			{
				// A false result from imwrite, or an exception, falls through to encoding in
				// memory.
				if (Imgcodecs.imwrite(path, mat)) return true;
			}
			catch (Exception e) { Debug.Log("OpenCV imwrite failed for " + path + ": " + e.Message); }
		}
		else
		{
			Debug.Log("Using Unicode-safe byte-buffer encoding for OpenCV path: " + path);
		}

		try
		{
			// GetExtension keeps the dot, for example ".jpg", and imencode uses it to pick the
			// encoder.
			string extension = System.IO.Path.GetExtension(path);
			if (string.IsNullOrEmpty(extension)) { Debug.LogError("OpenCV cannot encode an image without a file extension: " + path); return false; }

			using (MatOfByte buf = new MatOfByte())
			{
				if (!Imgcodecs.imencode(extension, mat, buf)) { Debug.LogError("OpenCV byte-buffer encoding returned no image for: " + path); return false; }
				FileHelper.WriteAllBytes(path, buf.toArray());
			}
			return true;
		}
		catch (Exception e) { Debug.LogError("OpenCV byte-buffer encoding failed for " + path + ": " + e.Message); return false; }
	}

	#region UnicodeSafeImageIO

	private static Mat TryReadOpenCVByteBufferFallback(string path, int flags)
	{
		Mat result = null;
		try
		{
			byte[] bytes = FileHelper.ReadAllBytes(path);
			// The using block frees only the encoded buffer. The decoded Mat belongs to the
			// caller.
			using (MatOfByte encoded = new MatOfByte(bytes))
			{
				result = Imgcodecs.imdecode(encoded, flags);
			}

			if (result != null && !result.empty())
				return result;

			if (result != null)
				result.Dispose();

			Debug.LogError("OpenCV byte-buffer decoding returned no image for: " + path);
		}
		catch (Exception fallbackException)
		{
			if (result != null)
				result.Dispose();

			Debug.LogError("OpenCV byte-buffer decoding failed for " + path + ": " + fallbackException.Message);
		}
		// Null means failure, and loadImageIntoTextureSimple treats it as a decode failure.
		return null;
	}
	#endregion
	#region ImageLoader portable-path helpers

	private static bool ShouldUseUnicodeOpenCVPathFallback(string path)
    {
        if (string.IsNullOrEmpty(path))
            return false;

        // Paths that FileHelper says need long-path handling always take the byte-buffer route.
        if (FileHelper.NeedsLongPathHandlingForFile(path))
            return true;

        for (int i = 0; i < path.Length; i++)
        {
            // Any UTF-16 code unit above 127, meaning any non-ASCII character, sends the path to
            // the byte-buffer route.
            if (path[i] > 127)
                return true;
        }
        return false;
    }

	#endregion

        private static void logMatType(Mat mat, string label, bool enabled)
        {
            if (!enabled)
            {
                return;
            }
            Debug.Log(label + ".type = " + type2str(mat.type()) + " at " + mat.cols().ToString() + "x" + mat.rows().ToString());
        }

        public static string type2str(int type)
        {
            string r = string.Empty;
            // Splits an OpenCV type code into depth (low three bits) and channel count (remaining
            // bits plus one). Example: 16 gives depth 0 and 1 + 2 = 3 channels, so "8UC3".
            int channelShift = 3;
            int depthMask = (1 << channelShift) - 1;
            byte depth = (byte)(type & depthMask);
            byte chans = (byte)(1 + (type >> channelShift));

            switch (depth)
            {
                case 0: r = "8U"; break;
                case 1: r = "8S"; break;
                case 2: r = "16U"; break;
                case 3: r = "16S"; break;
                case 4: r = "32S"; break;
                case 5: r = "32F"; break;
                case 6: r = "64F"; break;
                default: r = "User"; break;
            }

            r += "C";
            r += chans.ToString();
            return r;
        }

        private static bool isPortraitOrientation(string orientation)
        {
            // Matches any text containing "90" or "270", such as "Rotate 90 CW".
            return !string.IsNullOrEmpty(orientation)
                && (orientation.IndexOf("90", StringComparison.OrdinalIgnoreCase) >= 0
                    || orientation.IndexOf("270", StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private static int div2Scale(int value, int divisor)
        {
            // Integer division rounded up, so 4097 / 2 gives 2049.
            return (value + divisor - 1) / divisor;
        }

        private static int GetOptimalPreviewScale(int width, int height)
        {
            const int TARGET_WIDTH = 2048;
            const int TARGET_HEIGHT = 1300;

            // Find the smallest divisor that brings the image under the target size
            if(width < TARGET_WIDTH && height < TARGET_HEIGHT)
            {
                return 1;
            }
            // Example: 6000x4000 halves to 3000x2000, which is still too big, and quarters to
            // 1500x1000, which fits, so the result is 4. Each test uses a strict less-than.
            if((div2Scale(width, 2) < TARGET_WIDTH) && (div2Scale(height, 2) < TARGET_HEIGHT))
            {
                return 2;
            }
            if((div2Scale(width, 4) < TARGET_WIDTH) && (div2Scale(height, 4) < TARGET_HEIGHT))
            {
                return 4;
            }
            return 8;
        }

	static string cleanStringForUnix(string str)
	{
		// Each character in the platform's invalid-path set becomes '_'. Slashes are not in that
		// set, so folder structure is kept.
		char[] invalidPathChars = System.IO.Path.GetInvalidPathChars();
		for (int i = 0; i < invalidPathChars.Length; i++)
		{
			char ipc = invalidPathChars[i];
			str = str.Replace(ipc.ToString(), "_");
		}
		return str;
	}

	private static string sanitizeFileName(string str)
	{
		// Unlike cleanStringForUnix, this also replaces invalid file-name characters, so the
		// result is meant as a single name and not a path.
		foreach (char c in System.IO.Path.GetInvalidFileNameChars())
		{
			str = str.Replace(c.ToString(), "_");
		}
		foreach (char c in System.IO.Path.GetInvalidPathChars())
		{
			str = str.Replace(c.ToString(), "_");
		}
		return str;
	}
}
