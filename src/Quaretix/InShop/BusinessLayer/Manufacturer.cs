/*
 * Defines a manufacturer business object whose name, logo path, logo picture ID and link live in a
 * ManufacturerAttributes record. Property getters call CheckAttributes before reading the record,
 * and setters store what SetAttrribute returns. A single picture, the logo, is exposed through the
 * picture GUID, type and info overrides, which send other file properties on to the base class.
 * The class also rewrites logo paths to bare file names and checks picture existence through a
 * stored procedure.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using Quaretix.InShop.Misc;
using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer
{
	public class ManufacturerAttributes : ISObjectBaseAttributes
	{
        /// <summary>
        /// Primary key. GetPrimaryKey and SetPrimaryKey read and write this field.
        /// </summary>
        public int IDManufacturer;
        public override int GetPrimaryKey()
        {
            return this.IDManufacturer;
        }
        public override void SetPrimaryKey(int Value)
        {
            this.IDManufacturer = Value;
        }
        public String Name = String.Empty;
        public String Logo = String.Empty;
        public String IDLogo = String.Empty;
        public String Link = String.Empty;
    }
    public class Manufacturer : ISObjectBase
	{
        #region constants

        /// <summary>
        /// Compared with the lowercased property name, so "Logo", "LOGO" and "logo" all match.
        /// </summary>
        private const string LOGO_PROPERTY = "logo";

        #endregion

        private ManufacturerAttributes _Attributes = new ManufacturerAttributes();
        private ProductCollection _Products;
        /// <summary>
        /// Static, so the label is computed once and shared by every Manufacturer instance.
        /// </summary>
        private static string _primaryKeyLabelLower;
		
        #region Properties

        public int IDManufacturer
        {
            get
            {
                return _Attributes.IDManufacturer;
            }
        }

        [ExchangeAttrs(true)]
        public String Name
        {
            get
            {
                CheckAttributes("Name");
                return _Attributes.Name;
            }
            set
            {
                // The return value of SetAttrribute is written back into the field, so the stored
                // value is whatever that call yields.
                _Attributes.Name = SetAttrribute(ref _Attributes.Name, value);
            }
        }

        [ExchangeAttrs(true)]
        public String Logo
        {
            get 
            {
                CheckAttributes("Logo");
                return _Attributes.Logo;
            }
            set 
            {   
                _Attributes.Logo = SetAttrribute (ref _Attributes.Logo, value) ;
            }
        }

        [ExchangeAttrs(true)]
        public String IDLogo
        {
            get 
            {
                CheckAttributes("IDLogo");
                return _Attributes.IDLogo;
            }
            set 
            {
                _Attributes.IDLogo = SetAttrribute (ref _Attributes.IDLogo, value) ;
            }
        }

        [ExchangeAttrs(true)]
        public String Link
        {
            get 
            {
                CheckAttributes("Link");
                return _Attributes.Link;
            }
            set 
            {
                _Attributes.Link = SetAttrribute(ref _Attributes.Link, value);
            }
        }
        
        public ProductCollection Products
        {
            get
            {
                return this._Products;
            }
        }
        #endregion

        #region Constructors
                
        /// <summary>
        /// Loads from DB using primary key
        /// </summary>
        /// <param name="inBusinessCore"></param>
		public Manufacturer(BusinessCore inBusinessCore, int PrimaryKey) : base (inBusinessCore, PrimaryKey){}

        public Manufacturer(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.MANUFACTURER, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }

       public Manufacturer(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) {}

        public Manufacturer(BusinessCore core, ObjectAttributes attrs) : base(core, attrs) { }

        public Manufacturer(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.MANUFACTURER, inBusinessCore) { }
        #endregion

        protected override MicroCore.BaseAttributes Attributes
		{
			get {return _Attributes;}
		}

        public bool PictureExists(string Name, short PictureType)
        {
            SqlParameter[] prms = new SqlParameter[3]{
                 new SqlParameter("@intIDManufacturer", PrimaryKey),
                 new SqlParameter("@strPictureName", Name),
                 new SqlParameter("@intPictureType", PictureType)
            };

            // The stored procedure gets this manufacturer's key, the picture name and the picture
            // type, and returns a scalar count.
            object outValue = _BusinessCore.DBEngineMod.ExecuteScalar("sp_manufacturerpicture_exists", prms);

            // A null scalar converts to 0, which gives false.
            int num = Convert.ToInt32(outValue);

            return num > 0; 
        }


        public override void ReUpdateFilePaths(string AbsolutePath)
        {
            // An empty logo is left alone, but Save runs in either case.
            if (!String.IsNullOrEmpty(Logo))
                Logo = ReUpdatePath(Logo, AbsolutePath);
            this.Save();
        }

        public static string ReUpdatePath(string OldPath, string AbsolutePath)
        {
            // Absolute URLs are returned unchanged; the scheme test ignores case.
            if (OldPath.ToLower().StartsWith("http://") || OldPath.ToLower().StartsWith("https://"))
                return OldPath;
            else if ( System.IO.Path.IsPathRooted( OldPath ) )
            {
                // Rooted paths become a bare file name, for example "C:\img\a.png" gives "a.png".
                return System.IO.Path.GetFileName(OldPath);
            }
            else
            {
                //test, zda takovy soubor existuje
                if (System.IO.File.Exists(System.IO.Path.Combine(AbsolutePath, OldPath)))
                {
                    //existuje => jednoduse vrat nazev souboru
                    return System.IO.Path.GetFileName(OldPath);
                }
                else
                    return OldPath;
            }
        }

        public override string GetPictureGuid(string Property)
        {
            // File properties handled by the base class take priority over the logo switch.
            if (IsFilesProp(Property))
                return base.GetPictureGuid(Property);


            string t = Property.ToLower();
            switch (t)
            {
                case LOGO_PROPERTY:
                    return IDLogo;
                default:
                    // Properties other than the logo have no picture GUID here.
                    return String.Empty;
            }
        }

        public override void SetPictureGuid(string Property, string guid)
        {
            if (IsFilesProp(Property))
            {
                base.SetPictureGuid(Property, guid);
                return;
            }


            string t = Property.ToLower();
            switch (t)
            {
                case LOGO_PROPERTY:
                    // Setting the GUID for the logo writes IDLogo through its property setter.
                    this.IDLogo = guid;
                    break;
                default:
                    break;
            }
        }


        public override int GetPictureType(string Property)
        {
            if (IsFilesProp(Property))
                return base.GetPictureType(Property);

            string t = Property.ToLower();
            switch (t)
            {
                case LOGO_PROPERTY:
                    return (int)EnumPictureType.TYPE_MANUFLOGO;
                default:
                    // -1 marks a property with no picture type.
                    return -1;
            }
        }

        public override PictureInfo[] GetPictureInfos()
        {
            // The logo entry is always added, even when Logo and IDLogo are empty.
            PictureInfo[] nodePictures = base.GetPictureInfos();
                PictureInfo newPict = new PictureInfo();
                newPict.Path = Logo;
                newPict.PictureID = IDLogo;
                newPict.Property = "Logo";
                newPict.ObjectDef = @"Catalogue\Manufacturers";
                newPict.ExternalID = this.ISObject.ExternalID;
                newPict.IDISObjectType = this.ISObject.IDISObjectType;

                // When the base class has no pictures, the logo is returned alone. Otherwise it is
                // appended after the base entries.
                if (nodePictures == null || nodePictures.Length == 0)
                    return new PictureInfo[] { newPict };

                List<PictureInfo> lst = new List<PictureInfo>();
                lst.AddRange(nodePictures);
                lst.Add(newPict);

                return lst.ToArray();
        }

        protected override string GetPrimaryKeyLabelLower()
        {
            // An empty result from the base class is not cached, so it is asked again on the next
            // call.
            if (!String.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;
            else
            { 
                _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
                return _primaryKeyLabelLower;
            }
        }

        public MicroCore.BaseAttributes GetAttributes()
        {
            // Calls CheckAttributes before handing out the attribute record.
            CheckAttributes();
            return Attributes;
        }

        /// <summary>
        /// ! Neplne reseni; jen u vrcholu rekurze
        /// </summary>
        /// <param name="objAttrs"></param>
        protected override void SetObjectAttributes(ObjectAttributes objAttrs)
        {
            // The incoming record replaces this object's record only when it is of the
            // manufacturer type. Other record types leave the current attributes in place.
            if (objAttrs != null && objAttrs.Attributes is ManufacturerAttributes)
                this._Attributes = objAttrs.Attributes as ManufacturerAttributes;

            // The base class is involved only when there are child attributes to apply.
            if (objAttrs != null && objAttrs.children != null && objAttrs.children.Count > 0)
                base.SetObjectAttributes(objAttrs);
        }
    }
}
