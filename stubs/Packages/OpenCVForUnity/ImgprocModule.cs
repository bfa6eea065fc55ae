// Stand-in for OpenCVForUnity's ImgprocModule (Enox Software's OpenCV wrapper for Unity), written from what the
// program's scripts call: Imgproc.resize, with INTER_AREA doing real area averaging as OpenCV does when shrinking.
using System;
using OpenCVForUnity.CoreModule;

namespace OpenCVForUnity.ImgprocModule
{
    public static class Imgproc
    {
        internal const int INTER_NEAREST = 0;
        internal const int INTER_LINEAR = 1;
        public const int INTER_AREA = 3;

        /// <summary>
        /// Resizes src into dst (dst may be src). The size is dsize, or src's size times fx/fy when dsize is 0×0.
        /// INTER_AREA averages every source pixel a target pixel covers, weighted by the covered fraction; when the
        /// image grows on an axis it interpolates linearly on that axis. INTER_NEAREST picks the nearest pixel; any
        /// other method interpolates linearly (pixel centres aligned).
        /// </summary>
        public static void resize(Mat src, Mat dst, Size dsize, double fx, double fy, int interpolation)
        {
            if (src == null || dst == null) throw new ArgumentNullException(src == null ? "src" : "dst");
            if (src.empty()) throw new ArgumentException("resize: the source image is empty");
            int w = dsize != null ? (int)Math.Round(dsize.width) : 0;
            int h = dsize != null ? (int)Math.Round(dsize.height) : 0;
            if (w <= 0 || h <= 0)
            {
                if (fx <= 0 || fy <= 0) throw new ArgumentException("resize: neither a target size nor scale factors given");
                w = (int)Math.Round(src.cols() * fx);
                h = (int)Math.Round(src.rows() * fy);
            }
            if (w <= 0 || h <= 0) throw new ArgumentException("resize: the target size is empty");
            var result = Resized(src, w, h, interpolation);
            dst.Assign(result);
        }

        internal static Mat Resized(Mat src, int w, int h, int interpolation)
        {
            int sw = src.cols(), sh = src.rows(), cn = src.channels();
            var dst = new Mat(h, w, cn);
            if (w == sw && h == sh) { Buffer.BlockCopy(src.data, 0, dst.data, 0, src.data.Length); return dst; }
            Taps[] xs = Weights(sw, w, interpolation), ys = Weights(sh, h, interpolation);
            var row = new double[cn];
            for (int y = 0; y < h; y++)
            {
                var ty = ys[y];
                for (int x = 0; x < w; x++)
                {
                    var tx = xs[x];
                    Array.Clear(row, 0, cn);
                    for (int j = 0; j < ty.index.Length; j++)
                    {
                        int rowStart = ty.index[j] * sw;
                        double wy = ty.weight[j];
                        for (int i = 0; i < tx.index.Length; i++)
                        {
                            double wgt = wy * tx.weight[i];
                            int s = (rowStart + tx.index[i]) * cn;
                            for (int c = 0; c < cn; c++) row[c] += wgt * src.data[s + c];
                        }
                    }
                    int d = (y * w + x) * cn;
                    for (int c = 0; c < cn; c++) dst.data[d + c] = Saturate(row[c]);
                }
            }
            return dst;
        }

        internal static byte Saturate(double v) => v <= 0 ? (byte)0 : v >= 255 ? (byte)255 : (byte)Math.Round(v, MidpointRounding.AwayFromZero);

        /// <summary>The source pixels (and their weights, summing to 1) that make one target pixel on one axis.</summary>
        struct Taps { public int[] index; public double[] weight; }

        static Taps[] Weights(int srcSize, int dstSize, int interpolation)
        {
            var taps = new Taps[dstSize];
            double scale = (double)srcSize / dstSize;
            for (int d = 0; d < dstSize; d++)
            {
                if (interpolation == INTER_NEAREST)
                {
                    taps[d] = new Taps { index = new[] { Math.Min(srcSize - 1, (int)Math.Floor(d * scale)) }, weight = new[] { 1.0 } };
                }
                else if (interpolation == INTER_AREA && scale > 1)
                {
                    // The target pixel covers [d*scale, (d+1)*scale) of the source axis.
                    double start = d * scale, end = Math.Min(srcSize, (d + 1) * scale);
                    int first = (int)Math.Floor(start), last = Math.Min(srcSize - 1, (int)Math.Ceiling(end) - 1);
                    var index = new int[last - first + 1];
                    var weight = new double[index.Length];
                    double sum = 0;
                    for (int s = first; s <= last; s++)
                    {
                        double cover = Math.Min(end, s + 1) - Math.Max(start, s);
                        index[s - first] = s;
                        weight[s - first] = cover;
                        sum += cover;
                    }
                    for (int i = 0; i < weight.Length; i++) weight[i] /= sum;
                    taps[d] = new Taps { index = index, weight = weight };
                }
                else
                {
                    double pos = (d + 0.5) * scale - 0.5;
                    if (pos < 0) pos = 0;
                    int i0 = (int)Math.Floor(pos);
                    if (i0 >= srcSize - 1) { taps[d] = new Taps { index = new[] { srcSize - 1 }, weight = new[] { 1.0 } }; continue; }
                    double f = pos - i0;
                    taps[d] = new Taps { index = new[] { i0, i0 + 1 }, weight = new[] { 1 - f, f } };
                }
            }
            return taps;
        }
    }
}
