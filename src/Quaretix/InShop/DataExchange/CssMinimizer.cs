/*
 * Produces a minimized copy of a CSS file next to the source, with ".min" inserted before the
 * extension. MinimizeFile checks that the source exists and compares last-write times to decide
 * whether work is needed. It then gets the minimized text through MinimizeCssFromFile, which reads
 * the file and hands it to GetMinimizedCss, and writes the result only when it is shorter than the
 * source. GetMinimizedCss walks StringTokenizer tokens once: it drops remarks, collapses repeated
 * line ends, trims leading whitespace and rewrites url() targets according to CssMinimizeOptions.
 * Each call reports its outcome through a MinimizeFileResult.
 */
using System;
using System.IO;
using Quaretix.InShop.Utils.CSSParser;

namespace Quaretix.InShop.DataExchange
{
    public class CssMinimizer
    {
        /// <summary>
        /// SOURCENOTFOUND is 0, so it is also the value MinimizeFileResult.Result holds until
        /// MinimizeFile assigns another code.
        /// </summary>
        public enum MinimizeResultEnum
        {
            SOURCENOTFOUND = 0,
            SKIPPED = 1,
            FAILED = 2,
            UNCHANGED = 3,
            MINIMIZED = 4

        }  
        /// <summary>
        /// OriginalSize is the file length in bytes, while MinimizedSize is the character count of
        /// the minimized string; MinimizedSize stays 0 for SOURCENOTFOUND and SKIPPED.
        /// </summary>
        public class MinimizeFileResult
        {
            private string originalFileName;
            public string OriginalFileName
            {
                get { return originalFileName; }
                set { originalFileName = value; }
            }

            private MinimizeResultEnum result;

            public MinimizeResultEnum Result
            {
                get { return result; }
                set { result = value; }
            }

            private long originalSize;
            public long OriginalSize
            {
                get { return originalSize; }
                set { originalSize = value; }
            }
            private long minimizedSize;
            public long MinimizedSize
            {
                get { return minimizedSize; }
                set { minimizedSize = value; }
            }
        }

        /// <summary>
        /// Uses a default CssMinimizeOptions, so every option is switched on.
        /// </summary>
        public static MinimizeFileResult MinimizeFile(string sourceFileName, bool force)
        {
            return MinimizeFile(sourceFileName, force, new CssMinimizeOptions());
        }

        public static MinimizeFileResult MinimizeFile(string sourceFileName, bool force, CssMinimizeOptions options)
        {
            MinimizeFileResult result = new MinimizeFileResult();
            result.OriginalFileName = sourceFileName;
            if (File.Exists(sourceFileName))
            {
                FileInfo fi = new FileInfo(sourceFileName);
                result.OriginalSize = fi.Length;
                // The destination sits in the source directory: "c:\web\site.css" gives
                // "c:\web\site.min.css", and a source without an extension, such as "site", gives
                // "site.min".
                string dirName = Path.GetDirectoryName(sourceFileName);
                string onlyFileName = Path.GetFileNameWithoutExtension(sourceFileName);
                string ext = Path.GetExtension(sourceFileName); if (!string.IsNullOrEmpty(ext) && !ext.StartsWith(".")) ext = "." + ext;
                string destFileName = onlyFileName + ".min" + ext;
                string destPathFileName = Path.Combine(dirName, destFileName);

                bool maySave = true;

                try
                {
                    if (!force) // jestli se nenuti prepsat existujici MIN soubor, zkusi se podivat jestli je casem zdroje NONmin novejsi nez casem MIN (pokud neexistuje MIN, tak bude mit pochopitelne maySave = true)
                    {
                        if (File.Exists(destPathFileName))
                        {
                            DateTime sourceLastWrite = File.GetLastWriteTime(sourceFileName);
                            DateTime destLastWrite = File.GetLastWriteTime(destPathFileName);
                            // The comparison is strictly greater, so equal timestamps count as up
                            // to date and the result is SKIPPED.
                            maySave = sourceLastWrite > destLastWrite; // jestli je zdroj novejsi jak min soubor, zacne se minimalizovat
                        }
                    }
                    if (maySave) // jestlize je MIN soubor novejsi nez zdroj, uz se ho netrapi a vybere result.Result = SKIPPED
                    {
                        string minContent = MinimizeCssFromFile(sourceFileName, options);
                        result.MinimizedSize = minContent.Length;
                        if (!string.IsNullOrEmpty(minContent))
                        {
                            // The character count of the string is compared with the byte length
                            // of the file, and these agree only where each character takes one
                            // byte in the file.
                            if (minContent.Length < result.OriginalSize) // vysledny string je kratsi nez originalni CSS => ulozi se
                            {
                                SaveTextFile(destPathFileName, minContent); // i kdyz je o bajt kratsi, tak se ulozi

                                result.Result = MinimizeResultEnum.MINIMIZED;
                            }
                            else result.Result = MinimizeResultEnum.UNCHANGED;
                        }
                        else result.Result = MinimizeResultEnum.FAILED; // minimalizace nevratila zadny obsah
                    }
                    else result.Result = MinimizeResultEnum.SKIPPED; // MIN soubor je aktualni, nic se nedela
                }
                finally
                {
                    // If reading, minimizing or saving throws, Result still holds its default
                    // SOURCENOTFOUND, so this block also deletes an existing .min file before the
                    // exception leaves the method.
                    if (File.Exists(destPathFileName) && result.Result != MinimizeResultEnum.MINIMIZED && result.Result != MinimizeResultEnum.SKIPPED) // kdyz se minimalizace nepovedla nebo neprinesla uspory, MIN soubor se smaze
                    {
                        File.Delete(destPathFileName);
                    }
                }
                    
            }
            else
                result.Result = MinimizeResultEnum.SOURCENOTFOUND;

            return result;
        }
                
