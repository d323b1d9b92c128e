/*
 * Represents a postal and contact address whose fields are read through CheckAttributes and
 * written through SetAttrribute into one attributes object. ZipCode and Fax are stored encrypted
 * and decrypted on read. Tax-payer verification is derived by combining the stored level, the
 * verified tax ID and the verification time with the level the price module requires. Country
 * falls back to the price module's default when none is stored. The whole address is formatted
 * from a per-country global-settings template and cached per object version, and a legacy
 * text-code property finds or creates countries by code.
 */
using System;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users;
using Quaretix.InShop.MicroCore.Users.Subjects;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.GDPR;

namespace Quaretix.InShop.BusinessLayer
{
	public class Address : ISObjectBase
	{
		/// <summary>
		/// Global-settings section that GetFormatAddress searches for the per-country address
		/// templates.
		/// </summary>
		public const string FORMAT_ADDRESS_SECTION = "ADDRESSFORMATS";

		private Quaretix.InShop.MicroCore.Users.Subjects.AddressAttributes _Attributes = new Quaretix.InShop.MicroCore.Users.Subjects.AddressAttributes();
        private Country _Country;
        /// <summary>
        /// These hold the last plain-text ZipCode and Fax values assigned while a crypto provider
        /// exists; they stay null for a loaded object or when only already-encrypted values were
        /// assigned.
        /// </summary>
        private string _insertedZipCode;
		private string _insertedFax = null;

		/// <summary>
		/// Sets Country only when the price module has a default country; otherwise the country is
		/// left untouched.
		/// </summary>
		public override void PrefillValues()
		{
			if( _BusinessCore.PriceModule.DefaultCountry != null )
				Country = _BusinessCore.PriceModule.DefaultCountry;
		}

		public int IDAddress { get { return _Attributes.IDAddress; } }

		[Quaretix.InShop.BusinessLayer.GDPR.CanBeAnonymized(true)]
		[ExchangeAttrs(true)]
		public string FirstName
		{
			get
			{
				CheckAttributes( "FirstName" );
				return _Attributes.FirstName;
			}
			set
			{
				_Attributes.FirstName = SetAttrribute( ref _Attributes.FirstName, value );
			}
		}
		
		[Quaretix.InShop.BusinessLayer.GDPR.CanBeAnonymized( true )]
		[ExchangeAttrs(true)]
		public string FirmName
		{
			get
			{
				CheckAttributes( "FirmName" );
				return _Attributes.FirmName;
			}
			set
			{
				_Attributes.FirmName = SetAttrribute( ref _Attributes.FirmName, value );
			}
		}

		[ExchangeAttrs(true)]
		public string TaxID
		{
			get
			{
				CheckAttributes( "TaxID" );
                return _Attributes.TaxID;
			}
			set
			{
                _Attributes.TaxID = SetAttrribute(ref _Attributes.TaxID, value);
			}
		}

        [ExchangeAttrs(true)]
        public bool TaxPayer
        {
            get
            {
                CheckAttributes("TaxPayer");
                return _Attributes.TaxPayer;
            }
            set
            {
                _Attributes.TaxPayer = SetAttrribute(ref _Attributes.TaxPayer, value);
            }
        }

        [ExchangeAttrs(true)]
        public Int16 TaxPayerVerification
        {
            get
            {
                CheckAttributes("TaxPayerVerification");
                // A stored automatic level counts only for the tax ID it was checked against: if
                // TaxID was verified as A and later changed to B, NONE is reported until
                // VerifiedTaxID is updated. A MANUAL level is kept whatever the IDs.
                if ((_Attributes.TaxPayerVerification != (Int16)EnumTaxPayerVerificationLevel.MANUAL) &&
                    (VerifiedTaxID != TaxID))
                    return (Int16)EnumTaxPayerVerificationLevel.NONE;
                else
                    return _Attributes.TaxPayerVerification;

            }
            set
            {
                _Attributes.TaxPayerVerification = SetAttrribute(ref _Attributes.TaxPayerVerification, value);
            }
        }

        public string VerifiedTaxID
        {
            get
            {
                CheckAttributes("VerifiedTaxID");
                return _Attributes.VerifiedTaxID;
            }
            set
            {
                _Attributes.VerifiedTaxID = SetAttrribute(ref _Attributes.VerifiedTaxID, value);
            }
        }

