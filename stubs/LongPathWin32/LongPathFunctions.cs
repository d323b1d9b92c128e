// Replacement for the outside long path library (namespace System.IO.Win32: DirectoryFunctions,
// FileFunctions, PathFunctions with an allowLongPathNames switch), which no package here
// provides. It holds only the members the product calls and does the work with System.IO; the
// switch is taken, paths of any length are handled as the platform allows.
using System.IO;

namespace System.IO.Win32
{
	public static class DirectoryFunctions
	{
		public static bool Exists(string path, bool allowLongPathNames)
		{
			return Directory.Exists(path);
		}

		public static DirectoryInfo CreateDirectory(string path, bool allowLongPathNames)
		{
			return Directory.CreateDirectory(path);
		}

		public static void Delete(string path, bool recursive, bool allowLongPathNames)
		{
			Directory.Delete(path, recursive);
		}

		public static string[] GetDirectories(string path, string searchPattern, SearchOption searchOption, bool allowLongPathNames)
		{
			return Directory.GetDirectories(path, searchPattern, searchOption);
		}

		public static string[] GetFileSystemEntries(string path, bool allowLongPathNames)
		{
			return Directory.GetFileSystemEntries(path);
		}
	}

	public static class FileFunctions
	{
		public static bool Exists(string path, bool allowLongPathNames)
		{
			return File.Exists(path);
		}

		public static void Copy(string sourceFileName, string destFileName, bool overwrite, bool allowLongPathNames)
		{
			File.Copy(sourceFileName, destFileName, overwrite);
		}

		public static void Delete(string path, bool allowLongPathNames)
		{
			File.Delete(path);
		}

		public static long FileSize(string path, bool allowLongPathNames)
		{
			return new FileInfo(path).Length;
		}

		public static FileStream OpenRead(string path, bool allowLongPathNames)
		{
			return File.OpenRead(path);
		}

		public static FileStream Create(string path, int bufferSize, bool allowLongPathNames)
		{
			return File.Create(path, bufferSize);
		}

		/// <summary>The path can be used as a file path; otherwise the reason is in exception.</summary>
		public static bool IsValidPath(string path, bool allowLongPathNames, out Exception exception)
		{
			exception = null;
			try
			{
				Path.GetFullPath(path);
				return true;
			}
			catch (Exception e)
			{
				exception = e;
				return false;
			}
		}

		public static FileStream OpenWrite(string path, bool allowLongPathNames)
		{
			return File.OpenWrite(path);
		}

		public static string ReadAllText(string path, bool allowLongPathNames)
		{
			return File.ReadAllText(path);
		}
	}

	public static class PathFunctions
	{
		public static string Combine(string path1, string path2, bool allowLongPathNames)
		{
			return Path.Combine(path1, path2);
		}

		public static string GetDirectoryName(string path, bool allowLongPathNames)
		{
			return Path.GetDirectoryName(path);
		}

		public static string GetExtension(string path, bool allowLongPathNames)
		{
			return Path.GetExtension(path);
		}

		public static string GetFileNameWithoutExtension(string path, bool allowLongPathNames)
		{
			return Path.GetFileNameWithoutExtension(path);
		}
	}
}
