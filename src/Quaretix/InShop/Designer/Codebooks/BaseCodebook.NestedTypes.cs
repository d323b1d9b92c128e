/*
 * Groups small helper types nested in BaseCodebook: a private enum of search continuation modes, a
 * drag payload that holds business objects with a name and a target control, a paging mode enum, a
 * struct of synchronization flags with a type string, and the info panel position. Derived
 * codebooks such as VATRatesCodebook fill SyncStructure in SetSyncStructure and choose an
 * InfoPanelPositionEnum value in PrepareGUI.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Utils;
using System.Data.Common;
using Quaretix.InShop.Designer.Codebooks.Properties;

namespace Quaretix.InShop.Designer.Codebooks
{
    public partial class BaseCodebook : UserControl
    {
        private enum EnumSearchContinueMode 
        {
            NOTCONTINUE = 0,
            CONTINUETOEND = 1,
            CONTINUEONNEXTPAGE = 2,
            CONTINUEFROMSTART = 3
        }



        public class DragData 
        {
            public Control Target;
            private BaseBusinessObject[] _Data;
            private string _DragName;

            //Data
            public BaseBusinessObject[] Data { get { return _Data; } set { _Data = value; } }
            //DragName
            public string DragName { get { return _DragName; } set { _DragName = value; } }

        }
        
        public enum EnumPagingMode { AUTO, ON, OFF }

        /// <summary>
        /// As a value type, each copy carries its own flags; the upload and download booleans are
        /// independent fields and are not checked against each other here.
        /// </summary>
        public struct SyncStructure
        {
            public bool SyncEnabled;
            public bool UploadChanges;
            public bool UploadAll;
            public bool DownloadChanges;
            public bool DownloadAll;
            public string SyncType;
        }
        /// <summary>
        /// Pozice info panelu
        /// </summary>
        public enum InfoPanelPositionEnum
        {
            /// <summary>
            /// Panel se smetadatu se zobrazuje nad datagridem.
            /// </summary>
            TOP,
            /// <summary>
            /// Panel se smetadatu se zobrazuje vpravo od datagridu
            /// </summary>
            RIGHT
        }
    }
}
