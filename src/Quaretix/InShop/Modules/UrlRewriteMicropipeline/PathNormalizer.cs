using System.IO;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline {
	/// <summary>
	/// Znormalizuje cestu k souboru tak, aby se dala jednoznačně porovnávat s jinou cestou
	/// </summary>
	public static class PathNormalizer {
		/// <summary>
		/// Returns the empty string for null or empty input. Otherwise it yields a full,
		/// lower-cased path with no trailing backslash, so "C:\Web\App\" and "c:\web\app" compare
		/// equal.
		/// </summary>
		public static string Normalize(string Path) {
			if (string.IsNullOrEmpty(Path))
				return string.Empty;

			Path = System.IO.Path.GetFullPath(Path);
			Path = Path.ToLower();
			Path = Path.TrimEnd(BackslashCharArray);
			// The "\\?\" long-path prefix is removed so that prefixed and plain forms of the same
			// path match.
			if (Path.StartsWith("\\\\?\\"))
				Path = Path.Substring(4);

			return Path;
		}

		private static char[] BackslashCharArray = new char[] { '\\' }; 
	}
}
