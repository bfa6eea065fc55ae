/*
 * Wraps file operations so that paths past the Windows length limits still work. Most methods
 * first ask NeedsLongPathHandlingForFile; when it says yes, the path goes through
 * PrepareWindowsPathForFile and then to a kernel32 call or a FileStream, and otherwise it goes
 * straight to the matching System.IO call. PrepareWindowsPathForFile expands the path with
 * GetFullPathSafe and resolves "." and ".." with NormalizePathSegments. It adds a "\\?\" or
 * "\\?\UNC\" prefix only when the path reaches 260 characters or its parent (from
 * GetParentDirectory) reaches 248. Native failures become .NET exceptions through
 * ThrowLastWin32Error, while the lowercase helpers catch exceptions, log through Unity's Debug and
 * return false, null or a default instead. No state is kept; every member is static.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;

#region Using Statements

using UnityEngine;
using System.Linq;

#endregion Using Statements

public class FileHelper : MonoBehaviour
{
	/// <summary>
	/// These duplicate the 260 and 248 limits that PrepareWindowsPathForFile and
	/// NeedsLongPathHandlingForFile write as literals, so a change must be made in both places.
	/// </summary>
	private const int MAX_PATH = 260;
	private const int MAX_DIRECTORY_PATH = 248;
	/// <summary>
	/// GetFileAttributesW returns this value when it fails, for example when the path does not
	/// exist.
	/// </summary>
	private const uint INVALID_FILE_ATTRIBUTES = 0xFFFFFFFF;
	private const uint FILE_ATTRIBUTE_DIRECTORY = 16;
	private const int ERROR_FILE_NOT_FOUND = 2;
	private const int ERROR_PATH_NOT_FOUND = 3;
	private const int ERROR_ACCESS_DENIED = 5;
	private const int ERROR_FILE_EXISTS = 80;
	private const int ERROR_ALREADY_EXISTS = 183;
	private const int ERROR_FILENAME_EXCED_RANGE = 206;

    // Ref: https://learn.microsoft.com/en-us/windows/win32/api/winbase/nf-winbase-copyfilew
    [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool CopyFileW(string lpExistingFileName, string lpNewFileName, bool bFailIfExists);

	/// <summary>
	/// The extern declarations set SetLastError, so Marshal.GetLastWin32Error reports their failure
	/// code only if it is read before any other P/Invoke runs.
	/// </summary>
	[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool DeleteFileW(string lpFileName);

	[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern uint GetFileAttributesW(string lpFileName);

	[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool GetFileAttributesExW(string lpFileName, GetFileExInfoLevels fInfoLevelId, out FileAttributeData lpFileInformation);

	public static void Delete(string path)
	{
		if (path == null) throw new ArgumentNullException(nameof(path));

		if (NeedsLongPathHandlingForFile(path))
		{
			// A missing file or a missing directory is ignored and not thrown, so deleting
			// something absent in the long-path branch is a no-op.
			if (!DeleteFileW(PrepareWindowsPathForFile(path)))
			{
				int error = Marshal.GetLastWin32Error();
				if (error != ERROR_FILE_NOT_FOUND && error != ERROR_PATH_NOT_FOUND)
				{
					ThrowWin32Error(error, path, null);
				}
			}
			return;
		}

		File.Delete(path);
	}

	public static void Copy(string sourceFileName, string destinationFileName, bool overwrite = false)
	{
		if (sourceFileName == null) throw new ArgumentNullException(nameof(sourceFileName));
		if (destinationFileName == null) throw new ArgumentNullException(nameof(destinationFileName));
		// The destination's parent folders are created before either branch runs, so a copy into a
		// new folder tree does not fail for a missing directory.
		EnsureParentDirectoryExists(destinationFileName);

		if (NeedsLongPathHandlingForFile(sourceFileName) || NeedsLongPathHandlingForFile(destinationFileName))
		{
			// The native call takes "fail if exists" and not "overwrite", so the flag is inverted:
			// overwrite=false makes an existing destination an error, which ThrowWin32Error maps
			// to IOException.
			if (!CopyFileW(PrepareWindowsPathForFile(sourceFileName), PrepareWindowsPathForFile(destinationFileName), !overwrite))
			{
				ThrowLastWin32Error(sourceFileName, destinationFileName);
			}
			return;
		}

		File.Copy(sourceFileName, destinationFileName, overwrite);
	}

    public static string getFilenameFromFilenameWithPath(string input)
    {
		// Both slash kinds are unified and trailing slashes dropped, so "a\b/c/" yields "c", and
		// an input made only of slashes yields an empty string.
		string trimmed = input.Replace('\\', '/').TrimEnd('/');
		if (string.IsNullOrEmpty(trimmed))
        {
			return string.Empty;
		}

		string[] parts = trimmed.Split(new[] { '/' }, StringSplitOptions.None);
		return parts.Last();
    }

	public static bool isFileStream(string input)
	{
		return input.StartsWith("file://", StringComparison.InvariantCultureIgnoreCase);
	}

	public static DateTime GetLastWriteTime(string path)
	{
		if (path == null) throw new ArgumentNullException(nameof(path));
		if (NeedsLongPathHandlingForFile(path))
		{
			FileAttributeData data;
			if (!GetFileAttributesExW(PrepareWindowsPathForFile(path), GetFileExInfoLevels.GetFileExInfoStandard, out data))
			{
				ThrowLastWin32Error(path);
			}
			// FILETIME stores the low half as a signed int; casting it to uint stops sign
			// extension from filling the high 32 bits when the low word's top bit is set.
			long fileTime = ((long)data.LastWriteTime.dwHighDateTime << 32) | (uint)data.LastWriteTime.dwLowDateTime;
			// FromFileTime converts to local time, matching what File.GetLastWriteTime returns in
			// the short-path branch.
			return DateTime.FromFileTime(fileTime);
		}
		return File.GetLastWriteTime(path);
	}

	/// <summary>
	/// Strips the file protocol from a URI.
	/// </summary>
	public static string getFilenameWithoutFileProtocol(string url)
	{
		// If we don't have the file protocol, just return the filename, otherwise it would get truncated
		if (!isFileStream(url))
			return url;
		// Remove "file://"
		return url.Substring(7);
	}

	/// <summary>
	/// A "jar:" prefix is the form a streaming asset path takes inside an Android package.
	/// </summary>
	public static bool isStreamingAsset(string input)
	{
		return input.StartsWith("jar:", StringComparison.InvariantCultureIgnoreCase);
	}

	public static byte[] ReadAllBytes(string path)
	{
		if (path == null) throw new ArgumentNullException(nameof(path));
		if (NeedsLongPathHandlingForFile(path))
		{
			using (FileStream stream = new FileStream(PrepareWindowsPathForFile(path), FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				// A byte array is indexed by int, so anything over int.MaxValue bytes cannot be
				// returned in one array.
				if (stream.Length > int.MaxValue)
				{
					throw new IOException("File is too large to be read into a single byte array.");
				}

				byte[] bytes = new byte[(int)stream.Length];
				int offset = 0;
				// Stream.Read may return fewer bytes than asked for, so reading repeats until the
				// array is full; a zero return before then means the file shrank while being read.
				while (offset < bytes.Length)
				{
					int read = stream.Read(bytes, offset, bytes.Length - offset);
					if (read <= 0)
					{
						throw new IOException("Unexpected end of file while reading bytes.");
					}
					offset += read;
				}
				return bytes;
			}
		}
		return File.ReadAllBytes(path);
	}

	public static bool deleteFile(string filePath)
	{
		try
		{
			// Exists returns false for directories and for null, so both are logged as "does not
			// exist" and give false without throwing.
			if (Exists(filePath))
			{
				Delete(filePath);
				return true;
			}
			else
			{
				Debug.Log("Tried deleteFile " + filePath + " but does not exist");
				return false;
			}
		}
		catch (Exception e)
		{
			Debug.Log("deleteFile failed: " + e.Message);
			return false;
		}
	}

	public static void WriteAllBytes(string path, byte[] bytes)
	{
		if (path == null) throw new ArgumentNullException(nameof(path));
		if (bytes == null) throw new ArgumentNullException(nameof(bytes));
		EnsureParentDirectoryExists(path);

		if (NeedsLongPathHandlingForFile(path))
		{
			// FileMode.Create truncates an existing file, so the result is the new bytes only, as
			// with File.WriteAllBytes.
			using (FileStream stream = new FileStream(PrepareWindowsPathForFile(path), FileMode.Create, FileAccess.Write, FileShare.Read))
			{
				stream.Write(bytes, 0, bytes.Length);
			}
			return;
		}

		File.WriteAllBytes(path, bytes);
	}

	/// <summary>
	/// Checks, in order: neither argument is blank, neither contains a ".." segment, the root is
	/// not a bare filesystem root, and the folder's full path lies strictly under the root. On
	/// success fullFolderPath is the resolved path that is later deleted. Example: root "C:\Data"
	/// and folder "C:\Data\Cache" pass, while "C:\DataOld" fails because the root is compared with
	/// a trailing separator.
	/// </summary>
	private static bool TryGetDeletableFolder(string rootFolder, string folderToDelete, out string fullFolderPath, out string rejectionReason)
	{
		fullFolderPath = null;
		rejectionReason = string.Empty;
		if (string.IsNullOrWhiteSpace(rootFolder) || string.IsNullOrWhiteSpace(folderToDelete))
		{
			rejectionReason = "The root and deletion folder must both be non-empty.";
			return false;
		}

		if (ContainsParentSegment(rootFolder) || ContainsParentSegment(folderToDelete))
		{
			rejectionReason = "Parent-directory ('..') path segments are not allowed.";
			return false;
		}

		// Trailing separators are trimmed so that "C:\Data\" and "C:\Data" compare equal and the
		// single separator added below is the only one.
		string fullRoot = LongPathDirectory.GetFullPathLong(rootFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
		fullFolderPath = LongPathDirectory.GetFullPathLong(folderToDelete).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

		StringComparison comparison = StringComparison.OrdinalIgnoreCase;
		string pathRoot = Path.GetPathRoot(fullRoot);
		string trimmedPathRoot = string.IsNullOrEmpty(pathRoot) ? string.Empty : pathRoot.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
		// For root "C:\", GetPathRoot gives "C:\", which trims to "C:", equal to the trimmed
		// fullRoot, so a whole drive is rejected.
		if (string.IsNullOrEmpty(fullRoot) || string.Equals(fullRoot, trimmedPathRoot, comparison))
		{
			rejectionReason = "A filesystem root cannot be used as the allowed deletion root.";
			return false;
		}

		string rootWithSeparator = fullRoot + Path.DirectorySeparatorChar;
		// Because a separator is required after the root, the root folder itself also fails this
		// test and can never be deleted through this check.
		if (!fullFolderPath.StartsWith(rootWithSeparator, comparison))
		{
			rejectionReason = "The deletion folder is not a strict child of the allowed root.";
			return false;
		}

		return true;
	}


	public static long GetLength(string path)
	{
		if (path == null) throw new ArgumentNullException(nameof(path));
		if (NeedsLongPathHandlingForFile(path))
		{
			FileAttributeData data;
			if (!GetFileAttributesExW(PrepareWindowsPathForFile(path), GetFileExInfoLevels.GetFileExInfoStandard, out data))
			{
				ThrowLastWin32Error(path);
			}

			// A directory can also answer GetFileAttributesExW, so it is rejected here with the
			// exception type FileInfo.Length throws for a directory path.
			if ((data.Attributes & FILE_ATTRIBUTE_DIRECTORY) != 0)
			{
				throw new UnauthorizedAccessException("Path refers to a directory, not a file: " + path);
			}

			return ((long)data.FileSizeHigh << 32) | data.FileSizeLow;
		}

		return new FileInfo(path).Length;
	}

	public static FileStream Create(string path)
	{
		if (path == null) throw new ArgumentNullException(nameof(path));
		// The path is always passed through PrepareWindowsPathForFile, so even a short relative
		// path is expanded to a full path before opening. FileShare.None keeps other handles off
		// the file until the stream is disposed.
		return new FileStream(PrepareWindowsPathForFile(path), FileMode.Create, FileAccess.Write, FileShare.None);
	}

	/// <summary>
	/// Turns a path under "Assets/Resources/" into the name Resources.Load expects. Example:
	/// "Assets/Resources/Foo/bar.png" has its dot at index 24 of 28, so extensionLength is 4 and
	/// Substring(17, 7) gives "Foo/bar". With no dot, the extension length is 0 and only the prefix
	/// is removed.
	/// </summary>
	public static string modifyStringForResourceLoading(string input) // Is Unity-specific (Resource folder)
	{
		int dotIndex = input.LastIndexOf('.');
		if (dotIndex == -1)
		{
			Debug.Log(System.Reflection.MethodBase.GetCurrentMethod().Name + " Did not find '.' in input: " + input);
			dotIndex = input.Length;
		}

		int extensionLength = input.Length - dotIndex; // Off by one is balanced with the .Substring
		int prefixLength = "Assets/Resources/".Length;
		return input.Substring(prefixLength, input.Length - prefixLength - extensionLength);
	}
	
	public static void getListOfFiles(string path, out string[] files, string searchPattern = null)
	{
		// On any exception the out array stays null and the error is only logged, so callers must
		// test for null and not for an empty array.
		files = null;

		try
		{
			if (searchPattern != null)
				files = LongPathDirectory.GetFiles(path, searchPattern);
			else
				files = LongPathDirectory.GetFiles(path);
		}
		catch (System.IO.DirectoryNotFoundException e)
		{
			Debug.Log("getListOfFiles. Directory not found: " + e.Message);
		}
		catch (System.UnauthorizedAccessException e)
		{
			Debug.Log("getListOfFiles. Unauthorized Access: " + e.Message);
		}
		catch (Exception e)
		{
			Debug.Log("getListOfFiles. Exception : " + e.Message);
		}

	}

	public static void getListOfFilesCaseInsensitive(string path, out List<string> files, string extension = null)
	{
		// Unlike getListOfFiles, the list is created first, so callers always get a list, which is
		// empty on error.
		files = new List<string>();
		string[] allFiles = null;

		try
		{
			allFiles = LongPathDirectory.GetFiles(path);
		}
		catch (DirectoryNotFoundException e)
		{
			Debug.Log("getListOfFilesCaseInsensitive. Directory not found: " + e.Message);
			return;
		}
		catch (UnauthorizedAccessException e)
		{
			Debug.Log("getListOfFilesCaseInsensitive. Unauthorized Access: " + e.Message);
			return;
		}
		catch (Exception e)
		{
			Debug.Log("getListOfFilesCaseInsensitive. Exception : " + e.Message);
			return;
		}

		if (allFiles != null)
		{
			for (int i = 0; i < allFiles.Length; i++)
			{
				if (!string.IsNullOrEmpty(extension))
				{
					// The extension is matched as a case-insensitive suffix of the whole path, so
					// ".PNG" and ".png" both match "a.png".
					if (allFiles[i].EndsWith(extension, StringComparison.OrdinalIgnoreCase)) files.Add(allFiles[i]);
				}
				else
				{
					files.Add(allFiles[i]);
				}
			}
		}
	}

	public static bool Exists(string path)
	{
		if (path == null) return false;
		if (!NeedsLongPathHandlingForFile(path)) return File.Exists(path);

		// Only the long-path branch calls the native API; a directory at the path gives false
		// here, just as File.Exists does for short paths.
		uint attributes = GetFileAttributesW(PrepareWindowsPathForFile(path));
		return attributes != INVALID_FILE_ATTRIBUTES && (attributes & FILE_ATTRIBUTE_DIRECTORY) == 0;
	}

	// Deleting folders is too dangerous if given arbitrary paths,
    // so the folder is required to be a strict descendant of the given root.
    public static bool deleteFolderInsideRoot(string rootFolder, string folderToDelete)
    {
        try
        {
			// The check and the delete both use the resolved fullFolderPath, so the folder removed
			// is the one that passed the root test.
			if (!TryGetDeletableFolder(rootFolder, folderToDelete, out string fullFolderPath, out string rejectionReason))
			{
				Debug.LogError("deleteFolderInsideRoot rejected deletion. " + rejectionReason + " Root: " + rootFolder + " Folder: " + folderToDelete);
				return false;
			}
			return LongPathDirectory.DirectoryExists(fullFolderPath) ? deleteFolder(fullFolderPath) : true;  // Missing folders are a no-op.
        }
        catch (Exception e)
        {
			Debug.LogError("deleteFolderInsideRoot failed before deletion. Root: " + rootFolder + " Folder: " + folderToDelete + " Error: " + e.Message);
            return false;
        }
    }

	private static bool ContainsParentSegment(string path)
	{
		// Both separator kinds are split on, so "a\..\b" and "a/../b" are both caught; a name like
		// "..a" is a normal segment and passes.
		foreach (string segment in path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.None))
		{
			if (segment == "..")
			{
				return true;
			}
		}

		return false;
	}
    
    public static bool deleteFolder(string path)
	{
		try
		{
			bool recursive = true;
			// Deletes the whole tree, including contents; any failure is logged and turned into
			// false.
			LongPathDirectory.DeleteDirectory(path, recursive);
			return true;
		}
		catch (Exception e)
		{
			Debug.Log("deleteFolder failed: " + e.Message);
			return false;
		}
	}

	public static bool isWebURL(string input)
	{
		return (input.StartsWith("http:", StringComparison.InvariantCultureIgnoreCase) || input.StartsWith("https:", StringComparison.InvariantCultureIgnoreCase));
	}

	/// <summary>
	/// Example: a 300-character "C:\..." path becomes "\\?\C:\...", and "\\server\share\..."
	/// becomes "\\?\UNC\server\share\...". The path is made absolute and "." and ".." are resolved
	/// first, since Windows does not normalize a path that carries the "\\?\" prefix. Paths under
	/// both limits come back full and normalized but without a prefix.
	/// </summary>
	public static string PrepareWindowsPathForFile(string path)
	{
		if (string.IsNullOrEmpty(path)) return path;

		string normalized = path.Replace('/', '\\');
		// Paths that already start with "\\?\" or "\\.\" are left as they are, apart from slash
		// conversion, after LongPathDirectory.ValidateNoDotSegments has been run on them.
		if (IsDevicePath(normalized))
		{
			LongPathDirectory.ValidateNoDotSegments(normalized, "path");
			return normalized;
		}

		normalized = NormalizePathSegments(GetFullPathSafe(normalized));

		string parent = GetParentDirectory(normalized) ?? string.Empty;
		if (normalized.Length < 260 && parent.Length < 248)
		{
			return normalized;
		}

		if (!normalized.StartsWith("\\\\", StringComparison.Ordinal))
		{
			return "\\\\?\\" + normalized;
		}

		return "\\\\?\\UNC\\" + normalized.Substring(2);
	}

	public static FileStream OpenRead(string path)
	{
		return Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
	}

	/// <summary>
	/// Returns the containing folder, or null when the path is a root or has no separator.
	/// Examples: "C:\a\b.txt" gives "C:\a", and "C:\b.txt" gives "C:\" with its separator kept.
	/// "\\server\share\f.txt" gives "\\server\share", while "\\server\share" alone gives null.
	/// Relative paths just drop their last segment.
	/// </summary>
	private static string GetParentDirectory(string path)
	{
		if (string.IsNullOrEmpty(path)) return null;

		string trimmed = path.Replace('/', '\\').TrimEnd('\\');
		if (string.IsNullOrEmpty(trimmed) || trimmed.StartsWith("\\\\.\\", StringComparison.OrdinalIgnoreCase))
		{
			return null;
		}

		int rootLength;
		bool isDriveRoot;

		if (trimmed.StartsWith("\\\\?\\UNC\\", StringComparison.OrdinalIgnoreCase))
		{
			rootLength = FindUncRootEnd(trimmed, 8);
			isDriveRoot = false;
		}
		else if (trimmed.StartsWith("\\\\?\\", StringComparison.OrdinalIgnoreCase))
		{
			// In "\\?\C:\", index 5 is the colon and index 6 the separator, so the drive root is 7
			// characters long; any other "\\?\" form gets -1 and yields null.
			rootLength = trimmed.Length >= 7 && trimmed[5] == ':' && trimmed[6] == '\\' ? 7 : -1;
			isDriveRoot = true;
		}
		else if (trimmed.StartsWith("\\\\", StringComparison.Ordinal))
		{
			rootLength = FindUncRootEnd(trimmed, 2);
			isDriveRoot = false;
		}
		else if (trimmed.Length >= 3 && trimmed[1] == ':' && trimmed[2] == '\\')
		{
			rootLength = 3;
			isDriveRoot = true;
		}
		else
		{
			int separatorIndex = trimmed.LastIndexOf('\\');
			return separatorIndex >= 0 ? trimmed.Substring(0, separatorIndex) : null;
		}

		if (rootLength < 0 || trimmed.Length <= rootLength)
		{
			return null;
		}

		int lastSeparator = trimmed.LastIndexOf('\\');
		// When the only separator is the one ending the drive root, that separator is kept so the
		// parent is "C:\" and not the drive-relative "C:".
		if (isDriveRoot && lastSeparator == rootLength - 1)
		{
			return trimmed.Substring(0, rootLength);
		}

		return lastSeparator >= rootLength ? trimmed.Substring(0, lastSeparator) : null;
	}

	/// <summary>
	/// Is Unity-specific (Resource folder).
	/// </summary>
	public static bool isResourceFile(string input)
	{
		if (input.StartsWith("Assets/Resources/", StringComparison.InvariantCultureIgnoreCase))
			return true;
		return false;
	}

	public static void EnsureParentDirectoryExists(string filePath)
	{
		string parent = GetParentDirectory(filePath);
		if (!string.IsNullOrEmpty(parent)) LongPathDirectory.CreateDirectory(parent);
	}

	public static bool NeedsLongPathHandlingForFile(string path)
	{
		if (string.IsNullOrEmpty(path)) return false;

		string normalized = path.Replace('/', '\\');
		// Length is measured on the path as given, after slash conversion only, before any
		// expansion to a full path.
		if (IsDevicePath(normalized) || normalized.Length >= 260)
		{
			return true;
		}

		string parent = GetParentDirectory(normalized);
		// A parent of 248 or more characters also forces long-path handling, even when the full
		// path is under 260.
		return !string.IsNullOrEmpty(parent) && !(parent.Length < 248);
	}

	
	public static bool createFolderIfItDoesNotExist(string folderPath)
	{
        if (!LongPathDirectory.DirectoryExists(folderPath))
        {
			try
			{
				LongPathDirectory.CreateDirectory(folderPath);
				// The result comes from checking again after creation, not from CreateDirectory
				// returning normally; any exception gives false.
				return LongPathDirectory.DirectoryExists(folderPath);
			}
			catch (Exception)
			{
				return false;
			}
        }
        else
        {
			return true;
        }
	}

	/// <summary>
	/// Splits off a drive ("C:\" or "C:") or UNC "\\server\share\" prefix, then drops empty and "."
	/// segments and lets each ".." remove the segment before it. Example: "C:\a\.\b\..\c" gives
	/// "C:\a\c". A ".." that would climb above a rooted prefix is dropped, but in a relative path
	/// it is kept.
	/// </summary>
	private static string NormalizePathSegments(string path)
	{
		if (string.IsNullOrEmpty(path)) return path;

		string prefix = string.Empty;
		string rest = path;

		if (rest.StartsWith("\\\\", StringComparison.Ordinal))
		{
			int serverEnd = rest.IndexOf('\\', startIndex: 2);
			if (serverEnd < 0)
			{
				// A UNC path with no separator after the server name is returned unchanged.
				return rest;
			}

			int shareEnd = rest.IndexOf('\\', serverEnd + 1);
			if (shareEnd < 0)
			{
				prefix = rest;
				rest = string.Empty;
			}
			else
			{
				prefix = rest.Substring(startIndex: 0, length: shareEnd + 1);
				rest = rest.Substring(shareEnd + 1);
			}
		}
		else if (rest.Length >= 2 && rest[1] == ':')
		{
			if (rest.Length >= 3 && rest[2] == '\\')
			{
				prefix = rest.Substring(0, 3);
				rest = rest.Substring(3);
			}
			else
			{
				prefix = rest.Substring(0, 2);
				// For a drive-relative "C:x", the prefix is only "C:", and the return below joins
				// it without adding a separator, giving "C:x".
				rest = rest.Substring(2).TrimStart('\\');
			}
		}

		string[] segments = rest.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
		List<string> keptSegments = new List<string>(segments.Length);

		foreach (string segment in segments)
		{
			if (segment == ".")
			{
				continue;
			}

			if (segment == "..")
			{
				if (keptSegments.Count > 0 && keptSegments[keptSegments.Count - 1] != "..")
				{
					keptSegments.RemoveAt(keptSegments.Count - 1);
				}
				else if (string.IsNullOrEmpty(prefix))
				{
					keptSegments.Add(segment);
				}
				continue;
			}

			keptSegments.Add(segment);
		}

		string joined = string.Join("\\", keptSegments.ToArray());

		if (string.IsNullOrEmpty(prefix))
			return joined;

		if (prefix.EndsWith("\\", StringComparison.Ordinal) || prefix.EndsWith(":", StringComparison.Ordinal))
			return prefix + joined;

		if (!string.IsNullOrEmpty(joined))
			return prefix + "\\" + joined;

		return prefix;
	}

	public static FileStream Open(string path, FileMode mode, FileAccess access)
	{
		if (path == null) throw new ArgumentNullException(nameof(path));

		if (NeedsLongPathHandlingForFile(path))
		{
			// This overload uses FileStream's default sharing for the access asked for, while the
			// four-argument overload sets sharing explicitly.
			return new FileStream(PrepareWindowsPathForFile(path), mode, access);
		}

		return new FileStream(path, mode, access);
	}

	/// <summary>
	/// Returns the index of the separator that ends the share name, or the path length when the
	/// share is the last segment, or -1 when no separator follows the server name. For
	/// "\\server\share\f", searching from 2 gives 14.
	/// </summary>
	private static int FindUncRootEnd(string path, int startIndex)
	{
		int serverEnd = path.IndexOf('\\', startIndex);
		if (serverEnd < 0)
		{
			return -1;
		}

		int shareEnd = path.IndexOf('\\', serverEnd + 1);
		if (shareEnd >= 0)
		{
			return shareEnd;
		}

		return path.Length;
	}

	public static void getListOfFolders(string path, out string[] folders)
	{
		// As with getListOfFiles, folders is left null on any caught exception.
		folders = null;

		try
		{
			folders = LongPathDirectory.GetDirectoryNames(path);
		}
		catch (DirectoryNotFoundException e)
		{
			Debug.Log("getListOfFolders. Directory not found: " + e.Message);
		}
		catch (UnauthorizedAccessException e)
		{
			Debug.Log("getListOfFolders. Unauthorized Access: " + e.Message);
		}
		catch (Exception e)
		{
			Debug.Log("getListOfFolders. Exception : " + e.Message);
		}

	}

	private static void ThrowLastWin32Error(string path, string otherPath = null)
	{
		int error = Marshal.GetLastWin32Error();
		ThrowWin32Error(error, path, otherPath);
	}

	private static bool IsDevicePath(string path)
	{
		return path.StartsWith("\\\\?\\", StringComparison.Ordinal) || path.StartsWith("\\\\.\\", StringComparison.Ordinal);
	}

	/// Wrapper for getting the last modified time of a file.
	public static DateTime getFileDate(string filePath)
	{
		// On a missing file or any exception, the result is default(DateTime), so callers cannot
		// tell failure apart from that value.
		DateTime date = default(DateTime);
		try
		{
			if (Exists(filePath))
			{
				date = GetLastWriteTime(filePath);
				return date;
			}
			else
			{
				Debug.Log("File not found.");
			}
		}
		catch (Exception e)
		{
			Debug.Log("Error: " + e.Message);
		}
		return date;
	}

	public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share)
	{
		if (path == null) throw new ArgumentNullException(nameof(path));
		if (NeedsLongPathHandlingForFile(path))
		{
			return new FileStream(PrepareWindowsPathForFile(path), mode, access, share);
		}

		return File.Open(path, mode, access, share);
	}

    /// <summary>
    /// Tries Path.GetFullPath first and uses the manual rules below only if it throws.
    /// Drive-relative "D:x" resolves against the current directory when it is on drive D, and
    /// otherwise against "D:\". A bare "D:" becomes "D:\". A path starting with one backslash is
    /// placed under the current drive's root, and other relative paths are combined with the
    /// current directory.
    /// </summary>
    private static string GetFullPathSafe(string path)
    {
		/// Newer PC's support long path names.  Ref: https://learn.microsoft.com/en-us/windows/win32/fileio/enabling-long-paths-in-windows-10-version-1607-and-later
		try
		{
			return System.IO.Path.GetFullPath(path);
		}
		catch
		{
		}

		bool isRooted;
		if (path.Length >= 2 && path[1] == ':')
		{
			if (path.Length == 2 || (path.Length >= 3 && path[2] != '\\'))
			{
				string currentDirectory = System.IO.Directory.GetCurrentDirectory();
				string driveDirectory = currentDirectory.Length >= 2 && currentDirectory[1] == ':'
					&& char.ToUpperInvariant(currentDirectory[0]) == char.ToUpperInvariant(path[0])
					? currentDirectory
					: char.ToUpperInvariant(path[0]) + ":\\";
				string remainder = path.Substring(2).TrimStart('\\');
				return string.IsNullOrEmpty(remainder)
					? char.ToUpperInvariant(path[0]) + ":\\"
					: driveDirectory.TrimEnd('\\') + "\\" + remainder;
			}
		}

		if (path.Length > 0 && path[0] == '\\')
		{
			if (path.Length <= 1 || path[1] != '\\')
			{
				string currentRoot = System.IO.Path.GetPathRoot(System.IO.Directory.GetCurrentDirectory());
				// If the current directory has no root, "C:\" is used as the root.
				return (string.IsNullOrEmpty(currentRoot) ? "C:\\" : currentRoot) + path.TrimStart('\\');
			}
		}

		try
		{
			isRooted = System.IO.Path.IsPathRooted(path);
		}
		catch
		{
			isRooted = false;
		}
		if (!isRooted)
		{
			string combined = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), path);
			try
			{
				return System.IO.Path.GetFullPath(combined);
			}
			catch
			{
				return combined;
			}
		}

		return path;
    }
        
	/// <summary>
	/// Maps the common Win32 codes to the .NET exception types System.IO would throw for them; any
	/// other code becomes an IOException naming both paths when a second path is given.
	/// </summary>
	private static void ThrowWin32Error(int errorCode, string path, string otherPath = null)
	{
		if (errorCode == ERROR_FILENAME_EXCED_RANGE)
		{
			throw new PathTooLongException();
		}

		if (errorCode == ERROR_ACCESS_DENIED)
		{
			throw new UnauthorizedAccessException();
		}

		if (errorCode == ERROR_FILE_NOT_FOUND)
		{
			throw new FileNotFoundException(null, path);
		}

		if (errorCode == ERROR_PATH_NOT_FOUND)
		{
			throw new DirectoryNotFoundException();
		}

		if (errorCode == ERROR_ALREADY_EXISTS || errorCode == ERROR_FILE_EXISTS)
		{
			throw new IOException("Destination already exists.");
		}

		string target = otherPath == null ? path : path + " -> " + otherPath;

		throw new IOException("Win32 IO error (" + errorCode.ToString() + ") for: " + target);
	}

	/// <summary>
	/// Field order and types follow the native WIN32_FILE_ATTRIBUTE_DATA layout that
	/// GetFileAttributesExW fills, so reordering or retyping a field would corrupt the values read
	/// through the out parameter.
	/// </summary>
	private struct FileAttributeData
	{
		public uint Attributes;
		public System.Runtime.InteropServices.ComTypes.FILETIME CreationTime;
		public System.Runtime.InteropServices.ComTypes.FILETIME LastAccessTime;
		public System.Runtime.InteropServices.ComTypes.FILETIME LastWriteTime;
		public uint FileSizeHigh;
		public uint FileSizeLow;
	}

	private enum GetFileExInfoLevels : int
	{
		/// <summary>
		/// Only the standard information level is declared, which is the one that fills
		/// FileAttributeData.
		/// </summary>
		GetFileExInfoStandard = 0,
	}

}
