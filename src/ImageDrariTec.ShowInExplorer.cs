using static FileHelper;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using TMPro;
using ABI = System.IntPtr;
using SRF;
using System;
using SRDebugger;
using UnityEngine.Networking;
using System.Security.Cryptography;
using Newtonsoft.Json;
using LibVLCSharp;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
#if UNITY_STANDALONE_WIN
using System.Windows.Forms;
#endif

public partial class ImageDrariTec : MonoBehaviour
{  
    public void ShowInExplorerOnClick() {
        if (!string.IsNullOrEmpty(imageURL)) {
            try {
                imageURL = imageURL.Replace("/", "\\");
                string directoryName = LongPathDirectory.GetParentDirectory(imageURL.Trim());
                string getFileName = Path.GetFileName(imageURL.Trim());
                
              if (LongPathDirectory.DirectoryExists(directoryName)) {
                   Process.Start("explorer.exe", "/select,\"" + Path.Combine(directoryName, getFileName)+"\""); 
               } else Debug.Log("ShowInExplorerOnClick. Path does NOT exist."); 
            } catch (Exception error) {
              Debug.Log("ShowInExplorerOnClick failed getting directoryName: " + error + " for "+imageURL);
           }
        }
    }
    
    public bool is360() {
        if (this.imageFormat == ImageDrariTec.ImageFormat.VR_360_mono) {
            return true;
        }
        if (this.imageFormat == ImageDrariTec.ImageFormat.VR_360_mono_cubemap) {
            return true;
        }
        if (this.imageFormat == ImageDrariTec.ImageFormat.VR_360_mono_fisheye_left_right) {
            return true;
        }
        if (this.imageFormat == ImageDrariTec.ImageFormat.VR_360_mono_fisheye_top_down) {
            return true;
        }
        if (this.imageFormat == ImageDrariTec.ImageFormat.VR_360_mono_INSP_left_right) {
            return true;
        }
        if (this.imageFormat == ImageDrariTec.ImageFormat.VR_360_mono_fisheye_two_files) {
            return true;
        }
        if (this.imageFormat == ImageDrariTec.ImageFormat.VR_360_stereo_left_right) {
            return true;
        }
        if (this.imageFormat == ImageDrariTec.ImageFormat.VR_360_stereo_top_down) {
            return true;
        }
        if (this.imageFormat == ImageDrariTec.ImageFormat.VR_360_stereo_VR_DOT_JPG_left_right) {
            return true;
        }
        if (this.imageFormat == ImageDrariTec.ImageFormat.VR_360_stereo_cubemap) {
            return true;
        }
        return false;
    }
}
