/*
 * Streams an HTTP download straight into a file through Unity's script download handler and counts
 * the bytes written for progress reporting. The constructor opens the file fresh or in append
 * mode. When appending, the count starts at the existing file size, so a resumed download reports
 * cumulative totals. ReceiveData writes each chunk and keeps the first four bytes once. Dispose
 * closes the stream before the base cleanup.
 */
using UnityEngine;
using System.IO;
using UnityEngine.Networking;

public class FileDownloadHandler : DownloadHandlerScript
{
    private FileStream fileStream;
    private string filePath;
    public long BytesReceived = 0;
    public long ContentLength = 0;
    /// <summary>
    /// Filled from the first chunk holding at least four bytes, and null until one arrives.
    /// </summary>
    public byte[] LeadingBytes = null;

    public void SetContentLength1(long length)
    {
        ContentLength = length;
    }

    protected override bool ReceiveData(byte[] data, int dataLength)
    {
        if (data == null || data.Length < 1)
        {
            Debug.Log("No data received");
            // Returning false tells UnityWebRequest to abort the transfer.
            return false;
        }

        if (LeadingBytes == null && dataLength >= 4)
        {
            LeadingBytes = new byte[4];
            System.Array.Copy(data, LeadingBytes, 4);
        }

        // Writes only dataLength bytes, because the data buffer can be longer than the valid part.
        fileStream.Write(data, 0, dataLength);
        BytesReceived += dataLength;
        return true;
    }

    protected override void CompleteContent()
    {
        Debug.Log("Download complete!");
    }

    public float GetProgressEstimate2(long offset)
    {
        if (ContentLength > 0)
        {
            // For a resumed download, offset is added to the total. With 500 bytes already on
            // disk, a reported length of 1500 and offset 500, receiving 1000 gives 0.5.
            return (float)BytesReceived / (float)(ContentLength + offset);
        }
        return 0f;
    }

    public float GetMegabytesReceived()
    {
        // Divides by 1024 × 1024, so the result is in mebibytes.
        return BytesReceived / 1.048576E+06f;
    }

    public float GetProgress3()
    {
        if (ContentLength > 0)
        {
            return (float)BytesReceived / (float)ContentLength;
        }
        return 0f;
    }

    protected override void ReceiveContentLength(int length)
    {
        // Overwrites any value set earlier through SetContentLength1.
        ContentLength = length;
    }

    public override void Dispose()
    {
        if (fileStream != null)
        {
            fileStream.Close();
            fileStream = null;
        }
        base.Dispose();
    }

    public FileDownloadHandler(string path, bool append = false)
    {
        filePath = path;
        if (append && FileHelper.Exists(filePath))
        {
            fileStream = FileHelper.Open(filePath, FileMode.Append, FileAccess.Write);
            BytesReceived = fileStream.Length;
        }
        else
        {
            fileStream = FileHelper.Open(filePath, FileMode.Create, FileAccess.Write);
            BytesReceived = 0;
        }
    }
}
