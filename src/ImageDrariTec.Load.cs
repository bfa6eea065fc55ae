using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;

public partial class ImageDrariTec : MonoBehaviour {
	
	/// <summary>
	/// Releases the current image texture, destroying it if this component owns it.
	/// </summary>
	public void ReleaseImage2()
	{
		Texture2D oldTexture = image;
		
		// First remove connection
		image = null;
		// A texture that is not owned is only dropped, never destroyed, so the caller that
		// supplied it can keep using it.
		if (ownsImageTexture && oldTexture != null)
		{
			Destroy(oldTexture);
		}
		// Ownership resets to false, so a texture assigned to the field afterwards is not destroyed
		// unless whoever assigns it claims it.
		ownsImageTexture = false;
	}
	
	private string ToPlayableUrl(string originalImageURL) {
		if (FileHelper.isWebURL(originalImageURL))
			return originalImageURL;
		if (FileHelper.isFileStream(originalImageURL))
			return originalImageURL;
		if (FileHelper.isStreamingAsset(originalImageURL))
			return originalImageURL;
		if (FileHelper.isResourceFile(originalImageURL))
			return originalImageURL;

		// Anything not recognised as a web URL, file stream, streaming asset or resource is
		// treated as a local path.
		return "file://" + originalImageURL;
	}

	public void Load(string fileName)
	{
		LongPathDirectory.GetParentDirectory(fileName);
		// Paths of 260 or more characters get the "\\?\" long-path prefix so the Windows API
		// accepts them; a path already carrying the prefix is left alone.
		if (fileName.Length >= 260 && !fileName.StartsWith("\\\\?\\"))
		{
			Debug.Log("Load. fileName Length: " + fileName.Length.ToString());
			fileName = "\\\\?\\" + fileName;
			Debug.Log("Load. Changed fileName to: " + fileName);
		}
		try
		{
			// FileShare.ReadWrite lets the descriptor be read while another process holds it open
			// for writing.
			using (FileStream stream = FileHelper.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				using (StreamReader reader = new StreamReader(stream))
				{
					string content = reader.ReadToEnd();
					fillInformationFromDrariTecFile(content, "");
				}
			}
		}
		catch (IOException exc)
		{
			Debug.Log("Load. IOException for " + fileName + " " + exc.Message);
		}
		catch (UnauthorizedAccessException exc)
		{
			Debug.Log("Load. UnauthorizedAccessException for " + fileName + " " + exc.Message);
		}
		catch (Exception exc)
		{
			Debug.Log("Load. Exception for " + fileName + " " + exc.Message);
		}
	}

	private void Cleanup()
	{
		ReleaseImageTexture();
	}

}
