/*
 * Extracts zip archives into a folder and packs folders into zip archives. There are three
 * extractors: one reads entries with SharpZipLib and can apply a password, one walks a .NET
 * ZipArchive serially, and one first checks every entry and creates folders on one thread, then
 * copies entries on up to four workers that each open their own archive. Each extractor appends
 * progress to a caller-owned log string, adds to a caller-owned counter and returns 1 on success
 * or a negative code. Packing walks a folder recursively into a SharpZipLib output stream, storing
 * already-compressed media and deflating everything else.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

using Unity.SharpZipLib.Zip;
using Unity.SharpZipLib.Core;

public class ZipManager : MonoBehaviour {

    private const int FastestCompressionLevel = 1;
    /// <summary>
    /// 64 KiB buffer used when copying source files into the archive being written.
    /// </summary>
    private const int ZipCopyBufferSize = 65536;
    /// <summary>
    /// 128 KiB buffer shared by both extraction copy loops.
    /// </summary>
    private const int ExtractCopyBufferSize = 131072;

    /// <summary>
    /// Extracts with SharpZipLib. It returns 1 on success, -42 for a Deflate64 entry, -43 for an
    /// entry that resolves outside the output folder, -40 when writing one entry fails and -41 for
    /// any other failure. Every failure stops at the first bad entry, and files written before it
    /// stay on disk. extractedCount grows by one per written file, so after a failure it still
    /// counts the earlier files.
    /// </summary>
    public static int ExtractZipContent(string fileZipPath, string password, string outputFolder, ref string log, ref int extractedCount, bool debugLogs = false) {
        if (debugLogs) {
            UnityEngine.Debug.Log("ExtractZipContent: " + fileZipPath + " outputFolder: " + outputFolder);
        }

        log += "\nExtractZipContent: " + fileZipPath
            + " outputFolder: " + outputFolder
            + " CodePage: " + ZipStrings.CodePage;

        try {
            // The output root is resolved to a full path before anything else, so the prefix check
            // below compares like with like.
            string outputRoot = LongPathDirectory.GetFullPathLong(outputFolder);
            LongPathDirectory.CreateDirectory(outputRoot);
            // Trimming and then appending one separator gives a prefix such as "C:\out\". With it,
            // a sibling folder such as "C:\outside\a.txt" fails the check, where the bare "C:\out"
            // would have let it pass.
            string outputRootWithSeparator = outputRoot.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            StringComparison pathComparison = StringComparison.OrdinalIgnoreCase;

            using (var zipFileStream = FileHelper.OpenRead(fileZipPath))
            using (var zipFile = new Unity.SharpZipLib.Zip.ZipFile(zipFileStream)) {
                    // An empty password leaves the archive unencrypted, so only entries without
                    // encryption can be read.
                    if (!string.IsNullOrEmpty(password)) {
                        zipFile.Password = password;
                    }

                    foreach (ZipEntry zipEntry in zipFile) {
                        // Directory entries are skipped, and the folders they name are created
                        // later from the parent paths of the file entries.
                        if (zipEntry.IsFile) {

                            // Deflate64 entries are rejected before any of their data is read.
                            // Entries earlier in the archive may already be written.
                            if (zipEntry.CompressionMethod == CompressionMethod.Deflate64) {
                                log += "\nError extracting zip file with Deflate64! -42.";
                                return -42;
                            }
                            string entryFileName = zipEntry.Name;
                            // Both slash styles are mapped to the platform separator, so names
                            // written on either platform split into folders.
                            string relativePath = entryFileName.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
                            string fullOutputPath = LongPathDirectory.GetFullPathLong(Path.Combine(outputRoot, relativePath));

                            // Example with root "C:\out": an entry "..\evil.txt" resolves to
                            // "C:\evil.txt", which lacks the "C:\out\" prefix and returns -43. A
                            // rooted name is rejected even if it happens to resolve inside the
                            // root.
                            if (Path.IsPathRooted(relativePath) || !fullOutputPath.StartsWith(outputRootWithSeparator, pathComparison))
                            {
                                log += "\nError extracting zip file: entry escapes extraction directory! -43, " + entryFileName;
                                UnityEngine.Debug.LogError("ExtractZipContent rejected unsafe entry: " + entryFileName);
                                return -43;
                            }

                            string directoryName = LongPathDirectory.GetParentDirectory(fullOutputPath);

                            if (debugLogs) {
                                UnityEngine.Debug.Log("ExtractZipContent. entryFileName: " +
                                          entryFileName +
                                          " zipEntry.IsUnicodeText: " +
                                              zipEntry.IsUnicodeText);
                            }

                            log += "\nExtractZipContent.entryFileName: " + entryFileName
                                + " CompressionMethod: " + zipEntry.CompressionMethod;

                            // Creating the parent folder here lets entries nested several levels
                            // deep be written without a separate directory entry.
                            if (!LongPathDirectory.DirectoryExists(directoryName)) {
                                LongPathDirectory.CreateDirectory(directoryName);
                            }
                            try {
                                // Read the compressed file from the ZIP archive...
                                using (var zipStream = zipFile.GetInputStream(zipEntry))
                                {
                                    if (debugLogs)
                                    {
                                        UnityEngine.Debug.Log("ExtractZipContent fullOutputPath: " + fullOutputPath);
                                    }
                                    log += "\nExtractZipContent fullOutputPath: " + fullOutputPath;
                                    // Write the decompressed file to disk
                                    using (var streamWriter = FileHelper.Create(fullOutputPath))
                                    {
                                        var buffer = new byte[ExtractCopyBufferSize];
                                        // The entry stream decrypts and inflates the data as it
                                        // copies, so a wrong password or corrupt data surfaces
                                        // here and returns -40.
                                        StreamUtils.Copy(zipStream, streamWriter, buffer);
                                    }

                                    extractedCount += 1;
                                }
                            }
                            catch (Exception error) {
                                if (debugLogs)
                                {
                                    UnityEngine.Debug.Log("Error extracting zip file -40: " + error.Message);
                                }
                                log += "\nError extracting zip file: -40, " + error.Message;

                                // Returning inside the loop leaves the remaining entries
                                // unextracted.
                                return -40;
                            }
                        }
                    }
                }
        }catch (Exception ex) {
            if (debugLogs)
            {
                UnityEngine.Debug.Log("ExtractZipContent exception: " + ex);
            }
            // Covers failures to open the archive, read its directory, resolve paths or create
            // folders.
            log += "\nError extracting zip file: -41, " + ex.Message;
            return -41;
        }
        return 1;
    }

    /// <summary>
    /// Runs the SharpZipLib extractor without debug logging. completed becomes true whenever the
    /// call returns, whatever the result, so callers must read the return code to learn whether it
    /// worked.
    /// </summary>
    public static int ExtractZipContentSpecificOutputFolder(string fileZipPath, string password, string outputFolder, ref string log, ref int extractedCount, out bool completed) {
        int result = ExtractZipContent(fileZipPath, password, outputFolder, ref log, ref extractedCount, false);
        completed = true;
        return result;
    }

    /// <summary>
    /// Runs the serial .NET ZipArchive extractor. completed is set to true regardless of the
    /// returned code.
    /// </summary>
    public static int ExtractZipContentSpecificOutputFolderDotNetZipArchive(
        string fileZipPath,
        string password,
        string outputFolder,
        ref string log,
        ref int extractedCount,
        out bool completed
    ) {
        int result = ExtractZipContentDotNetZipArchive(
            fileZipPath, password, outputFolder,
            ref log, ref extractedCount
        );
        completed = true;
        return result;
    }

    /// <summary>
    /// Passes CancellationToken.None, so this overload never returns the cancellation code -46.
    /// </summary>
    public static int ExtractZipContentSpecificOutputFolderDotNetZipArchiveParallel(string fileZipPath, string password, string outputFolder, ref string log, ref int extractedCount, out bool completed) {
        return ExtractZipContentSpecificOutputFolderDotNetZipArchiveParallel(fileZipPath, password, outputFolder, ref log, ref extractedCount, out completed, CancellationToken.None);
    }

    public static int ExtractZipContentSpecificOutputFolderDotNetZipArchiveParallel(
        string fileZipPath,
        string password,
        string outputFolder,
        ref string log,
        ref int extractedCount,
        out bool completed,
        CancellationToken cancellationToken
    ) {
        // completed is set only after the parallel extraction has fully returned, including after
        // cancellation or errors.
        int result = ExtractZipContentDotNetZipArchiveParallel(
            fileZipPath, password, outputFolder,
            ref log, ref extractedCount, cancellationToken
        );
        completed = true;
        return result;
    }

    /// <summary>
    /// Serial extraction through System.IO.Compression. It uses the same codes as the SharpZipLib
    /// version and adds -44 for a non-empty password, because ZipArchive cannot read encrypted
    /// entries.
    /// </summary>
    private static int ExtractZipContentDotNetZipArchive(string fileZipPath, string password, string outputFolder, ref string log,  ref int extractedCount)
    {
        log += "\nExtractZipContentDotNetZipArchive: " + fileZipPath + " outputFolder: " + outputFolder;

        if (!string.IsNullOrEmpty(password))
        {
            // This check runs before the archive is opened, so nothing is created on disk.
            log += "\nError extracting zip file: .NET ZipArchive does not support encrypted entries! -44.";
            return -44;
        }

        try {
            string outputRoot = LongPathDirectory.GetFullPathLong(outputFolder);
            LongPathDirectory.CreateDirectory(outputRoot);
            string outputRootWithSeparator = outputRoot.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            StringComparison pathComparison = StringComparison.OrdinalIgnoreCase;

            using (var zipFileStream = FileHelper.OpenRead(fileZipPath))
            using (var zipArchive = new ZipArchive(zipFileStream, ZipArchiveMode.Read)) {
                foreach (ZipArchiveEntry zipEntry in zipArchive.Entries) {
                    // An empty Name means the FullName ends in a slash, which marks a folder
                    // entry. Such entries are skipped.
                    if (!string.IsNullOrEmpty(zipEntry.Name)) {
                        string entryFileName = zipEntry.FullName;
                        string relativePath = entryFileName.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
                        string fullOutputPath = LongPathDirectory.GetFullPathLong(Path.Combine(outputRoot, relativePath));

                        if (Path.IsPathRooted(relativePath) || !fullOutputPath.StartsWith(outputRootWithSeparator, pathComparison))
                        {
                            log += "\nError extracting zip file: entry escapes extraction directory! -43, " + entryFileName;
                            UnityEngine.Debug.LogError("ExtractZipContentDotNetZipArchive rejected unsafe entry: " + entryFileName);
                            return -43;
                        }

                        string directoryName = LongPathDirectory.GetParentDirectory(fullOutputPath);
                        if (!LongPathDirectory.DirectoryExists(directoryName))
                        {
                            LongPathDirectory.CreateDirectory(directoryName);
                        }

                        try {
                            log += "\nExtractZipContentDotNetZipArchive fullOutputPath: " + fullOutputPath;
                            using (var zipStream = zipEntry.Open())
                            using (var streamWriter = FileHelper.Create(fullOutputPath))
                            {
                                // Decompression errors in this copy are caught below and reported
                                // as -40.
                                zipStream.CopyTo(streamWriter, ExtractCopyBufferSize);
                            }

                            extractedCount += 1;
                        } catch (Exception entryException) {
                            log += "\nError extracting zip file: -40, " + entryException.Message;
                            return -40;
                        }
                    }
                }
            }
        } catch (Exception ex) {
            log += "\nError extracting zip file: -41, " + ex.Message;
            return -41;
        }

        return 1;
    }

    /// <summary>
    /// Works in two phases. First a single-threaded pass checks each entry's path, rejects
    /// duplicate targets and creates all folders. Then parallel workers copy the data. Unlike the
    /// serial versions, a failed copy does not stop the others: failures are gathered and reported
    /// together as -40 once every worker has finished. Cancellation at any point returns -46.
    /// </summary>
    private static int ExtractZipContentDotNetZipArchiveParallel(
        string fileZipPath,
        string password,
        string outputFolder,
        ref string log,
        ref int extractedCount,
        CancellationToken cancellationToken
    ) {
        log += "\nExtractZipContentDotNetZipArchiveParallel: " + fileZipPath + " outputFolder: " + outputFolder;
        if (!string.IsNullOrEmpty(password))
        {
            log += "\nError extracting zip file: .NET ZipArchive does not support encrypted entries! -44.";
            return -44;
        }

        try
        {
            cancellationToken.ThrowIfCancellationRequested();

            string outputRoot = LongPathDirectory.GetFullPathLong(outputFolder);
            LongPathDirectory.CreateDirectory(outputRoot);
            string outputRootWithSeparator = outputRoot.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            StringComparison pathComparison = StringComparison.OrdinalIgnoreCase;

            // Duplicates are compared ignoring case, like the prefix check. Example: "A.txt" and
            // "a.txt" target the same path and return -45.
            StringComparer pathComparer = StringComparer.OrdinalIgnoreCase;
            List<ExtractionItem> extractionItems = new List<ExtractionItem>();
            HashSet<string> outputPaths = new HashSet<string>(pathComparer);

            using (var zipFileStream = FileHelper.OpenRead(fileZipPath))
            using (var zipArchive = new ZipArchive(zipFileStream, ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry zipEntry in zipArchive.Entries)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // Folder entries have an empty Name and produce no work item.
                    if (string.IsNullOrEmpty(zipEntry.Name))
                        continue;

                    string entryFileName = zipEntry.FullName;
                    string relativePath = entryFileName
                        .Replace('\\', Path.DirectorySeparatorChar)
                        .Replace('/', Path.DirectorySeparatorChar);

                    string fullOutputPath = LongPathDirectory.GetFullPathLong(Path.Combine(outputRoot, relativePath));
                    if (Path.IsPathRooted(relativePath) || !fullOutputPath.StartsWith(outputRootWithSeparator, pathComparison))
                    {
                        log += "\nError extracting zip file: entry escapes extraction directory! -43, " + entryFileName;
                        UnityEngine.Debug.LogError("ExtractZipContentDotNetZipArchiveParallel rejected unsafe entry: " + entryFileName);
                        return -43;
                    }

                    // Rejecting duplicate targets here keeps two workers from writing the same
                    // file at the same time.
                    if (!outputPaths.Add(fullOutputPath))
                    {
                        log += "\nError extracting zip file: multiple entries target the same output path! -45, " + entryFileName;
                        return -45;
                    }

                    // Folders are created in this serial pass, so the workers below only open
                    // files.
                    string directoryName = LongPathDirectory.GetParentDirectory(fullOutputPath);
                    if (!LongPathDirectory.DirectoryExists(directoryName))
                    {
                        LongPathDirectory.CreateDirectory(directoryName);
                    }

                    extractionItems.Add(new ExtractionItem(entryFileName, fullOutputPath));
                }
            }

            // Workers update this local counter with Interlocked, and it is copied into the ref
            // parameter once the loop has finished.
            int extractedFileCount = 0;
            object extractionErrorsLock = new object();
            List<string> extractionErrors = new List<string>();

            // Worker count is the processor count capped at four and never below one. For example,
            // 8 processors give 4 workers and 2 processors give 2.
            int workerCount = Math.Min(4, Math.Max(1, Environment.ProcessorCount));
            ParallelOptions parallelOptions = new ParallelOptions
            {
                MaxDegreeOfParallelism = workerCount,
                CancellationToken = cancellationToken
            };

            Parallel.ForEach(extractionItems, parallelOptions, extractionItem =>
            {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();

                // Each worker opens its own file stream and archive. One ZipArchive must not be
                // read from several threads at once.
                using (var zipFileStream = FileHelper.OpenRead(fileZipPath))
                using (var zipArchive = new ZipArchive(zipFileStream, ZipArchiveMode.Read))
                {
                    // The entry is looked up again by its FullName, because entries from the first
                    // pass belong to a stream that is already closed.
                    ZipArchiveEntry zipEntry = zipArchive.GetEntry(extractionItem.EntryName);
                    if (zipEntry == null)
                    {
                        throw new InvalidDataException(
                            "Entry disappeared: " + extractionItem.EntryName);
                    }

                    using (var zipStream = zipEntry.Open())
                    using (var streamWriter = FileHelper.Create(extractionItem.OutputPath))
                    {
                        CopyWithCancellation(zipStream, streamWriter, cancellationToken);
                    }
                }

                Interlocked.Increment(ref extractedFileCount);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown, so it stops the loop and leads to -46 instead of being
                // logged as a per-entry error.
                throw;
            }
            catch (Exception ex)
            {
                // The lock is needed because List is not safe when several workers add to it at
                // once.
                lock (extractionErrorsLock)
                {
                    extractionErrors.Add(
                        extractionItem.EntryName
                        + ": "
                        + ex.Message);
                }
            }
            });

            // Skipped when cancellation throws, so a cancelled run leaves extractedCount unchanged
            // even though some files may have been written.
            extractedCount += extractedFileCount;

            log += "\nExtractZipContentDotNetZipArchiveParallel workers: " + workerCount;

            // Paths are logged in archive order after all work is done, not in the order the
            // workers finished.
            foreach (ExtractionItem extractionItem in extractionItems)
            {
                log += "\nExtractZipContentDotNetZipArchiveParallel fullOutputPath: " + extractionItem.OutputPath;
            }

            if (extractionErrors.Count > 0)
            {
                log += "\nError extracting zip file: -40, "
                    + string.Join(" | ", extractionErrors);
                return -40;
            }
        }
        catch (OperationCanceledException)
        {
            log += "\nExtraction was cancelled. -46.";
            return -46;
        }
        catch (Exception ex)
        {
            log += "\nError extracting zip file: -41, " + ex.Message;
            return -41;
        }

        return 1;
    }

    /// <summary>
    /// Writes folderToZip into outputFolder/zipName.zip at the fastest deflate level and returns
    /// that path. The path is joined with "/" no matter which platform runs it.
    /// </summary>
    public string CompressDirectoryToDirectory(string folderToZip, string zipName, string outputFolder) {
        string zipFilePath = outputFolder + "/" + zipName + ".zip";
        Stopwatch stopwatch = Stopwatch.StartNew();
        using (ZipOutputStream zipStream = new ZipOutputStream(FileHelper.Create(zipFilePath))) {
            zipStream.SetLevel(1);
            AddFolderToZip(zipStream, folderToZip, string.Empty, zipFilePath);
            // Finish writes the archive's central directory. Without it, the file cannot be opened
            // as a zip.
            zipStream.Finish();
            zipStream.Close();
        }
        stopwatch.Stop();
        UnityEngine.Debug.Log("immerGenerator zipping took " + stopwatch.Elapsed.TotalSeconds.ToString("F3", CultureInfo.InvariantCulture) + " seconds. Output: " + zipFilePath);
        return zipFilePath;
    }

    /// <summary>
    /// Like the method above, except the archive is written inside the folder being zipped.
    /// AddFolderToZip therefore has to skip the archive itself.
    /// </summary>
    public string CompressDirectory(string folderToZip, string zipName) {
        string zipFilePath = folderToZip + "/" + zipName + ".zip";
        Stopwatch stopwatch = Stopwatch.StartNew();
        using (ZipOutputStream zipStream = new ZipOutputStream(FileHelper.Create(zipFilePath))) {
            zipStream.SetLevel(1);
            AddFolderToZip(zipStream, folderToZip, string.Empty, zipFilePath);
            zipStream.Finish();
            zipStream.Close();
        }
        stopwatch.Stop();
        UnityEngine.Debug.Log("immerGenerator zipping took " + stopwatch.Elapsed.TotalSeconds.ToString("F3", CultureInfo.InvariantCulture) + " seconds. Output: " + zipFilePath);
        return zipFilePath;
    }

    /// <summary>
    /// Adds the files of one folder first, then recurses into each subfolder depth first.
    /// entryFolder is the folder's name inside the archive and is empty at the top level.
    /// </summary>
    private void AddFolderToZip(ZipOutputStream zipStream, string folderToZip, string entryFolder, string zipFilePath) {
        string[] filePaths = LongPathDirectory.GetFiles (folderToZip);
        // Both paths are normalized to forward slashes and compared ignoring case, so the output
        // archive is not added to itself.
        string normalizedZipFilePath = zipFilePath.Replace ("\\", "/");
		for (int index = 0; index < filePaths.Length; ++index) {
			string filepath = filePaths[index].Replace ("\\", "/");
			if (!filepath.Equals(normalizedZipFilePath,StringComparison.OrdinalIgnoreCase)) {

				// Example: with entryFolder "sub/" and file "a.txt", the entry name is
				// "sub/a.txt". At the top level it is just "a.txt".
				ZipEntry zipEntry = new ZipEntry (Path.Combine (entryFolder, Path.GetFileName (filepath)));
				// The modification time and size are written into the entry header ahead of the
				// data.
				zipEntry.DateTime = FileHelper.GetLastWriteTime (filepath);
				zipEntry.Size = FileHelper.GetLength (filepath);
				// Improve speed by not compressing media files since they are often compressed already.
				if (IsAlreadyCompressedMedia (filepath)) {
					zipEntry.CompressionMethod = CompressionMethod.Stored;
				} else {
					zipEntry.CompressionMethod = CompressionMethod.Deflated;
				}

				zipStream.PutNextEntry (zipEntry);

				using (var srcStream = FileHelper.OpenRead (filepath)) {
					var buffer = new byte[ZipCopyBufferSize]; // 64KB buffer
					StreamUtils.Copy (srcStream, zipStream, buffer);
				}
				zipStream.CloseEntry ();
			}
		}

        string[] folderPaths = LongPathDirectory.GetDirectoryNames (folderToZip);
        foreach (string subFolder in folderPaths) {
			string folderpath = subFolder;
			// The trailing slash marks a folder entry, so empty folders are still kept. Nesting
			// gives names like "sub/inner/".
			string folderPath = Path.Combine (entryFolder, Path.GetFileName (folderpath) + "/");
			ZipEntry zipEntry = new ZipEntry (folderPath);

			zipStream.PutNextEntry (zipEntry);
			AddFolderToZip (zipStream, folderpath, folderPath, zipFilePath);
		}
    }

    /// <summary>
    /// Copies in ExtractCopyBufferSize chunks and checks the token after each read, before writing.
    /// A cancelled copy leaves a partly written file. The check after the loop reports cancellation
    /// that arrives during the last read.
    /// </summary>
    private static void CopyWithCancellation(Stream source, Stream destination, CancellationToken cancellationToken)
    {
        byte[] buffer = new byte[ExtractCopyBufferSize];
        int bytesRead;
        while ((bytesRead = source.Read(buffer, 0, buffer.Length)) > 0)
        {
            cancellationToken.ThrowIfCancellationRequested();
            destination.Write(buffer, 0, bytesRead);
        }
        cancellationToken.ThrowIfCancellationRequested();
    }

    /// <summary>
    /// Builds a name of the requested length from a 37-character set: 26 lowercase letters, an
    /// underscore and 10 digits. A length of zero gives an empty string, and a negative length
    /// fails when the array is created.
    /// </summary>
    public static string generateRandomFileName(int length) {
        System.Random random = new System.Random();
        char[] chars = new char[length];
        for (int index = 0; index < chars.Length; index++) {
            chars[index] = "abcdefghijklmnopqrstuvwxyz_0123456789"[random.Next("abcdefghijklmnopqrstuvwxyz_0123456789".Length)];
        }
        return new string(chars);
    }

    /// <summary>
    /// Pairs an entry's archive name with its checked output path. The serial pass builds these,
    /// and each parallel worker uses one to find its entry and target file.
    /// </summary>
    private sealed class ExtractionItem
    {
        public string EntryName;
        public string OutputPath;

        public ExtractionItem(string entryName, string outputPath)
        {
            EntryName = entryName;
            OutputPath = outputPath;
        }
    }

	/// <summary>
	/// Matches jpg, jpeg, png, mp3 and ogg in any letter case, then falls back to
	/// LocalGallery.isVideo for everything else.
	/// </summary>
	private static bool IsAlreadyCompressedMedia(string filePath) {
		string extension = Path.GetExtension(filePath);
		return extension.Equals(".jpg", StringComparison.OrdinalIgnoreCase) ||
			extension.Equals(".jpeg", StringComparison.OrdinalIgnoreCase) ||
			extension.Equals(".png", StringComparison.OrdinalIgnoreCase) ||
			extension.Equals(".mp3", StringComparison.OrdinalIgnoreCase) ||
			extension.Equals(".ogg", StringComparison.OrdinalIgnoreCase) ||
			LocalGallery.isVideo(filePath);
	}

}
