/*
 * Represents one provider's configuration as a business object. Fixed columns such as Active,
 * ForAllCountries, Code, Name and CertChanged live in an attribute row, and every other setting is
 * a name/value pair from the basic and merchant attribute collections, which AllEetAttrs merges
 * lazily into one case-insensitive dictionary. The string, bool and number getters read that
 * dictionary through GetAttr, and SetMerchantAttr writes a merchant attribute and drops the
 * dictionary so the next read rebuilds it. SaveAttrs writes the row and then each child collection
 * that has been loaded, after rejecting, in server exchange mode, a certificate date older than
 * the stored one. Values set with SetEncryptedMerchantAttr are stored encrypted through
 * SimpleRijndael with a per-value salt.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using System.Text;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules;
using System.Security.Cryptography;
using System.IO;

namespace Quaretix.InShop.BusinessLayer
{
    public class EetProvider : ISObjectBase
    {
      /// <summary>
      /// Password-based Rijndael in CBC mode: the key is derived from a pass phrase and salt with
      /// PasswordDeriveBytes, the IV is the UTF-8 bytes of a string, and ciphertext travels as
      /// Base64. Encrypt and Decrypt must get identical parameters for a value to round-trip.
      /// </summary>
      private class SimpleRijndael
      { 
        public static string Encrypt (string plainText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize) {
            // The IV string must encode to exactly one block, which is 16 bytes for Rijndael's
            // default 128-bit block, or CreateEncryptor rejects it.
            byte[] initVectorBytes = Encoding.UTF8.GetBytes (initVector);
            byte[] saltValueBytes = Encoding.UTF8.GetBytes (saltValue);
            byte[] plainTextBytes = Encoding.UTF8.GetBytes (plainText);
            PasswordDeriveBytes password = new PasswordDeriveBytes (passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);

            // keySize is in bits, so 256 gives a 32-byte key.
            byte[] keyBytes = password.GetBytes (keySize / 8);

            RijndaelManaged rm = new RijndaelManaged ();
            rm.Mode = CipherMode.CBC;
            ICryptoTransform encryptor = rm.CreateEncryptor (keyBytes, initVectorBytes);

            MemoryStream outputMemoryStream = new MemoryStream ();

            CryptoStream cryptoStream = new CryptoStream (outputMemoryStream, encryptor, CryptoStreamMode.Write);
            cryptoStream.Write (plainTextBytes, 0, plainTextBytes.Length);
            // Writes the last padded block; without it the final block would be missing from the
            // output array.
            cryptoStream.FlushFinalBlock ();
            byte[] cipherTextBytes = outputMemoryStream.ToArray ();
            outputMemoryStream.Close ();
            cryptoStream.Close ();

            string cipherText = Convert.ToBase64String (cipherTextBytes);
            return cipherText;
          }

        public static string Decrypt (string cipherText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize ) {

          byte[] initVectorBytes = Encoding.UTF8.GetBytes (initVector);
          byte[] saltValueBytes = Encoding.UTF8.GetBytes (saltValue);
          byte[] cipherTextBytes = Convert.FromBase64String (cipherText);
          PasswordDeriveBytes password = new PasswordDeriveBytes (passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);

          byte[] keyBytes = password.GetBytes (keySize / 8);
          RijndaelManaged rm = new RijndaelManaged ();
          rm.Mode = CipherMode.CBC;
          ICryptoTransform decryptor = rm.CreateDecryptor (keyBytes, initVectorBytes);

          MemoryStream msDecrypt = new MemoryStream(cipherTextBytes);

          CryptoStream csDecrypt  = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);

          //Create buffer to hold the decrypted data.
          byte[] fromEncrypt = new byte[cipherTextBytes.Length];
          //Read the data out of the crypto stream. 
          int decryptedByteCount = csDecrypt.Read (fromEncrypt, 0, fromEncrypt.Length);
          //Close the streams.
          msDecrypt.Close ();
          csDecrypt.Close ();
          //Convert the buffer into a string and return it.
          string plainText = Encoding.UTF8.GetString (fromEncrypt, 0, decryptedByteCount);

          return plainText;
          }
      }


      /// <summary>
      /// Kept in lower case because it is compared with Property.ToLower() in the picture GUID
      /// methods.
      /// </summary>
      private const string CERTIFICATEFILE_PROPERTY = "certificatefile";
      /// <summary>
      /// Pass phrase used by SetEncryptedMerchantAttr and GetEncryptedAttr; SALT_SALT is appended
      /// to each value's own random salt before the key is derived.
      /// </summary>
      public const string KEYPASSPASS = "<KEYPASS_PLACEHOLDER>";
      internal const string SALT_SALT = "<SALT_PLACEHOLDER>" ;
      /// <summary>
      /// These four values and the pass phrase must stay the same as when a value was encrypted,
      /// otherwise stored values no longer decrypt.
      /// </summary>
      private const string RIJNDAEL_HASHALGORITHM = "SHA1";
      private const int RIJNDAEL_PASSWORDITERATION = 5;
      private const string RIJNDAEL_INITVECTOR = "A3B5FF3CB23CA195";
      private const int RIJNDAEL_KEYSIZE = 256;

      public int IDEETProvider
      {
        // The provider ID is the attribute row's primary key.
        get { return this._Attributes.GetPrimaryKey (); }
      }
   
      public bool Active
      {
        get
        {
          this.CheckAttributes ("Active");
          return this._Attributes.Active;
        }
        set
        {
          this._Attributes.Active = this.SetAttrribute<bool> (ref this._Attributes.Active, value);
        }
      }

      public bool ForAllCountries
      {
        get
        {
          this.CheckAttributes ("ForAllCountries");
          return this._Attributes.ForAllCountries;
        }
        set
        {
          this._Attributes.ForAllCountries = this.SetAttrribute<bool> (ref this._Attributes.ForAllCountries, value);
        }
      }
      
      public string Code
      {
        get
        {
          this.CheckAttributes ("Code");
          return this._Attributes.Code;
        }
        set
        {
          this._Attributes.Code = this.SetAttrribute<string> (ref this._Attributes.Code, value);
        }
      }
      
      public string Name
      {
        get
        {
          this.CheckAttributes ("Name");
          return this._Attributes.Name;
        }
        set
        {
          this._Attributes.Name = this.SetAttrribute<string> (ref this._Attributes.Name, value);
        }
      }

      public DateTime CertChanged
      {
        get
        {
          this.CheckAttributes("CertChanged");
          return this._Attributes.CertChanged;
        }
        set
        {
          // Attributes are loaded first so the value kept in _prevCertChanged is the stored one,
          // which SaveAttrs then compares against the new value.
          this.CheckAttributes("CertChanged");
          this._prevCertChanged = this._Attributes.CertChanged;
          this._Attributes.CertChanged = this.SetAttrribute<DateTime>(ref this._Attributes.CertChanged, value);
          
        }
      }

      private EetProviderAttributes _Attributes = new EetProviderAttributes ();
      /// <summary>
      /// Built on first use of AllEetAttrs and set back to null by SetMerchantAttr, so reads after
      /// a change see the new value.
      /// </summary>
      private Dictionary<string, string> _AllEetAttrs = null;



      
      public EetProvider (BusinessCore core)
        : base (core)
      { }

      public EetProvider (BusinessCore core, int primaryKey)
        : base (core, primaryKey)
      { }

      public EetProvider (BusinessCore core, string code)
      {
        // Assigns the core itself and then loads the object by its code; no base constructor that
        // takes the core runs for this overload.
        this._BusinessCore = core;
        this.LoadByCode (code, ISObjectTypeEnum.EETPROVIDER);  
      }
      
      internal EetProvider (BusinessCore core, ObjectAttributes objAttributes)
        : base (core, objAttributes)
      { }

      public EetProvider (BusinessCore core, ObjectData objectData, string propertyName)
        : base(core, objectData, propertyName)
      { }

      public EetProvider (int ISObjectType, BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
        : base ((int)ISObjectTypeEnum.EETPROVIDER, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
      { }
      
      public EetProvider (BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
        : base ((int)ISObjectTypeEnum.EETPROVIDER, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
      { }

     
      public bool IsTest
      {
        get
        {
          // The property is named IsTest but reads the TestMode attribute; a missing or
          // unrecognized value counts as false.
          return this.GetBoolAttr("TestMode", false); 
        }
      }
      public bool IsPlayground
      {
        get
        {
          return this.GetBoolAttr("IsPlayground", false);
        }
      }
      public string WarningEmail
      {
        get
        {
          return this.GetAttr("WarningEmail");
        }
      }
      public string DIC
      {
        get 
        { 
          return GetAttr("DIC");
        }
      }
      public string Pokladna
      {
        get 
        { 
          return GetAttr("Pokladna");
        }
      }
      public string ID_Provozovna
      {
        get 
        {
          return GetAttr("ID_Provozovna");
        }
      }

      [ExchangeAttrs (true, "EETProvider")]
      public EetProviderBasicAttrsCollection BasicAttrs
      {
        get
        {
          // Created on first access and bound to this provider; SaveAttrs and GetPropertiesState
          // skip it while it is still null.
          if (this._BasicAttrs == null)
            this._BasicAttrs = new EetProviderBasicAttrsCollectionForProvider(this._BusinessCore, "EETProviderBasicAttrs", this);
          return this._BasicAttrs;
        }
      }
      private EetProviderBasicAttrsCollection _BasicAttrs;

      [ExchangeAttrs (true, "EETProvider")]
      public EetProviderMerchantAttrsCollection MerchantAttrs 
      {
        get
        {
          if (this._MerchantAttrs == null)
            this._MerchantAttrs = new EetProviderMerchantAttrsCollectionForProvider (this._BusinessCore, "EETProviderMerchantAttrs", this);
          return this._MerchantAttrs;
        }
      }
      private EetProviderMerchantAttrsCollection _MerchantAttrs;

      public Dictionary<string, string> AllEetAttrs
      {
        get
        {
          if (_AllEetAttrs == null)
          {
            // Basic attributes go in first and merchant attributes second, so a merchant value
            // overrides a basic one of the same name in any letter case; for example, basic
            // TestMode=0 and merchant testmode=1 give TestMode=1.
            this._AllEetAttrs = new Dictionary<string,string>(StringComparer.InvariantCultureIgnoreCase);
            this.ReadEetAttrs(ref this._AllEetAttrs);
            for (int i = 0; i < this.MerchantAttrs.Count; i++)
            {
              this._AllEetAttrs[MerchantAttrs[i].Name] = this.MerchantAttrs[i].Value;
            }
          }
          return this._AllEetAttrs;
        }
      }
      

      [ExchangeAttrs (true, "EETProvider")]
      public EetForCountryCollection AllowedForCountries
      {
        get
        {
          if (this._AllowedForCountries == null)
            this._AllowedForCountries = new EetForCountryCollection(this._BusinessCore, "AllowedForCountries", this);
          return this._AllowedForCountries;
        }
      }
      private EetForCountryCollection _AllowedForCountries;


      [ExchangeAttrs (true, "EETProvider")]
      public EetForPaymentMethodCollection AllowedForPaymentMethods
      {
        get
        {
          if (this._AllowedForPaymentMethods == null)
            this._AllowedForPaymentMethods = new EetForPaymentMethodCollection(this._BusinessCore, "AllowedForPaymentMethods", this);
          return this._AllowedForPaymentMethods;
        }
      }
      private EetForPaymentMethodCollection _AllowedForPaymentMethods;


      protected override MicroCore.BaseAttributes Attributes
      {
        get
        {
          return this._Attributes;
        }
      }
      protected override void CreateAttributes ()
      {
        // Recreates the row only when it is missing, since the field initializer normally has
        // already made one.
        if (_Attributes == null)
          _Attributes = new EetProviderAttributes ();
      }
     

      protected override void SaveAttrs (bool CheckVersion)
      {
        // The date check runs only when the core is in server mode and handling exchange data, and
        // is in neither built-import mode nor master exchange mode.
        if (this._BusinessCore.ServerMode && this._BusinessCore.ForExchange
          && !this._BusinessCore.BuiltImportMode && !this._BusinessCore.MasterExchangeMode)
        {
          // _prevCertChanged holds the date from before the last CertChanged assignment and stays
          // at DateTime.MinValue otherwise; if that earlier date is later than the newly assigned
          // one, the save is refused with EOldDataSentToServer.
          if (_prevCertChanged > DateTime.MinValue && _prevCertChanged > CertChanged)
            throw new EOldDataSentToServer(string.Format("EetProvider: Datum nastaveni certifikatu '{0}' je starsi nez na serveru '{1}'!", this.CertChanged, _prevCertChanged));
        }

        // The row is saved first, then each child collection that has been created; collections
        // never touched are not saved.
        base.SaveAttrs(CheckVersion);
        if (this._MerchantAttrs != null)
          this._MerchantAttrs.SaveCollection(CheckVersion);
        if (this._BasicAttrs != null)
          this._BasicAttrs.SaveCollection(CheckVersion);
        if (this._AllowedForCountries != null)
          this._AllowedForCountries.SaveCollection(CheckVersion);
        if (this._AllowedForPaymentMethods != null)
          this._AllowedForPaymentMethods.SaveCollection(CheckVersion);
      }

      protected override EnumSaveState GetPropertiesState ()
      {
        // The base state is kept unless some collection reports a state other than UNCHANGED,
        // which turns the result into CHANGED.
        EnumSaveState result = base.GetPropertiesState();
        result = (this.WriteCollectionToSaveInfos(this._MerchantAttrs, "MerchantAttrs") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED);
        result = (this.WriteCollectionToSaveInfos(this._BasicAttrs, "BasicAttrs") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED);
        result = (this.WriteCollectionToSaveInfos(this._AllowedForCountries, "AllowedForCountries") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED);
        result = (this.WriteCollectionToSaveInfos(this._AllowedForPaymentMethods, "AllowedForPaymentMethods") == EnumSaveState.UNCHANGED ? result : EnumSaveState.CHANGED);
        return result;
      }

     
      #region FILENAMES FIX-UP

      public override void ReUpdateFilePaths (string AbsolutePath)
      {
        // Only a non-empty certificate path is rewritten, and it is written back only when
        // ReUpdatePath changed it, so an unchanged path leaves the merchant attributes and the
        // cached dictionary alone.
        string CertUrl = GetAttr ("CertFileName");
        if (!string.IsNullOrEmpty (CertUrl))
        {
          string ReUpdatedCertUrl = ReUpdatePath (CertUrl, AbsolutePath);
          if (CertUrl != ReUpdatedCertUrl)
            SetMerchantAttr ("CertFileName", ReUpdatedCertUrl);
        }
      }

      public static string ReUpdatePath (string OldPath, string AbsolutePath)
      {
        // URLs, matched by scheme in any letter case, stay as they are. A rooted path, or a
        // relative path that exists under AbsolutePath, is cut to the bare file name; for example,
        // certs\a.p12 found there becomes a.p12. Anything else is returned unchanged.
        if (OldPath.ToLower ().StartsWith ("http://") || OldPath.ToLower ().StartsWith ("https://"))
          return OldPath;

        if (Path.IsPathRooted (OldPath))
        {
          return Path.GetFileName (OldPath);
        }
        if (File.Exists (Path.Combine (AbsolutePath, OldPath)))
        {
          return Path.GetFileName (OldPath);
        }
        return OldPath;
      }      
      #endregion

      #region PICTURE GUIDS

      public override void SetPictureGuid (string Property, string guid)
      {
        // Properties accepted by IsFilesProp go to the base class. Otherwise only certificatefile,
        // in any letter case, is known, and its GUID is kept in the IDCertFileName merchant
        // attribute; other names are ignored.
        if (IsFilesProp(Property))                           // pro definované ID souborovR property pouzijeme metodu predka
          base.SetPictureGuid (Property, guid);
        else
          switch (Property.ToLower ())
          {
          
            case CERTIFICATEFILE_PROPERTY:
              this.SetMerchantAttr ("IDCertFileName", guid);
              break;
          }
      }

      public override string GetPictureGuid (string Property)
      {
        // Mirrors SetPictureGuid and gives an empty string for an unknown property.
        if (IsFilesProp (Property))
          return base.GetPictureGuid (Property);
        else
          switch(Property.ToLower()) 
          {
            case CERTIFICATEFILE_PROPERTY:
              return this.GetAttr ("IDCertFileName");
          }
        return string.Empty;
      }

      public override PictureInfo [] GetPictureInfos ()
      {
        PictureInfo[] BaseInfos = base.GetPictureInfos ();
        PictureInfo[] allInfos = BaseInfos;

        List<PictureInfo> Infos = new List<PictureInfo>();

        // The certificate entry is always built from the merged attributes, so the result starts
        // with it, followed by the base entries.
        PictureInfo info = new PictureInfo ();
        info.Path = this.GetAttr ("CertFileName");
        info.PictureID = this.GetAttr ("IDCertFileName");
        info.Property = "CertificateFile";
        info.ObjectDef = "ProtectedFiles\\KeyStore";
        info.ExternalID = this.ISObject.ExternalID;
        info.IDISObjectType = this.ISObject.IDISObjectType;
        info.PropertyInPath = false;

        Infos.Add (info);

        if (Infos.Count > 0 && BaseInfos.Length > 0)
        {
          Infos.AddRange (BaseInfos);
        }
        if (Infos.Count > 0)
          allInfos = Infos.ToArray ();

        return allInfos;
      }
      #endregion



      #region decode/encode secure attrs

      private string decryptValue (string encValue, string pass, string salt)
      {
        string s = SimpleRijndael.Decrypt (encValue, pass, salt + SALT_SALT,RIJNDAEL_HASHALGORITHM,
    RIJNDAEL_PASSWORDITERATION, RIJNDAEL_INITVECTOR, RIJNDAEL_KEYSIZE);
        return s;
      }
      private string encryptValue (string value, string pass, string salt)
      {

        string s =  SimpleRijndael.Encrypt (value, pass, salt + SALT_SALT,RIJNDAEL_HASHALGORITHM,
    RIJNDAEL_PASSWORDITERATION, RIJNDAEL_INITVECTOR, RIJNDAEL_KEYSIZE);
        return s;
      }

      public string GetEncryptedAttr (string name)
      {
        string encryptedValue = this.GetAttr(name);
        // Only values wrapped as {[...]} are treated as encrypted: the markers are cut off and the
        // rest is decrypted with the salt stored under name_salt. Any other value, including an
        // empty one, is returned as stored.
        if (!string.IsNullOrEmpty (encryptedValue) && encryptedValue.StartsWith ("{[") && encryptedValue.EndsWith ("]}"))
        {
          string salt = this.GetAttr (name+"_salt", string.Empty);
          encryptedValue = encryptedValue.Substring (2, encryptedValue.Length - 4);
          string decryptedValue = decryptValue(encryptedValue, KEYPASSPASS, salt);
          return decryptedValue;
        }
        return encryptedValue;
      }
      #endregion

      #region STD GET GETTERS
      public string GetAttr (string name)
      {
        return this.GetAttr (name, string.Empty);
      }
      public string GetAttr (string name, string defValue)
      {
        // A missing name and a name stored with a null value both give defValue, but a stored
        // empty string is returned as it is.
        if (this.AllEetAttrs.ContainsKey (name))
        {
          string v = this.AllEetAttrs[name];
          if (v == null)
            return defValue;
          return v;
        }
        return defValue;
      }

      public bool GetBoolAttr (string name, bool defValue)
      {
        string v = this.GetAttr (name);
        if (string.IsNullOrEmpty (v))
          return defValue;
        // Compared in lower case: 1 and true give true, 0 and false give false, and anything else,
        // such as yes, gives defValue.
        v = v.ToLower ();
        if (v == "1" || v == "true")
          return true;
        else if (v == "0" || v == "false")
          return false;

        return defValue;
      }
      public decimal GetDecimalAttr (string name, decimal defValue)
      {
        string v = this.GetAttr (name);
        if (string.IsNullOrEmpty (v))
          return defValue;
        decimal parsed = defValue;
        // Parsing uses the current culture, and a value that does not parse gives defValue rather
        // than an error.
        if (!decimal.TryParse (v, out parsed))
          return defValue;
        return parsed;
      }
      public double GetDDoubleAttr (string name, double defValue)
      {
        string v = this.GetAttr (name);
        if (string.IsNullOrEmpty (v))
          return defValue;
        double parsed = defValue;
        if (!double.TryParse (v, out parsed))
          return defValue;
        return parsed;
      }

      public void SetCountryAllowed (Country country, bool allowed)
      {
        // Scans for an existing link to the country. With allowed false the first match is
        // removed; with allowed true an existing link is left as it is. A new link is added only
        // when none exists, so no duplicates are created.
        bool isPreset = false;
        for (int i = 0; i < this.AllowedForCountries.Count; i++)
        {
          EetForCountry c = this.AllowedForCountries[i];
          if (c.IDCountry == country.IDCountry)
          {
            isPreset = true;
            if (!allowed)
            {
              this.AllowedForCountries.RemoveAt(i);
            }
            break;
          }
        }
        if (!isPreset && allowed)
        {
          // The EetForCountry constructor sets both the provider key and the country key from the
          // objects passed in.
          EetForCountry c = new EetForCountry (this._BusinessCore, this, country);
          this.AllowedForCountries.Add (c);

        }
      }

      public void SetPaymentMethodAllowed (PaymentMethod paymentMethod, bool allowed)
      {
        // Follows the same scheme as SetCountryAllowed, matched on the payment method ID.
        bool isPreset = false;
        for (int i = 0; i < this.AllowedForPaymentMethods.Count; i++)
        {
          EetForPaymentMethod c = this.AllowedForPaymentMethods[i];
          if (c.IDPaymentMethod == paymentMethod.IDPaymentMethod)
          {
            isPreset = true;
            if (!allowed)
            {
              this.AllowedForPaymentMethods.RemoveAt(i);
            }
            break;
          }
        }
        
        if (!isPreset && allowed)
        {
          EetForPaymentMethod c = new EetForPaymentMethod (this._BusinessCore, this, paymentMethod);
          this.AllowedForPaymentMethods.Add (c);

        }
      } 

      #endregion

      #region DOMAIN-CHECK HELPER ATTRS

      private string[] _exceptDomains;
      private string[] _allowedDomains;
      private string[] ExceptDomains
      {
        get
        {
          // Read from the merged attributes on first use and then kept for the life of this
          // object.
          if (this._exceptDomains == null)
          {
            this._exceptDomains = this.GetAttrArray("ExceptDomains");
          }
          return this._exceptDomains;
        }
      }
      private string[] AllowedDomains
      {
        get
        {
          if (this._allowedDomains == null)
          {
            this._allowedDomains = this.GetAttrArray("AllowedDomains");
          }
          return this._allowedDomains;
        }
      }

      public bool IsEETForDomainEnabled (string domain)
      {
        // Any range other than SELECTED, including an empty one, means every domain except those
        // listed in ExceptDomains; SELECTED means only those in AllowedDomains. Both sub-domain
        // flags default to true, so a listed parent domain also covers its sub-domains; for
        // example, an except list of b.c disables a.b.c.
        string range = this.GetAttr ("DomainsRange");
        bool checkHigherOrderDomain = false;
        switch (range.ToUpper ())
        {
          case "ALL":
          default:
            checkHigherOrderDomain = this.GetBoolAttr("ExceptForSubDomains", true);
            bool isExceptDomain = this.isDomainInArray(domain, this.ExceptDomains, checkHigherOrderDomain);
            return !isExceptDomain;

          case "SELECTED":
            checkHigherOrderDomain = this.GetBoolAttr("AllowedForSubDomains", true);
            bool isAllowedDomain = this.isDomainInArray (domain, this.AllowedDomains, checkHigherOrderDomain);
            return isAllowedDomain;
          
        }
      }
      #endregion

      public bool IsEETForPaymentEnabled (PaymentMethod payMethod)
      {
        // There is no all-methods switch here: a payment method counts only when a link to it
        // exists.
        for (int i = 0; i < this.AllowedForPaymentMethods.Count; i++)
        {
          EetForPaymentMethod eetForPayment = this.AllowedForPaymentMethods[i];
          if (eetForPayment.IDPaymentMethod == payMethod.IDPaymentMethod)
            return true;
        }
        return false;
      }

      public bool IsEETForCountryEnabled (Country country)
      {
        // ForAllCountries takes precedence over the link list.
        if (this.ForAllCountries)
          return true;

        for (int i = 0; i < this.AllowedForCountries.Count; i++)
        {
          EetForCountry eetForCountry = this.AllowedForCountries[i];
          if (eetForCountry.IDCountry == country.IDCountry)
            return true;
        }
        return false;
      }

      public void SetMerchantAttr (string name, bool value)
      {
        // Stored as bool.ToString(), that is True or False, which GetBoolAttr reads back because
        // it lower-cases first.
        this.SetMerchantAttr(name, value.ToString());
      }

      public void SetMerchantAttr (string name, string value)
      {
        // A null result from the name indexer means no attribute of that name exists yet, so one
        // is created for this provider; the cache is dropped afterwards so AllEetAttrs is rebuilt
        // with the new value.
        EetProviderMerchantAttrs ma = this.MerchantAttrs[name];
        if (ma == null)
        {
          ma = new EetProviderMerchantAttrs (this._BusinessCore, this);
          ma.Name = name;
          this.MerchantAttrs.Add (ma);
        }
        ma.Value = value;
        this._AllEetAttrs = null;
      }

      public void SetEncryptedMerchantAttr (string name, string value)
      {
        // Each call makes a new random GUID salt and stores it under name_salt before the wrapped
        // ciphertext, which is what GetEncryptedAttr needs to decrypt the value again.
        string salt = System.Guid.NewGuid ().ToString ();
        this.SetMerchantAttr(name+"_salt", salt);
        string crValue = "{[" + this.encryptValue(value, KEYPASSPASS, salt) + "]}";
        this.SetMerchantAttr(name, crValue);
      }
      
      private void ReadEetAttrs (ref Dictionary<string, string> EetAttrs)
      {
        // Later entries with a repeated name overwrite earlier ones in the dictionary.
        for (int i = 0; i < this.BasicAttrs.Count; i++)
        {
          EetAttrs[BasicAttrs[i].Name] = BasicAttrs[i].Value;
        }
      }

     


      private string[] GetAttrArray (string name)
      {
        // The value is lower-cased and split on semicolons with empty parts dropped; for example,
        // A.x;;b.x gives a.x and b.x. A missing name gives an empty array.
        if (this.AllEetAttrs.ContainsKey (name))
          return this.AllEetAttrs[name].ToLower ().Split (new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        return new string[0];
      }

      private DateTime _prevCertChanged;

      private bool isDomainInArray (string domain, string[] domains, bool checkHigherOrderDomain)
      {
        // The first loop tests each level for an exact entry or a *. entry, and climbs to the
        // parent only when checkHigherOrderDomain is true. When it is false, the second loop still
        // climbs from the same domain but checks only *. entries, so for a.b.c an entry *.b.c
        // matches while b.c does not.
        string d = domain;       
        while (!string.IsNullOrEmpty (d))
        {
          if (this.isInArray(d, domains) || this.isInArray("*." + d, domains))
            return true;
          if (!checkHigherOrderDomain)
            break;
          var d2 = getHigherOrderDomain (d);
          if (d2 == d)
            break;
          d = d2;
        }
        if (!checkHigherOrderDomain)
        {
          while (!string.IsNullOrEmpty (d))
          {
            if (this.isInArray ("*." + d, domains))
              return true;
            var d2 = getHigherOrderDomain (d);
            if (d2 == d)
              break;
            d = d2;
          }
        }
        return false;
      }

      private string getHigherOrderDomain (string domainName)
      {
        // Strips everything up to and including the first dot; a name with no dot or a leading dot
        // comes back unchanged, which is what ends the climbing loops.
        int i = domainName.IndexOf ('.');
        if (i == -1 || i == 0)
          return domainName;
        return domainName.Substring (i + 1);
      }

      private bool isInArray (string value, string[] arr)
      {
        if (arr == null || arr.Length == 0)
          return false;
        try
        {
          // Matches ignoring case; First throws InvalidOperationException when nothing matches,
          // and that becomes false.
          var result = arr.First(item => string.Compare(item, value, true) == 0);
          return (!string.IsNullOrEmpty(result));
        }
        catch (InvalidOperationException)
        {
          return false;
        }
        catch (Exception)
        {
          return false;
        }
      }

      public static EnumEetCancelOrderMode strToCancelOrderMode(string value)
      {
        // Case-insensitive; null and unknown strings both give UNFINISHEDPAYMENT.
        if (value == null)
          return EnumEetCancelOrderMode.UNFINISHEDPAYMENT;
        switch (value.ToUpper())
        {
          case "UNFINISHEDPAYMENT":
            return EnumEetCancelOrderMode.UNFINISHEDPAYMENT;
          case "ALWAYS":
            return EnumEetCancelOrderMode.ALWAYS;
          case "NEVER":
            return EnumEetCancelOrderMode.NEVER;
        }
        return EnumEetCancelOrderMode.UNFINISHEDPAYMENT;
      }



      public Currency MainCurrency
      {
        get 
        {
          // CZK applies only when the attribute is missing or null; a stored empty string yields
          // null instead of a currency.
          var MainCurrencyCode = GetAttr("MainCurrencyCode", "CZK");
          if (!string.IsNullOrEmpty (MainCurrencyCode))
            return _BusinessCore.GetCurrency (MainCurrencyCode);
          return null;
        }
      }
      
      
      
      public bool IsEETForSomeDomainEnabled ()
      {
        // Only SELECTED can give false, when no allowed domain is listed; the except list is not
        // considered here.
        string range = this.GetAttr ("DomainsRange");
        switch (range.ToUpper ())
        {
          case "ALL":
            return true;

          case "SELECTED":
            return this.AllowedDomains != null && this.AllowedDomains.Length > 0;
        }
        return true;
      }

      public bool IsEETForSomePaymentEnabled ()
      {
        // True when any linked payment method has UsageEnabled set.
        for (int i = 0; i < this.AllowedForPaymentMethods.Count; i++)
        {
          PaymentMethod pm = AllowedForPaymentMethods[i].PaymentMethod;
          if (pm.UsageEnabled)
          {
            return true;
          }
        }
        return false;
      }
      
      public bool IsEETForSomeCountryEnabled ()
      {
        // True with ForAllCountries, or when any linked country is not disabled.
        if (this.ForAllCountries)
          return true;
        for (int i = 0; i < this.AllowedForCountries.Count; i++)
        {
          EetForCountry eetForCountry = this.AllowedForCountries[i];
          if (!eetForCountry.Country.Disabled)
            return true;
        }
        return false;
      }

      public string GetSettingAsString ()
      {
        // Builds one line such as X: Active=True; IsTest=False; ... and then lists all merged
        // attributes as key='value' pairs exactly as stored.
        string result = this.Code + ": ";
        result += "Active="+this.Active.ToString();
        result +="; ";
        result+="IsTest="+this.IsTest.ToString();
        result += "; ";
        result += "IsPlayground=" + this.GetBoolAttr("IsPlayground", false).ToString();
        result += "; ";
        result += "WarningEmail=" + this.GetAttr("WarningEmail");
        result += "; ";
        if (this.ForAllCountries)
          result += "ForAllCountries=1";
        else
        {
          result += "SelectedCountries=";
          for (int i = 0; i < this.AllowedForCountries.Count; i++)
          {
            if (i > 0)
              result += ",";
            result += this.AllowedForCountries[i].Country.TextCode;
          }
        }
        result += "; ";
        result += "AllowedForPayments=";
        for (int i = 0; i < this.AllowedForPaymentMethods.Count; i++)
        {
          if (i > 0)
            result += ", ";
          result += this.AllowedForPaymentMethods[i].PaymentMethod.UniqueID + " (" + this.AllowedForPaymentMethods[i].PaymentMethod.Name+")";
        }
        result += ";  ";

        result += "ALLATTRS: ";
        var atrs = string.Empty;
        foreach (var key in this.AllEetAttrs.Keys)
        {
          if (!string.IsNullOrEmpty (atrs))
            atrs += ",  ";
          atrs += key + "='"+this.AllEetAttrs[key]+"'";
        }
        result += atrs;
        return result;
      }

      public enum EnumEETSettingChange
      {
        NONE,
        DEACTIVATED,
        TESTMODE_ACTIVATED,
        TESTMODE_DEACTIVATED,
        PLAYGROUND_ACTIVATED,
        PLAYGROUND_DEACTIVATED, 
        EMAIL_CHANGED

      }
      public bool IsSeriousSettingChange (EetProviderSimpleSetting prevSetting, out EnumEETSettingChange change)
      {
        // Checks run in order, and the first serious change returns true. Deactivation comes
        // first, and if the provider is now inactive nothing else counts. Switching test or
        // playground mode off only records the change and continues, so with no later hit the
        // method returns false with change set; for example, prevSetting.IsTest true with TestMode
        // now 0 gives that result. A changed warning email counts only when the previous one was
        // not empty.
        change = EnumEETSettingChange.NONE;
        if (prevSetting.Active && !this.Active)
        {
          change = EnumEETSettingChange.DEACTIVATED;
          return true;
        }
        
        if (!this.Active)
          return false;

        if (prevSetting.IsTest && !this.GetBoolAttr("TestMode", false))
        {
          change = EnumEETSettingChange.TESTMODE_DEACTIVATED;
        }
        if (!prevSetting.IsTest && this.GetBoolAttr("TestMode", false))
        {
          change = EnumEETSettingChange.TESTMODE_ACTIVATED;
          return true;
        }

        if (prevSetting.IsPlayground && !this.GetBoolAttr("IsPlayground", false))
        {
          change = EnumEETSettingChange.PLAYGROUND_DEACTIVATED;
        }

        if (!prevSetting.IsPlayground && this.GetBoolAttr("IsPlayground", false))
        {
          change = EnumEETSettingChange.PLAYGROUND_ACTIVATED;
          return true;
        }
        if (!string.IsNullOrEmpty (prevSetting.WarningEmail) && prevSetting.WarningEmail != this.GetAttr ("WarningEmail"))
        {
          change = EnumEETSettingChange.EMAIL_CHANGED;
          return true;
        }
        return false;
      }
    }

  
}
