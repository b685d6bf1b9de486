/*
 * Tests Module1's folder operations on real folders under the temp path. CopyDirectory is tried
 * with and without subfolders and with and without overwrite, and its progress is checked.
 * DeleteSourceDirectory is given a file's path and acts on that file's folder. CountFiles is
 * checked at every depth. Each test makes its own folders with new GUID names, so no two tests
 * share files.
 */
using System;
using System.IO;
using Xunit;

public unsafe class FolderTests
{
    private static string NewFolder()
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    }

    // Two folders and three files: a.txt and b.txt at the top, c.txt in sub.
    private static string MakeTree()
    {
        string root = NewFolder();
        Directory.CreateDirectory(Path.Combine(root, "sub"));
        File.WriteAllText(Path.Combine(root, "a.txt"), "a");
        File.WriteAllText(Path.Combine(root, "b.txt"), "b");
        File.WriteAllText(Path.Combine(root, "sub", "c.txt"), "c");
        return root;
    }

    [Fact]
    public void CopyDirectoryCopiesTheTreeWithProgress()
    {
        string source = MakeTree();
        // DEST does not exist yet, so the copy has to create it, including the nested folder.
        string dest = Path.Combine(NewFolder(), "copy");
        CProgressBar progress = default;
        Assert.True(Module1.CopyDirectory(source, dest, true, false, &progress, false));
        Assert.Equal("a", File.ReadAllText(Path.Combine(dest, "a.txt")));
        Assert.Equal("b", File.ReadAllText(Path.Combine(dest, "b.txt")));
        Assert.Equal("c", File.ReadAllText(Path.Combine(dest, "sub", "c.txt")));
        // Range and position both equal the three files of the tree, so c.txt in sub is counted
        // too.
        Assert.Equal(3, progress.m_nRange);
        Assert.Equal(3, progress.m_nPos);

        string top = Path.Combine(NewFolder(), "top");
        CProgressBar topProgress = default;
        // With the third argument false, only a.txt and b.txt are copied and sub is not created.
        Assert.True(Module1.CopyDirectory(source, top, false, false, &topProgress, false));
        Assert.Equal(2, Directory.GetFiles(top).Length);
        Assert.False(Directory.Exists(Path.Combine(top, "sub")));
    }

    [Fact]
    public void CopyDirectoryOverwritesOnlyWhenAllowed()
    {
        string source = MakeTree();
        string dest = NewFolder();
        File.WriteAllText(Path.Combine(dest, "b.txt"), "old");
        CProgressBar progress = default;
        // b.txt already exists and overwrite is false, so the copy returns false and DEST keeps
        // only its one old file: a.txt is not copied either.
        Assert.False(Module1.CopyDirectory(source, dest, true, false, &progress, false));
        Assert.Single(Directory.GetFileSystemEntries(dest));
        Assert.Equal("old", File.ReadAllText(Path.Combine(dest, "b.txt")));
        // The same progress struct is reused; this call is checked only for its result and for the
        // new b.txt.
        Assert.True(Module1.CopyDirectory(source, dest, true, true, &progress, false));
        Assert.Equal("b", File.ReadAllText(Path.Combine(dest, "b.txt")));
        // A missing SOURCE throws rather than returning false, in this case with a null progress.
        Assert.Throws<DirectoryNotFoundException>(() => Module1.CopyDirectory(Path.Combine(source, "missing"), dest, true, true, null, false));
    }

    [Fact]
    public void DeleteSourceDirectoryRemovesTheFilesFolder()
    {
        string root = MakeTree();
        // root's two files are removed, but sub and its file stay, and root itself still exists
        // afterwards.
        Module1.DeleteSourceDirectory(Path.Combine(root, "a.txt"), false);
        Assert.Empty(Directory.GetFiles(root));
        Assert.Equal("c", File.ReadAllText(Path.Combine(root, "sub", "c.txt")));
        // sub, which held only c.txt, is gone after this call.
        Module1.DeleteSourceDirectory(Path.Combine(root, "sub", "c.txt"), false);
        Assert.False(Directory.Exists(Path.Combine(root, "sub")));
        // a.txt no longer exists; only its folder's path is used, and with true the whole of root
        // is removed.
        Module1.DeleteSourceDirectory(Path.Combine(root, "a.txt"), true);
        Assert.False(Directory.Exists(root));
        // Once root is gone, the same call throws.
        Assert.Throws<DirectoryNotFoundException>(() => Module1.DeleteSourceDirectory(Path.Combine(root, "a.txt"), true));
    }

    [Fact]
    public void CountFilesCountsEveryDepth()
    {
        // The count of 3 includes c.txt in sub as well as the two top-level files; an empty folder
        // gives 0.
        Assert.Equal(3, Module1.CountFiles(new DirectoryInfo(MakeTree())));
        Assert.Equal(0, Module1.CountFiles(new DirectoryInfo(NewFolder())));
    }
}
