// Stand-in for OpenCVForUnity's UnityUtils (Enox Software's OpenCV wrapper for Unity), written from what the
// program's scripts call: Utils.matToTexture2D, which copies a Mat's pixels into a Texture2D. A Mat's rows run top
// to bottom and a texture's bottom to top, so the copy is flipped vertically by default (flip with flipCode 0), as
// the real one does, and the picture stands upright in the texture. The Mat's channels are taken as R,G,B(,A)
// (1 channel: grey), the order the callers decode into.
using System;
using OpenCVForUnity.CoreModule;
using UnityEngine;

namespace OpenCVForUnity.UnityUtils
{
    public static class Utils
    {
        /// <summary>
        /// Copies mat into texture2D (same width and height). With flip, the Mat is read as if flipped by
        /// cv::flip(flipCode) first: 0 = upside down (the default: upright in the texture), 1 = mirrored left to
        /// right, -1 = both; without flip the rows go over unflipped (the picture then stands upside down).
        /// The Mat itself is never changed, so flipAfter (flip the Mat back afterwards) has nothing left to undo.
        /// updateMipmaps is handed to Texture2D.Apply.
        /// </summary>
        public static void matToTexture2D(Mat mat, Texture2D texture2D, bool flip = true, int flipCode = 0, bool flipAfter = false, bool updateMipmaps = false)
        {
            if (mat == null) throw new ArgumentNullException("mat");
            if (texture2D == null) throw new ArgumentNullException("texture2D");
            if (mat.empty()) throw new ArgumentException("matToTexture2D: the Mat is empty");
            int w = mat.cols(), h = mat.rows(), cn = mat.channels();
            if (texture2D.width != w || texture2D.height != h)
                throw new ArgumentException("matToTexture2D: the Mat (" + w + "x" + h + ") and the Texture2D (" + texture2D.width + "x" + texture2D.height + ") differ in size");

            bool flipRows = flip && flipCode <= 0;   // cv::flip: 0 around the x axis, <0 both axes
            bool flipCols = flip && flipCode != 0;     // >0 around the y axis, <0 both axes
            var pixels = new Color32[w * h];
            var data = mat.data;
            for (int row = 0; row < h; row++)
            {
                // Texture row 0 is the bottom; without a flip Mat row 0 lands there.
                int texRow = flipRows ? h - 1 - row : row;
                for (int col = 0; col < w; col++)
                {
                    int texCol = flipCols ? w - 1 - col : col;
                    int s = (row * w + col) * cn;
                    Color32 c;
                    switch (cn)
                    {
                        case 1: c = new Color32(data[s], data[s], data[s], 255); break;
                        case 2: c = new Color32(data[s], data[s], data[s], data[s + 1]); break;
                        case 3: c = new Color32(data[s], data[s + 1], data[s + 2], 255); break;
                        default: c = new Color32(data[s], data[s + 1], data[s + 2], data[s + 3]); break;
                    }
                    pixels[texRow * w + texCol] = c;
                }
            }
            texture2D.SetPixels32(pixels);
            texture2D.Apply(updateMipmaps);
        }
    }
}
