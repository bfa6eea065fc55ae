/*
 * Decides whether a decoded video frame looks blank or broken by sampling a fixed grid of pixels
 * rather than scanning every one. IsFrameRejected checks the buffer, gathers brightness, colour
 * and edge statistics from up to 48 by 27 points, then tests the resulting ratios against fixed
 * thresholds. Rejected frames are logged with the url, while accepted frames log nothing.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class VideoFrameSanityChecker
{
    private const int SampleColumns = 48;
    private const int SampleRows = 27;

    public static bool IsFrameRejected(byte[] pixels, int width, int height, int stride, string url)
    {
        // Each row must hold at least width four-byte pixels, and the long cast keeps stride times
        // height from overflowing int before it is compared with the buffer length.
        if (pixels == null || width <= 0 || height <= 0 || stride < width * 4 || pixels.Length < (long)stride * height)
        {
            Debug.Log("[VideoFrameSanity] rejected=True reason=invalid-buffer url=" + url);
            return true;
        }

        var columns = Math.Min(SampleColumns, width);
        var rows = Math.Min(SampleRows, height);
        var sampleCount = 0;
        var blackCount = 0;
        var neutralCount = 0;
        var greenCount = 0;
        var edgeCount = 0;
        var comparisonCount = 0;
        var lumaSum = 0L;
        var lumaSquareSum = 0L;
        var chromaSum = 0L;
        var histogram = new int[16];
        var previousRow = new int[columns];
        for (var row = 0; row < rows; row++)
        {
            // Sample rows are spread evenly so the first and last rows are both hit; with height
            // 1080 and 27 rows, row 26 maps to 26*1079/26 = 1079.
            var y = rows == 1 ? 0 : row * (height - 1) / (rows - 1);
            var previousLuma = -1;
            for (var column = 0; column < columns; column++)
            {
                var x = columns == 1 ? 0 : column * (width - 1) / (columns - 1);
                var offset = y * stride + x * 4;
                // Byte 0 of each pixel is skipped, and bytes 1 to 3 are read as red, green and
                // blue.
                var red = pixels[offset + 1];
                var green = pixels[offset + 2];
                var blue = pixels[offset + 3];
                var max = Math.Max(red, Math.Max(green, blue));
                var min = Math.Min(red, Math.Min(green, blue));
                var chroma = max - min;
                // The weights sum to 256, so the shift scales back to 0..255 with rounding; pure
                // white gives (256*255+128)>>8 = 255.
                var luma = (77 * red + 150 * green + 29 * blue + 128) >> 8;
                sampleCount++;
                lumaSum += luma;
                lumaSquareSum += (long)luma * luma;
                chromaSum += chroma;
                histogram[luma >> 4]++;
                if (luma <= 12)
                    blackCount++;
                if (chroma <= 6)
                    neutralCount++;
                if (green >= red + 35 && green >= blue + 35)
                    greenCount++;

                // Edges compare each sample with its left neighbour and with the same column in
                // the previous sample row, so the first column and first row add fewer
                // comparisons.
                if (previousLuma >= 0)
                {
                    comparisonCount++;
                    if (Math.Abs(luma - previousLuma) >= 24)
                        edgeCount++;
                }
                if (row > 0)
                {
                    comparisonCount++;
                    if (Math.Abs(luma - previousRow[column]) >= 24)
                        edgeCount++;
                }
                previousLuma = luma;
                previousRow[column] = luma;
            }
        }
        if (sampleCount == 0)
            return true;
        var meanLuma = (double)lumaSum / sampleCount;
        // Variance is the mean of squares minus the squared mean, clamped at zero because floating
        // rounding can push it slightly negative on uniform frames.
        var lumaDeviation = Math.Sqrt(Math.Max(0d, (double)lumaSquareSum / sampleCount - meanLuma * meanLuma));
        var blackRatio = (double)blackCount / sampleCount;
        var neutralRatio = (double)neutralCount / sampleCount;
        var greenRatio = (double)greenCount / sampleCount;
        var edgeRatio = comparisonCount > 0 ? (double)edgeCount / comparisonCount : 0d;
        var meanChroma = (double)chromaSum / sampleCount;
        int largestBin = 0; for (int bin = 0; bin < histogram.Length; bin++) largestBin = Math.Max(largestBin, histogram[bin]);
        var dominantBinRatio = (double)largestBin / sampleCount;
        var isFlatGrey = neutralRatio >= 0.70 && lumaDeviation <= 6d && meanChroma <= 8d && dominantBinRatio >= 0.45d && edgeRatio <= 0.01d;
        // Rejects frames that are almost all black, almost all strongly green, or neutral with
        // nearly flat luma or nearly every luma in one 16-level bin.
        var rejected = blackRatio >= 0.985 || greenRatio >= 0.97 || (neutralRatio >= 0.985 && lumaDeviation <= 3d) || (neutralRatio >= 0.970 && dominantBinRatio >= 0.980) || isFlatGrey;
        if (rejected)
            Debug.Log("[VideoFrameSanity] rejected=True size=" + width + "x" + height + " black=" + (blackRatio * 100).ToString("F1", CultureInfo.InvariantCulture) + "% green=" + (greenRatio * 100).ToString("F1", CultureInfo.InvariantCulture) + "% neutral=" + (neutralRatio * 100).ToString("F1", CultureInfo.InvariantCulture) + "% url=" + url);
        return rejected;
    }
}
