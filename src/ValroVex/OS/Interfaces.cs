/*
 * Declares two COM-visible internal contracts for path handling. _IPathHelper is a single set of
 * operations on string paths: editing path text, working with directories and files, locking files
 * and searching. _IPathItemInfo is the per-item record that its search and info methods return.
 * Every path goes in and comes out as a plain string, so the result of one method, such as
 * ParentOf, can be passed straight to another, such as CreateDirectory.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace ValroVex.OS
{
    [ComVisible(true)]
    internal interface _IPathHelper
    {
        bool IsRemote(string path);
        String Remote(string path);
        String Local(string path);
        bool IsUNC(string path);
        String UNC(string path);
        String TrimSeparator(string path);
        String WithSeparator(string path);
        String AppendTo(string path, string element);
        String ParentOf(string path);
        String ParentSubPathOf(string path, String parent);
        String RootOf(string path);
        String NewRootFor(string path, string root);
        /// <summary>
        /// NameOf and NewNameFor share an extension flag that defaults to true, while NameOfEx
        /// takes an int count of extensions instead.
        /// </summary>
        String NameOf(string path, bool extension = true);
        String NameOfEx(string path, int extensions);
        String RemoveNameFrom(string path);
        String NewNameFor(string path, string name, bool extension = true);
        String ExtensionOf(string path);
        /// <summary>
        /// ExtensionsOf and ExtensionsArrayOf take the same count argument with the same -1
        /// default: one returns a single String, the other a String[].
        /// </summary>
        String ExtensionsOf(string path, int count = -1);
        String[] ExtensionsArrayOf(string path, int count = -1);
        int ExtensionsCountOf(string path);
        String RemoveExtensionFrom(string path, int leave = -1);
        String NewExtensionFor(string path, String extension, bool append = false);
        String AppendExtensionTo(string path, String extension);
        int Compare(string path, string other);
        int CompareUNC(string path, string other);
        /// <summary>
        /// This Equals takes two strings, so it is an overload alongside object.Equals(object), not
        /// an override of it; EqualsUNC and CompareUNC are the UNC-named counterparts.
        /// </summary>
        bool Equals(string path, string other);
        bool EqualsUNC(string path, string other);

        bool DirectoryExists(String path);
        bool HasSub(string path, PathKinds kinds = PathKinds.Both);
        FileAttributes GetDirectoryAttributesOf(string path);
        bool SetDirectoryAttributesOf(string path, FileAttributes attributes);
        /// <summary>
        /// The directory and file time methods choose the timestamp through PathTimeType,
        /// defaulting to LastWrite, with utc defaulting to false.
        /// </summary>
        DateTime GetDirectoryTimeOf(string path, PathTimeType type = PathTimeType.LastWrite, bool utc = false);
        bool SetDirectoryTimeOf(string path, DateTime time, PathTimeType type = PathTimeType.LastWrite, bool utc = false);
        bool CreateDirectory(string path);
        bool CreateParentDirectoryOf(string path);
        bool MoveDirectory(string source, string destination);
        bool RenameDirectory(string path, String name);
        bool DeleteDirectory(string path, bool forced = false);
        bool DeleteTree(string path, bool forced = false);

        bool FileExists(string path);
        FileAttributes GetFileAttributesOf(string path);
        bool SetFileAttributesOf(string path, FileAttributes attributes);
        DateTime GetFileTimeOf(string path, PathTimeType type = PathTimeType.LastWrite, bool utc = false);
        bool SetFileTimeOf(string path, DateTime time, PathTimeType type = PathTimeType.LastWrite, bool utc = false);
        long GetFileSizeOf(string path);
        String GetFileHashOf(string path, HashAlgorithmType type);
        bool IsFileInUse(String path);
        /// <summary>
        /// CopyFile has its own move flag besides the separate MoveFile, and both accept onReboot;
        /// overwrite defaults to PathOverwrite.None here, in MoveFile and in RenameFile.
        /// </summary>
        bool CopyFile(string source, string destination, PathOverwrite overwrite = PathOverwrite.None, bool move = false, bool onReboot = false);
        bool MoveFile(string source, string destination, PathOverwrite overwrite = PathOverwrite.None, bool onReboot = false);
        bool RenameFile(string path, String name, PathOverwrite overwrite = PathOverwrite.None);
        /// <summary>
        /// BackupFile defaults its extension to "bak" with appendext set to true.
        /// </summary>
        bool BackupFile(string path, string extension = "bak", bool appendext = true);
        bool DeleteFile(string path, bool forced = false);

        /// <summary>
        /// IsFileLocked, LockFile and UnlockFile line up with the IsLocked, Lock and Unlock members
        /// of VRFSLockOperation.
        /// </summary>
        bool IsFileLocked(string path);
        bool LockFile(string path, String content = null);
        void UnlockFile(string path);

        /// <summary>
        /// The search methods come in pairs: the ...With forms take a patterns string and the
        /// others do not, and the Info forms return _IPathItemInfo arrays instead of path strings;
        /// all default to files only, non-recursive.
        /// </summary>
        String[] SearchInWith(string path, string patterns, PathKinds kinds = PathKinds.Files, bool recursive = false);
        String[] SearchIn(string path, PathKinds kinds = PathKinds.Files, bool recursive = false);
        _IPathItemInfo[] SearchInfoInWith(string path, string patterns, PathKinds kinds = PathKinds.Files, bool recursive = false);
        _IPathItemInfo[] SearchInfoIn(string path, PathKinds kinds = PathKinds.Files, bool recursive = false);
        _IPathItemInfo GetInfoOf(string path, bool utc = false);
    }

    /// <summary>
    /// Read-only record for one path item: its path string, its PathItemKind, three timestamps and
    /// a 64-bit file size.
    /// </summary>
    [ComVisible(true)]
    internal interface _IPathItemInfo
    {
        String Path { get; }
        PathItemKind Kind { get; }
        DateTime Creation { get; }
        DateTime LastAccess { get; }
        DateTime LastWrite { get; }
        Int64 FileSize { get; }
    }
}
