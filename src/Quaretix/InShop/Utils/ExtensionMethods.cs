using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Quaretix.InShop.Utils
{
	public static class ExtensionMethods
	{
		/// <summary>
		/// Empties the folder (files and sub-folders); what cannot be deleted stays, a missing
		/// folder is created.
		/// </summary>
		public static void TryClear(this string folder)
		{
			if (string.IsNullOrEmpty(folder)) return;
			try
			{
				if (!Directory.Exists(folder))
				{
					Directory.CreateDirectory(folder);
					return;
				}
				foreach (string file in Directory.GetFiles(folder))
					TryDelete(file);
				foreach (string dir in Directory.GetDirectories(folder))
				{
					try { Directory.Delete(dir, true); }
					catch (IOException) { }
					catch (UnauthorizedAccessException) { }
				}
			}
			catch (IOException) { }
			catch (UnauthorizedAccessException) { }
		}

		/// <summary>
		/// The text as an identifier of a text (text ID): without diacritics, white space as '_',
		/// only letters, digits, '.', '_' and '-' kept.
		/// </summary>
		public static string NormalizeToStringIdentifier(this string text)
		{
			if (string.IsNullOrEmpty(text)) return text;
			string plain = Quaretix.InShop.Misc.General.StringUtils.RemoveDiacriticsStr(text);
			StringBuilder sb = new StringBuilder(plain.Length);
			foreach (char c in plain)
			{
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '.' || c == '_' || c == '-')
					sb.Append(c);
				else if (char.IsWhiteSpace(c))
					sb.Append('_');
			}
			return sb.ToString();
		}

		/// <summary>Deletes the file when it exists; a failure is ignored.</summary>
		public static void TryDelete(this string file)
		{
			if (string.IsNullOrEmpty(file)) return;
			try
			{
				if (File.Exists(file)) File.Delete(file);
			}
			catch (IOException) { }
			catch (UnauthorizedAccessException) { }
		}

		/// <summary>SHA-256 of the UTF-8 text as lower-case hex.</summary>
		public static string GetSHA256Hash(this string text)
		{
			using (SHA256 sha = SHA256.Create())
			{
				byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
				StringBuilder sb = new StringBuilder(hash.Length * 2);
				foreach (byte b in hash) sb.Append(b.ToString("x2"));
				return sb.ToString();
			}
		}

		/// <summary>
		/// Values of a comma separated line; a value in double quotes may hold commas ("" is a quote).
		/// </summary>
		public static IEnumerable<string> SplitCSV(this string line)
		{
			List<string> values = new List<string>();
			StringBuilder current = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (quoted)
				{
					if (c == '"' && i + 1 < line.Length && line[i + 1] == '"') { current.Append('"'); i++; }
					else if (c == '"') quoted = false;
					else current.Append(c);
				}
				else if (c == '"') quoted = true;
				else if (c == ',') { values.Add(current.ToString()); current.Length = 0; }
				else current.Append(c);
			}
			values.Add(current.ToString());
			return values;
		}
	}
}
