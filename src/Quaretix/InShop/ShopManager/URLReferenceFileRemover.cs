/*
 * Deletes the files on disk that belong to a URL reference, then removes folders under a files
 * directory that those deletions left empty. GetUrlReferencePaths turns the reference's stored
 * names into physical paths. It picks a protected, language-independent or per-language folder and
 * resolves it through MapPath against the application path taken from the ServerFileRemover.
 * RemoveFiles deletes every mapped path that exists, while RemoveFile deletes one given path. Both
 * record parent folders and delete them afterwards only if they hold no files or subfolders, and
 * every deletion is written to a log shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Quaretix.InShop.BusinessLayer.FileRemoving;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.FileLog;
using Quaretix.InShop.Modules;
using System.IO;

namespace Quaretix.InShop.ShopManager
{
    /// <summary>
    /// Třída pro mazání referenčních souborů ServerFileRemoverem
    /// </summary>
    class URLReferenceFileRemover : IURLReferenceFileRemover
    {
        /// <summary>
        /// Static lock guarding the creation of the shared log.
        /// </summary>
        protected static object _locker = new object();
        /// <summary>
        /// Application root, given a trailing backslash by the constructor; MapPath prefixes it to
        /// "~/" URLs.
        /// </summary>
        protected string _AppPath = "";
        /// <summary>
        /// Static, so every instance writes into the same ServerFileRemover.log under the
        /// application's Logs folder.
        /// </summary>
        private static FileLog _fileLog = null;
        /// <summary>
        /// Does nothing when no log exists.
        /// </summary>
        protected void log(string message)
        {
            if (_fileLog != null)
                _fileLog.Write(message);
        }

        public URLReferenceFileRemover(ServerFileRemover mainRemover)
        {
            _AppPath = mainRemover.AppPath;
            // The trailing backslash lets MapPath append the rest of a URL directly, e.g.
            // "C:\site" becomes "C:\site\". An empty path stays empty, which sends MapPath to the
            // HttpContext branch.
            if (!string.IsNullOrEmpty(_AppPath) && !_AppPath.EndsWith("\\")) _AppPath += "\\";
            // Only the first instance creates the log; later instances reuse it.
            if (_fileLog == null)
            {
                lock (_locker)
                {
                    _fileLog = new FileLog(Path.Combine(_AppPath, "Logs", "ServerFileRemover.log"), 5000, LoggingPriority.Warning, FileLog.DEF_MAX_LOG_SIZE);
                    _fileLog.MaxCachedLines = 20;
                }
            }
        }


        #region IURLReferenceFileRemover Members

        /// <summary>
        /// Samotne smazání souborů UrlReference pro dané Owner a Reference.
        /// </summary>
        /// <param name="owner">Property vH ReferenceType</param>
        /// <returns></returns>
        public bool RemoveFiles(BaseBusinessObject owner)
        {
            // Forwards with an empty reason.
            return RemoveFiles(owner, string.Empty);
        }

        public bool RemoveFiles(BaseBusinessObject owner, string Reason)
        {
            // Any other business object deletes nothing and returns false.
            if (owner is URLReference)
            {
                // The result is true only when at least one file was removed, so false also covers
                // files that were already gone.
                int removed = 0;                                        //pocet smazanych souboru
                //registr prazdnych adresaru
                Dictionary<string, bool> emptyDirs = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);

                URLReference reference = owner as URLReference;
                ISObjectBase holder = reference.Owner;

                URLReference.EnumUrlReferenceType refType = (URLReference.EnumUrlReferenceType)reference.ReferenceType;
                // Include and Shop references delete nothing, and only the folder check below
                // runs, over an empty set.
                switch (refType)
                {
                    case URLReference.EnumUrlReferenceType.Include:
                        break;
                    case URLReference.EnumUrlReferenceType.Shop:
                        break;
                    default:
                        string[] paths = GetUrlReferencePaths(holder, reference);
                        foreach (string filePath in paths)
                        {
                            // Missing files are skipped without counting, so a repeated call finds
                            // nothing to delete and returns false.
                            if (!string.IsNullOrEmpty(filePath) && System.IO.File.Exists(filePath))
                            {
                                System.IO.File.Delete(filePath);
                                removed++;
                                string parentDirPath = Path.GetDirectoryName(filePath);
                                // A folder is queued only when its path contains "\files\", tested
                                // in lower case. A folder under "\protectedfiles\" does not match,
                                // because there "files" follows a letter and not a backslash. The
                                // dictionary ignores case, so a folder is queued once however its
                                // files spelled it.
                                if (parentDirPath.ToLower().Contains(@"\files\"))   //jen pro adresare pod \files\
                                {
                                    if (!emptyDirs.ContainsKey(parentDirPath))
                                        emptyDirs.Add(parentDirPath, true);
                                }
                                log("UrlReferenceFileRemover: deleted file: " +filePath);
                            }
                        }
                        break;
                }
                // Folders are checked only after all deletions, so a folder that held several of
                // the listed files is tested once it is fully emptied. A folder that still holds
                // files or subfolders is kept.
                if (emptyDirs.Count > 0)
                {
                    foreach (string dirPath in emptyDirs.Keys)
                    {
                        DirectoryInfo dirInfo = new DirectoryInfo(dirPath);
                        FileInfo[] files = dirInfo.GetFiles();
                        // A folder that still holds anything is kept; Directory.Delete without
                        // recursion would refuse a non-empty folder anyway.
                        if (files.Length == 0 && dirInfo.GetDirectories().Length == 0)   //smazat jen prazdne
                        {
                            System.IO.Directory.Delete(dirPath);
                            log("UrlReferenceFileRemover: deleted dir: " + dirPath);
                        }
                    }
                }
                return (removed > 0);
            }
            else
                return false;
        }

        /// <summary>
        /// Deletes the single physical path fileName rather than the reference's mapped list. Only
        /// Shop references are skipped here, so an Include reference is handled like other types.
        /// Returns true only when the file existed and was deleted.
        /// </summary>
        public bool RemoveFile(URLReference reference, string fileName)
        {
            bool result = false;
            URLReference.EnumUrlReferenceType refType = (URLReference.EnumUrlReferenceType)reference.ReferenceType;
            switch (refType)
            {
                case URLReference.EnumUrlReferenceType.Shop:
                    break;
                default:
                    int removed = 0;
                    Dictionary<string, bool> emptyDirs = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
                    string[] paths = GetUrlReferencePaths(reference.Owner, reference);
                    string filePath = fileName;
                    if (!string.IsNullOrEmpty(filePath) && System.IO.File.Exists(filePath))
                    {
                        System.IO.File.Delete(filePath);
                        removed++;
                        result = true;
                        string parentDirPath = Path.GetDirectoryName(filePath);
                        // Same folder rule as in RemoveFiles: only the file's own parent folder is
                        // considered, and only when it lies under a "\files\" folder.
                        if (parentDirPath.ToLower().Contains(@"\files\"))   //jen pro adresare pod \files\
                        {
                            if (!emptyDirs.ContainsKey(parentDirPath))
                                emptyDirs.Add(parentDirPath, true);
                        }
                        log("UrlReferenceFileRemover: deleted file: " + filePath);
                    }
                    if (emptyDirs.Count > 0)    //smaz adresare, pokud jsou prazdne
                    {
                        foreach (string dirPath in emptyDirs.Keys)
                        {
                            DirectoryInfo dirInfo = new DirectoryInfo(dirPath);
                            FileInfo[] files = dirInfo.GetFiles();
                            if (files.Length == 0 && dirInfo.GetDirectories().Length == 0)   //smazat jen prazdne
                            {
                                System.IO.Directory.Delete(dirPath);
                                log("UrlReferenceFileRemover: deleted dir: " + dirPath);
                            }
                        }
                    }
                    break;
            }
            return result;
        }

        #endregion

        #region IFileRemover Members

        /// <summary>
        /// Vrátí fyzickou cestu k souboru daným virtuálním adresářem odkazujícím na soubor - slozka /files/xxxx/...
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        protected string MapPath(string url)
        {
            // "~/" URLs resolve against _AppPath by swapping slashes, e.g. "~/files/P1/a.jpg" with
            // "C:\site\" gives "C:\site\files\P1\a.jpg". External http or https URLs have no local
            // file and yield an empty string. Any other URL does too when no web request is
            // present.
            if (!string.IsNullOrEmpty(_AppPath) && url.StartsWith("~/"))
            {
                string path = _AppPath + url.Substring(2).Replace("/", "\\");
                return path;
            }
            else if (url.StartsWith("http:") || url.StartsWith("https:") )
                return String.Empty;
            else if (HttpContext.Current != null && HttpContext.Current.Server != null)
                return HttpContext.Current.Server.MapPath(url);
            else
                return String.Empty;
        }

        /// <summary>
        /// Without an owner the stored name is returned unchanged.
        /// </summary>
        private string GetPublicReferencePath(ISObjectBase Owner, string path)
        {
            if (Owner == null)
                return path;

            string url = string.Empty;
            // Empty names and external links map to an empty string, which GetUrlReferencePaths
            // drops.
            if (string.IsNullOrEmpty(path) || path.ToLower().StartsWith("http:") || path.ToLower().StartsWith("https:")) return String.Empty;

            // Names starting with layout\img\fileicons\ point to shared icons in the application's
            // layout folder, not the owner's files folder. For example
            // "Layout\Img\FileIcons\pdf.png" becomes "~/Layout/Img/FileIcons/pdf.png", whose
            // folder never matches "\files\" and so is never removed.
            if (!string.IsNullOrEmpty(path) && path.ToLower().StartsWith("layout\\img\\fileicons\\"))
            {//special case - ikona z adresare Layout
                url = "~/" + path.Replace('\\', '/');
            }
            else
                url = UrlPath.Combine("~/", "files", Owner.ReferID, path);

            return MapPath(url);
        }

        private string GetPublicLangReferencePath(ISObjectBase Owner, string langCode, string path)
        {
            if (Owner == null)
                return path;

            string url = string.Empty;
            if (string.IsNullOrEmpty(path) || path.ToLower().StartsWith("http:") || path.ToLower().StartsWith("https:")) return String.Empty;

            if (!string.IsNullOrEmpty(path) && path.ToLower().StartsWith("layout\\img\\fileicons\\"))
            {//special case - ikona z adresare Layout
                url = "~/" + path.Replace('\\', '/');
            }
            else
                url = UrlPath.Combine("~/", "files", Owner.ReferID + "_" + langCode, path);

            return MapPath(url);
        }

        private string GetProtectedReferencePath(ISObjectBase Owner, string path)
        {
            if (Owner == null)
                return path;

            string url = string.Empty;
            // Protected files go under protectedfiles, without the empty-name, external-link or
            // icon checks of the public variants.
            url = UrlPath.Combine("~/", "protectedfiles", Owner.ReferID, path);

            return MapPath(url);
        }

        private string[] GetUrlReferencePaths(ISObjectBase holder, URLReference reference)
        {
            string mapped;
            // Protected references yield one path built from URLAddress, not filtered for empty
            // values; RemoveFiles skips empty entries itself.
            if (reference.Protected)
            {
                mapped = GetProtectedReferencePath(holder, reference.URLAddress);
                return new string[]{ mapped };
            }
            else
            {
                if (reference.LangInDependent)
                {
                    List<string> retList = new List<string>();
                    // FileList holds names separated by semicolons, e.g. "a.pdf;b.jpg" yields two
                    // paths in the owner's files folder. Empty mapped results are dropped.
                    string[] paths = reference.FileList.Split(';');
                    foreach (string path in paths)
                    {
                        mapped = GetPublicReferencePath(holder, path);
                        if (!string.IsNullOrEmpty(mapped))
                            retList.Add(mapped);
                    }
                    return retList.ToArray();
                }
                else
                {// jazykove zavisle = jsou v langu - adresarich pro produkty s IDLanguage typu Produkt_CS
                    List<string> retList = new List<string>();
                    // Each language attribute maps its own FileList into that language's folder;
                    // attributes with an empty list add nothing.
                    for (int i = 0; i < reference.URLReferenceLangAttrs.Count; i++)
                    {
                        URLReferenceLangAttrs attr = reference.URLReferenceLangAttrs[i];
                        if (!string.IsNullOrEmpty(attr.FileList))
                        {
                            string[] paths = attr.FileList.Split(';');
                            foreach (string path in paths)
                            {
                                mapped = GetPublicLangReferencePath(holder, attr.Language.Code, path);
                                if (!string.IsNullOrEmpty(mapped))
                                    retList.Add(mapped);
                            }
                        }
                    }
                    return retList.ToArray();
                }
            }
        }

        #endregion
    }
}
