/*
 * Extends the Product business object with file-path fixing, picture addressing for the SQL file
 * store, name-based lookups for manufacturer, supplier and VAT rate, cached price accessors for
 * the active currency, and deep copying of one product into another. The picture methods pass
 * ordinary file properties on to the base class. The picture and thumbnail properties map to level
 * 2 with the product key as sublevel, and GetBigImage uses the same pair to load the stored bytes.
 * Price accessors look up a Price for the active currency once, keep it in a field, and create it
 * through AddNewPrice on the first write when it is missing. CloneItemTo copies the product's own
 * fields and ProductBase first, then each part selected in CloneProductOptions, making sure the
 * needed stored procedures exist before stored images or files are copied.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using Quaretix.InShop.Misc.Exceptions;
using System.IO;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Business object for  Product
    /// </summary>
    public partial class Product
        : ISObjectBase
       
    {
        /// <summary>
        /// Rewrites the picture and thumbnail paths through ReUpdatePath, lets the attached
        /// ISObject do the same for its files, then calls Save, so the product is saved even when
        /// no path changed. Empty paths are skipped because ReUpdatePath calls ToLower on its input
        /// and would throw on null.
        /// </summary>
        public override void ReUpdateFilePaths(string AbsolutePath)
        {
            if (!string.IsNullOrEmpty(Picture))
                Picture = ReUpdatePath(Picture, AbsolutePath);

            if (!string.IsNullOrEmpty(Thumbnail))
                Thumbnail = ReUpdatePath(Thumbnail, AbsolutePath);

            ISObject.ReUpdateFilePaths(AbsolutePath);

            Save();
        }

        /// <summary>
        /// Cuts a stored path down to a bare file name when the file can be located, and otherwise
        /// leaves it alone. URLs are detected case-insensitively and returned untouched. A rooted
        /// path such as C:\img\a.jpg becomes a.jpg without any existence check. A relative path
        /// such as sub\a.jpg becomes a.jpg only when AbsolutePath\sub\a.jpg exists on disk, and is
        /// returned unchanged otherwise. OldPath must not be null.
        /// </summary>
        public static string ReUpdatePath(string OldPath, string AbsolutePath)
        {
            if ((OldPath.ToLower().StartsWith("http://")) || (OldPath.ToLower().StartsWith("https://")))
                return OldPath;

            if (Path.IsPathRooted(OldPath))
            {
                return Path.GetFileName(OldPath);
            }
            else
            {
                if (File.Exists( Path.Combine(AbsolutePath, OldPath)))
                {
                    return Path.GetFileName(OldPath);
                }

                return OldPath;
            }         
        }

        #region Filtered props

        public override string GetPictureGuid(string Property) {
            // IsFilesProp is checked first, so a file property is always handled by the base class
            // even if its name resembles the picture constants.
            if (IsFilesProp(Property))
            {
                return base.GetPictureGuid(Property);
            }
            else
            {
                // The lower-cased name is compared with the constants, so PICTURES_PROPERTY and
                // THUMBS_PROPERTY can only match if they are lower case. Any other non-file name
                // gives an empty string, not null.
                switch (Property.ToLower()) {
                    case PICTURES_PROPERTY:
                        return IDPicture;
                    case THUMBS_PROPERTY:
                        return IDThumbnail;
                    default:
                        return string.Empty;
                };
            }
        }

        /// <summary>
        /// Stores the guid in IDPicture or IDThumbnail using the same lower-cased matching as
        /// GetPictureGuid. A non-file property that matches neither constant is ignored without an
        /// error.
        /// </summary>
        public override void SetPictureGuid(string Property, string guid) {
            if (IsFilesProp(Property))
                base.SetPictureGuid(Property, guid);
            else {            
                switch (Property.ToLower()) {
                    case PICTURES_PROPERTY:
                        IDPicture = guid;
                        break;
                    case THUMBS_PROPERTY:
                        IDThumbnail = guid;
                        break;
                }
            }            
        }

        /// <summary>
        /// For file properties this returns the base type. For pictures the
        /// type is 0, for thumbnails it is 1, and -1 means an unknown property.
        /// </summary>
        public override int GetPictureType(string Property)
        {
            if (IsFilesProp(Property))
            {
                return base.GetPictureType(Property);
            }
            else
            {
                switch (Property.ToLower())
                {
                    case PICTURES_PROPERTY:
                        return 0;
                    case THUMBS_PROPERTY:
                        return 1;
                    default:
                        return -1;
                };
            }            
        }

        /// <summary>
        /// Pictures and thumbnails use the product's PrimaryKey as sublevel. Together with level 2
        /// from GetPictureLevel, this is the address GetBigImage passes to GetSQLData.
        /// </summary>
        public override int GetPictureSubLevel(string Property)
        {
            if (IsFilesProp(Property))
                return base.GetPictureSubLevel(Property);
            else
                return PrimaryKey;
        }

        /// <summary>
        /// The fixed level 2 for picture and thumbnail properties is repeated literally in
        /// GetBigImage, so the two values must be changed together.
        /// </summary>
        public override int GetPictureLevel(string Property)
        {
            if (IsFilesProp(Property))
                return base.GetPictureLevel(Property);
            else
                return 2;
        }

        /// <summary>
        /// Loads the bytes stored under IDPicture at level 2 and sublevel PrimaryKey, and turns
        /// them into an Image with ImageConverter, which decodes the byte array. It returns null
        /// when no data comes back. Every call builds a new Image object, which is left to the
        /// caller to dispose.
        /// </summary>
        public System.Drawing.Image GetBigImage()
        {
            System.Drawing.Image retVal = null;
            byte[] data = _BusinessCore.GetSQLData(IDPicture, 2, PrimaryKey);
            if (data != null) {
                System.Drawing.ImageConverter converter
                                  = new System.Drawing.ImageConverter();
                return converter.ConvertFrom(data) as System.Drawing.Image;
            } else
                return null;
        }
        #endregion

        #region Calculated columns        
        #region General info
        /// <summary>
        /// Contains image of the product for auction.
        /// </summary>
        public System.Drawing.Image AuctionPicture
        {
            // Reads the database through GetBigImage on every access, so code that needs the
            // picture more than once should keep the returned Image rather than read the property
            // again.
            get
            {
                return GetBigImage();
            }
        }

        /// <summary>
        /// Saves manufacturer name of the product. The first
        /// manufacturer with given name will be used.
        /// </summary>
        public String ManufacturerName
        {
            get
            {
                if (Manufacturer != null)
                    return Manufacturer.Name;
                else
                    return null;
            }
            // An empty or null name clears the manufacturer. Otherwise a manufacturer found by
            // FindManufacturer is reused. An unknown name creates a new Manufacturer and saves it
            // at once, independently of saving the product. The new manufacturer is also added to
            // the collection returned by GetManufacturers, so a later search of that collection
            // can find it.
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    Manufacturer = null;
                }
                else
                {
                    Manufacturer anyMan = _BusinessCore.GetManufacturers().FindManufacturer(value);
                    if (anyMan != null)
                        Manufacturer = anyMan;
                    else
                    {
                        ManufacturerCollection manufacturers =  _BusinessCore.GetManufacturers();
                        anyMan = new Manufacturer(_BusinessCore);
                        anyMan.Name = value;
                        anyMan.Save();
                        Manufacturer = anyMan;
                        manufacturers.Add(anyMan);
                    }
                }
            }
        }

        /// <summary>
        /// Saves supplier name of the product. The first
        /// supplier with given name will be used.
        /// </summary>
        public String SupplierName
        {
            get
            {
                if (Supplier != null)
                    return Supplier.Name;
                else
                    return null;
            }
            // Follows the ManufacturerName flow. An empty name clears the supplier, a name found
            // by FindSupplier is reused, and an unknown name creates a new Supplier and saves it
            // immediately before assigning it.
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    Supplier = null;
                }
                else
                {
                    Supplier anySup = _BusinessCore.GetSuppliers().FindSupplier(value);
                    if (anySup != null)
                        Supplier = anySup;
                    else
                    {
                        anySup = new Supplier(_BusinessCore);
                        anySup.Name = value;
                        anySup.Save();
                        Supplier = anySup;
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets VAT rate value based on the description of the rate. The first
        /// rate with given description will be used.
        /// </summary>
        public String VatRateDescription
        {
            get
            {
                if (VATRate != null)
                    return VATRate.Description;
                else
                    return null;
            }
            // Descriptions are matched exactly and case-sensitively, and the first match in
            // collection order wins. If no rate has the given description, VATRate keeps its
            // previous value instead of becoming null.
            set
            {
                if (String.IsNullOrEmpty(value))
                    VATRate = null;
                else
                {
                    VATRateCollection rates = _BusinessCore.GetVatRates();
                    for (int i = 0; i < rates.Count; i++)
                    {
                        if (rates[i].Description == value)
                        {
                            VATRate = rates[i];
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #region Pricing
        
        /// <summary>
        /// IDEndPriceList equal to int.MinValue means the product has no end price list of its own.
        /// The ID then comes from the active profile's DefaultPricelistID value, which must hold an
        /// int for the cast to succeed.
        /// </summary>
        public int GetPriceListWithEndPrices()
        {
            if (IDEndPriceList == int.MinValue)
                return (int)_BusinessCore.ActiveProfile.GetValue("DefaultPricelistID");
            else
                return IDEndPriceList;
        }

        /// <summary>
        /// Object form of GetPriceListWithEndPrices with the same int.MinValue test, falling back
        /// to the profile's DefaultPriceList object instead of an ID.
        /// </summary>
        public PriceList GetPriceListWithEndPricesEx()
        {
            if (IDEndPriceList == int.MinValue)
                return (PriceList)_BusinessCore.ActiveProfile.GetValue("DefaultPriceList");
            else
                return EndPriceList;
        }

        #endregion

        /// <summary>
        /// For file properties, the name is split on &amp;&amp; and the third part is treated as a
        /// file name. The thumbnail stays enabled, returning false, only when that name has one of
        /// the listed raster image extensions. For example, x&amp;&amp;y&amp;&amp;Photo.JPG gives
        /// .JPG, then jpg, and returns false. A .pdf name, a name with no extension, or a property
        /// without exactly three parts returns true. Non-file properties are never reported as
        /// disabled.
        /// </summary>
        public override bool ThumbIsDisabled(string property)
        {
            if (IsFilesProp(property))
            {
                // RemoveEmptyEntries drops empty segments before the parts are counted, so a&&&&b
                // yields two parts and the thumbnail counts as disabled.
                string[] parts = property.Split(new string[] { "&&" }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 3)
                {
                    string fromFile = parts[2];
                    if (!string.IsNullOrEmpty(fromFile))
                    {
                        string extension = Path.GetExtension(fromFile);
                        // Path.GetExtension keeps the leading dot, which is removed here so the
                        // comparison below works on bare extensions.
                        if (!string.IsNullOrEmpty(extension) && extension.StartsWith("."))
                            extension = extension.Substring(1);
                        if (!string.IsNullOrEmpty(extension))
                        {
                            extension = extension.ToLower();

                            if (extension == "jpg" || extension == "jpeg" || extension == "png" || extension == "bmp" || extension == "gif" || extension == "tif" || extension == "tiff")
                                return false;
                        }
                    }
                }

                return true;
            }

            return false;
        }
        #endregion

        #region Image manipulation

        /// <summary>
        /// It checks if records of given property exists
        /// </summary>
        /// <param name="Name">name of property</param>
        /// <param name="PictureType">Enumeration EnumPictureType to specifies what to do when given value already exists.</param>
        /// <returns>true - records with given property exist</returns>
        public bool PictureExists(string Name, short PictureType)
        {
            // Passes this product's key, the picture name and the type to
            // sp_productpicture_exists. The scalar result is read as a count, and a null result
            // converts to 0, which gives false.
            SqlParameter[] pars = { 
                                    new SqlParameter("@intIDProduct", this.PrimaryKey), 
                                    new SqlParameter("@strPictureName", Name), 
                                    new SqlParameter("@strPictureType", PictureType), 
                                    };
            object retVal = _BusinessCore.DBEngineMod.ExecuteScalar("sp_productpicture_exists", pars);
            int intVal = Convert.ToInt32(retVal);
            return intVal > 0;
        }


        #endregion

        #region Proxies for MinAmount pricing

        /// <summary>
        /// Finds this product's base price in the active currency. It uses the product's own end
        /// price list when IDEndPriceList is set, and the import end price list otherwise. A found
        /// price is kept in _EndPriceForSelCurrency, so the currency active at that first read
        /// stays in use afterwards. A null result is not kept and is looked up again on the next
        /// read.
        /// </summary>
        Price EndPriceForSelCurrency
        {
            get
            {
                if (_EndPriceForSelCurrency == null)
                {
                    if (this.IDEndPriceList != int.MinValue)
                        _EndPriceForSelCurrency = ((ProductPriceCollection)Prices).FindBasePrice(_BusinessCore.PriceModule.ActiveCurrency.IDCurrency, IDEndPriceList);
                    else
                        _EndPriceForSelCurrency = ((ProductPriceCollection)Prices).FindBasePrice(_BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.ImportEndPriceList.IDPriceList);
                    
                }
                return _EndPriceForSelCurrency;
            }
        }

        /// <summary>
        /// Same cached lookup as EndPriceForSelCurrency, but always against ImportEndPriceListA.
        /// </summary>
        internal Price PriceAForSelCurrency
        {
            get
            {
                if (_PriceAForSelCurrency == null)
                {
                    _PriceAForSelCurrency = ((ProductPriceCollection)Prices).FindBasePrice(_BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.ImportEndPriceListA.IDPriceList);
                }
                return _PriceAForSelCurrency;
            }
        }

        /// <summary>
        /// Cached lookup against ImportEndPriceListB.
        /// </summary>
        Price PriceBForSelCurrency
        {
            get
            {
                if (_PriceBForSelCurrency == null)
                {
                    _PriceBForSelCurrency = ((ProductPriceCollection)Prices).FindBasePrice(_BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.ImportEndPriceListB.IDPriceList);
                }
                return _PriceBForSelCurrency;
            }
        }

        /// <summary>
        /// The lookup runs only while IDRecommendedPriceList is positive. It tries the active
        /// currency first and then the default currency, so the returned price can be in a currency
        /// other than the active one. When the list ID is zero or less, the field is returned as it
        /// stands, which is null unless an earlier read filled it.
        /// </summary>
        internal Price ReccomendedPrice
        {
            get
            {
                if (this.IDRecommendedPriceList > 0)
                {
                    if (_ReccomendedPrice == null)
                    {
                        _ReccomendedPrice = ((ProductPriceCollection)Prices).FindBasePrice(_BusinessCore.PriceModule.ActiveCurrency.IDCurrency, IDRecommendedPriceList);

                        if (_ReccomendedPrice == null)
                            _ReccomendedPrice = ((ProductPriceCollection)Prices).FindBasePrice(_BusinessCore.PriceModule.DefaultCurrency.IDCurrency, IDRecommendedPriceList);
                    }
                }
                return _ReccomendedPrice;
            }
        }

        /// <summary>
        /// Cached lookup against ImportEndPriceListC.
        /// </summary>
        Price PriceCForSelCurrency
        {
            get
            {
                if (_PriceCForSelCurrency == null)
                {
                    _PriceCForSelCurrency = ((ProductPriceCollection)Prices).FindBasePrice(_BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.ImportEndPriceListC.IDPriceList);
                }
                return _PriceCForSelCurrency;
            }
        }

        /// <summary>
        /// Cached lookup against ImportEndPriceListD.
        /// </summary>
        Price PriceDForSelCurrency
        {
            get
            {
                if (_PriceDForSelCurrency == null)
                {
                    _PriceDForSelCurrency = ((ProductPriceCollection)Prices).FindBasePrice(_BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.ImportEndPriceListD.IDPriceList);
                }
                return _PriceDForSelCurrency;
            }
        }

        /// <summary>
        /// The getter returns int.MinValue, widened to double, when there is no end price, so
        /// callers must treat that value as absent. The setter does nothing when the value is
        /// unchanged. Otherwise it updates the existing price, or first creates one in the active
        /// currency and the import end price list and stores it in the field. Example: with no
        /// price, setting 120 reads int.MinValue, sees a difference, creates the price and sets its
        /// Value to 120.
        /// </summary>
        public double EndPriceValue
        {
            get
            {
                return EndPriceForSelCurrency != null ? EndPriceForSelCurrency.Value : int.MinValue;
            }
            set
            {
                if (EndPriceValue != value)
                {
                    if (EndPriceForSelCurrency != null)
                        EndPriceForSelCurrency.Value = value;
                    else
                    {
                        _EndPriceForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, _BusinessCore.ImportEndPriceList);
                        EndPriceForSelCurrency.Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as EndPriceValue but works through ValueWithVat on the same Price object, so
        /// writing either property changes the one price record.
        /// </summary>
        public double EndPriceValueWithVat
        {
            get
            {
                return EndPriceForSelCurrency != null ? EndPriceForSelCurrency.ValueWithVat : int.MinValue;
            }
            set
            {
                if (EndPriceValueWithVat != value)
                {
                    if (EndPriceForSelCurrency != null)
                        EndPriceForSelCurrency.ValueWithVat = value;
                    else
                    {
                        _EndPriceForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, _BusinessCore.ImportEndPriceList);
                        EndPriceForSelCurrency.ValueWithVat = value;
                    }
                }
            }
        }

        /// <summary>
        /// PriceA through PriceDWithVat follow the EndPriceValue pattern for import price lists A
        /// to D. Each returns int.MinValue when the price is missing, ignores a write of an equal
        /// value, and creates the price in the active currency on the first write.
        /// </summary>
        public double PriceA
        {
            get
            {
                return PriceAForSelCurrency != null ? PriceAForSelCurrency.Value : int.MinValue;
            }
            set
            {
                if (PriceA != value)
                {
                    if (PriceAForSelCurrency != null)
                        PriceAForSelCurrency.Value = value;
                    else
                    {
                        _PriceAForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, _BusinessCore.ImportEndPriceListA);
                        PriceAForSelCurrency.Value = value;
                    }
                }
            }
        }

        public double PriceAWithVat
        {
            get
            {
                return PriceAForSelCurrency != null ? PriceAForSelCurrency.ValueWithVat : int.MinValue;
            }
            set
            {
                if (PriceAWithVat != value)
                {
                    if (PriceAForSelCurrency != null)
                        PriceAForSelCurrency.ValueWithVat = value;
                    else
                    {
                        _PriceAForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, _BusinessCore.ImportEndPriceListA);
                        PriceAForSelCurrency.ValueWithVat = value;
                    }
                }
            }
        }

        /// <summary>
        /// Price list B variant; a price created here goes into ImportEndPriceListB.
        /// </summary>
        public double PriceB
        {
            get
            {
                return PriceBForSelCurrency != null ? PriceBForSelCurrency.Value : int.MinValue;
            }
            set
            {
                if (PriceB != value)
                {
                    if (PriceBForSelCurrency != null)
                        PriceBForSelCurrency.Value = value;
                    else
                    {
                        _PriceBForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, _BusinessCore.ImportEndPriceListB);
                        PriceBForSelCurrency.Value = value;
                    }
                }
            }
        }

        public double PriceBWithVat
        {
            get
            {
                return PriceBForSelCurrency != null ? PriceBForSelCurrency.ValueWithVat : int.MinValue;
            }
            set
            {
                if (PriceBWithVat != value)
                {
                    if (PriceBForSelCurrency != null)
                        PriceBForSelCurrency.ValueWithVat = value;
                    else
                    {
                        _PriceBForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, _BusinessCore.ImportEndPriceListB);
                        PriceBForSelCurrency.ValueWithVat = value;
                    }
                }
            }
        }

        /// <summary>
        /// Price list C variant; a price created here goes into ImportEndPriceListC.
        /// </summary>
        public double PriceC
        {
            get
            {
                return PriceCForSelCurrency != null ? PriceCForSelCurrency.Value : int.MinValue;
            }
            set
            {
                if (PriceC != value)
                {
                    if (PriceCForSelCurrency != null)
                        PriceCForSelCurrency.Value = value;
                    else
                    {
                        _PriceCForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, _BusinessCore.ImportEndPriceListC);
                        PriceCForSelCurrency.Value = value;
                    }
                }
            }
        }

        public double PriceCWithVat
        {
            get
            {
                return PriceCForSelCurrency != null ? PriceCForSelCurrency.ValueWithVat : int.MinValue;
            }
            set
            {
                if (PriceCWithVat != value)
                {
                    if (PriceCForSelCurrency != null)
                        PriceCForSelCurrency.ValueWithVat = value;
                    else
                    {
                        _PriceCForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, _BusinessCore.ImportEndPriceListC);
                        PriceCForSelCurrency.ValueWithVat = value;
                    }
                }
            }
        }

        /// <summary>
        /// Price list D variant; a price created here goes into ImportEndPriceListD.
        /// </summary>
        public double PriceD
        {
            get
            {
                return PriceDForSelCurrency != null ? PriceDForSelCurrency.Value : int.MinValue;
            }
            set
            {
                if (PriceD != value)
                {
                    if (PriceDForSelCurrency != null)
                        PriceDForSelCurrency.Value = value;
                    else
                    {
                        _PriceDForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, _BusinessCore.ImportEndPriceListD);
                        PriceDForSelCurrency.Value = value;
                    }
                }
            }
        }

        public double PriceDWithVat
        {
            get
            {
                return PriceDForSelCurrency != null ? PriceDForSelCurrency.ValueWithVat : int.MinValue;
            }
            set
            {
                if (PriceDWithVat != value)
                {
                    if (PriceDForSelCurrency != null)
                        PriceDForSelCurrency.ValueWithVat = value;
                    else
                    {
                        _PriceDForSelCurrency = AddNewPrice(_BusinessCore.PriceModule.ActiveCurrency, _BusinessCore.ImportEndPriceListD);
                        PriceDForSelCurrency.ValueWithVat = value;
                    }
                }
            }
        }
        #endregion

        #region Cloning

        /// <summary>
        /// Clones with other attached files included.
        /// </summary>
        public Product CloneItem()
        {
            return CloneItem(true);
        }

        /// <summary>
        /// Makes sure the database has DSG_SQLFS_File_Clone_ByGuid. That procedure copies one
        /// DSG_SQLFS_File row under a fresh guid, keeps its level and sublevel, and selects the new
        /// guid. The IF NOT EXISTS guard turns the call into a no-op once the procedure exists, so
        /// it can run before every clone. CREATE PROCEDURE is wrapped in EXEC because SQL Server
        /// requires it to be the first statement of its batch.
        /// </summary>
        void CreateCloneProcedureForSingleImage()
        {
            string command = @"


/****** Object:  StoredProcedure [dbo].[DSG_SQLFS_File_Clone]    Script Date: 04/07/2011 14:01:17 ******/
IF NOT EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[DSG_SQLFS_File_Clone_ByGuid]') AND type in (N'P', N'PC'))
EXEC
(
'CREATE PROCEDURE [dbo].[DSG_SQLFS_File_Clone_ByGuid]

    	@guidID uniqueidentifier
WITH EXECUTE AS CALLER
AS

Declare @newguidID uniqueidentifier;
SET @newguidID = newid();

INSERT INTO  [DSG_SQLFS_File] 
(
	guidID,
	intLevelID,
	intSubLevelID,
	strOriginalfileName, 
	strOriginalExtension,
	strOriginalPath,
	intSize,
	intDataWidth,
	intDataHeight,
	intType,
	blobThumbnail,
	blobData
)
select
	@newguidID,
	intLevelID,
	intSubLevelID,
	strOriginalfileName,
	strOriginalExtension,
	strOriginalPath,
	intSize,
	intDataWidth,
	intDataHeight,
	intType,
	blobThumbnail,
	blobData
	
FROM
DSG_SQLFS_File
WHERE guidID = @guidID 


SELECT @newguidID AS guidID
'

)