        public static string MinimizeCssFromFile(string sourceFileName, CssMinimizeOptions options)
        {
            string sourceText = File.ReadAllText(sourceFileName);
            return GetMinimizedCss(sourceText, options);
        }

        public static string GetMinimizedCss(string cssSource, CssMinimizeOptions options)
        {
            if (options == null) options = new CssMinimizeOptions();

            StringTokenizer stok = new StringTokenizer(cssSource);
            stok.Options.RemarkStart = "/*";
            stok.Options.RemarkEnd = "*/";
            stok.Options.RemarksEnabled = true;

            string result = string.Empty;

            Token currDocToken = stok.Next();
            Token prevDocToken = null;
            bool lastEmptyRow = true;

            string urlStringBuilder = string.Empty;
            bool replaceofisnativecss = false;

            while (currDocToken != null && currDocToken.Kind != TokenKind.EOF)
            {
                
                if (currDocToken.Kind != TokenKind.Remark) // poznamky se vynechavaji
                {
                    bool write = true;
                    // Whitespace tokens never become prevDocToken and remarks are skipped, so a
                    // line holding only spaces or a comment still counts as empty here. For
                    // "a\n\n\nb" with both flags on, the first EOL follows "a" and is written. The
                    // second is written because lastEmptyRow was false, and the third is dropped,
                    // giving "a\n\nb".
                    if (options.OmitEmptyRows && currDocToken.Kind == TokenKind.EOL && prevDocToken != null && prevDocToken.Kind == TokenKind.EOL)// zakazuje dve prazdne radky
                    {
                        write = false;

                        if (options.OneEmptyRowEnabled)
                        {
                            if (!lastEmptyRow) write = true; // prvni opakovany konec radku se jeste zapise
                        }

                        lastEmptyRow = true;
                    }
                    else 
                        lastEmptyRow = false;
                    
                    // Leading whitespace is detected because prevDocToken skips whitespace and so
                    // is the EOL that ended the previous line.
                    if (options.TrimLeft && currDocToken.Kind == TokenKind.WhiteSpace && prevDocToken != null && prevDocToken.Kind == TokenKind.EOL) write = false; // odstraneni prazdnych prostoru na zacatku zapisovane radky
                    
                    if (write)
                    {
                        // Inside url( ... ), token values are collected in urlStringBuilder
                        // instead of being appended, so the whole target can be checked once the
                        // closing ")" arrives.
                        if (!replaceofisnativecss)
                        {
                            result += currDocToken.Value;
                            if (options.ReplaceHttpFontsToHttps && currDocToken.Value == "(" && prevDocToken.Value == "url") replaceofisnativecss = true; // zacatek url( bloku, obsah se sklada az do ')'
                        }
                        else

                        if (currDocToken.Value != ")") urlStringBuilder += currDocToken.Value;
                        else
                        {
                            replaceofisnativecss = false; // konec url() bloku
                            if (urlStringBuilder.StartsWith("http://fonts.")) urlStringBuilder = "https://fonts." + urlStringBuilder.Substring(13); // protoze fonts pouziva https
                            result += urlStringBuilder;
                            result += currDocToken.Value; // napise ')' urlcka
                            urlStringBuilder = string.Empty;
                        }
                    }

                    // Tokens that were not written still update prevDocToken, so the empty-row and
                    // trimming checks follow the input structure, not the output.
                    if (currDocToken.Kind != TokenKind.WhiteSpace) prevDocToken = currDocToken; // bile znaky se jako predchozi token nepamatuji
                }

                currDocToken = stok.Next();
            }

            return result;
        }

        /// <summary>
        /// Opens with append set to false, so an existing file is overwritten; StreamWriter's
        /// default encoding is used.
        /// </summary>
        private static void SaveTextFile(string fileName, string text)
        {
            using (StreamWriter sw = new StreamWriter(fileName, false))
            {
                sw.Write(text);
            }
        }


        /// <summary>
        /// OneEmptyRowEnabled only has an effect while OmitEmptyRows is on.
        /// </summary>
        public class CssMinimizeOptions
        {
            public bool OmitRemarks = true;
            public bool OmitEmptyRows = true;
            public bool OneEmptyRowEnabled = true;
            public bool TrimLeft = true;
            public bool ReplaceHttpFontsToHttps = true; // url(http://fonts.googleapis.com...) > url(https://fonts.googleapis.com...)
        }
    }
}
