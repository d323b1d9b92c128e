/*
 * Keeps an item's description pictures in step with its HTML texts. The texts are found by
 * reflection on the owner. Two regexes extract picture sources from img src attributes and CSS
 * url(...). The item's picture names sit in the FileList of its description-files reference,
 * separated by semicolons, and each file's bytes are stored in the SQL file system. They are keyed
 * by the LangNoneIdentityLink level and an identity made from the reference and the name, and
 * every method builds that identity the same way. ParseAndSaveImages stores local pictures and
 * rewrites their sources. SaveImagesToDir writes the stored pictures out, and
 * RemoveUnusedDescriptionImages deletes pictures no text refers to any more. Names are compared
 * case-insensitively throughout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.SQLFS;
using Quaretix.InShop.Misc.FileLog;

namespace Quaretix.InShop.Designer.UrlReferences
{
    /// <summary>
    /// The pictures of an item's descriptions (HTML texts per language). They are files of the
    /// item's description-files reference: its FileList names them, each stored in the SQL file
    /// system under the reference's identity and the name; the HTML refers to them by the bare
    /// name. Pictures put into a text from the local disk are stored when the text is taken.
    /// </summary>
    public class HtmlImageHelper
    {
        /// <summary>
        /// Matches an img tag up to its src attribute; the \2 backreference makes the closing quote
        /// match the opening one. Example: &lt;img alt="x" src='C:\p\a.png'&gt; gives src =
        /// C:\p\a.png. Unquoted values do not match.
        /// </summary>
        private static readonly Regex sourceRegex = new Regex("(<img\\b[^>]*?\\bsrc\\s*=\\s*)([\"'])(?<src>[^\"']*)\\2", RegexOptions.IgnoreCase);
        /// <summary>
        /// Matches url(...) with a matching quote or none at all: both url('a.png') and url(a.png)
        /// give src = a.png.
        /// </summary>
        private static readonly Regex urlRegex = new Regex("(url\\(\\s*)([\"']?)(?<src>[^\"')]*)\\2(\\s*\\))", RegexOptions.IgnoreCase);

        /// <summary>
        /// Its ISObject holds the references; with no owner, every reference lookup returns null.
        /// </summary>
        private ISObjectBase owner;
        private DesignerInfrastructure infrastructure;
        private Language language;
        private FileLog fileLog;
        private SQLFileSystem sqlFileSystem;

        public HtmlImageHelper(ISObjectBase owner, DesignerInfrastructure infrastructure, Language language)
            : this(owner, infrastructure, language, null)
        {
        }

        public HtmlImageHelper(ISObjectBase owner, DesignerInfrastructure infrastructure, Language language, FileLog fileLog)
        {
            this.owner = owner;
            this.infrastructure = infrastructure;
            this.language = language;
            this.fileLog = fileLog;
            // One file system per helper, on the infrastructure's DbEngine; all loads, creates and
            // deletes go through it.
            sqlFileSystem = new SQLFileSystem(infrastructure.DbEngine);
        }

        #region Pictures used by the texts

        /// <summary>
        /// The pictures the texts of the kind use, per language (IDLanguage, picture name).
        /// </summary>
        public List<KeyValuePair<int, string>> getDescriptionFiles(URLReference.EnumUrlReferenceType refType, IEnumerable<Language> languages)
        {
            // A picture used twice in a text appears twice in the result.
            List<KeyValuePair<int, string>> result = new List<KeyValuePair<int, string>>();
            if (languages == null)
                return result;
            // The kind is chosen by whether the enum name contains "ENH".
            bool enhanced = isEnhanced(refType);
            foreach (Language lang in languages)
            {
                string text = getText(lang, enhanced);
                // url(...) sources are included; names containing "://" or starting with "//" or
                // "data:" are left out.
                foreach (string name in getSources(text, true))
                    if (!isExternal(name))
                        result.Add(new KeyValuePair<int, string>(lang.IDLanguage, name));
            }
            return result;
        }

        /// <summary>
        /// Deletes the pictures the texts used before (the lists from getDescriptionFiles) that no
        /// text of the given languages uses now; the lists become the present ones.
        /// </summary>
        public void RemoveUnusedDescriptionImages(ref List<KeyValuePair<int, string>> prevDescriptionImages,
            ref List<KeyValuePair<int, string>> prevEnhDescriptionImages, IEnumerable<Language> languages)
        {
            // Both kinds are always collected, so a picture still used by either kind of text is
            // kept.
            List<KeyValuePair<int, string>> description = getUsedPictures(languages, false);
            List<KeyValuePair<int, string>> enhanced = getUsedPictures(languages, true);
            List<string> used = new List<string>();
            foreach (KeyValuePair<int, string> pair in description)
                used.Add(pair.Value.ToLowerInvariant());
            foreach (KeyValuePair<int, string> pair in enhanced)
                used.Add(pair.Value.ToLowerInvariant());

            // Not created: without a reference nothing can be deleted, but the lists are still
            // replaced below.
            URLReference reference = findReference(false);
            if (reference != null)
            {
                // A working copy of FileList; it is written back only if something is removed.
                List<string> names = getFileNames(reference);
                List<string> removed = new List<string>();
                foreach (List<KeyValuePair<int, string>> previous in new List<KeyValuePair<int, string>>[] { prevDescriptionImages, prevEnhDescriptionImages })
                {
                    if (previous == null)
                        continue;
                    foreach (KeyValuePair<int, string> pair in previous)
                    {
                        string name = pair.Value;
                        // Skips a name that is used now, was already removed (the same name in
                        // both lists or in several languages), or is absent from FileList, such as
                        // a local path that was never stored.
                        if (used.Contains(name.ToLowerInvariant()) || removed.Contains(name.ToLowerInvariant()) || indexOfName(names, name) < 0)
                            continue;
                        debug("removing description picture " + name);
                        // The identity is built from the reference and the name exactly as
                        // storePicture built it, so the matching stored file is targeted.
                        sqlFileSystem.DeleteFileImmediately(SQLLevels.LangNoneIdentityLink, UrlReferenceControl.CreateItemIndentityForLangInDep(reference, name));
                        // Looked up again so the entry is removed whatever its case.
                        names.RemoveAt(indexOfName(names, name));
                        removed.Add(name.ToLowerInvariant());
                    }
                }
                if (removed.Count > 0)
                    reference.FileList = String.Join(";", names.ToArray());
            }
            prevDescriptionImages = description;
            // A null enhanced list stays null, so callers without one do not receive one.
            if (prevEnhDescriptionImages != null)
                prevEnhDescriptionImages = enhanced;
        }

        private List<KeyValuePair<int, string>> getUsedPictures(IEnumerable<Language> languages, bool enhanced)
        {
            List<KeyValuePair<int, string>> result = new List<KeyValuePair<int, string>>();
            if (languages == null)
                return result;
            foreach (Language lang in languages)
                foreach (string name in getSources(getText(lang, enhanced), true))
                    if (!isExternal(name))
                        result.Add(new KeyValuePair<int, string>(lang.IDLanguage, name));
            return result;
        }

        #endregion

        #region Pictures for the editors

        /// <summary>
        /// Writes the item's description pictures into the folder under their names, so an
        /// editor shows them from there.
        /// </summary>
        public void SaveImagesToDir(string dir)
        {
            // Not created; only pictures that already exist are written.
            URLReference reference = findReference(false);
            if (reference == null)
                return;
            foreach (string name in getFileNames(reference))
            {
                int identity = UrlReferenceControl.CreateItemIndentityForLangInDep(reference, name);
                sqlFileSystem.LoadFilesFromLevel(SQLLevels.LangNoneIdentityLink, identity, false);
                SQLFile file = sqlFileSystem.GetFileBySubLevel(identity);
                // A name in FileList that has no stored file is skipped.
                if (file == null)
                    continue;
                try
                {
                    // FileMode.Create overwrites a file of the same name, so a reused folder gets
                    // the current bytes.
                    using (FileStream stream = new FileStream(Path.Combine(dir, name), FileMode.Create, FileAccess.Write))
                        file.WriteDataToStream(stream);
                }
                catch (IOException e)
                {
                    debug("picture " + name + " not written: " + e.Message);
                }
            }
        }

        /// <summary>
        /// The names of the item's description pictures (what a description may refer to).
        /// </summary>
        public List<string> GetDescriptionPictures()
        {
            URLReference reference = findReference(false);
            // A new list on each call; changing it does not change FileList.
            return reference == null ? new List<string>() : getFileNames(reference);
        }

        public List<string> GetEnhancedDescriptionPictures()
        {
            // Both kinds of text share one reference, so they share the same picture list.
            return GetDescriptionPictures();
        }

        #endregion

        #region Storing new pictures

        /// <summary>
        /// Returns the HTML with every picture taken from the local disk (an absolute path or a
        /// file: address) stored as the item's description picture and referred to by its name;
        /// deep also covers url(...) in styles. The stored files' IDs are added to insertedFiles
        /// (so an abandoned edit can drop them). Without storeNew the HTML is only rewritten for
        /// pictures the item already has.
        /// </summary>
        public string ParseAndSaveImages(URLReference.EnumUrlReferenceType refType, string html, bool storeNew, ref List<Guid> insertedFiles, bool deep)
        {
            // Null or empty HTML is returned unchanged, and insertedFiles is left as it was.
            if (String.IsNullOrEmpty(html))
                return html;
            // Uses the caller's list when one is given; a new list is handed back only if
            // something was stored.
            List<Guid> inserted = insertedFiles ?? new List<Guid>();
            MatchEvaluator evaluator = delegate(Match match)
            {
                string src = match.Groups["src"].Value;
                // storePicture returns null when the source stays as it is.
                string name = storePicture(src, storeNew, inserted);
                if (name == null)
                    return match.Value;
                Group group = match.Groups["src"];
                // Only the src group is replaced; the prefix and quotes are kept. Example: <img
                // src="C:\p\a.png" has the group at offset 10 and becomes <img src="a.png".
                return match.Value.Substring(0, group.Index - match.Index) + name + match.Value.Substring(group.Index - match.Index + group.Length);
            };
            string result = sourceRegex.Replace(html, evaluator);
            // Runs on the already rewritten HTML, where stored pictures are bare names and no
            // longer local paths, so none is stored twice.
            if (deep)
                result = urlRegex.Replace(result, evaluator);
            if (inserted.Count > 0)
                insertedFiles = inserted;
            return result;
        }

        /// <summary>
        /// The name a picture source becomes; null when it stays as it is.
        /// </summary>
        private string storePicture(string src, bool storeNew, List<Guid> inserted)
        {
            // Only file: addresses and rooted paths are considered; relative names and web
            // addresses stay.
            string path = localPath(src);
            if (path == null)
                return null;
            // The reference is created only when new pictures may be stored.
            URLReference reference = findReference(storeNew);
            if (reference == null)
                return null;
            List<string> names = getFileNames(reference);
            // FileList holds bare file names, so the folder is dropped.
            string fileName = Path.GetFileName(path);
            // A picture written out for the editor (SaveImagesToDir) is the item's own picture.
            if (indexOfName(names, fileName) >= 0 && String.Equals(Path.GetDirectoryName(path).TrimEnd('\\', '/'),
                infrastructure.DesignerPaths.Temp.TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase))
                return names[indexOfName(names, fileName)];
            // Without storeNew, or when the file does not exist, the source is left untouched.
            if (!storeNew || !File.Exists(path))
                return null;

            string name = fileName;
            // Finds a free name: if a.png is taken this tries a_1.png, then a_2.png, and so on,
            // ignoring case.
            for (int i = 1; indexOfName(names, name) >= 0; i++)
                name = Path.GetFileNameWithoutExtension(fileName) + "_" + i + Path.GetExtension(fileName);
            // The identity comes from the final name, so SaveImagesToDir and
            // RemoveUnusedDescriptionImages find the file under the same key.
            SQLFile file = sqlFileSystem.CreateFile(Path.GetFileNameWithoutExtension(name), Path.GetExtension(name), Path.GetDirectoryName(path),
                SQLLevels.LangNoneIdentityLink, UrlReferenceControl.CreateItemIndentityForLangInDep(reference, name));
            file.ID = Guid.NewGuid();
            // Reads the whole file and sets the size, the hash and the changed flag.
            file.AssignDataFromFile(path);
            // Changes are applied for each picture as it is stored.
            sqlFileSystem.ApplyChanges();
            inserted.Add(file.ID);
            names.Add(name);
            // Because FileList is updated at once, a later picture with the same file name in the
            // same HTML gets the next suffix.
            reference.FileList = String.Join(";", names.ToArray());
            debug("description picture " + path + " stored as " + name);
            return name;
        }

        private static string localPath(string src)
        {
            if (String.IsNullOrEmpty(src))
                return null;
            if (src.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                Uri uri;
                return Uri.TryCreate(src, UriKind.Absolute, out uri) ? uri.LocalPath : null;
            }
            // Accepts paths such as C:\p\a.png or \\server\p\a.png; a leading "/" is excluded
            // because a site-relative address like /img/a.png also counts as rooted.
            if (src.IndexOfAny(Path.GetInvalidPathChars()) < 0 && Path.IsPathRooted(src) && !src.StartsWith("/"))
                return src;
            return null;
        }

        #endregion

        #region Item access

        /// <summary>
        /// The item's description-files reference; created when asked to and missing.
        /// </summary>
        private URLReference findReference(bool create)
        {
            // Returns null in this case even when create is true.
            if (owner == null || owner.ISObject == null)
                return null;
            URLReferenceCollection references = owner.ISObject.DescriptionFiles;
            for (int i = 0; i < references.Count; i++)
            {
                URLReference reference = (URLReference)references[i];
                // The first description-files reference found is used.
                if (reference.ReferenceType == (short)URLReference.EnumUrlReferenceType.DESCRIPTIONFILES)
                    return reference;
            }
            if (!create)
                return null;
            URLReference result = owner.ISObject.AddNewDescriptionFile();
            result.ReferenceType = (short)URLReference.EnumUrlReferenceType.DESCRIPTIONFILES;
            // The new reference is language-independent, so all languages share its pictures.
            result.LangInDependent = true;
            return result;
        }

        private static List<string> getFileNames(URLReference reference)
        {
            List<string> names = new List<string>();
            // Empty entries from ";;" or a trailing ";" are dropped.
            if (!String.IsNullOrEmpty(reference.FileList))
                names.AddRange(reference.FileList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            return names;
        }

        private static int indexOfName(List<string> names, string name)
        {
            // Ordinal and case-insensitive; -1 when the name is absent.
            return names.FindIndex(delegate(string n) { return String.Equals(n, name, StringComparison.OrdinalIgnoreCase); });
        }

        private static bool isEnhanced(URLReference.EnumUrlReferenceType refType)
        {
            // Any enum name containing "ENH", in any case, counts as enhanced.
            return refType.ToString().IndexOf("ENH", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static bool isExternal(string src)
        {
            return src.IndexOf("://", StringComparison.Ordinal) >= 0 || src.StartsWith("//") || src.StartsWith("data:", StringComparison.OrdinalIgnoreCase);
        }

        private static IEnumerable<string> getSources(string html, bool deep)
        {
            List<string> result = new List<string>();
            if (String.IsNullOrEmpty(html))
                return result;
            // Every occurrence is added, duplicates included.
            foreach (Match match in sourceRegex.Matches(html))
                result.Add(match.Groups["src"].Value);
            if (deep)
                foreach (Match match in urlRegex.Matches(html))
                    result.Add(match.Groups["src"].Value);
            return result;
        }

        /// <summary>
        /// The item's text of the language: (enhanced) description of its language attributes, or
        /// the text of its language texts.
        /// </summary>
        private string getText(Language lang, bool enhanced)
        {
            // Uses the first public enumerable, non-string property whose name ends in "LangAttrs"
            // or "LanguageTexts".
            foreach (PropertyInfo property in owner.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length > 0 || !typeof(IEnumerable).IsAssignableFrom(property.PropertyType) || property.PropertyType == typeof(string)
                    || !(property.Name.EndsWith("LangAttrs") || property.Name.EndsWith("LanguageTexts")))
                    continue;
                IEnumerable items = property.GetValue(owner, null) as IEnumerable;
                if (items == null)
                    continue;
                foreach (object item in items)
                {
                    PropertyInfo idLanguage = item.GetType().GetProperty("IDLanguage");
                    // Compared with object.Equals on boxed values, so both the type and the value
                    // must match.
                    if (idLanguage == null || !Equals(idLanguage.GetValue(item, null), lang.IDLanguage))
                        continue;
                    // Enhanced texts come only from EnhancedDescription; normal texts come from
                    // Description, or from Text when Description is absent.
                    PropertyInfo text = item.GetType().GetProperty(enhanced ? "EnhancedDescription" : "Description")
                        ?? (enhanced ? null : item.GetType().GetProperty("Text"));
                    return text == null ? null : text.GetValue(item, null) as string;
                }
                // Only the first matching property is searched; if it has no entry for the
                // language, the result is null without checking any others.
                return null;
            }
            return null;
        }

        private void debug(string message)
        {
            // Messages are written only when a FileLog was given to the constructor.
            if (fileLog != null)
                fileLog.Write(message);
        }

        #endregion
    }
}
