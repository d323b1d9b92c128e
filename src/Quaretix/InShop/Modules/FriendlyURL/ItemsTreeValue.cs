using System;
using System.Collections.Generic;
using Quaretix.InShop.Misc.General;
using System.Web;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    /// <summary>
    /// Represents Level or Product
    /// </summary>
    public class ItemsTreeValue
        {
        private ItemTypes _ItemType;
        public readonly int ID;
        private int _LanguageID;

        internal String Name=null;

        private List<int> _LanguageIDs = null;
        
        public ItemsTreeValue(int ID, ItemTypes Type, int LanguageID) {
            this.ID = ID;
            _ItemType = Type;
            _LanguageID = LanguageID;
        }

        public ItemTypes ItemType {
            get { return (ItemTypes)((byte)_ItemType & 63); } // Byte 0 - bit 64,128 reserved for other purposes. Do not edit.
            set { _ItemType = (ItemTypes) (((byte)_ItemType & 192) | (byte)value); } // Byte 0 - bit 64,128 reserved for other purposes. Do not edit.
        }

        public Boolean IsUnpreferredName
        {
            get { return ((byte)_ItemType & 128) > 0;}  // Byte 0 - bit 128
            set { if (value) _ItemType = (ItemTypes)((byte)_ItemType | 128); else _ItemType = (ItemTypes)((byte)_ItemType & (255 - 128));}  // Byte 0 - bit 128
        }

        public Boolean RedirectFromAllStoreAllowed
        {
            get { return ((byte)_ItemType & 64) > 0; } // Byte 0 - bit 64
            set { if (value) _ItemType = (ItemTypes)((byte)_ItemType | 64); else _ItemType = (ItemTypes)((byte)_ItemType & (255 - 64)); } // Byte 0 - bit 64
        }


        /// <summary>
        /// Return true if the current item contains the given language.
        /// </summary>
        public bool ContainsLanguage(int LanguageID) {
            if (_LanguageIDs==null) {
                return (LanguageID == _LanguageID) && (_LanguageID >= 0);
            }
            else {
                return _LanguageIDs.Contains(LanguageID);
            }
        }

        public bool ContainsAnyLanguage() {
            if (_LanguageIDs == null) {
                return (_LanguageID >= 0);
            }
            else {
                return true;
            }
        }

        public int LanguagesCount {
            get {
                if (_LanguageIDs == null) {
                    return (_LanguageID < 0) ? 0 : 1;
                }
                else {
                    return _LanguageIDs.Count;
                }

            }
        }

        public Boolean AddLanguage(int LanguageID) {
            if (!ContainsLanguage(LanguageID)) {
                if (_LanguageIDs == null) {
                    _LanguageIDs = new List<int>(2);
                    if (_LanguageID >= 0) _LanguageIDs.Add(_LanguageID);
                }
                _LanguageIDs.Add(LanguageID);
                return true;
            }
            else return false;
        }

        public string LanguagesString() {
            if (_LanguageIDs == null) {
                return (_LanguageID < 0) ? String.Empty : _LanguageID.ToString();
            }
            else {
                return Misc.General.StringUtils.Join(";", null, _LanguageIDs);
            }
        }

        public List<int> ListLanguagesID() {
            List<int> List;
            if (_LanguageIDs == null) {
                List = new List<int>();
                if (_LanguageID >= 0) List.Add(_LanguageID);
            }
            else {
                List = new List<int>(_LanguageIDs);
            }
            return List;
        }
        
        /// <summary>
        /// Return true if current value represents input ItemIDtype
        /// </summary>
        public bool RepresentsTheSameObject(int ItemID, ItemTypes ItemType) {
            return (ItemID == ID) && CompareItemTypes(ItemType,this.ItemType);
        }

        /// <summary>
        /// Compare Item types - for actual version perform normalization
        /// </summary>
        private bool CompareItemTypes(ItemTypes ItemType1, ItemTypes ItemType2) {
            return NormalizeItemType(ItemType1) == NormalizeItemType(ItemType2);
        }

        /// <summary>
        /// Normalize Item type - currently returns the input value unchanged
        /// </summary>
        private ItemTypes NormalizeItemType(ItemTypes IT) {
            return IT;
        }

        public object GetSerializableData()
        {
            ItemsTreeValueSerializable ritsv = new ItemsTreeValueSerializable();

            ritsv.ItemType = this._ItemType;
            ritsv.ID = this.ID;
            ritsv.Name = this.Name;
            ritsv.LanguageID = this._LanguageID;

            if(this._LanguageIDs == null)
            {
                ritsv.LanguageIDsEmpty = true;
                ritsv.LanguageIDs = new List<int>(0);
            }
            else
            {
                ritsv.LanguageIDsEmpty = false;
                ritsv.LanguageIDs = this._LanguageIDs;
            }

            return ritsv;
        }

        public ItemsTreeValue(object o)
        {
            if (o is ItemsTreeValueSerializable)
            {
                ItemsTreeValueSerializable ritsv = (o as ItemsTreeValueSerializable);

                this._ItemType = ritsv.ItemType;
                this.ID = ritsv.ID;
                this.Name = ritsv.Name;
                this._LanguageID = ritsv.LanguageID;

                bool tempLanguageIDEmpty = ritsv.LanguageIDsEmpty;
                if (tempLanguageIDEmpty)
                {
                    this._LanguageIDs = null;
                }
                else
                {
                    this._LanguageIDs = ritsv.LanguageIDs;
                }
            }
        }


    } 

}
