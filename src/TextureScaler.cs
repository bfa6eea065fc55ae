/*
 * Resizes a Texture2D in place, either by bilinear interpolation or by a three-lobe Lanczos filter
 * run in parallel over rows, and can write a texture out as JPEG. Both public scale methods load
 * the source pixels and sizes into static fields, fill a new pixel array through a row worker,
 * then reinitialize the texture, upload the array and apply it with mipmaps. Because the workers
 * read the shared static fields, two scale calls must not overlap. The final Apply releases the
 * CPU-side copy, so a scaled texture cannot be read back for another scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextureScaler { 
    private static Color[] sourcePixels; 
    private static Color[] scaledPixels; 
    private static int sourceWidth; 
    private static float ratioX; 
    private static float ratioY; 
    private static int targetWidth; 
    private static void BilinearScale(int startRow, int endRow) 
    { 
        for (int row = startRow; row < endRow; row++) 
        { 
            // Each target row maps to a fractional source row; the result blends that source row
            // with the next one using the fractional part as the weight.
            int sourceRow = (int)Mathf.Floor(row * ratioY); 
            int rowOffset = sourceRow * sourceWidth; 
            int nextRowOffset = (sourceRow + 1) * sourceWidth; 
            int targetOffset = row * targetWidth; 
            for (int column = 0; column < targetWidth; column++) 
            { 
                int sourceColumn = (int)Mathf.Floor(column * ratioX); 
                float fractionX = column * ratioX - sourceColumn; 
                scaledPixels[targetOffset + column] = ColorLerpUnclamped( 
                    ColorLerpUnclamped(sourcePixels[rowOffset + sourceColumn], sourcePixels[rowOffset + sourceColumn + 1], fractionX), 
                    ColorLerpUnclamped(sourcePixels[nextRowOffset + sourceColumn], sourcePixels[nextRowOffset + sourceColumn + 1], fractionX), 
                    row * ratioY - sourceRow); 
            } 
        } 
    } 
    public static void ScaleTexture(Texture2D texture, int newWidth, int newHeight) 
    { 
        Debug.Log("TextureScale.Scale. Scale to: " + newWidth + "x" + newHeight); 
        sourcePixels = texture.GetPixels(); 
        scaledPixels = new Color[newWidth * newHeight]; 
        // This is (width - 1) / newWidth, which keeps sourceColumn + 1 inside the row. For
        // example, width 5 and newWidth 8 give 0.5. Column 7 then maps to 3.5 and reads columns 3
        // and 4, and 4 is the last valid index.
        ratioX = 1f / ((float)newWidth / (texture.width - 1)); 
        ratioY = 1f / ((float)newHeight / (texture.height - 1)); 
        sourceWidth = texture.width; 
        targetWidth = newWidth; 
        BilinearScale(0, newHeight); 
        texture.Reinitialize(newWidth, newHeight); 
        texture.SetPixels(scaledPixels); 
        texture.Apply(updateMipmaps: true, makeNoLongerReadable: true); 
    } 
    /// <summary>
    /// Lanczos kernel: returns 1 at zero, 0 at or beyond ±size, and size·sin(πx)·sin(πx/size)/(πx)²
    /// in between.
    /// </summary>
    private static float Lanczos(float value, int size) 
    { 
        if (value == 0f) 
        { 
            return 1f; 
        } 
        if (Mathf.Abs(value) >= size) 
        { 
            return 0f; 
        } 
        value *= 3.14159274f; 
        return size * Mathf.Sin(value) * 
               Mathf.Sin(value / size) / (value * value); 
    } 
    /// <summary>
    /// The amount is not clamped. Callers here pass fractions in [0, 1), so the result stays
    /// between the two colours.
    /// </summary>
    private static Color ColorLerpUnclamped(Color from, Color to, float amount) 
    { 
        return new Color( 
            from.r + (to.r - from.r) * amount, 
            from.g + (to.g - from.g) * amount, 
            from.b + (to.b - from.b) * amount, 
            from.a + (to.a - from.a) * amount); 
    } 
    private static void LanczosScale(int lanczosSize, float scaleX, float scaleY, int newWidth, int newHeight) 
    { 
        RowScaler rowScaler = new RowScaler(); 
        rowScaler.scaleY = scaleY; 
        rowScaler.scaleX = scaleX; 
        rowScaler.lanczosSize = lanczosSize; 
        rowScaler.newWidth = newWidth; 
        // Each row index writes only its own slice of scaledPixels, so the parallel iterations
        // need no locking.
        System.Threading.Tasks.Parallel.For(0, newHeight, rowScaler.ProcessRow); 
    } 
    public static void ScaleHighQuality(Texture2D texture, int newWidth, int newHeight) 
    { 
        Debug.Log("TextureScale.ScaleHighQuality. Scale to: " + newWidth + "x" + newHeight); 
        sourcePixels = texture.GetPixels(); 
        scaledPixels = new Color[newWidth * newHeight]; 
        sourceWidth = texture.width; 
        targetWidth = newWidth; 
        int lanczosSize = 3; 
        // This gives source pixels per target pixel. For example, 512 down to 256 gives 2, so
        // target x = 10 samples around source x = 20.
        float scaleX = (float)texture.width / newWidth; 
        float scaleY = (float)texture.height / newHeight; 
        LanczosScale(lanczosSize, scaleX, scaleY, newWidth, newHeight); 
        texture.Reinitialize(newWidth, newHeight); 
        texture.SetPixels(scaledPixels); 
        texture.Apply(updateMipmaps: true, makeNoLongerReadable: true); 
    } 
    public static void SaveTextureToFile(Texture2D texture, string path, int quality = 100) 
    { 
        // EncodeToJPG expects a quality between 1 and 100; the default of 100 gives the least
        // compression.
        byte[] data = texture.EncodeToJPG(quality); 
        FileHelper.WriteAllBytes(path, data); 
        Debug.Log("Texture saved to " + path); 
    } 
    /// <summary>
    /// Carries the per-call sizes into the Parallel.For delegate; pixel arrays and the source width
    /// come from the static fields.
    /// </summary>
    private sealed class RowScaler 
    { 
        public float scaleY; 
        public float scaleX; 
        public int lanczosSize; 
        public int newWidth; 
        internal void ProcessRow(int y) 
        { 
            float sourceY = y * scaleY; 
            int baseRow = (int)sourceY; 
            float fractionY = sourceY - baseRow; 
            // The source height is recovered from the pixel count, because only the width is
            // stored.
            int sourceHeight = sourcePixels.Length / sourceWidth; 
            for (int x = 0; x < newWidth; x++) 
            { 
                float sourceX = x * scaleX; 
                int baseColumn = (int)sourceX; 
                float fractionX = sourceX - baseColumn; 
                Color sum = new Color(0f, 0f, 0f, 0f); 
                float weightSum = 0f; 
                // With size 3, offsets run from -2 to 3, giving six taps per axis and 36 samples
                // per target pixel.
                for (int offsetY = -lanczosSize + 1; offsetY <= lanczosSize; offsetY++) 
                { 
                    // Clamping repeats the edge rows and columns for taps that fall outside the
                    // image.
                    int row = Mathf.Clamp(baseRow + offsetY, 0, sourceHeight - 1); 
                    float weightY = Lanczos(offsetY - fractionY, lanczosSize); 
                    for (int offsetX = -lanczosSize + 1; offsetX <= lanczosSize; offsetX++) 
                    { 
                        int column = Mathf.Clamp(baseColumn + offsetX, 0, sourceWidth - 1); 
                        float weight = Lanczos(offsetX - fractionX, lanczosSize) * weightY; 
                        weightSum += weight; 
                        sum += sourcePixels[row * sourceWidth + column] * weight; 
                    } 
                } 
                // Dividing by the summed weights normalises the result, because the sampled kernel
                // weights do not add up to exactly 1.
                scaledPixels[y * newWidth + x] = sum / weightSum; 
            } 
        } 
    } 
}
