/*
 * Swaps the texture the component shows while recording whether the component owns it, and reports
 * whether the current image format is one of the 180-degree layouts.
 */
using System.Diagnostics;
using System;
using System.Net.Http;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Exception = System.Exception;

public partial class ImageDrariTec : MonoBehaviour {
    public void SetImageTexture(Texture2D texture, bool ownsTexture){
        // The release step runs only when a different texture arrives, so passing the same texture
        // again keeps it and only updates the ownership flag.
        if (this.image != texture) {
            ReleaseImageTexture();
        }
        this.image = texture;
	    this.ownsImageTexture = ownsTexture;
    }
    /// <summary>
    /// Ten formats count as 180-degree: mono, stereo side-by-side or top-down, fisheye variants and
    /// the two-file layout; any other value returns false.
    /// </summary>
    public bool is180() {
        if (imageFormat == ImageFormat.VR_180_stereo_left_right)
            return true;
        if (imageFormat == ImageFormat.VR_180_stereo_left_right_canon52)
            return true;
        if (imageFormat == ImageFormat.VR_180_stereo_VR_DOT_JPG_left_right)
            return true;
        if (imageFormat == ImageFormat.VR_180_mono)
            return true;
        if (imageFormat == ImageFormat.VR_180_mono_fisheye)
            return true;
        if (imageFormat == ImageFormat.VR_180_stereo_top_down)
            return true;
        if (imageFormat == ImageFormat.VR_180_stereo_fisheye_left_right)
            return true;
        if (imageFormat == ImageFormat.VR_180_stereo_fisheye_top_down)
            return true;
        if (imageFormat == ImageFormat.VR_180_stereo_fisheye_INSP_left_right)
            return true;
        if (imageFormat == ImageFormat.VR_180_stereo_fisheye_two_files)
            return true;

        return false;
    }
}
