using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Quaretix.InShop.DataTransfer
{
	/// <summary>
	/// Packs a folder into zip files and unpacks them (System.IO.Compression). With MaxSize set, the
	/// package is split into several complete zip files: output.zip, output_1.zip, ...
	/// </summary>
	public class DataPacking
	{
		public delegate void RunOperation(long position, long count, string filename, out bool cancel);
		public delegate void DataPackingClassification(string filename, string filepath, out string ClassifiedDir);

		public event RunOperation OnOperation;
		public event DataPackingClassification ClassifyExtractedFiles;

		/// <summary>Compress the files (false = only store them).</summary>
		public bool Comprime { get; set; } = true;
		/// <summary>Folder packed by Pack, folder unpacked into by UnPack.</summary>
		public string Directory { get; set; }
		/// <summary>Zip file written by Pack.</summary>
		public string ZipFile { get; set; }
		/// <summary>Zip file being unpacked.</summary>
		public string File { get; set; }
		/// <summary>Largest size of one zip file in bytes; 0 = no split.</summary>
		public long MaxSize { get; set; }
		public bool AllowLongPathNames { get; set; }

		/// <summary>
		/// Packs the files of Directory (without sub-folders).
		/// </summary>
		public void Pack()
		{
			PackFiles(Directory, System.IO.Directory.GetFiles(Directory, "*", SearchOption.TopDirectoryOnly), ZipFile);
		}

		/// <summary>
		/// Packs the folder with its sub-folders into ZipFile (a relative ZipFile lies in Directory).
		/// </summary>
		public void Pack(string sourceDirectory)
		{
			string zipFile = Path.IsPathRooted(ZipFile) ? ZipFile : Path.Combine(Directory, ZipFile);
			PackFiles(sourceDirectory, System.IO.Directory.GetFiles(sourceDirectory, "*", SearchOption.AllDirectories), zipFile);
		}

		/// <summary>
		/// Packs the files of Directory with its sub-folders.
		/// </summary>
		public void RecursivePack()
		{
			PackFiles(Directory, System.IO.Directory.GetFiles(Directory, "*", SearchOption.AllDirectories), ZipFile);
		}

		private void PackFiles(string sourceDirectory, string[] files, string zipFile)
		{
			string zipDir = Path.GetDirectoryName(zipFile);
			if (!String.IsNullOrEmpty(zipDir)) System.IO.Directory.CreateDirectory(zipDir);
			string root = Path.GetFullPath(sourceDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			CompressionLevel level = Comprime ? CompressionLevel.Optimal : CompressionLevel.NoCompression;
			int part = 0;
			long partSize = 0;
			ZipArchive archive = null;
			try
			{
				for (int i = 0; i < files.Length; i++)
				{
					bool cancel = false;
					if (OnOperation != null) OnOperation(i, files.Length, files[i], out cancel);
					if (cancel) break;
					long size = new FileInfo(files[i]).Length;
					if (archive != null && MaxSize > 0 && partSize > 0 && partSize + size > MaxSize)
					{
						archive.Dispose();
						archive = null;
						part++;
						partSize = 0;
					}
					if (archive == null)
						archive = System.IO.Compression.ZipFile.Open(PartName(zipFile, part), ZipArchiveMode.Create);
					string entryName = Path.GetFullPath(files[i]).Substring(root.Length).Replace('\\', '/');
					archive.CreateEntryFromFile(files[i], entryName, level);
					partSize += size;
				}
				if (OnOperation != null)
				{
					bool cancel;
					OnOperation(files.Length, files.Length, String.Empty, out cancel);
				}
			}
			finally
			{
				if (archive != null) archive.Dispose();
			}
		}

		private static string PartName(string zipFile, int part)
		{
			if (part == 0) return zipFile;
			return Path.Combine(Path.GetDirectoryName(zipFile), Path.GetFileNameWithoutExtension(zipFile) + "_" + part + Path.GetExtension(zipFile));
		}

		/// <summary>
		/// Unpacks a zip file, or every zip file of a folder, into Directory.
		/// </summary>
		public void UnPack(string source)
		{
			List<string> zips = new List<string>();
			if (System.IO.Directory.Exists(source))
			{
				string[] found = System.IO.Directory.GetFiles(source, "*.zip");
				Array.Sort(found, StringComparer.OrdinalIgnoreCase);
				zips.AddRange(found);
			}
			else
				zips.Add(source);

			long count = 0;
			foreach (string zip in zips)
				using (ZipArchive archive = System.IO.Compression.ZipFile.OpenRead(zip)) count += archive.Entries.Count;

			long position = 0;
			foreach (string zip in zips)
			{
				using (ZipArchive archive = System.IO.Compression.ZipFile.OpenRead(zip))
				{
					foreach (ZipArchiveEntry entry in archive.Entries)
					{
						bool cancel = false;
						if (OnOperation != null) OnOperation(position++, count, entry.FullName, out cancel);
						if (cancel) return;
						if (String.IsNullOrEmpty(entry.Name)) continue;
						string target = Path.Combine(Directory, entry.FullName.Replace('/', Path.DirectorySeparatorChar));
						string targetDir = Path.GetDirectoryName(target);
						if (ClassifyExtractedFiles != null)
						{
							ClassifyExtractedFiles(entry.Name, targetDir, out targetDir);
							target = Path.Combine(targetDir, entry.Name);
						}
						System.IO.Directory.CreateDirectory(targetDir);
						entry.ExtractToFile(target, true);
					}
				}
			}
			if (OnOperation != null)
			{
				bool cancel;
				OnOperation(count, count, String.Empty, out cancel);
			}
		}
	}
}
