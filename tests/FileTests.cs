/*
 * Runs FileHelper and LongPathDirectory against a temp folder that each test instance creates in
 * its constructor and removes, with everything in it, in Dispose. Long nests two 120-character
 * folders under that root, so its paths pass 260 characters. The tests cover reading, writing,
 * copying, dating and deleting at such paths, which folders deleteFolderInsideRoot agrees to
 * remove, and a recursive delete that meets a read-only file and a symbolic link.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class FileTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the GUID suffix gives every test its own root.
    /// </summary>
    readonly string root = Path.Combine(Path.GetTempPath(), "program-files-" + Guid.NewGuid().ToString("N"));
    string Long(string name) => Path.Combine(root, new string('d', 120), new string('e', 120), name);

    public FileTests() => Directory.CreateDirectory(root);
    public void Dispose() { if (Directory.Exists(root)) Directory.Delete(root, true); }

    [Fact]
    public void LongPathFilesAreWrittenCopiedDatedAndDeleted()
    {
        // The sub folder doesn't exist yet, so the test needs Copy to create it.
        string source = Long("source.jpg"), copy = Long("sub/copy.jpg");
        Assert.True(source.Length > 260 && FileHelper.NeedsLongPathHandlingForFile(source));
        FileHelper.WriteAllBytes(source, new byte[] { 1, 2, 3 });
        FileHelper.Copy(source, copy);
        Assert.True(FileHelper.Exists(copy));
        Assert.Equal(new byte[] { 1, 2, 3 }, FileHelper.ReadAllBytes(copy));
        Assert.Equal(3, FileHelper.GetLength(copy));
        Assert.True(Math.Abs((FileHelper.GetLastWriteTime(copy) - DateTime.Now).TotalMinutes) < 5);
        // A second copy onto an existing file must throw rather than overwrite it.
        Assert.Throws<IOException>(() => FileHelper.Copy(source, copy));
        FileHelper.Delete(copy);
        Assert.False(FileHelper.Exists(copy));
        // Deleting a file that is already gone must not throw.
        FileHelper.Delete(copy);
    }

    [Fact]
    public void OnlyAStrictChildOfTheRootIsDeleted()
    {
        // Media2 has Media's name as its prefix, which checks that a sibling with a longer name is
        // refused.
        string media = Path.Combine(root, "Media"), sibling = Path.Combine(root, "Media2"), inner = Path.Combine(media, "Export", "a");
        Directory.CreateDirectory(inner);
        Directory.CreateDirectory(sibling);
        File.WriteAllText(Path.Combine(inner, "x.txt"), "x");
        Assert.False(FileHelper.deleteFolderInsideRoot(media, sibling));
        Assert.False(FileHelper.deleteFolderInsideRoot(media, media));
        Assert.False(FileHelper.deleteFolderInsideRoot(media, Path.Combine(media, "..", "Media2")));
        // A filesystem root as the allowed root is refused even though media lies below it.
        Assert.False(FileHelper.deleteFolderInsideRoot("/", media));
        Assert.True(Directory.Exists(sibling) && Directory.Exists(inner));
        Assert.True(FileHelper.deleteFolderInsideRoot(media, Path.Combine(media, "Export")));
        Assert.False(Directory.Exists(Path.Combine(media, "Export")));
        // Once the child is gone, a second call still returns true.
        Assert.True(FileHelper.deleteFolderInsideRoot(media, Path.Combine(media, "Export")));
    }

    [Fact]
    public void RecursiveDeleteRemovesALongTreeWithReadOnlyFilesButNotALinkedFolder()
    {
        string tree = Long("tree"), keep = Path.Combine(root, "keep");
        LongPathDirectory.CreateDirectory(tree + "/inner");
        FileHelper.WriteAllBytes(tree + "/inner/a.txt", new byte[] { 1 });
        FileHelper.WriteAllBytes(tree + "/b.txt", new byte[] { 2 });
        new FileInfo(Path.Combine(tree, "b.txt")).IsReadOnly = true;
        Directory.CreateDirectory(keep);
        File.WriteAllText(Path.Combine(keep, "k.txt"), "k");
        // symlink returns 0 on success; the link inside the tree points at keep, which lies
        // outside it.
        Assert.Equal(0, Mono.Unix.Native.Syscall.symlink(keep, Path.Combine(tree, "link")));
        Assert.Equal(new[] { "inner", "link" }, LongPathDirectory.GetDirectoryNames(tree).Select(Path.GetFileName).OrderBy(n => n));
        LongPathDirectory.DeleteDirectory(tree, true);
        Assert.False(LongPathDirectory.DirectoryExists(tree));
        // keep's file survives, so the delete removes the link without following it into its
        // target.
        Assert.True(File.Exists(Path.Combine(keep, "k.txt")));
        Assert.Throws<DirectoryNotFoundException>(() => LongPathDirectory.DeleteDirectory(tree, true));
    }
}
