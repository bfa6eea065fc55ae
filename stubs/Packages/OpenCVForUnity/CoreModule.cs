// Stand-in for OpenCVForUnity's CoreModule (Enox Software's OpenCV wrapper for Unity), written from what the
// program's scripts call: Mat (8-bit pixel rows, top row first, as OpenCV holds them), MatOfByte (an encoded
// image buffer) and Size. Only 8-bit matrices are made here (CV_8UC1/3/4), which is all the callers use.
using System;

namespace OpenCVForUnity.CoreModule
{
    /// <summary>An image matrix: rows × cols pixels of 8-bit channels, top row first, channels interleaved.</summary>
    public class Mat : IDisposable
    {
        // Type numbers as OpenCV builds them: depth (CV_8U = 0) in the low 3 bits, channels - 1 above them.
        internal const int CV_8U = 0;
        internal static int MakeType(int channels) => CV_8U + ((channels - 1) << 3);

        internal byte[] data = new byte[0];
        int rowCount, colCount, typeValue = MakeType(1);

        public Mat() { }

        internal Mat(int rows, int cols, int channels) { Create(rows, cols, channels); }

        /// <summary>(Re)allocates the pixels, zeroed; the old contents are dropped.</summary>
        internal void Create(int rows, int cols, int channels)
        {
            if (rows < 0 || cols < 0) throw new ArgumentException("negative size");
            if (channels < 1 || channels > 4) throw new ArgumentException("unsupported channel count " + channels);
            rowCount = rows; colCount = cols; typeValue = MakeType(channels);
            data = new byte[rows * cols * channels];
        }

        /// <summary>Takes the pixels of another matrix (used when an operation writes into its own source).</summary>
        internal void Assign(Mat other)
        {
            rowCount = other.rowCount; colCount = other.colCount; typeValue = other.typeValue; data = other.data;
        }

        public int rows() => rowCount;
        public int cols() => colCount;
        public int width() => colCount;
        public int height() => rowCount;
        public int type() => typeValue;
        public int channels() => (typeValue >> 3) + 1;
        public long total() => (long)rowCount * colCount;
        public bool empty() => data == null || total() == 0;

        /// <summary>Releases the pixels; the matrix is empty afterwards.</summary>
        public void Dispose()
        {
            data = new byte[0];
            rowCount = colCount = 0;
        }

        public override string ToString() => "Mat [ " + rowCount + "*" + colCount + "*CV_8UC" + channels() + " ]";
    }

    /// <summary>A column of bytes (CV_8UC1, n rows × 1 col): the encoded-image buffer of imdecode/imencode.</summary>
    public class MatOfByte : Mat
    {
        public MatOfByte() { }
        public MatOfByte(params byte[] a) { fromArray(a); }

        public void fromArray(params byte[] a)
        {
            a = a ?? new byte[0];
            Create(a.Length, a.Length == 0 ? 0 : 1, 1);
            Buffer.BlockCopy(a, 0, data, 0, a.Length);
        }

        public byte[] toArray() => (byte[])data.Clone();
    }

    /// <summary>A width × height pair.</summary>
    public class Size
    {
        public double width, height;
        public Size() { }
        public Size(double width, double height) { this.width = width; this.height = height; }
        public override string ToString() => width + "x" + height;
    }
}

// Namespaces of the package that the scripts import without using a type from them.
namespace OpenCVForUnity.Calib3dModule { }
