/*
 * Supplies static helpers for an HTML parser. They convert loosely typed values to bool, int,
 * float, decimal and string; copy files and directory trees, optionally only newer files, and
 * rotate backups; read and write XML values by XPath; collapse whitespace in HTML text according
 * to the kinds of surrounding tags; split strings around brackets, quotes or separators; and cut
 * text into sentences or words using a tokenizer. AsIntegerDef falls back to AsFloatDef, and
 * AsDecimalDef parses strings through AsFloatDef. The only state kept between calls is the two
 * read-only word lists that the splitters consult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Reflection;
using Quaretix.InShop.Utils;
using Quaretix.InShop.Modules.HtmlParser.HtmlDoc;


namespace Quaretix.InShop.Modules.HtmlParser {
	public static class Functions {
		#region Mix functions

		/// <summary>
		/// Lowercase academic-title fragments, matched case-insensitively by isAcademicTitlePart.
		/// In SplitSentences a match sets isPrevToDot, so the next valid separator after the title
		/// does not end a sentence.
		/// </summary>
		private static string[] titleParts = new string[] {"ph", "ph.d", "ph.d.", "rndr", "judr", "pharmdr", "rsdr", "ing", "arch",
			"mudr", "mddr", "msdr", "mvdr", "mga", "mgr", "thdr", "paeddr", "rcdr", "dr", "ak", "arch", "soch", "akad", "mal",
			"msc", "bc", "doc", "prof", "csc", "brig", "gen" };

		/// <summary>
		/// Lowercase abbreviations looked up by isShorthand while SplitSentences walks the tokens.
		/// </summary>
		private static string[] shortHands = new string[] {"svob", "des", "mjr", "gen", "pplk", "rtn", "por", "ppor", "plk", "tit",
			"zkr", "str", "atd", "apod", "etc", "aj", "stř", "chem", "mn", "ž", "m", "bud", "násl", "jm", "mj", "os", "odb", "podst",
			"příd", "příjm", "příč", "srov", "viz", "s", "st", "tj", "tzv", "vl", "zn", "spis", "zvl" };

		/// <summary>
		/// Appends a backslash only when the path is non-empty and lacks one, so "C:\a" becomes
		/// "C:\a\" and "" stays "". CopyDir relies on this when it concatenates child names.
		/// </summary>
		public static string AddBackSlash(String Path) {
			if (Path != "" && !Path.EndsWith("\\")) {
				return Path + "\\";
			} else {
				return Path;
			}
		}

		/// <summary>
		/// Returns null instead of throwing when the file is missing. With the true flag,
		/// StreamReader picks the encoding from a byte-order mark and otherwise reads UTF-8.
		/// </summary>
		public static string loadTextFile(string fileName) {
			if (File.Exists(fileName)) {
				//--- cteme v unicode
				StreamReader sr = new StreamReader(fileName, true);
				string txt = sr.ReadToEnd();				
				sr.Close();
				return txt;
			}else return null;
		}
		
		/// <returns>true pokud uspesne stazeno, jinak false</returns>
		public static bool downloadHtmlFile(String url, String target) {
			// Creates the target's directory up front, so a missing folder does not make
			// DownloadFile fail.
			EnsureDir(target);
			WebClient myWebClient = new WebClient();
			String dir;
			String errMsg;
			try {
				// Sends the current Windows user's credentials to servers that ask for
				// authentication.
				myWebClient.UseDefaultCredentials = true;
				dir = Path.GetDirectoryName(target);
				if (!Directory.Exists(dir)) {
					Directory.CreateDirectory(dir);
				}
				myWebClient.DownloadFile(url, target);				
				return true;
			}
			catch (WebException webEx) {
				errMsg = webEx.Message + ", url=" + url;
				Console.WriteLine("error downloading: " + errMsg);
				return false;
			}
			catch (Exception e) {
				errMsg = e.Message + ", url=" + url;
				Console.WriteLine("error downloading: " + errMsg);
				return false;
			}
		}

        /// <summary>
        /// Returns the raw response bytes with no text decoding. On any failure it writes the error
        /// to the console and returns null.
        /// </summary>
        public static byte[] downloadHtmlPage(String url)
        {
            WebClient myWebClient = new WebClient();
            String errMsg;
            try
            {
                myWebClient.UseDefaultCredentials = true;
                return myWebClient.DownloadData(url);
            }
            catch (WebException webEx)
            {
                errMsg = webEx.Message + ", url=" + url;
                Console.WriteLine("error downloading: " + errMsg);
                return null;
            }
            catch (Exception e)
            {
                errMsg = e.Message + ", url=" + url;
                Console.WriteLine("error downloading: " + errMsg);
                return null;
            }
        }

		/// <summary>
		/// fileName must contain a directory part. For a bare name, GetDirectoryName yields an
		/// empty string, and CreateDirectory rejects that.
		/// </summary>
		internal static void EnsureDir(string fileName) {
			String dir = Path.GetDirectoryName(fileName);
			if (!Directory.Exists(dir)) {
				Directory.CreateDirectory(dir);
			}
		}

		/// <summary>
		/// Resolves against the folder of the executing assembly, not the working directory, so
		/// "cfg\a.xml" becomes "&lt;assembly folder&gt;\cfg\a.xml". Path.Combine returns a rooted
		/// path unchanged.
		/// </summary>
		public static String FullAppPath(String path)
		{			
			String curPath = Assembly.GetExecutingAssembly().Location;
			curPath = Path.GetDirectoryName(curPath);
			return Path.Combine(curPath,path);
		}

        /// <summary>
        /// Matching is case-insensitive and accepts the Czech "ano" and "ne". Other text goes to
        /// Convert.ToBoolean, and whatever that rejects ends as false instead of throwing, so
        /// "maybe" gives false.
        /// </summary>
        public static bool AsBool(Object value) {
			if (value == null) return false;
			else {
				string v = value.ToString().ToLower();
				if (v == "1" || v == "yes" || v == "ano" || v == "true") {
					return true;
				} else if (v == "0" || v == "no" || v == "ne" || v == "false" || v == "") {
					return false;
				}
				try {
					return Convert.ToBoolean(v);
				}
				catch (Exception e) {
					return false;
				}

			}
		}

		/// <summary>
		/// Null and empty input return defValue, but unrecognised non-empty text still returns
		/// false. For example, AsBoolDef("x", true) is false.
		/// </summary>
		internal static bool AsBoolDef(Object value, bool defValue) {
			if (value == null) return defValue;
			else {
				string v = value.ToString().ToLower();
				if (v == "") return defValue;
				else if (v == "1" || v == "yes" || v == "ano" || v == "true") {
					return true;
				} else if (v == "0" || v == "no" || v == "ne" || v == "false" || v == "") {
					return false;
				}
				try {
					return Convert.ToBoolean(v);
				}
				catch (Exception e) {
					return false;
				}

			}
		}


		/// <summary>
		/// A boxed Int32 is returned as is; every other type is converted through its string. The
		/// order is Int32.TryParse, then AsFloatDef with rounding, then Convert.ToInt32. Any
		/// exception gives defValue.
		/// </summary>
		public static Int32 AsIntegerDef(Object value, Int32 defValue) {

			if (value == null) return defValue;
			else if (value.GetType() == typeof(Int32)) return Convert.ToInt32(value);
			else {
				string v = value.ToString().ToLower();
				if (v == "") return defValue;

				try {
					Int32 iv;
					if (Int32.TryParse(v, out iv)) return iv;
					// float.MinValue serves as the failure marker for AsFloatDef. Math.Round
					// rounds halves to even, so "3,7" gives 4 and "2,5" gives 2.
					float flv = AsFloatDef(value, float.MinValue);
					if (flv != float.MinValue) return (Int32)Math.Round(flv);
					return Convert.ToInt32(value);
				}
				catch (Exception e) {
					return defValue;
				}
			}
		}

		public static float AsFloat(Object value) {
			return AsFloatDef(value, 0);
		}

		/// <summary>
		/// Only boxed double and float skip text parsing. Boxed int and decimal values go through
		/// ToString like strings do.
		/// </summary>
		public static float AsFloatDef(Object value, float defValue) {

			if (value == null) return defValue;
			else if (value.GetType() == typeof(double) || value.GetType() == typeof(float)) return (float)Convert.ToDouble(value);
			else {
				string v = value.ToString().ToLower();
				if (v == "") return defValue;
				try {
					// Tries both decimal-separator conventions against the current culture. A lone
					// comma becomes a dot; if that text still fails, dots become commas. Under
					// en-US, "12,5" becomes "12.5" and parses as 12.5. Under a comma-decimal
					// culture, "1.5" fails, becomes "1,5" and parses as 1.5.
					if (v.Contains(",") && !v.Contains(".")) v = v.Replace(',','.');
					double tmp;
					if (!double.TryParse(v, out tmp)) {
						v = v.Replace('.', ',');
					}

					// A second failure throws here and is caught below, which returns defValue.
					return (float)double.Parse(v);
				}
				catch (Exception e) {
					return defValue;
				}
			}
		}

		public static Decimal AsDecimal(Object value) {
			return AsDecimalDef(value, 0);
		}

		/// <summary>
		/// Decimal, float and double values convert directly. Strings pass through AsFloatDef, so
		/// the result carries only float precision, about seven significant digits. An
		/// OverflowException from Convert.ToDecimal falls back to defValue.
		/// </summary>
		public static Decimal AsDecimalDef(Object value, Decimal defValue) {

			if (value == null) return defValue;
			else if (value.GetType() == typeof(Decimal) || value.GetType() == typeof(float) || value.GetType() == typeof(double)) return Convert.ToDecimal(value);
			else {
				string v = value.ToString().ToLower();
				if (v == "") return defValue;
				
				try {
					return Convert.ToDecimal(AsFloatDef(v, (float)defValue));
				}
				catch (Exception e) {
					return defValue;
				}
			}
		}

		/// <summary>
		/// Doubles each apostrophe for use inside a SQL string literal, so O'Neil becomes O''Neil.
		/// Null becomes "".
		/// </summary>
		public static string StrToSql(string value) {
			if (value == null) return "";
			return value.Replace("'", "''");
		}

		public static String AsString(Object value, String defValue) {
			if (value == null) return defValue; else return value.ToString();
		}

		public static String AsString(Object value) {
			return AsString(value, "");
		}

		#endregion

		/// <summary>
		/// Encoding.Convert to ASCII replaces every non-ASCII character with '?', so "č" becomes
		/// "?". toAscii instead maps Czech letters to their base letters.
		/// </summary>
		public static string toAscii1(string value) {
			Encoding ascii = Encoding.ASCII;
			Encoding unicode = Encoding.Unicode;
			byte[] bytes = unicode.GetBytes(value);

			byte[] asciiBytes = Encoding.Convert(Encoding.Unicode, Encoding.ASCII, bytes);
			char[] asciiChars = ascii.GetChars(asciiBytes);
			string ascii1 = new string(asciiChars);

			return ascii1;
		}

		/// <summary>
		/// The two strings are parallel, 40 characters each, and are indexed by the same position.
		/// Characters not listed pass through unchanged, so "Žluťoučký" becomes "Zlutoucky".
		/// </summary>
		public static string toAscii(string value) {
			string znaky = "ÁÄÉĚËÍÏÓÖÚŮÜÝČĎŤŇŘŠŽáäéěëíïóöúůüýčďťňřšž";
			string ascii = "AAEEEIIOOUUUYCDTNRSZaaeeeiioouuuycdtnrsz";
			string result = string.Empty;
			for (int i = 0; i < value.Length; i++) {
				char ch = value[i];
				int pos = znaky.IndexOf(ch);
				if (pos != -1) result += ascii[pos];
				else result += ch;
			}
			return result;
		}

		internal static void RenameFileToBackup(string target) {
			RenameFileToBackup(target, "bak");
		}

		/// <summary>
		/// Keeps two backup generations: an existing ".bak" moves to ".bak~", replacing any older
		/// one, and the target then becomes ".bak". When the call ends, the target path no longer
		/// exists. A missing target makes the call a no-op.
		/// </summary>
		internal static void RenameFileToBackup(string target, string suffix) {
			if (File.Exists(target)) {
				string bakFile1 = target + "." + suffix;
				string bakFile2 = target + "." + suffix + "~";
				if (File.Exists(bakFile1)) {
					if (File.Exists(bakFile2)) File.Delete(bakFile2);
					File.Move(bakFile1, bakFile2);
				}
				File.Move(target, bakFile1);
			}
		}

		/// <summary>
		/// Joins items with ';'. The separator is added only after res becomes non-empty, so ["",
		/// "b"] gives "b" while ["a", "", "b"] gives "a;;b". A null list gives "".
		/// </summary>
		internal static string MergeArray(string[] list) {
			string res = "";
			if (list != null) {
				foreach (string item in list) {
					if (!string.IsNullOrEmpty(res)) res += ";";
					res += item;
				}
			}
			return res;
		}

		/// <summary>
		/// Uses ordinal string equality and returns the first matching index, or -1.
		/// </summary>
		internal static int IndexInArray(string[] arr, string value) {
			for (int i = 0; i < arr.Length; i++) {
				String item = arr[i];
				if (item == value) return i;
			}
			return -1;
		}


		/// <summary>
		/// Lowercases with the current culture. A null array item throws when caseInsensitive is
		/// set.
		/// </summary>
		internal static int IndexInArray(string[] arr, string value, bool caseInsensitive) {
			String v = value;
			if (caseInsensitive) v = v.ToLower();
			for (int i = 0; i < arr.Length; i++) {
				String item = arr[i];
				if (caseInsensitive) item = item.ToLower();
				if (item == v) return i;
			}
			return -1;
		}

		internal static string MergeList(List<string> items) {
			return MergeList(items, ";");
		}

		internal static string MergeList(List<string> items, string separator) {
			string res = "";
			if (items == null) return res;
			foreach (string item in items) {
				if (res != "") res += separator;
				res += item;
			}
			return res;
		}

		/// <summary>
		/// Copies only the top-level files into an existing targetDir. Without the overwrite flag,
		/// File.Copy throws IOException if a target file already exists.
		/// </summary>
		internal static void CopyFiles(string sourceDir, string targetDir) {
			String[] files = Directory.GetFiles(sourceDir);
			foreach (String file in files) {
				File.Copy(file, Path.Combine(targetDir, Path.GetFileName(file)));
			}
		}

		internal static void CopyFiles(string sourceDir, string targetDir, bool overwrite) {
			CopyFiles(sourceDir, targetDir, overwrite, false);
		}

		#region Files functions

		/// <summary>
		/// Returns the number of files copied and creates targetDir if needed. With onlyUpdated, a
		/// file is skipped unless the source is strictly newer than the existing target. With
		/// overwrite false, any copy onto an existing file throws, including a newer file.
		/// </summary>
		internal static int CopyFiles(string sourceDir, string targetDir, bool overwrite, bool onlyUpdated) {
			int res = 0;
			String[] files = Directory.GetFiles(sourceDir);
			if (!Directory.Exists(targetDir)) Directory.CreateDirectory(targetDir);
			foreach (String file in files) {
				bool doit = true;
				string target = Path.Combine(targetDir, Path.GetFileName(file));
				if (onlyUpdated && File.Exists(target)) {
					DateTime d1 = File.GetLastWriteTime(target);
					DateTime d2 = File.GetLastWriteTime(file);
					doit = DateTime.Compare(d2, d1) > 0;
				}
				if (doit) {
					File.Copy(file, target, overwrite);
					res++;
				}
			}
			return res;
		}

		/// <summary>
		/// Copies, always overwriting, when the target is missing or the source's write time is
		/// strictly later. The result says whether a copy happened.
		/// </summary>
		internal static bool UpdateFile(string source, string target) {
			bool updated = true;
			if (File.Exists(target)) {
				DateTime d1 = File.GetLastWriteTime(source);
				DateTime d2 = File.GetLastWriteTime(target);
				updated = DateTime.Compare(d1, d2) > 0;
			}
			if (updated) {
				File.Copy(source, target, true);
				return true;
			}
			else {
				return false;
			}
		}

		#endregion

		#region Dir function

		internal static void CopyDir(string sourceDir, string targetDir, bool overwrite) {
			CopyDir(sourceDir, targetDir, overwrite, false);
		}

		/// <summary>
		/// Depth-first: each subdirectory is created and recursed into before the files at the
		/// current level are copied. The counts from all levels are summed. Paths are joined with
		/// backslashes through AddBackSlash.
		/// </summary>
		internal static int CopyDir(string sourceDir, string targetDir, bool overwrite, bool onlyUpdated) {
			int res = 0;
			String[] dirs = Directory.GetDirectories(sourceDir);
			foreach (String dir in dirs) {
				String name = Path.GetFileName(dir);
				String targetDir2 = AddBackSlash(targetDir) + name;
				if (!Directory.Exists(targetDir2)) Directory.CreateDirectory(targetDir2);
				res += CopyDir(AddBackSlash(sourceDir) + name, targetDir2, overwrite, onlyUpdated);
			}
			res += CopyFiles(sourceDir, targetDir, overwrite, onlyUpdated);
			return res;
		}

		#endregion

		#region Xlm functions

		/// <summary>
		/// Parses with the current culture and throws FormatException on text it cannot read.
		/// AsTime behaves identically.
		/// </summary>
		internal static DateTime AsDate(string value) {
			return Convert.ToDateTime(value);
		}

		internal static DateTime AsTime(string value) {
			return Convert.ToDateTime(value);
		}

		internal static string getNodeValue(XmlNode rootNode, string nodePath, string defValue) {
			XmlNode nd = rootNode.SelectSingleNode(nodePath);
			if (nd != null) {
				return nd.InnerText;
			}
			else {
				return defValue;
			}
		}

		internal static string getNodeValue(XmlNode rootNode, string nodePath) {
			return getNodeValue(rootNode, nodePath, string.Empty);
		}

		/// <summary>
		/// Returns one entry per matched node in document order, or an empty array when nothing
		/// matches.
		/// </summary>
		internal static string[] getNodesValues(XmlNode rootNode, string nodesPath) {
			XmlNodeList nds = rootNode.SelectNodes(nodesPath);
			string[] values = new string[nds.Count];
			for (int i = 0; i < nds.Count; i++) {
				XmlNode nd = nds[i];
				values[i] = nd.InnerText;
			}
			return values;
		}

		/// <summary>
		/// Each child of source must be an element, since its Name becomes a new element name. Only
		/// InnerXml is transferred, so the child's own attributes are not copied. target must sit
		/// inside a document; the XmlDocument itself has a null OwnerDocument.
		/// </summary>
		internal static void copyNode(XmlNode source, XmlNode target) {
			foreach (XmlNode child in source.ChildNodes) {
				XmlElement elem = target.OwnerDocument.CreateElement(child.Name);
				target.AppendChild(elem);
				elem.InnerXml = child.InnerXml;
			}
		}

		/// <summary>
		/// Returns the MD5 digest of the UTF-8 bytes as 32 uppercase hex characters, because
		/// BitConverter's dashes are removed.
		/// </summary>
		internal static String getHashStr(String value) {
			using (MD5 md5Hash = MD5.Create()) {

				// Convert the input string to a byte array and compute the hash. 
				byte[] data = Encoding.UTF8.GetBytes(value);
				byte[] hash = md5Hash.ComputeHash(data);
				string hash1 = BitConverter.ToString(hash).Replace("-", "");

				return hash1;
			}
		}

		/// <summary>
		/// Keys each matched node by the InnerText of its keyNodeName child. Nodes without that
		/// child are skipped, and for duplicate keys the first node in document order wins. Keys
		/// are case-sensitive.
		/// </summary>
		internal static Hashtable createNodesTable(XmlNode rootNode, string XPath, string keyNodeName) {
			Hashtable res = new Hashtable();
			XmlNodeList nds = rootNode.SelectNodes(XPath);
			foreach (XmlNode nd in nds) {
				XmlNode subNd = nd.SelectSingleNode(keyNodeName);
				if (subNd != null) {
					if (!res.ContainsKey(subNd.InnerText)) res.Add(subNd.InnerText, nd);
				}
			}

			return res;
		}


		internal static void setNodeValue(XmlNode rootNode, string nodeName, string value) {
			setNodeValue(rootNode, nodeName, value, "");
		}

		/// <summary>
		/// An existing node or attribute always gets the new text, even when it equals defvalue. A
		/// missing one is created only when the value differs from defvalue, so defaults are never
		/// added. A name starting with "@" creates an attribute on rootNode; any other name must be
		/// a plain element name, not a multi-step path.
		/// </summary>
		internal static void setNodeValue(XmlNode rootNode, string nodeName, string value, string defvalue) {
			if (rootNode.SelectSingleNode(nodeName) != null) {
				rootNode.SelectSingleNode(nodeName).InnerText = value;
			}
			else {
				if (value != defvalue) {
					if (!nodeName.StartsWith("@")) {
						XmlNode nd = rootNode.OwnerDocument.CreateNode(XmlNodeType.Element, nodeName, "");
						nd.InnerText = value;
						rootNode.AppendChild(nd);
					}
					else {
						XmlAttribute attr = rootNode.OwnerDocument.CreateAttribute(nodeName.Substring(1));
						attr.InnerText = value;
						rootNode.Attributes.SetNamedItem(attr);
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Only space, tab, LF and CR count. A non-breaking space and other Unicode spaces do not.
		/// </summary>
		public static bool isWhiteSpace(char c) {
			string whites = " \t\n\r";

			return (whites.IndexOf(c) != -1);
		}

		public static string clearWhiteSpace(string textValue) {
			return clearWhiteSpace(textValue, null, null, null);
		}

		/// <summary>
		/// The loop drops leading whitespace and turns each run inside the text into one space. A
		/// whitespace character in the last position adds nothing, so "a " becomes "a". The tag
		/// rules then restore spaces that must survive next to inline content. When all three tags
		/// are null, as in the one-argument overload, only the collapsing happens, and empty input
		/// stays "".
		/// </summary>
		public static string clearWhiteSpace(string textValue, HtmlTagTypeEnum? inTag, HtmlTagTypeEnum? prevTag, HtmlTagTypeEnum? nextTag) 
		{
			bool inText = false;
			string res = string.Empty;
			char prevChar = '\0';
			bool trimmedBegining = false;
			for (int i = 0; i < textValue.Length; i++) {
				char c = textValue[i];
				if (isWhiteSpace(c)) {
					if (i==0) {
						trimmedBegining = true;
					} 
					if (i < textValue.Length - 1) {
						if (inText) {
							if (prevChar != ' ') {
								res += ' ';
							}
						}
					}
					prevChar = ' ';
				}
				else {
					inText = true;
					res += c;
					prevChar = c;
				}
			}
			// Spacing is adjusted only inside inline or paragraph tags, or inside a box that an
			// inline tag follows.
			if (inTag == HtmlTagTypeEnum.INLINE || inTag == HtmlTagTypeEnum.PARAGRAPH || (inTag == HtmlTagTypeEnum.BOX && nextTag!=null && nextTag == HtmlTagTypeEnum.INLINE)) {
				// Text made only of whitespace collapses to a single space, except inside a box.
				if (!inText && prevChar == ' ' && inTag != HtmlTagTypeEnum.BOX) {
					res = " ";
				}
				else {
					if (inText) {
						if (prevChar == ' ') {
							// Keeps one trailing space before a following inline tag, so words do
							// not run together.
							if (nextTag != null && nextTag == HtmlTagTypeEnum.INLINE) {
								res += " ";
							}
						}
					}
					if (inText) {						
						if (trimmedBegining) {
							// Restores a leading space after a preceding inline tag. With inTag,
							// prevTag and nextTag all INLINE, " a " comes back as " a ".
							if (prevTag != null && prevTag == HtmlTagTypeEnum.INLINE) {
								res = " " + res;
							}
						}
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Rejects digits, quotes, brackets and most punctuation as the first character. Letters,
		/// '_', '/', '!', '?' and '#' pass.
		/// </summary>
		internal static bool isInvalidFirstCharInTagName(char c) {
			string strings = ".\\\"'+-0123456789*'%^@$&()[]{}<>:;,";
			if (strings.IndexOf(c) >= 0) return true;			
			else return false;
		}

		/// <summary>
		/// Peels one layer of parentheses, then one of square brackets. "([x])" becomes "x", but
		/// "[(x)]" becomes "(x)".
		/// </summary>
		internal static string RemoveBrackets(string value) {
			return RemoveBrackets(RemoveBrackets(value,'(',')'),'[',']');
		}

		/// <summary>
		/// The closing character is removed only when the opening one was, and only at the very
		/// end. "(abc" becomes "abc", while "abc)" is unchanged.
		/// </summary>
		internal static string RemoveBrackets(string value, char bracketOpening, char bracketClosing) {
			string res = value;
			if (value.StartsWith(string.Empty+bracketOpening)) {
				res = value.Substring(1);
				if (res.EndsWith(string.Empty+bracketClosing)) {
					res = res.Substring(0,res.Length-1);
				}
			}
			return res;
		}

		/// <summary>
		/// Splits text into top-level bracket groups and the plain text between them, keeping
		/// separate depths for [] and (). An opening bracket at depth zero flushes pending text.
		/// The closing bracket that brings both depths back to zero ends the group. So "a(b)c[d]"
		/// gives ["a", "(b)", "c", "[d]"], and nested "(a[b])" stays a single piece.
		/// </summary>
		internal static string[] SplitByBrackets(string value, bool withQuotes, bool removeBrackets) {
			List<string> res = new List<string>();
			Int32 posBracketSq = 0;
			Int32 posBracketKu = 0;
			bool inQuotes = false;
			char quoteChar = '\0';
			string strRes = string.Empty;;
			for (int i = 0; i < value.Length; i++) {
				char ch = value[i];
				if (!inQuotes) {
					if (ch == '[') {
						if (posBracketSq == 0 && posBracketKu == 0) { 
							if (!string.IsNullOrEmpty(strRes)) res.Add(strRes);
							strRes = string.Empty;
						}
						strRes += ch;
						posBracketSq++;
					} else if (ch == '(') {
						if (posBracketKu == 0 && posBracketSq == 0) { 
							if (!string.IsNullOrEmpty(strRes)) res.Add(strRes);
							strRes = string.Empty;
						}
						strRes += ch;
						posBracketKu++;
					} else if (ch == ']' && posBracketSq > 0) {
						strRes += ch;
						posBracketSq--;
						if (posBracketSq == 0 && posBracketKu==0) {
							if (!string.IsNullOrEmpty(strRes)) res.Add(strRes);
							strRes = string.Empty;
						}
					} else if (ch == ')' && posBracketKu > 0) {
						strRes += ch;
						posBracketKu--;
						if (posBracketKu == 0 && posBracketSq == 0) {
							if (!string.IsNullOrEmpty(strRes)) res.Add(strRes);
							strRes = string.Empty;
						}
					} else if (withQuotes && (ch == '\"' || ch == '\'')) {
						strRes += ch;
						inQuotes = true;
						quoteChar = ch;
					} else {
						strRes += ch;
					}
				} else {
					strRes += ch;
					if (ch == quoteChar) inQuotes = false;
				}
			}
			if (!string.IsNullOrEmpty(strRes)) res.Add(strRes);
			// Strips one outer layer from each piece. An unclosed "(b" becomes "b".
			if (removeBrackets) {
				for (int i=0;i<res.Count;i++) {
					string value1 = res[i];
					value1 = RemoveBrackets(value1,'[',']');
					value1 = RemoveBrackets(value1,'(',')');
					res[i] = value1;
				}
			}
			return res.ToArray();
		}

		/// <summary>
		/// Splits on the separator only at bracket depth zero and outside quotes. So "f(a,b),c"
		/// with "," gives ["f(a,b)", "c"].
		/// </summary>
		internal static string[] SplitBySeparatorUseBracketing(string value, string separator, bool withQuotes) {
			List<string> res = new List<string>();
			Int32 posBracketSq = 0;
			Int32 posBracketKu = 0;
			bool inQuotes = false;
			char quoteChar = '\0';
			string strRes = string.Empty;;
			for (int i = 0; i < value.Length; i++) {
				char ch = value[i];
				if (!inQuotes) {
					if (ch == '[') {
						strRes += ch;
						posBracketSq++;
					} else if (ch == '(') {
						strRes += ch;
						posBracketKu++;
					} else if (ch == ']' && posBracketSq > 0) {
						strRes += ch;
						posBracketSq--;
					} else if (ch == ')' && posBracketKu > 0) {
						strRes += ch;
						posBracketKu--;
					} else if (withQuotes && (ch == '\"' || ch == '\'')) {
						strRes += ch;
						inQuotes = true;
						quoteChar = ch;
					} else {
						strRes += ch;
						// The suffix check runs only after an ordinary character, so a separator
						// ending in a bracket or quote never matches. Empty middle pieces are kept
						// ("a,,b" gives three items), but a trailing empty piece is not.
						if (posBracketSq==0 && posBracketKu==0) {
							string str3 = Right(strRes,separator.Length);
							if (str3 == separator) {
								strRes = strRes.Substring(0, strRes.Length - separator.Length);
								res.Add(strRes);
								strRes = string.Empty;
							}
						}
					}
				} else {
					strRes += ch;
					if (ch == quoteChar) inQuotes = false;
				}
			}
			if (!string.IsNullOrEmpty(strRes)) {
				res.Add(strRes);
			}
			return res.ToArray();
		}

		/// <summary>
		/// Returns the last count characters, the whole string when count reaches its length, and
		/// "" when count is zero or less.
		/// </summary>
		private static string Right(string value, int count) {
			if (count>=value.Length) {
				return value;
			} else {
				if (count <= 0) return string.Empty;
				int index = value.Length - count;
				return value.Substring(index, count);
			}
		}

		/// <summary>
		/// Accepts only ASCII digits, unlike char.IsDigit, which also accepts other Unicode decimal
		/// digits.
		/// </summary>
		internal static bool CharIsNumber(char c) {
			switch (c) {
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
					return true;
				default:
					return false;
			}
		}


		/// <summary>
		/// MinSentenceLen is the length a sentence must exceed before a separator can split it.
		/// With SpaceBetweenSentencesRequired, a split also needs the next token to start with
		/// whitespace. SplitNumbers false blocks splits next to an integer. MinRemainingLen decides
		/// whether reaching the count limit stops processing. IgnoreWhitespace drops
		/// whitespace-only pieces.
		/// </summary>
		public class SentenceSplitOptions {
			public int MinSentenceLen = 6;
			public bool SpaceBetweenSentencesRequired = true;
			public bool SplitNumbers = false;
			public int MinRemainingLen = 10;
			public bool IgnoreWhitespace = true;
		}

		/// <summary>
		/// Walks the tokens and accumulates text in word. A separator found in the current token,
		/// or in its concatenation with the previous one or two tokens, becomes a candidate. The
		/// piece is emitted once the candidate is confirmed and neither a title nor a number blocks
		/// it. firstSentenceLen counts toward the length threshold of the first sentence only.
		/// </summary>
		public  static string[] SplitSentences(string line, int maxCount, SentenceSplitOptions options,int firstSentenceLen, out bool shortened) {
			shortened = false;
			List<string> res = new List<string>();
			string tokDot = ".";
			StringTokenizer tokenizer = new StringTokenizer(line);
			tokenizer.QuoteString = false;
			string word = string.Empty;
			Token prevToken = null;
			Token pprevToken = null;
			Token ppprevToken = null;
			Int32 totalLen = 0;
			string subStr1 = string.Empty;
			bool isPrevToDot = false;
			bool prevIsDotInTheMiddle = false;
			bool prevTokenIsNumber = false;
			bool prevIsShorthand = false;
			bool prevWasInTitle = false;

			Int32 minSentenceLen = firstSentenceLen;

			Token token;
			while ((token = tokenizer.Next()) != null) {
				if (token.Kind == TokenKind.EOF) break;
				string subStr;
				// Tokens with empty values are skipped entirely and do not shift the
				// previous-token window.
				if (string.IsNullOrEmpty(token.Value)) {
				} else {
					subStr = token.Value;
					if (prevToken != null) subStr = prevToken.Value + subStr;
					
					string subStr01 = subStr;
					if (pprevToken != null) subStr01 = pprevToken.Value + subStr01;

					string subStr02 = subStr01;
					if (ppprevToken != null) subStr02 = ppprevToken.Value + subStr02;
					string str = token.Value;

					bool isDotInTheMiddleTemp = false;
					if (token.Kind == TokenKind.SEP) {						
						isDotInTheMiddleTemp = isSentenceSeparator(str) || isSentenceSeparator(subStr)
							|| isSentenceSeparator(subStr01);
						
						// word does not yet contain the separator. With MinSentenceLen 6 and
						// firstSentenceLen 3, a first "Ahoj" gives 4+3 > 6 and qualifies; after
						// the first split the bonus becomes 0.
						if (isDotInTheMiddleTemp) isDotInTheMiddleTemp = word.Length + minSentenceLen > options.MinSentenceLen;
					}
					bool splitTest = false;
					bool sepValid = false;
					if (isDotInTheMiddleTemp && !options.SpaceBetweenSentencesRequired) {
						sepValid = true;
					} else if (prevIsDotInTheMiddle) {
						sepValid = startsWithWhiteSpace(str);
					}
					if (sepValid) {						
						word += token.Value;
						// A title part such as "Ing" keeps the following separator from ending the
						// sentence. isPrevToDot is cleared after that one separator.
						if (!isPrevToDot && !prevWasInTitle) {
							// A preceding integer blocks the split, as in numbered items like "1.
							// ". The separator and the following space stay at the end of the
							// emitted sentence.
							if (!options.SplitNumbers) splitTest = !prevTokenIsNumber && !isNumber(str); else splitTest = true;
							
							if (splitTest) {
								minSentenceLen = 0;
								if (!options.IgnoreWhitespace || word.Trim() != string.Empty) {
									res.Add(word);
									totalLen+=word.Length;
									totalLen++;
								}
								word = string.Empty;
								// The limit is checked only when the count equals maxCount. With a
								// 100-character line, MinRemainingLen 10 and totalLen 40, 40 < 90
								// stops processing and the rest is dropped. If too little text
								// remains, splitting continues to the end with no further limit.
								if (res.Count == maxCount) {
									if (totalLen < line.Length - options.MinRemainingLen) {
										shortened = true;
										break;
									}
								}
							}
						}
						isPrevToDot = false;
					} else {
						word += token.Value;
						if (token.Kind != TokenKind.SEP_CHAR && token.Kind != TokenKind.SPACE) {
							if (!isPrevToDot && (isAcademicTitlePart(token.Value) || isAcademicTitlePart(subStr) || isAcademicTitlePart(subStr01))) {
								isPrevToDot = true;
							}
							prevTokenIsNumber = isNumber(token.Value);
							prevIsShorthand = isShorthand(token.Value);
							prevIsDotInTheMiddle = isDotInTheMiddleTemp;
						}
					}
					ppprevToken = pprevToken;
					pprevToken = prevToken;
					prevToken = token;
				}
			}

			if (!string.IsNullOrEmpty(word))
				if (!options.IgnoreWhitespace || !string.IsNullOrEmpty(word.Trim())) res.Add(word);


			return res.ToArray();
		}

		public class WordsSplitOptions {
			public bool SpaceBetweenWordsRequired = true;
			public int MinWordLen = 1;
			public bool SplitNumbers = false;
			public int MinRemainingLen = 5;
		}

		/// <summary>
		/// A SEP_CHAR token always ends the current word and stays attached to it. A SEP
		/// punctuation token splits at once when no space is required and the word is longer than
		/// MinWordLen; otherwise it waits for a following SPACE token, which is not appended.
		/// </summary>
		public static string[] SplitWords(string line, int maxCount,WordsSplitOptions options, out bool shortened) {
			shortened = false;
			List<string> res = new List<string>();
			string point = ".";
			StringTokenizer tokenizer = new StringTokenizer(line);
			tokenizer.QuoteString = false;
			string word = string.Empty;
			Token prevToken = null;
			Token pprevToken = null;
			Token ppprevToken = null;
			Int32 totalLen = 0;
			string subStr1 = string.Empty;
			bool prevIsDotInTheMiddle = false;
			bool prevTokenIsNumber = false;
			Token token;
			while ((token = tokenizer.Next()) != null) {
				if (token.Kind == TokenKind.EOF) break;
				string subStr;
				if (string.IsNullOrEmpty(token.Value)) {
				} else {
					subStr = token.Value;					
					bool isDotInTheMiddle = false;
					if (token.Kind == TokenKind.SEP || token.Kind == TokenKind.SEP_CHAR) {						
						isDotInTheMiddle = token.Kind == TokenKind.SEP_CHAR || isWordSeparator(subStr);
						
						if (isDotInTheMiddle) isDotInTheMiddle = word.Length > options.MinWordLen;
					}

					bool isSplitted = false;
					bool splitResult = false;
					if (isDotInTheMiddle && !options.SpaceBetweenWordsRequired || token.Kind==TokenKind.SEP_CHAR) {
						splitResult = true;
					} else if (prevIsDotInTheMiddle) {
						splitResult = token.Kind == TokenKind.SEP_CHAR || token.Kind == TokenKind.EOF || token.Kind == TokenKind.SPACE;
					}
					if (splitResult) {
						if (token.Kind != TokenKind.SPACE && token.Kind != TokenKind.EOF) word += token.Value;
						
						// Here it is a set SplitNumbers that skips the split next to an integer.
						// With it cleared, every confirmed candidate splits.
						if (options.SplitNumbers) isSplitted = !prevTokenIsNumber && !isNumber(subStr); else isSplitted = true;

						if (isSplitted) {
							word.Trim();
							res.Add(word);
							totalLen += word.Length;
							totalLen++;
							word = string.Empty;
							// As in SplitSentences, the limit check fires only when the count
							// equals maxCount and more than MinRemainingLen characters would
							// remain.
							if (res.Count == maxCount) {
								if (totalLen < line.Length - options.MinRemainingLen) {
									shortened = true;
									break;
								}
							}
						}
					} else {
						word += token.Value;
						if (token.Kind != TokenKind.SEP_CHAR && token.Kind != TokenKind.SPACE) {
							prevTokenIsNumber = isNumber(token.Value);
						}						
						prevIsDotInTheMiddle = isDotInTheMiddle;
					}
					ppprevToken = pprevToken;
					pprevToken = prevToken;
					prevToken = token;
				}
			}

			if (!string.IsNullOrEmpty(word)) res.Add(word);


			return res.ToArray();
		}

		/// <summary>
		/// Returns false for null or empty input.
		/// </summary>
		private static bool startsWithWhiteSpace(string p) {
			if (!string.IsNullOrEmpty(p)) {
				return isWhiteSpace(p[0]);
			}
			else return false;
		}

		/// <summary>
		/// Returns true for an empty string, since no character fails the check.
		/// </summary>
		internal static bool isWhiteSpace(string text) {
			for (int i=0;i<text.Length;i++) {
				char ch = text[i];
				switch (ch) {
					case ' ': 
					case '\r':
					case '\n':
					case '\t' :
						break;
					default:
						return false;
				}				
			}
			return true;
		}

		/// <summary>
		/// Compares the whole string, so "." matches but ". " does not. The ellipsis may appear as
		/// the character or as its numeric HTML entity, optionally followed by ']'.
		/// </summary>
		internal static bool isSentenceSeparator(string word) {
			return word == "." || word == "?" || word == "!" || word=="…]" || word == "…" || word == "&#8230;" || word == "&#8230;]";
		}

		private static bool isWordSeparator(string word) {
			return word == "." || word == "?" || word == "!" || word == "," || word == "…" || word == ";" || word == ":" || word == "/" || word == "(" || word == ")";
		}


		/// <summary>
		/// Lowercases with the current culture before the lookup.
		/// </summary>
		private static bool isAcademicTitlePart(string word) {
			Int32 pos = Array.IndexOf(titleParts, word.ToLower());
			return pos != -1;
		}

		private static bool isShorthand(string word) {
			Int32 pos = Array.IndexOf(shortHands, word.ToLower());
			return pos != -1;
		}

		/// <summary>
		/// Parses with the current culture, so "12.5" and values beyond the Int32 range return
		/// false.
		/// </summary>
		private static bool isNumber(string word) {
			Int32 res;
			if (Int32.TryParse(word, out res)) return true;
			else return false;
		}

		/// <summary>
		/// Scans backward and drops trailing closing parentheses, whitespace and straight or Czech
		/// quote marks. It cuts just after the first other character, so 'Hotovo.")' becomes
		/// 'Hotovo.'. Index 0 is never examined: "a  " comes back unchanged, and empty input
		/// returns "".
		/// </summary>
		internal static string trimSentenceEnd(string sentence) {
			string res = sentence;
			for (int i = sentence.Length-1; i > 0; i--) {
				char ch = sentence[i];
				if (isSentenceSeparator(ch.ToString())) {
					res = sentence.Substring(0, i+1);
					return res;
				}
				if (ch == ')' || isWhiteSpace(ch) || ch == '\"' || ch== '„' || ch == '“') {
				} else {
					res = sentence.Substring(0, i + 1);
					return res;
				}
			}
			return res;
		}
	}	
}
