using System;
using System.IO;
using ValroVex;
using ValroVex.OS;
using Xunit;

namespace DocPortalExt.Tests
{
    public class OsTests : IDisposable
    {
        private readonly PathItem m_dir = Path.Combine(Path.GetTempPath(), "vvtest_" + Guid.NewGuid().ToString("N"));

        public OsTests() { Assert.True(m_dir.CreateDirectory()); }

        public void Dispose() { m_dir.DeleteTree(true); }

        private static string P(params string[] parts) => string.Join(Path.DirectorySeparatorChar.ToString(), parts);

        [Fact]
        public void PathNamesAndExtensions()
        {
            PathItem p = P("", "arch", "doc.tar.gz");
            Assert.Equal("doc.tar.gz", p.Name());
            Assert.Equal("doc.tar", p.Name(false));
            Assert.Equal("gz", p.Extension());
            Assert.Equal("tar.gz", p.Extensions());
            Assert.Equal(P("", "arch", "doc.tar.zip"), (string)p.NewExtension("zip"));
            Assert.Equal(P("", "arch", "doc.tar.gz.1a.remote"), (string)p.NewExtension("1a.remote", true));
            Assert.Equal(P("", "arch", "doc.tar.gz.bak"), (string)p.AppendExtension("bak"));
            Assert.Equal("", ((PathItem)P("", "arch", "noext")).Extension());
            Assert.Equal("pdf", PathHelper.ExtensionOf("a.b.PDF").ToLower());
            Assert.Equal(P("x", "y.pdf"), PathHelper.AppendExtensionTo(P("x", "y"), "pdf"));
        }

        [Fact]
        public void PathAppendParentAndSubPath()
        {
            PathItem root = P("", "data", "");
            PathItem f = root.Append("a").Append(P("", "b", "c.txt"));
            Assert.Equal(P("", "data", "a", "b", "c.txt"), (string)f);
            Assert.Equal(P("", "data", "a", "b"), (string)f.Parent());
            Assert.Equal(P("a", "b", "c.txt"), f.ParentSubPath(root).String);
            Assert.Equal(P("", "data"), (string)root.TrimSeparator());
            Assert.Equal(P("", "data", ""), (string)root.TrimSeparator().WithSeparator());
            Assert.Equal(Path.DirectorySeparatorChar.ToString(), (string)((PathItem)P("", "x")).Parent());
            Assert.True(root.TrimSeparator() == root);
            Assert.False(PathItem.Empty.IsSet);
            Assert.False(((PathItem)"  ").IsSet);
            Assert.Equal("b" + Path.DirectorySeparatorChar + "c", ((PathItem)"b\\c").String);
        }

        [Fact]
        public void FileOperationsOnTempFolder()
        {
            PathItem a = m_dir.Append("a.txt"), b = m_dir.Append(P("sub", "b.txt"));
            File.WriteAllText(a, "uno");
            Assert.True(a.FileExists());
            Assert.Equal(3, a.GetFileSize());

            Assert.False(a.CopyFileTo(b));                       // parent folder missing: error, swallowed
            Assert.True(b.CreateParentDirectory());
            Assert.True(a.CopyFileTo(b));
            File.WriteAllText(a, "due");
            Assert.False(a.CopyFileTo(b));                       // exists, no overwrite
            using (Fault.ActionThrow())
                Assert.Throws<IOException>(() => a.CopyFileTo(b, PathOverwrite.None));
            b.SetFileAttributes(FileAttributes.ReadOnly);
            Assert.True(a.CopyFileTo(b, PathOverwrite.Forced));
            Assert.Equal("due", File.ReadAllText(b));

            PathItem c = m_dir.Append("c.txt");
            Assert.True(a.MoveFileTo(c));
            Assert.False(a.FileExists());
            Assert.True(c.FileExists());
            Assert.Equal(2, m_dir.Search("*.txt", PathKinds.Files, true).Count);
            Assert.True(m_dir.HasSub(PathKinds.Directories));

            c.SetFileAttributes(FileAttributes.ReadOnly);
            Assert.True(c.DeleteFile(true));
            Assert.False(c.FileExists());
            Assert.True(c.DeleteFile());                         // missing file: nothing to do

            PathItem sub = m_dir.Append("sub");
            Assert.True(sub.MoveDirectoryTo(m_dir.Append("moved")));
            Assert.True(m_dir.Append(P("moved", "b.txt")).FileExists());
            Assert.True(m_dir.Append("moved").DeleteTree(true));
            Assert.False(m_dir.HasSub());
        }
    }
}
