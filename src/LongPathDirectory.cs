/*
 * Provides directory creation, deletion, listing, existence and parent lookup that switch from
 * System.IO to Win32 wide-character calls when a path is long or already carries a \\?\ or \\.\
 * prefix. Each public method asks NeedsLongPath first, except recursive deletion, which always
 * uses native calls. Native paths are made absolute by ResolveFullPath and NormalizeDotSegments,
 * then prefixed by ToExtendedPath. ToDisplayPath turns them back into the unprefixed form that
 * listed entries are joined to. After a failing call, Win32 errors are read with GetLastWin32Error
 * and turned into .NET exceptions by ThrowWin32Error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;

public static partial class LongPathDirectory {
	[DllImport("kernel32.dll", EntryPoint = "FindNextFileW", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool FindNextFileW(IntPtr findHandle, out FindData findData);

	[DllImport("kernel32.dll", EntryPoint = "GetFileAttributesW", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern uint GetFileAttributesW(string fileName);

	/// <summary>
	/// These two limits are compared against path length by NeedsLongPath and ToExtendedPath.
	/// </summary>
	private const int MaxPath = 260;

	private const int MaxDirectoryPath = 248;

	/// <summary>
	/// FindFirstFileW returns this handle on failure; GetEntriesLong and DeleteDirectoryRecursive
	/// test for it before they enumerate.
	/// </summary>
	private static readonly IntPtr InvalidHandleValue = new IntPtr(-1);

	[DllImport("kernel32.dll", EntryPoint = "FindFirstFileW", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern IntPtr FindFirstFileW(string fileName, out FindData findData);

	[DllImport("kernel32.dll", EntryPoint = "RemoveDirectoryW", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool RemoveDirectoryW(string pathName);

	[DllImport("kernel32.dll", EntryPoint = "FindClose", SetLastError = true)]
	private static extern bool FindClose(IntPtr findHandle);

	[DllImport("kernel32.dll", EntryPoint = "CreateDirectoryW", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool CreateDirectoryW(string pathName, IntPtr securityAttributes);

	[DllImport("kernel32.dll", EntryPoint = "DeleteFileW", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool DeleteFileW(string fileName);

	[DllImport("kernel32.dll", EntryPoint = "SetFileAttributesW", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool SetFileAttributesW(string fileName, uint fileAttributes);

	/// <summary>
	/// GetFileAttributesW returns this when a path cannot be queried. Every attribute check tests
	/// for it first, so that its set bits are not read as directory or read-only flags.
	/// </summary>
	private const uint InvalidFileAttributes = 4294967295u;

	private const uint FileAttributeReadOnly = 1u;

	private const uint FileAttributeDirectory = 16u;

	private const uint FileAttributeReparsePoint = 1024u;

	/// <summary>
	/// These error codes are compared with GetLastWin32Error results, and ThrowWin32Error maps them
	/// to exception types.
	/// </summary>
	private const int ErrorFileNotFound = 2;

	private const int ErrorPathNotFound = 3;

	private const int ErrorAccessDenied = 5;

	private const int ErrorNoMoreFiles = 18;

	private const int ErrorFileExists = 80;

	private const int ErrorAlreadyExists = 183;

	private const int ErrorFilenameExceedRange = 206;

	/// <summary>
	/// Only backslash forms match, so callers replace '/' with '\' before calling.
	/// </summary>
	private static bool IsExtendedOrDevicePath(string path) {
		return path.StartsWith("\\\\?\\", StringComparison.Ordinal) || path.StartsWith("\\\\.\\", StringComparison.Ordinal);
	}

	/// <summary>
	/// Returns false for a file with the same name, which lets CreateDirectoryChain tell a real
	/// clash from a harmless already-exists error.
	/// </summary>
	private static bool IsExistingDirectory(string extendedPath) {
		var attributes = GetFileAttributesW(extendedPath);
		return attributes != InvalidFileAttributes && (attributes & FileAttributeDirectory) != 0;
	}

	public static void CreateDirectory(string path) {
		if (path == null)
			throw new ArgumentNullException("path");
		if (!NeedsLongPath(path))
			Directory.CreateDirectory(path);
		else
			CreateDirectoryChain(ToExtendedPath(path));
	}

	/// <summary>
	/// Tries the target first and climbs only on path-not-found, recursing so ancestors are created
	/// root-first. Example: for \\?\C:\a\b with C:\a missing, the first CreateDirectoryW fails with
	/// 3, the recursion creates \\?\C:\a, and the retry then creates b.
	/// </summary>
	private static void CreateDirectoryChain(string extendedPath) {
		// TrimTrailingSeparator keeps the backslash on drive roots, so the existence check and
		// GetParentPath see a consistent name.
		extendedPath = TrimTrailingSeparator(extendedPath);
		if (string.IsNullOrEmpty(extendedPath))
			return;
		if (IsExistingDirectory(extendedPath))
			return;
		if (CreateDirectoryW(extendedPath, System.IntPtr.Zero))
			return;
		var lastError = Marshal.GetLastWin32Error();
		// An already-exists error counts as success only if the item is a directory; a file with
		// that name falls through to the throw.
		if (lastError == ErrorAlreadyExists || lastError == ErrorFileExists) {
			if (IsExistingDirectory(extendedPath))
				return;
		}
		if (lastError == 3) {
			// PATH_NOT_FOUND：父目录缺失，先建父链再重试
			var parent = GetParentPath(extendedPath);
			// With no usable parent (a root was reached or the form is not parseable), the
			// original error is reported.
			if (string.IsNullOrEmpty(parent) || parent == extendedPath)
				ThrowWin32Error(lastError, extendedPath);
			CreateDirectoryChain(parent);
			if (CreateDirectoryW(extendedPath, System.IntPtr.Zero))
				return;
			// The error is read again from the retry, not from the parent's creation.
			lastError = Marshal.GetLastWin32Error();
			if (lastError == ErrorAlreadyExists || lastError == ErrorFileExists) {
				if (IsExistingDirectory(extendedPath))
					return;
			}
		}
		ThrowWin32Error(lastError, extendedPath);
	}

	/// <summary>
	/// Long paths return an absolute, dot-free, unprefixed form, and short ones use
	/// Path.GetFullPath.
	/// </summary>
	public static string GetFullPathLong(string path) {
		if (path == null)
			throw new ArgumentNullException("path");
		if (NeedsLongPath(path))
			return ToDisplayPath(path);
		return Path.GetFullPath(path);
	}

	private static string[] GetEntries(string path, string searchPattern, bool includeFiles, bool includeDirectories) {
		if (path == null)
			throw new ArgumentNullException("path");
		if (searchPattern == null)
			throw new ArgumentNullException("searchPattern");
		// The pattern is appended to the directory for FindFirstFileW, so a separator in it would
		// search a different directory.
		if (searchPattern.IndexOfAny(new[] { '\\', '/' }) >= 0)
			throw new ArgumentException("Search pattern cannot contain directory separators.", "searchPattern");
		if (NeedsLongPath(path))
			return GetEntriesLong(path, searchPattern, includeFiles, includeDirectories);
		// Short paths pick the System.IO call that matches the flags, top level only. The final
		// branch returns directories whenever includeFiles is false.
		if (includeFiles && includeDirectories)
			return Directory.GetFileSystemEntries(path, searchPattern, SearchOption.TopDirectoryOnly);
		if (includeFiles)
			return Directory.GetFiles(path, searchPattern, SearchOption.TopDirectoryOnly);
		return Directory.GetDirectories(path, searchPattern, SearchOption.TopDirectoryOnly);
	}

	/// <summary>
	/// Only the read-only bit is removed and the other attributes are kept. A failed
	/// SetFileAttributesW is ignored, so the following delete reports any error.
	/// </summary>
	private static void ClearReadOnly(string extendedPath) {
		var attributes = GetFileAttributesW(extendedPath);
		if (attributes != InvalidFileAttributes && (attributes & FileAttributeReadOnly) != 0)
			SetFileAttributesW(extendedPath, attributes & ~FileAttributeReadOnly);
	}

	/// <summary>
	/// Path.GetFullPath is tried first; if it throws, the path is resolved by the manual rules
	/// below.
	/// </summary>
	private static string ResolveFullPath(string path) {
		try {
			return Path.GetFullPath(path);
		} catch {
		}
		// Drive-relative forms such as "D:x" or "D:" resolve against the current directory when it
		// is on the same drive, and otherwise against that drive's root. Example: with current
		// directory C:\work, "c:sub" gives C:\work\sub and "D:sub" gives D:\sub.
		if (path.Length >= 2 && path[1] == ':' && (path.Length == 2 || path[2] != '\\')) {
			var currentDirectory = Directory.GetCurrentDirectory();
			var driveRoot = char.ToUpperInvariant(path[0]) + ":\\";
			var baseDirectory = currentDirectory.Length >= 2 && currentDirectory[1] == ':' && char.ToUpperInvariant(currentDirectory[0]) == char.ToUpperInvariant(path[0]) ? currentDirectory : driveRoot;
			var relative = path.Substring(2).TrimStart('\\');
			if (!string.IsNullOrEmpty(relative))
				return baseDirectory.TrimEnd('\\') + "\\" + relative;
			return driveRoot;
		}
		// A single leading backslash (not UNC) is taken from the root of the current directory, or
		// from "C:\" if no root is found.
		if (path.Length > 0 && path[0] == '\\' && (path.Length <= 1 || path[1] != '\\')) {
			var root = Path.GetPathRoot(Directory.GetCurrentDirectory());
			return (string.IsNullOrEmpty(root) ? "C:\\" : root) + path.TrimStart('\\');
		}
		// If IsPathRooted accepts the path, it is returned unchanged; if IsPathRooted throws, the
		// path is treated as relative. Relative paths are joined to the current directory and
		// resolved again, and the raw join is kept if that resolution throws.
		bool isRooted;
		try {
			isRooted = Path.IsPathRooted(path);
		} catch {
			isRooted = false;
		}
		if (isRooted)
			return path;
		var combined = Path.Combine(Directory.GetCurrentDirectory(), path);
		try {
			return Path.GetFullPath(combined);
		} catch {
			return combined;
		}
	}

	/// <summary>
	/// Inserts one backslash unless the directory already ends with one, so "C:\" plus "a" gives
	/// "C:\a".
	/// </summary>
	private static string CombinePath(string directoryPath, string name) {
		if (!directoryPath.EndsWith("\\", StringComparison.Ordinal))
			return directoryPath + "\\" + name;
		return directoryPath + name;
	}

	public static string[] GetDirectoryNames(string path) {
		return GetEntries(path, "*", false, true);
	}

	/// <summary>
	/// Takes the parent textually, never climbing above a drive root or UNC share, and returns null
	/// at a root. Example: "\\?\C:\a\b" gives "\\?\C:\a". "\\?\C:\a" gives "\\?\C:\" because its
	/// last separator sits at rootLength-1. "\\?\C:\" trims to length 6, which is not longer than
	/// 7, so it gives null.
	/// </summary>
	private static string GetParentPath(string path) {
		var trimmed = path.TrimEnd('\\');
		// Device paths (\\.\) have no parent here.
		if (string.IsNullOrEmpty(trimmed) || trimmed.StartsWith("\\\\.\\", StringComparison.OrdinalIgnoreCase))
			return null;
		int rootLength;
		bool isDriveRoot;
		if (trimmed.StartsWith("\\\\?\\UNC\\", StringComparison.OrdinalIgnoreCase)) {
			rootLength = FindUncRootEnd(trimmed, 8);
			isDriveRoot = false;
		} else if (trimmed.StartsWith("\\\\?\\", StringComparison.OrdinalIgnoreCase)) {
			// A \\?\ path must have a drive form like \\?\C:\; any other form gets -1 and
			// therefore null.
			rootLength = trimmed.Length >= 7 && trimmed[5] == ':' && trimmed[6] == '\\' ? 7 : -1;
			isDriveRoot = true;
		} else if (trimmed.StartsWith("\\\\", StringComparison.Ordinal)) {
			// For \\server\share\a, the root ends at the separator after the share, so the parent
			// is \\server\share and that share's own parent is null.
			rootLength = FindUncRootEnd(trimmed, 2);
			isDriveRoot = false;
		} else if (trimmed.Length >= 3 && trimmed[1] == ':' && trimmed[2] == '\\') {
			rootLength = 3;
			isDriveRoot = true;
		} else {
			// Plain relative forms are cut at the last backslash, or give null if there is none.
			var separator = trimmed.LastIndexOf('\\');
			if (separator >= 0)
				return trimmed.Substring(0, separator);
			return null;
		}
		if (rootLength < 0 || trimmed.Length <= rootLength)
			return null;
		var lastSeparator = trimmed.LastIndexOf('\\');
		if (isDriveRoot && lastSeparator == rootLength - 1)
			return trimmed.Substring(0, rootLength);
		if (lastSeparator >= rootLength)
			return trimmed.Substring(0, lastSeparator);
		return null;
	}

	private static string JoinEntryPath(string directoryPath, string name) {
		return CombinePath(directoryPath, name);
	}

	/// <summary>
	/// A recursive delete is always native, even for a short path. A reparse point at the top is
	/// removed as a link, so its target's contents are kept. A non-recursive delete of a short path
	/// uses Directory.Delete.
	/// </summary>
	public static void DeleteDirectory(string path, bool recursive = false) {
		if (path == null)
			throw new ArgumentNullException("path");
		var extendedPath = TrimTrailingSeparator(ToExtendedPath(path));
		if (recursive) {
			var attributes = GetFileAttributesW(extendedPath);
			// The failed GetFileAttributesW call left its error pending, so ThrowLastWin32Error
			// reports it.
			if (attributes == InvalidFileAttributes)
				ThrowLastWin32Error(path);
			if ((attributes & FileAttributeReparsePoint) != 0) {
				ClearReadOnly(extendedPath);
				if (!RemoveDirectoryW(extendedPath))
					ThrowLastWin32Error(path);
				return;
			}
			DeleteDirectoryRecursive(extendedPath);
			return;
		}
		if (!NeedsLongPath(path)) {
			Directory.Delete(path, false);
			return;
		}
		// RemoveDirectoryW fails here if the directory still has entries.
		ClearReadOnly(extendedPath);
		if (!RemoveDirectoryW(extendedPath))
			ThrowLastWin32Error(path);
	}

	/// <summary>
	/// Returns the index of the separator after the share name, the string length when the share
	/// runs to the end, or -1 with no separator after the server. Example: "\\srv\share\x" from
	/// index 2 gives 11.
	/// </summary>
	private static int FindUncRootEnd(string path, int startIndex) {
		var serverEnd = path.IndexOf('\\', startIndex);
		if (serverEnd < 0)
			return -1;
		var shareEnd = path.IndexOf('\\', serverEnd + 1);
		if (shareEnd >= 0)
			return shareEnd;
		return path.Length;
	}

	/// <summary>
	/// This is not lazy; it returns the same array as GetDirectoryNames.
	/// </summary>
	public static IEnumerable<string> EnumerateDirectories(string path) {
		return GetEntries(path, "*", false, true);
	}

	/// <summary>
	/// Null gives false instead of throwing, and a file of that name also gives false.
	/// </summary>
	public static bool DirectoryExists(string path) {
		if (path == null)
			return false;
		if (!NeedsLongPath(path))
			return Directory.Exists(path);
		var attributes = GetFileAttributesW(TrimTrailingSeparator(ToExtendedPath(path)));
		return attributes != InvalidFileAttributes && (attributes & FileAttributeDirectory) != 0;
	}

	/// <summary>
	/// Slashes are normalized and prefixed paths are validated. \\?\UNC\ becomes \\ and \\?\C:\
	/// loses its prefix. The result is then resolved, has dot segments collapsed and trailing
	/// separators trimmed.
	/// </summary>
	private static string ToDisplayPath(string directoryPath) {
		var normalized = directoryPath.Replace('/', '\\');
		if (IsExtendedOrDevicePath(normalized))
			ValidateNoDotSegments(normalized, "directoryPath");
		if (normalized.StartsWith("\\\\?\\UNC\\", StringComparison.OrdinalIgnoreCase))
			normalized = "\\\\" + normalized.Substring(8);
		else if (normalized.StartsWith("\\\\?\\", StringComparison.OrdinalIgnoreCase) && normalized.Length >= 7 && normalized[5] == ':' && normalized[6] == '\\')
			normalized = normalized.Substring(4);
		return TrimTrailingSeparator(NormalizeDotSegments(ResolveFullPath(normalized)));
	}

	/// <summary>
	/// Confirms the directory exists, lists matching names natively, skips "." and "..", and
	/// filters by the directory bit. Each name is joined to the display path, so the results carry
	/// no prefix.
	/// </summary>
	private static string[] GetEntriesLong(string directoryPath, string searchPattern, bool includeFiles, bool includeDirectories) {
		var displayPath = ToDisplayPath(directoryPath);
		var extendedPath = TrimTrailingSeparator(ToExtendedPath(directoryPath));
		var attributes = GetFileAttributesW(extendedPath);
		if (attributes == InvalidFileAttributes || (attributes & FileAttributeDirectory) == 0)
			throw new DirectoryNotFoundException("Could not find a part of the path: " + directoryPath);
		var entries = new List<string>();
		FindData findData;
		var findHandle = FindFirstFileW(CombinePath(extendedPath, searchPattern), out findData);
		if (findHandle == InvalidHandleValue) {
			var error = Marshal.GetLastWin32Error();
			// A pattern with no matches gives an empty array, not an error.
			if (error == ErrorFileNotFound)
				return entries.ToArray();
			ThrowWin32Error(error, directoryPath);
		}
		var lastError = 0;
		try {
			do {
				var name = findData.FileName;
				if (name != "." && name != "..") {
					var isDirectory = (findData.FileAttributes & FileAttributeDirectory) != 0;
					if ((isDirectory && includeDirectories) || (!isDirectory && includeFiles))
						entries.Add(JoinEntryPath(displayPath, name));
				}
			} while (FindNextFileW(findHandle, out findData));
			// The loop ends when FindNextFileW fails. The error is read before FindClose, which
			// could overwrite it, and only no-more-files counts as a normal end.
			lastError = Marshal.GetLastWin32Error();
		} finally {
			FindClose(findHandle);
		}
		if (lastError != ErrorNoMoreFiles)
			ThrowWin32Error(lastError, directoryPath);
		return entries.ToArray();
	}

	public static string[] GetFiles(string path, string searchPattern) {
		return GetEntries(path, searchPattern, true, false);
	}

	/// <summary>
	/// True for prefixed paths, or when the raw length is at least 260 or length+2 is at least 248.
	/// Example: a 246-character path counts as long, and a 245-character path does not.
	/// </summary>
	private static bool NeedsLongPath(string path) {
		if (string.IsNullOrEmpty(path))
			return false;
		var normalized = path.Replace('/', '\\');
		return IsExtendedOrDevicePath(normalized) || normalized.Length >= MaxPath || !(normalized.Length + 2 < MaxDirectoryPath);
	}

	/// <summary>
	/// Long paths go through textual GetParentPath, which keeps any \\?\ prefix in its result;
	/// short paths use Path.GetDirectoryName.
	/// </summary>
	public static string GetParentDirectory(string path) {
		if (path == null)
			throw new ArgumentNullException("path");
		if (NeedsLongPath(path)) {
			var normalized = path.Replace('/', '\\');
			if (IsExtendedOrDevicePath(normalized))
				ValidateNoDotSegments(normalized, "path");
			return GetParentPath(normalized);
		}
		return Path.GetDirectoryName(path);
	}

	/// <summary>
	/// Trailing backslashes are removed, except that "C:" and "\\?\C:" get one back, since without
	/// it "C:" is a drive-relative path.
	/// </summary>
	private static string TrimTrailingSeparator(string path) {
		if (string.IsNullOrEmpty(path))
			return path;
		var trimmed = path.TrimEnd('\\');
		if (trimmed.Length == 2 && trimmed[1] == ':')
			return trimmed + "\\";
		if (trimmed.StartsWith("\\\\?\\", StringComparison.Ordinal) && trimmed.Length == 6 && trimmed[5] == ':')
			return trimmed + "\\";
		return trimmed;
	}

	/// <summary>
	/// Separates a root (\\server\share\, "C:\" or "C:") and drops empty and "." segments; each
	/// ".." removes the previous segment. Under a root, extra ".." segments are dropped; without a
	/// root they are kept. Example: "C:\a\.\b\..\c" gives "C:\a\c", and "..\..\x" stays unchanged.
	/// </summary>
	private static string NormalizeDotSegments(string path) {
		if (string.IsNullOrEmpty(path))
			return path;
		var root = string.Empty;
		var rest = path;
		if (rest.StartsWith("\\\\", StringComparison.Ordinal)) {
			var serverEnd = rest.IndexOf('\\', 2);
			if (serverEnd < 0)
				return rest;
			var shareEnd = rest.IndexOf('\\', serverEnd + 1);
			if (shareEnd < 0) {
				root = rest;
				rest = string.Empty;
			} else {
				root = rest.Substring(0, shareEnd + 1);
				rest = rest.Substring(shareEnd + 1);
			}
		} else if (rest.Length >= 2 && rest[1] == ':') {
			if (rest.Length >= 3 && rest[2] == '\\') {
				root = rest.Substring(0, 3);
				rest = rest.Substring(3);
			} else {
				root = rest.Substring(0, 2);
				rest = rest.Substring(2).TrimStart('\\');
			}
		}
		var parts = rest.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
		var segments = new List<string>(parts.Length);
		foreach (var part in parts) {
			if (part == ".")
				continue;
			if (part == "..") {
				if (segments.Count > 0 && segments[segments.Count - 1] != "..")
					segments.RemoveAt(segments.Count - 1);
				else if (string.IsNullOrEmpty(root))
					segments.Add(part);
			} else {
				segments.Add(part);
			}
		}
		var joined = string.Join("\\", segments.ToArray());
		if (string.IsNullOrEmpty(root))
			return joined;
		// A root ending in a separator or colon is prefixed directly; a bare \\server\share root
		// needs a separator before the rest.
		if (root.EndsWith("\\", StringComparison.Ordinal) || root.EndsWith(":", StringComparison.Ordinal))
			return root + joined;
		if (!string.IsNullOrEmpty(joined))
			return root + "\\" + joined;
		return root;
	}

	/// <summary>
	/// Anything not matched below becomes an IOException that carries the raw code.
	/// </summary>
	private static void ThrowWin32Error(int errorCode, string path) {
		if (errorCode == ErrorFilenameExceedRange)
			throw new PathTooLongException();
		if (errorCode == ErrorAccessDenied)
			throw new UnauthorizedAccessException();
		if (errorCode == ErrorFileNotFound || errorCode == ErrorPathNotFound)
			throw new DirectoryNotFoundException("Could not find a part of the path: " + path);
		if (errorCode == ErrorAlreadyExists || errorCode == ErrorFileExists)
			throw new IOException("Destination already exists: " + path);
		throw new IOException("Win32 IO error (" + errorCode + ") for: " + path);
	}

	/// <summary>
	/// Only whole "." or ".." segments are rejected, because Windows passes \\?\ paths through
	/// without collapsing them. A name such as "..a" passes.
	/// </summary>
	public static void ValidateNoDotSegments(string path, string paramName) {
		if (string.IsNullOrEmpty(path))
			return;
		if (path.IndexOf("\\.\\", StringComparison.Ordinal) >= 0 || path.IndexOf("\\..\\", StringComparison.Ordinal) >= 0 || path.EndsWith("\\.", StringComparison.Ordinal) || path.EndsWith("\\..", StringComparison.Ordinal))
			throw new ArgumentException("Extended/device paths (\\\\?\\ or \\\\.\\) must not contain '.' or '..' segments.", paramName);
	}

	public static string[] GetFiles(string path) {
		return GetFiles(path, "*");
	}

	/// <summary>
	/// Prefixed paths are validated and returned as they are. Other paths are resolved and
	/// dot-normalized, and stay unprefixed below 248 characters. Above that they gain \\?\, or
	/// \\?\UNC\ for UNC paths. Example: \\srv\share\… becomes \\?\UNC\srv\share\….
	/// </summary>
	private static string ToExtendedPath(string directoryPath) {
		if (string.IsNullOrEmpty(directoryPath))
			return directoryPath;
		var normalized = directoryPath.Replace('/', '\\');
		if (IsExtendedOrDevicePath(normalized)) {
			ValidateNoDotSegments(normalized, "directoryPath");
			return normalized;
		}
		normalized = NormalizeDotSegments(ResolveFullPath(normalized));
		if (normalized.Length < MaxDirectoryPath && normalized.Length < MaxPath)
			return normalized;
		if (!normalized.StartsWith("\\\\", StringComparison.Ordinal))
			return "\\\\?\\" + normalized;
		return "\\\\?\\UNC\\" + normalized.Substring(2);
	}

	/// <summary>
	/// Deletes the contents of an extended path, then the directory itself. Links inside are
	/// removed as single entries and never walked; read-only entries are cleared first.
	/// </summary>
	private static void DeleteDirectoryRecursive(string extendedPath) {
		// Files are deleted, directory reparse points are removed with RemoveDirectoryW, and real
		// directories are recursed into, all before the directory itself is removed.
		FindData findData;
		var findHandle = FindFirstFileW(CombinePath(extendedPath, "*"), out findData);
		// File-not-found skips straight to removing the directory; any other open failure throws.
		if (findHandle == InvalidHandleValue) {
			var error = Marshal.GetLastWin32Error();
			if (error != ErrorFileNotFound)
				ThrowWin32Error(error, extendedPath);
		} else {
			var lastError = 0;
			try {
				do {
					var name = findData.FileName;
					if (name == "." || name == "..")
						continue;
					var entryPath = CombinePath(extendedPath, name);
					ClearReadOnly(entryPath);
					if ((findData.FileAttributes & FileAttributeDirectory) == 0) {
						if (!DeleteFileW(entryPath))
							ThrowLastWin32Error(entryPath);
					} else if ((findData.FileAttributes & FileAttributeReparsePoint) != 0) {
						if (!RemoveDirectoryW(entryPath))
							ThrowLastWin32Error(entryPath);
					} else {
						DeleteDirectoryRecursive(entryPath);
					}
				} while (FindNextFileW(findHandle, out findData));
				// The error is read before FindClose, and anything other than no-more-files means
				// enumeration stopped early.
				lastError = Marshal.GetLastWin32Error();
			} finally {
				FindClose(findHandle);
			}
			if (lastError != ErrorNoMoreFiles)
				ThrowWin32Error(lastError, extendedPath);
		}
		// This runs last because RemoveDirectoryW removes only empty directories.
		ClearReadOnly(extendedPath);
		if (!RemoveDirectoryW(extendedPath))
			ThrowLastWin32Error(extendedPath);
	}

	/// <summary>
	/// Must run immediately after the failing Win32 call, before any call that sets the last error.
	/// </summary>
	private static void ThrowLastWin32Error(string path) {
		ThrowWin32Error(Marshal.GetLastWin32Error(), path);
	}

	/// <summary>
	/// Mirrors WIN32_FIND_DATAW. The field order and the fixed 260- and 14-character buffers must
	/// match so that FindFirstFileW and FindNextFileW fill it correctly.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	private struct FindData {
		public uint FileAttributes;
		public System.Runtime.InteropServices.ComTypes.FILETIME CreationTime;
		public System.Runtime.InteropServices.ComTypes.FILETIME LastAccessTime;
		public System.Runtime.InteropServices.ComTypes.FILETIME LastWriteTime;
		public uint SizeHigh;
		public uint SizeLow;
		public uint Reserved0;
		public uint Reserved1;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string FileName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
		public string AlternateFileName;
	}
}