        [ExchangeAttrs(true)]
        public DateTime TaxPayerVerifiedOn
        {
            get
            {
                CheckAttributes("TaxPayerVerifiedOn");
                return _Attributes.TaxPayerVerifiedOn;
            }
            set
            {
                _Attributes.TaxPayerVerifiedOn = SetAttrribute(ref _Attributes.TaxPayerVerifiedOn, value);
            }
        }

        [ExchangeAttrs(true)]
        public string TaxIDVerificationCode
        {
            get
            {
                CheckAttributes("TaxIDVerificationCode");
                return _Attributes.TaxIDVerificationCode;
            }
            set
            {
                _Attributes.TaxIDVerificationCode = SetAttrribute(ref _Attributes.TaxIDVerificationCode, value);
            }
        }

        public bool TaxIDVerified
        {
            get
            {
                // Uses the derived TaxPayerVerification, so a changed TaxID has already dropped
                // the level to NONE here.
                EnumTaxPayerVerificationLevel ldefLevel = (EnumTaxPayerVerificationLevel)TaxPayerVerification;
                // Levels are compared by their enum values against the level the price module
                // requires; below that level the tax ID is never treated as verified.
                if (ldefLevel >= _BusinessCore.PriceModule.TaxPayerVerificationLevel)
                {
                    // Non-manual verifications expire after 24 hours: verified at 08:00 and
                    // checked at 09:00 the next day gives 25 hours and returns false. A MANUAL
                    // level never expires.
                    if (ldefLevel != EnumTaxPayerVerificationLevel.MANUAL &&
                        TaxPayerVerifiedOn < DateTime.Now.AddHours(-24))
                        return false;
                    else
                        return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Held only in memory, outside the attributes object, so it isn't part of the stored
        /// attributes.
        /// </summary>
        private EnumTaxIDVerificationState _taxIDVerificationState = EnumTaxIDVerificationState.NONE;
        public EnumTaxIDVerificationState TaxIDVerificationState
        {
            get
            {
                // Same rule as TaxPayerVerification: a state set for an earlier tax ID is hidden
                // once TaxID no longer equals VerifiedTaxID.
                if (this.TaxID != this.VerifiedTaxID)
                    return EnumTaxIDVerificationState.NONE;
                else
                    return _taxIDVerificationState;
            }
            set
            {
                _taxIDVerificationState = value;
            }
        }


        [ExchangeAttrs(true)]
		public string CompanyID
		{
			get
			{
				CheckAttributes( "CompanyID" );
				return _Attributes.CompanyID;
			}
			set
			{
				_Attributes.CompanyID = SetAttrribute( ref _Attributes.CompanyID, value );
			}
		}
		
		[Quaretix.InShop.BusinessLayer.GDPR.CanBeAnonymized(true)]
		[ExchangeAttrs(true)]
		public string Surname
		{
			get
			{
				CheckAttributes( "Surname" );
				return _Attributes.Surname;
			}
			set
			{
				_Attributes.Surname = SetAttrribute( ref _Attributes.Surname, value );
			}
		}

		[ExchangeAttrs(true)]
		public string PostAcademic
		{
			get
			{
				CheckAttributes();
				return _Attributes.PostAcademic;
			}
			set
			{
				_Attributes.PostAcademic = SetAttrribute( ref _Attributes.PostAcademic, value );
			}
		}
		
		[ExchangeAttrs(true)]
		public string PreAcademic
		{
			get
			{
				CheckAttributes();
				return _Attributes.PreAcademic;
			}
			set
			{
				_Attributes.PreAcademic = SetAttrribute( ref _Attributes.PreAcademic, value );
			}
		}
		
		[Quaretix.InShop.BusinessLayer.GDPR.CanBeAnonymized( true )]
		[ExchangeAttrs(true)]
		public string Street
		{
			get
			{
				CheckAttributes( "Street" );
				return _Attributes.Street;
			}
			set
			{
				_Attributes.Street = SetAttrribute( ref _Attributes.Street, value );
			}
		}
		
		[Quaretix.InShop.BusinessLayer.GDPR.CanBeAnonymized( true )]
		[ExchangeAttrs(true)]
		public string Street2
		{
			get
			{
				CheckAttributes( "Street2" );
				return _Attributes.Street2;
			}
			set
			{
				_Attributes.Street2 = SetAttrribute( ref _Attributes.Street2, value );
			}
		}
		
		[Quaretix.InShop.BusinessLayer.GDPR.CanBeAnonymized( true )]
		[ExchangeAttrs(true)]
		public string StreetNo
		{
			get
			{
				CheckAttributes( "StreetNo" );
				return _Attributes.StreetNo;
			}
			set
			{
				_Attributes.StreetNo = SetAttrribute( ref _Attributes.StreetNo, value );
			}
		}

		[Quaretix.InShop.BusinessLayer.GDPR.CanBeAnonymized( true )]
		[ExchangeAttrs(true)]
		public string StreetNo2
		{
			get
			{
				CheckAttributes( "StreetNo2" );
				return _Attributes.StreetNo2;
			}
			set
			{
				_Attributes.StreetNo2 = SetAttrribute( ref _Attributes.StreetNo2, value );
			}
		}
		
		[ExchangeAttrs(true)]
		public string City
		{
			get
			{
				CheckAttributes( "City" );
				return _Attributes.City;
			}
			set
			{
				_Attributes.City = SetAttrribute( ref _Attributes.City, value );
			}
		}

        private string getEncryptionPassword()
        {
            return _BusinessCore.UserSession.UserAccount.Password;
        }

		[ExchangeAttrs(true)]
		public string ZipCode
		{
			get
			{
                CheckAttributes("ZipCode");
                // The attribute holds the encrypted form; this getter returns it decrypted, while
                // EncryptedZipCode exposes the raw stored value.
                return GetAttributeDecrypted(_Attributes.ZipCode, "ZipCode");
			}
			set
			{
                // Without a crypto provider nothing is recorded here. A value the provider
                // recognises as already encrypted is stored but not recorded as inserted plain
                // text.
                if (_BusinessCore.CryptoProvider != null)
                    if (_BusinessCore.CryptoProvider.getIsEncrypted(value) == false)
                    {
                        _insertedZipCode = value;
                    }
				CheckAttributes();
                _Attributes.ZipCode = SetAttributeEncrypted(_Attributes.ZipCode, value, "ZipCode");
			}
		}

        public string InsertedZipCode
        {
            get { return _insertedZipCode; }
        }

        public string EncryptedZipCode
        {
            get
            {
                // Returns the stored form directly, without going through GetAttributeDecrypted.
                CheckAttributes("ZipCode");
                return _Attributes.ZipCode;
            }
        }

		
		[ExchangeAttrs(true)]
		public string State
		{
			get
			{
				CheckAttributes( "State" );
				return _Attributes.State;
			}
			set
			{
				_Attributes.State = SetAttrribute( ref _Attributes.State, value );
			}
		}

		[Quaretix.InShop.BusinessLayer.GDPR.CanBeAnonymized( true )]
		[ExchangeAttrs(true)]
		public string Email
		{
			get
			{
				CheckAttributes( "Email" );
				return _Attributes.Email;
			}
			set
			{
				_Attributes.Email = SetAttrribute( ref _Attributes.Email, value );
			}
		}
		
		[Quaretix.InShop.BusinessLayer.GDPR.CanBeAnonymized( true )]
		[ExchangeAttrs(true)]
		public string Fax
		{
			get
			{
				CheckAttributes( "Fax" );
				// Stored encrypted like ZipCode and decrypted on read.
				return GetAttributeDecrypted(_Attributes.Fax, "Fax");
			}
			set
			{
				// Records plain-text input in InsertedFax under the same rules as ZipCode.
				if( _BusinessCore.CryptoProvider != null )
					if( _BusinessCore.CryptoProvider.getIsEncrypted( value ) == false )
					{
						_insertedFax = value;
					}
				CheckAttributes();
				_Attributes.Fax = SetAttributeEncrypted(_Attributes.Fax, value, "Fax");
			}
		}

		public string InsertedFax
		{
			get { return _insertedFax; }
		}
		
		[Quaretix.InShop.BusinessLayer.GDPR.CanBeAnonymized( true )]
		[ExchangeAttrs(true)]
		public string Phone
		{
			get
			{
				CheckAttributes( "Phone" );
				return _Attributes.Phone;
			}
			set
			{
				_Attributes.Phone = SetAttrribute( ref _Attributes.Phone, value );
			}
		}
		
		[Quaretix.InShop.BusinessLayer.GDPR.CanBeAnonymized( true )]
		[ExchangeAttrs(true)]
		public string CellPhone
		{
			get
			{
				CheckAttributes( "CellPhone" );
				return _Attributes.CellPhone;
			}
			set
			{
				_Attributes.CellPhone = SetAttrribute( ref _Attributes.CellPhone, value );
			}
		}

		[Quaretix.InShop.BusinessLayer.GDPR.CanBeAnonymized( true )]
		[ExchangeAttrs(true)]
		public string Www
		{
			get
			{
				CheckAttributes( "Www" );
				return _Attributes.Www;
			}
			set
			{
				_Attributes.Www = SetAttrribute( ref _Attributes.Www, value );
			}
		}
		
		[Quaretix.InShop.BusinessLayer.GDPR.CanBeAnonymized( true )]
		[ExchangeAttrs(true)]
		public string BankAccount
		{
			get
			{
				CheckAttributes( "BankAccount" );
				return _Attributes.BankAccount;
			}
			set
			{
				_Attributes.BankAccount = SetAttrribute( ref _Attributes.BankAccount, value );
			}
		}

		public int IDCountry
		{
			get
			{
				CheckAttributes( "IDCountry" );
				// int.MinValue marks no stored country. In that case the default country's ID is
				// written straight into the attributes, so this path needs
				// PriceModule.DefaultCountry to be set, and later reads return that ID.
				if (_Attributes.IDCountry == int.MinValue)
				{
					_Attributes.IDCountry = _BusinessCore.PriceModule.DefaultCountry.IDCountry;
				}
				return _Attributes.IDCountry;
			}
		}

        [ExchangeAttrs(true)]
        public Country Country
        {
            get
            {
                // Loads by IDCountry, which already substitutes the default ID; the extra null
                // check covers a lookup that finds nothing.
                _Country = GetPropertyValue("Country", _Country, IDCountry);
                if (_Country == null) _Country = _BusinessCore.PriceModule.DefaultCountry;

                return _Country;
            }
            set
            {
                _Country = SetProperty(_Country, value, ref _Attributes.IDCountry, (value != null ? value.IDCountry : int.MinValue));
            }
        }

		public bool AddressIsEmpty()
		{
			// True only when all eight listed fields are null or empty; Street2, the street
			// numbers, titles, fax and tax fields are not checked.
			return string.IsNullOrEmpty(FirstName) && string.IsNullOrEmpty(FirmName) && string.IsNullOrEmpty(Surname) 
				&& string.IsNullOrEmpty(Street) && string.IsNullOrEmpty(ZipCode) && string.IsNullOrEmpty(Email)
				&& string.IsNullOrEmpty(City) && string.IsNullOrEmpty(Phone);
		}

		public EnumAccountType GetAccountType()
		{
			// Only the session account named guest, compared case-insensitively via ToLower, is
			// classified from this address, where a non-empty FirmName means COMPANY. Every other
			// account supplies its own type.
			if (_BusinessCore.UserSession.UserAccount.Username.ToLower() == "guest")
			{
				if (string.IsNullOrEmpty(FirmName))
					return EnumAccountType.ENDCUSTOMER;
				else
					return EnumAccountType.COMPANY;
			}
			else
			{
				return _BusinessCore.UserSession.UserAccount.GetAccountType();
			}
		}

		public bool FirmIsEmpty
		{
			get
			{
				return string.IsNullOrEmpty(CompanyID) && string.IsNullOrEmpty(TaxID) && string.IsNullOrEmpty(FirmName);
			}
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		/// <summary>
		/// The member names matter because ToString of the value forms both the cache name and the
		/// settings key, e.g. FULLADDRESS.
		/// </summary>
		public enum FormatAddressType
		{
			NAME,
			STREETADDRESS,
			CITYADDRESS,
			ADDRESS,
			POSTCODE,
			FULLADDRESS
		}

		public string GetFormatAddress(Quaretix.InShop.BusinessLayer.Address.FormatAddressType FormatType)
		{
			/// Vyhladavanie naformatovanej adresy v containeri. Plati pre formatovanie premennej Name(?).
			/// Nutne dat pozor na ToString pri konverzii FormatType, pri hladani v GlobalSettings*(GlobalSettValueCollection) 
			/// je nutne pouzit hondnotu enumeracie FormatType(FULLADDRESS).

			try
			{

				// The cache key combines primary key and version, e.g. 42_3 with the name
				// ADDRESS_FULLADDRESS, so each format type is cached separately for each object
				// version.
				object poObject = _BusinessCore.GetObjectFromContainer(this.PrimaryKey.ToString() + "_" + this.ISObject.VersionID.ToString(), "ADDRESS_" + FormatType.ToString(), this.GetType());

				/// Je bezpecnejsie pouzit is operator, pretoze above nemusi byt null, ale odkaz na objekt nemusi byt null,
				/// a tak v s_GetType(above) by bola vynimka.
				if ((poObject != null) &&
					(poObject is string))
				{
					return (string)poObject;
				}


				// Looked up within the ADDRESSFORMATS section by the country's AddressFormat and
				// the format type name.
				GlobalSettValue format = _BusinessCore.GetGlobalSettingValue(FORMAT_ADDRESS_SECTION, Country.AddressFormat, FormatType.ToString());
				// The formatter receives the values in this fixed order; ZipCode is passed through
				// its property, so it arrives decrypted.
				object[] Params = new object[] { FirstName, Surname, PreAcademic, PostAcademic,
												 Street, StreetNo, StreetNo2, ZipCode, City, State, Country.ISObject.TextID,
												 FirmName, CompanyID, TaxID };

				// An empty configured value falls back to the setting's default template.
				string formatted = Quaretix.InShop.Misc.Xml.AddressFormatter.Format(format.GetSettValue().ToString() == string.Empty ? format.DefaultValue.ToString() : format.GetSettValue().ToString(), Params);
				/// Plati pre formatovanie adresy z premennej Name.
				_BusinessCore.AddObjectToContainer(this.PrimaryKey.ToString() + "_" + this.ISObject.VersionID.ToString(), "ADDRESS_" + FormatType.ToString(), this.GetType(), formatted);
			
				return formatted;
			}
			catch (System.Exception)
			{
				// Any exception while reading the cache or the settings, or while formatting,
				// yields an empty string, and nothing is cached in that case.
				return String.Empty;
			}
			
		}

        // DEPRECATED - 13.10.2011
        // pouzivat Country.TextID - UniqueID je tu len kvoli starej servis DLL
        public string CountryTextCode 
        {
            get
            {
                // Returns the country's UniqueID, not its TextID.
                if (this.Country != null)
                    return this.Country.UniqueID;
                else
                    return null;
            }
            set
            {
                // An empty or null code resets the address to the default country.
                if (string.IsNullOrEmpty(value))
                {
                    this.Country = this._BusinessCore.PriceModule.DefaultCountry;
                }
                else
                {
                    bool changed = true;
                    // Codes are compared case-insensitively; assigning the current code again
                    // changes nothing.
                    if (this.Country != null)
                        changed = this.Country.UniqueID.ToLower() != value.ToLower();

                    if (changed)
                    {
                        bool found = false;
                        CountryCollection countries = _BusinessCore.GetCountries();
                        // Linear search of all countries by UniqueID that takes the first
                        // case-insensitive match.
                        for (int i = 0; i < countries.Count; i++)
                        {
                            if (countries[i].UniqueID.ToLower() == value.ToLower())
                            {
                                found = true;
                                this.Country = countries[i];
                                break;
                            }
                        }

                        if (!found)
                        {
                            // ak countryCode nie je v SystemManageri, tak ho v nom dorobi - 13.10.2011
                            Country c = _BusinessCore.CreateCountry();
                            c.TextCode = value; // for CreateNew
                            c.PrefillValues();
                            c.PrepareForUpdate();
                            c.ISObject.ExternalID = value;
                            c.TextID = ZI3DElib.Conversions.GetCountryName(value);

                            LanguageAttrs la = c.AddLanguageAttrs(_BusinessCore.GetDefaultLanguage());
                            // Copies TextID, so this must come after TextID is assigned.
                            la.Name = c.TextID;
                            c.Save();

                            this.Country = c;
                        }
                    }
                }
            }
        }

        protected override void CreateAttributes()
        {
            // Recreates the attributes only when they are missing; the field initializer normally
            // supplies them.
            if (_Attributes == null)
                _Attributes = new AddressAttributes();
        }

		protected override Quaretix.InShop.MicroCore.BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Users.Subjects.Address;
		}
		
		internal override bool CanSaveInLoadFromXml(BaseBusinessObject parent)
		{

            // Under a Subject, Firm or Order parent the address isn't saved during XML loading;
            // with no parent or any other parent it is.
            if (parent != null && (parent is Subject || parent is Firm || parent is Order))
				return false;

			return true;
		}

		#region Constructors
		public Address(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public Address(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.ADDRESS,inBusinessCore) { }

		public Address(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property) :
			base(inBusinessCore, Data, Property) { }

		/// <summary>
		/// Looks the address up by external ID within the given nest; InvokeErrorOnMissing is
		/// passed to the base constructor, which handles the case where nothing is found.
		/// </summary>
		public Address(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) :
			base((int)ISObjectTypeEnum.ADDRESS, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
