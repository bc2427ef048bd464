/*
 * Enumerations for file system paths: item kind, which kinds to list, overwrite policy, which
 * timestamp to read, and file type categories. All the public ones are COM-visible.
 */
using System;
using System.Runtime.InteropServices;

namespace ValroVex.OS
{
	[ComVisible(true)]
	public enum PathItemKind
	{
		File,
		Directory,
		Unknown
	}

	/// <summary>
	/// Both equals Files | Directories, that is 1 | 2 = 3.
	/// </summary>
	[Flags]
	[ComVisible(true)]
	public enum PathKinds
	{
		Files = 1,
		Directories = 2,
		Both = 3
	}

	[ComVisible(true)]
	public enum PathOverwrite
	{
		None,
		Allow,
		Forced
	}

	[ComVisible(true)]
	public enum PathTimeType
	{
		Creation,
		LastAccess,
		LastWrite
	}

	/// <summary>
	/// General categories use bits 1 to 32, while Sign and TimeStamp sit at 1&lt;&lt;16 and
	/// 1&lt;&lt;17. Other (0) means no category, and All sets every bit.
	/// </summary>
	[Flags]
	internal enum FileTypeKinds : uint
	{
		Other = 0,
		System = 1,
		Audio = 2,
		Video = 4,
		Graphic = 8,
		Office = 16,
		Archive = 32,
		Sign = 65536,
		TimeStamp = 131072,
		All = 0xFFFFFFFF
	}
}
