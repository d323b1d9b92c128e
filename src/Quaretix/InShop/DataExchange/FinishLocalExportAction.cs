/*
 * Finishes a local export by copying the whole OutputDir tree into DestDir. A file that already
 * exists in the target is first renamed to .bak, so one previous version is kept.
 */
using System.IO;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
    public class FinishLocalExportAction : BaseExchangeAction
    {
    
        #region privatni data

        UserData _UserData;

        #endregion
        #region protected

        protected override void  Load()
        {
            // Declares no progress steps; the copy reports no progress.
            _Count = 0;
 	        base.Load();
        }

        public UserData UserData { get { return _UserData; } }
        public FinishLocalExportAction(UserData lUserData)
        {
            _UserData = lUserData;
        }


        /// <summary>
        /// Recursively copies Src into Dst; Dst must not be empty, because its last character is
        /// read to add the separator that the later Dst + name concatenation relies on, e.g. D:\dst
        /// and a.txt give D:\dst\a.txt.
        /// </summary>
        public static void copyDirectory(string Src, string Dst, bool AllowLongPathNames)
        {
            string[] Files;

            if (Dst[Dst.Length - 1] != Path.DirectorySeparatorChar)
                Dst += Path.DirectorySeparatorChar;
           
            System.IO.Win32.DirectoryFunctions.CreateDirectory(Dst, AllowLongPathNames);

            Files = System.IO.Win32.DirectoryFunctions.GetFileSystemEntries(Src, AllowLongPathNames);

            foreach(string Element in Files)
            {
                // pokud je adresar, provedu rekurzivni volani
                if (System.IO.Win32.DirectoryFunctions.Exists(Element, AllowLongPathNames))
                    copyDirectory(Element, Dst + System.IO.Path.GetFileName(Element), AllowLongPathNames);

                    // jinak kopiruji soubor
                else
                {
                    string exists = Dst + System.IO.Path.GetFileName(Element),
                        existsBak = exists + ".bak";
                    // An older .bak is deleted first because File.Move fails when its target
                    // already exists.
                    if (File.Exists(exists))
                    {
                        if (File.Exists(existsBak))
                            File.Delete(existsBak);
                        File.Move(exists, existsBak);
                    }

                    // Overwrite is allowed, though after the rename above the target normally no
                    // longer exists.
                    System.IO.Win32.FileFunctions.Copy(Element, Dst + System.IO.Path.GetFileName(Element), true, AllowLongPathNames);
                }
            }	
        }
        
        protected override EnumFinishState ProcessAction()
        {
            copyDirectory(_UserData.OutputDir, _UserData.DestDir, _UserData.AllowLongPathNames);

            return EnumFinishState.OK;
        }

        #endregion
    }
}