";

            // The script runs as plain text, so the first call needs a database login that is
            // allowed to create procedures.
            _BusinessCore.DBEngineMod.ExecuteNonQuery("Product.CreateCloneProcedureForSingleImage", CommandType.Text, command);
        }

        /// <summary>
        /// Makes sure DSG_SQLFS_Icon_Clone exists. Unlike the single-image procedure, it takes both
        /// the new guid and the sublevel from the caller, so the copied icon row can be attached to
        /// a new owner.
        /// </summary>
        void CreateCloneProcedureForIcon()
        {
            string command = @"


/****** Object:  StoredProcedure [dbo].[DSG_SQLFS_File_Clone]    Script Date: 04/07/2011 14:01:17 ******/
IF NOT EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[DSG_SQLFS_Icon_Clone]') AND type in (N'P', N'PC'))
EXEC
(
'CREATE PROCEDURE [dbo].[DSG_SQLFS_Icon_Clone]

    
    	@guidID uniqueidentifier,
    	@newguidid uniqueidentifier,
    	@sublevelid int
WITH EXECUTE AS CALLER
AS



INSERT INTO  [DSG_SQLFS_File] 
(
	guidID,
	intLevelID,
	intSubLevelID,
	strOriginalfileName, 
	strOriginalExtension,
	strOriginalPath,
	intSize,
	intDataWidth,
	intDataHeight,
	intType,
	blobThumbnail,
	blobData
)
select
	@newguidID,
	intLevelID,
	@sublevelid,
	strOriginalfileName,
	strOriginalExtension,
	strOriginalPath,
	intSize,
	intDataWidth,
	intDataHeight,
	intType,
	blobThumbnail,
	blobData
	
FROM
DSG_SQLFS_File
WHERE guidID = @guidID 


SELECT @newguidID AS guidID
'

)


";


            _BusinessCore.DBEngineMod.ExecuteNonQuery("Product.CreateCloneProcedureForIcon", CommandType.Text, command);
        }


        /// <summary>
        /// Makes sure DSG_SQLFS_File_Clone exists. It copies every DSG_SQLFS_File row with the old
        /// sublevel and the given level into the new sublevel, leaving the guidID column to the
        /// table. It selects the guid it was passed, or a newly generated one when that argument is
        /// null.
        /// </summary>
        void CreateCloneProcedureForOtherFiles()
        {
            string command = @"


/****** Object:  StoredProcedure [dbo].[DSG_SQLFS_File_Clone]    Script Date: 04/07/2011 14:01:17 ******/
IF NOT EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[DSG_SQLFS_File_Clone]') AND type in (N'P', N'PC'))
EXEC
(
'CREATE PROCEDURE [dbo].[DSG_SQLFS_File_Clone]

    	@guidID uniqueidentifier,
		@newHash int,
		@oldHash int,
		@level int
WITH EXECUTE AS CALLER
AS

IF (@guidID IS NULL)
	SET @guidID = newid()

INSERT INTO  [DSG_SQLFS_File] 
(
	intLevelID,
	intSubLevelID,
	strOriginalfileName, 
	strOriginalExtension,
	strOriginalPath,
	intSize,
	intDataWidth,
	intDataHeight,
	intType,
	blobThumbnail,
	blobData
)
select
	@level,
	@newHash,
	strOriginalfileName,
	strOriginalExtension,
	strOriginalPath,
	intSize,
	intDataWidth,
	intDataHeight,
	intType,
	blobThumbnail,
	blobData
	
FROM
DSG_SQLFS_File
WHERE intSubLevelID = @oldHash AND intLevelID = @level


SELECT @guidID AS guidID'

)


";
            _BusinessCore.DBEngineMod.ExecuteNonQuery("Product.CreateCloneProcedureForOtherFiles", CommandType.Text, command);
        }

        /// <summary>
        /// Creates an empty product through the business core and copies this product into it,
        /// using options built from WithOtherFiles.
        /// </summary>
        public Product CloneItem(bool WithOtherFiles)
        {
            Product anyProduct = _BusinessCore.CreateNewProduct();
            CloneItemTo(anyProduct, new CloneProductOptions(true, WithOtherFiles));
            // This sets AddedOn on the returned clone, not on the source product.
            anyProduct.AddedOn = DateTime.Now;
            return anyProduct;
        }

        /// <summary>
        /// Clones without omitting any fields.
        /// </summary>
        public void CloneItemTo(Product target, CloneProductOptions options)
        {
            CloneItemTo(target, options, null);
        }

        /// <summary>
        /// Copies this product onto an existing target, part by part, as selected in options. A
        /// null options value becomes CloneProductOptions(true). Most collection parts follow one
        /// sync pattern: take the target's current items, obtain a target item for each source
        /// item, strike each obtained item from that list, then delete whatever is left. As a
        /// result, target items not handed back by the AddNew calls are removed. Coupled products,
        /// component groups and files are only added, never removed.
        /// </summary>
        public void CloneItemTo(Product target, CloneProductOptions options, string[] omitFields)
        {
            if (options == null) 
                options = new CloneProductOptions(true);

            // Copies the product's own fields first, passing omitFields on.
            CloneItem(target, omitFields);

            if (options.WithCatalogueNumber)
                ProductBase.CloneItem(target.ProductBase, omitFields);
            else
            {
                // The caller's omitFields array is never changed. When catalogue numbers are not
                // cloned, CatalogueNumber is appended to a copy, so {Name} becomes {Name,
                // CatalogueNumber}.
                if ((omitFields == null) || (omitFields.Length == 0))
                {
                    ProductBase.CloneItem(target.ProductBase, new string[] { "CatalogueNumber" });
                }
                else
                {
                    List<string> origOmit = new List<string>();
                    origOmit.AddRange(omitFields);
                    origOmit.Add("CatalogueNumber");
                    ProductBase.CloneItem(target.ProductBase, origOmit.ToArray());
                }
            }

            bool removeFromDest = false;

            // For each non-empty source id, the target receives whatever id CloneSimplePicture
            // returns. An empty source id leaves the target's id as it was.
            if (options.WithPictures)
            {
                CreateCloneProcedureForSingleImage();

                if (!string.IsNullOrEmpty(IDPicture))
                    target.IDPicture = CloneSimplePicture(IDPicture);
                if (!string.IsNullOrEmpty(IDThumbnail))
                    target.IDThumbnail = CloneSimplePicture(IDThumbnail);
            }

            if (options.WithLangAttrs)
            {
                // Language attributes are obtained per source language through AddNewProductAttrs.
                // Target attributes not handed back stay in removeList and are deleted after the
                // loop.
                BaseBusinessObjectList removeList = target.ProductBase.ProductBaseLangAttrs.GetItems();
                for (int i = 0; i < ProductBase.ProductBaseLangAttrs.Count; i++)
                {
                    ProductBaseLangAttrs attr = (ProductBaseLangAttrs)target.AddNewProductAttrs(ProductBase.ProductBaseLangAttrs[i].Language);
                    ProductBase.ProductBaseLangAttrs[i].CloneItem(attr, omitFields);
                    removeList.Remove(attr);
                }
                target.ProductBase.ProductBaseLangAttrs.Remove(removeList);
            }


            if (options.WithPrices)
            {
                BaseBusinessObjectList removePricesList = target.Prices.GetItems();
                BaseBusinessObjectList removeAmountPricesList = target.AmountEndPrices.GetItems();
                // The counts are taken before the loop, so Remove is skipped for any list that was
                // empty on the target at the start.
                int r1 = removePricesList.Count;
                int r2 =  removeAmountPricesList.Count;
                for (int i = 0; i < AllPrices.Count; i++)
                {
                    Price origPrice = AllPrices[i];
                    Price newPrice = null;
                    // A MinAmount of zero or less marks a plain price created through AddNewPrice.
                    // A positive MinAmount creates an amount price with that threshold through
                    // AddNewAmountPrice.
                    if (origPrice.MinAmount <= 0)
                        newPrice = target.AddNewPrice(origPrice.Currency, origPrice.PriceList);
                    else
                        newPrice = target.AddNewAmountPrice(origPrice.Currency, origPrice.PriceList, origPrice.MinAmount);

                    origPrice.CloneItem(newPrice);

                    // The new price is struck from whichever list it belongs to, using the same
                    // MinAmount test that chose how it was created.
                    if (origPrice.MinAmount <= 0)
                        removePricesList.Remove(newPrice);
                    else
                        removeAmountPricesList.Remove(newPrice);
                }

                if (r1 > 0) target.Prices.Remove(removePricesList);
                if (r2 > 0) target.AmountEndPrices.Remove(removeAmountPricesList);
            }

            if (options.WithParameters)
            {
                BaseBusinessObjectList removeList = target.ProductParameters.GetItems();

                for (int i = 0; i < ProductParameters.Count; i++)
                {
                    removeFromDest = false;
                    ProductPropertyRefinement par = target.AddNewProductParameter(ProductParameters[i].Property);
                    removeList.Remove(par);

                    // A parameter that already existed on the target (its SaveState is not
                    // INSERTED) and whose IDProperty is in IgnoredParameters keeps its target
                    // values. Newly inserted parameters are always copied.
                    if (par.SaveState != EnumSaveState.INSERTED && options.IgnoredParameters != null && Array.IndexOf(options.IgnoredParameters, par.IDProperty) != -1)
                        removeFromDest = true;

                    if (!removeFromDest)
                        ProductParameters[i].CloneItem(par);
                }

                // Leftover target parameters whose IDProperty is ignored are taken back off
                // removeList, so they survive the deletion. The loop runs backwards because it
                // removes items from the list it is walking.
                if (options.IgnoredParameters != null)
                {
                    for (int i = removeList.Count - 1; i >= 0; i--)
                    {
                        ProductPropertyRefinement par = removeList[i] as ProductPropertyRefinement;
                        removeFromDest = (Array.IndexOf(options.IgnoredParameters, par.IDProperty) >= 0);
                        if (removeFromDest)
                            removeList.Remove(par);
                    }
                }

                target.ProductParameters.Remove(removeList);
            }

            if (options.WithSelectableProps)
            {
                BaseBusinessObjectList removeList = target.SelectableProps.GetItems();

                for (int i = 0; i < SelectableProps.Count; i++)
                {
                    // A selectable property already on the target is returned and taken off
                    // removeList. EPropertyRefinementExists comes only when the target holds it as
                    // a parameter, which removeList does not hold, and the item is skipped.
                    try
                    {
                        ProductPropertyRefinement par = target.AddNewSelectableProperty(SelectableProps[i].Property);
                        SelectableProps[i].CloneItem(par);
                        removeList.Remove(par);
                    }
                    catch (EPropertyRefinementExists)
                    {
                        //probehne duplikovani property -> 
                        continue;
                    }                
                }

                target.SelectableProps.Remove(removeList);
            }

            if (options.WithInlevels)
            {
                // Levels are obtained per source level value through AddNewLevel and then copied.
                // Target levels not handed back remain in toDelete and are removed.
                BaseBusinessObjectList toDelete =  target.Inlevels.GetItems();
                for (int i = 0; i < Inlevels.Count; i++)
                {
                    Inlevels newLevel = target.AddNewLevel(Inlevels[i].Level);
                    toDelete.Remove(newLevel);
                    Inlevels[i].CloneItem(newLevel);
                }
                target.Inlevels.Remove(toDelete);
            }

            if (options.WithCoupledProducts)
            {
                for (int i = 0; i < CoupledProducts.Count; i++)
                {
                    // Auto-grouped couplings are copied only when WithAutoGroupedProducts is set.
                    // A null from AddNewCoupledProduct skips the copy, and couplings already on
                    // the target stay in place.
                    CoupledProduct.EnumCoupledSignficance cps = (CoupledProduct.EnumCoupledSignficance)CoupledProducts[i].Significance;
                    if (cps != CoupledProduct.EnumCoupledSignficance.AUTOGROUPED || options.WithAutoGroupedProducts)
                    {
                        CoupledProduct newRecord = target.AddNewCoupledProduct(
                            CoupledProducts[i].BandedProduct,
                            (CoupledProduct.EnumCoupledSignficance)CoupledProducts[i].Significance);

                        if (newRecord != null)
                            CoupledProducts[i].CloneItem(newRecord);
                    }
                }
            }

            if (options.WithComponentGroups)
            {
                // Each component group is added to the target and copied, and then each of its
                // components. The product link is recreated with AddNewComponent, and the
                // component data is copied into ComponentOfProduct when that exists.
                for (int i = 0; i < ComponentGroupForProducts.Count; i++)
                {
                    ComponentGroupForProduct cgfp = target.AddComponentGroup(
                        ComponentGroupForProducts[i].ComponentGroup);
                    ComponentGroupForProducts[i].CloneItem(cgfp);

                    for (int j = 0; j < ComponentGroupForProducts[i].Components.Count; j++)
                    {
                        ComponentForProductCompGroup newComp = cgfp.AddNewComponent(
                            ComponentGroupForProducts[i].Components[j].Product);

                        if (ComponentGroupForProducts[i].Components[j] != null)
                        {
                            if (newComp.ComponentOfProduct != null)
                                ComponentGroupForProducts[i].Components[j].CloneItem(newComp.ComponentOfProduct);
                        }

                        // The per-group record is read from ComponentForProductCompGroups at the
                        // same index j as Components, so the two lists must stay in step.
                        ComponentGroupForProducts[i].ComponentForProductCompGroups[j].CloneItem(newComp);
                    }
                }
            }

            


            // Both procedures are ensured before the loop that clones icons and other files.
            if (options.WithOtherFiles)
            {
                CreateCloneProcedureForOtherFiles();
                CreateCloneProcedureForIcon();

                for (int i = 0; i < ProductFiles.Count; i++)
                {
                    // Each file gets a new URLReference with a fresh guid and the target's
                    // ISObject. It is filled from the source file and added to the target's files.
                    URLReference newFile = new URLReference(_BusinessCore);
                    newFile.Guid = Guid.NewGuid().ToString();
                    newFile.ISObject = target.ISObject;

                    ProductFiles[i].CloneItem(newFile);

                    target.ProductFiles.Add(newFile);

                    // The icon gets its own new guid. The icon copy receives
                    // newFile.Guid.GetHashCode() as its sublevel, which ties it to the new file's
                    // guid.
                    if (!string.IsNullOrEmpty(ProductFiles[i].IconGuid))
                    {
                        //nahrat novou ikonku
                        newFile.IconGuid = Guid.NewGuid().ToString();
                        CloneIcon(ProductFiles[i].IconGuid, newFile.IconGuid, newFile.Guid.GetHashCode());
                    }

                    // FileList holds semicolon-separated names, with empty entries dropped. Only
                    // the first name is cloned with the new file's guid; the others get an empty
                    // guid, and all of them pass the source file's guid. For example, a;b;;c
                    // clones a with newFile.Guid, and b and c with an empty string.
                    string[] delimiter = { ";" };
                    string[] files;
                    if (!string.IsNullOrEmpty(newFile.FileList))
                    {
                        files = newFile.FileList.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                        for (int j = 0; j < files.Length; j++)
                        {
                            string file = files[j];
                            if (j == 0)
                                CloneOtherFile(newFile.Guid, file, ProductFiles[i].Guid);
                            else CloneOtherFile(string.Empty, file, ProductFiles[i].Guid);
                        }
                    }
                }
            }

            if (options.WithExternalCategories)
            {
                // External categories are obtained per external service through
                // AddExternalCategoryService and copied. Target categories not handed back are
                // deleted.
                BaseBusinessObjectList removeList = target.ExternalCategories.GetItems();

                for (int i = 0; i < ExternalCategories.Count; i++)
                {
                    ExternalCategoryForProduct orig = ExternalCategories[i];
                    ExternalCategoryForProduct newItem = target.AddExternalCategoryService(orig.ExternalService);
                    orig.CloneItem(newItem);
                    removeList.Remove(newItem);
                }

                target.ExternalCategories.Remove(removeList);
            } 
            
            
            // The minimal margin, margin and recommended-price discount are copied only when the
            // source has them; otherwise any the target already has are left alone.
            if (MinimalMarginToBuyingPrice != null)
            {
                Discount dsc = target.AddMinimalMarginToBuyingPrice();
                MinimalMarginToBuyingPrice.CloneItem(dsc);
            }

            if (MarginToBuyingPrice != null)
            {
                Discount dsc = target.AddMarginToBuyingPrice();
                MarginToBuyingPrice.CloneItem(dsc);
            }

            if (DiscountToRecommendedPrice != null)
            {
                Discount dsc = target.AddDiscountToRecommendedPrice();
                DiscountToRecommendedPrice.CloneItem(dsc);
            }

            // ActionDiscount is the only discount mirrored both ways: if the source has none, the
            // target's action discount is removed.
            if (ActionDiscount != null)
            {
                Discount dsc = target.AddActionDiscount();
                ActionDiscount.CloneItem(dsc);
            } else
            {
                if (target.ActionDiscount != null)
                {
                    target.RemoveActionDiscount();
                }
            }
        }

        #endregion

        #region Proxies for MinAmount pricing

        /// <summary>
        /// Amount-tiered end prices for the active currency and the import end price list, fetched
        /// once through GetPrices and kept in _AmountPricesForSelCurrency. A null result is fetched
        /// again on the next read.
        /// </summary>
        ProductPriceCollection AmountPricesForSelCurrency
        {
            get
            {
                if (_AmountPricesForSelCurrency == null)
                    _AmountPricesForSelCurrency = ((ProductPriceCollection)AmountEndPrices).GetPrices(_BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.ImportEndPriceList.IDPriceList, true, false);
                return _AmountPricesForSelCurrency;
            }
        }

        /// <summary>
        /// The first three tiers are exposed by position, in the order GetPrices returns them. Each
        /// accessor returns null when the collection is null or too short; for example,
        /// AmountPrice3ForSelCurrency is null when only two tiers exist.
        /// </summary>
        Price AmountPrice1ForSelCurrency
        {
            get
            {
                if ((AmountPricesForSelCurrency == null) || (AmountPricesForSelCurrency.Count == 0))
                {
                    return null;
                }
                else
                    return AmountPricesForSelCurrency[0];
            }
        }

        Price AmountPrice2ForSelCurrency
        {
            get
            {
                if ((AmountPricesForSelCurrency == null) || (AmountPricesForSelCurrency.Count < 2))
                {
                    return null;
                }
                else
                {
                    return AmountPricesForSelCurrency[1];
                }
            }
        }

        Price AmountPrice3ForSelCurrency
        {
            get
            {
                if ((AmountPricesForSelCurrency == null) || (AmountPricesForSelCurrency.Count < 3))
                {
                    return null;
                }
                else
                {
                    return AmountPricesForSelCurrency[2];
                }
            }
        }
        #endregion
    }
}
