using System;
using System.Linq;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users.Subjects;
using Quaretix.InShop.BusinessLayer.DynSql;


namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Predstavuje objekt firmy.
    /// </summary>
    public class Firm : ISObjectBase
    {
        /// <summary>
        /// Created by CreateAttributes when it is null.
        /// </summary>
        FirmAttributes _Attributes;
        /// <summary>
        /// Held only in memory; it is not part of the saved attributes.
        /// </summary>
        EnumTaxIDVerificationState _taxIDVerificationState = EnumTaxIDVerificationState.NONE;
        Address _FirmAddress;


        /// <summary>
        /// Gets ID of Firm.
        /// </summary>
        public Int32 IDFirm
        {
            get
            {
                return this._Attributes.IDFirm;
            }
        }

        /// <summary>
        /// Gets or sets company name.
        /// </summary>
        [ExchangeAttrs(true)]
        public String CompanyName
        {
            get
            {
                this.CheckAttributes("CompanyName");
                return this._Attributes.CompanyName;
            }
            set
            {
                this._Attributes.CompanyName = this.SetAttrribute(ref this._Attributes.CompanyName, value);
            }
        }

        /// <summary>
        /// Gets or sets company ID.
        /// </summary>
        [ExchangeAttrs(true)]
        public String CompanyID
        {
            get
            {
                this.CheckAttributes("CompanyID");
                return this._Attributes.CompanyID;
            }
            set
            {
                this._Attributes.CompanyID = this.SetAttrribute(ref this._Attributes.CompanyID, value);
            }
        }

        /// <summary>
        /// Gets or sets DIC.
        /// </summary>
        [ExchangeAttrs(true)]
        public String TaxID
        {
            get
            {
                this.CheckAttributes("TaxID");
                return this._Attributes.TaxID;
            }
            set
            {
                this._Attributes.TaxID = this.SetAttrribute(ref this._Attributes.TaxID, value);
            }
        }

        /// <summary>
        /// Gets ID of firm address.
        /// </summary>
        public Int32 IDFirmAddress
        {
            get
            {
                this.CheckAttributes("IDFirmAddress");
                return this._Attributes.IDFirmAddress;
            }
        }

        /// <summary>
        /// Gets firm address.
        /// </summary>
        [ExchangeAttrs(true)]
        public Address FirmAddress
        {
            get
            {
                return this._FirmAddress = this.GetPropertyValue("FirmAddress", this._FirmAddress, this.IDFirmAddress);
            }
            set
            {
                this._FirmAddress = this.SetProperty(this._FirmAddress, value, ref this._Attributes.IDFirmAddress, value != null ? value.IDAddress : Int32.MinValue);
            }
        }

        /// <summary>
        /// Identifies whether a subject of the firm is tax payer or not.
        /// </summary>
        [ExchangeAttrs(true)]
        public Boolean TaxPayer
        {
            get
            {
                this.CheckAttributes("TaxPayer");
                return this._Attributes.TaxPayer;
            }
            set
            {
                this._Attributes.TaxPayer = this.SetAttrribute(ref this._Attributes.TaxPayer, value);
            }
        }

        /// <summary>
        /// Helper attribute - it contains information about result of last verification. Warning - it does NOT contains information of result from tax payers database, but about result of using this functions.
        /// </summary>        
        [ExchangeAttrs(true)]
        public Int16 TaxPayerVerification
        {
            get
            {
                this.CheckAttributes("TaxPayerVerification");

                //Nedevim se na jistou znamem hodnotu DICu
                if (_Attributes.TaxPayerVerification != (Int16)(EnumTaxPayerVerificationLevel.MANUAL) && VerifiedTaxID != TaxID )                    
                        return (Int16)EnumTaxIDVerificationState.NONE;                

                return this._Attributes.TaxPayerVerification;
            }
            set
            {
                this._Attributes.TaxPayerVerification = this.SetAttrribute(ref this._Attributes.TaxPayerVerification, value);
            }
        }

        /// <summary>
        /// Contains tax ID that was succesfully verified by external service;
        /// </summary>
        [ExchangeAttrs(true)]
        public String VerifiedTaxID
        {
            get
            {
                this.CheckAttributes("VerifiedTaxID");
                return this._Attributes.VerifiedTaxID;
            }
            set
            {
                this._Attributes.VerifiedTaxID = this.SetAttrribute(ref this._Attributes.VerifiedTaxID, value);
            }
        }

        /// <summary>
        /// Helper attribute - it contains DateTime of last succesfull DIC verification
        /// </summary>
        [ExchangeAttrs(true)]
        public DateTime TaxPayerVerifiedOn
        {
            get
            {
                this.CheckAttributes("TaxPayerVerifiedOn");

                // When the verification reads as NONE, MinValue is returned instead of the stored
                // date.
                if (this.TaxPayerVerification != (Int16)(EnumTaxIDVerificationState.NONE))
                    return this._Attributes.TaxPayerVerifiedOn;

                return DateTime.MinValue;
            }
            set
            {
                this._Attributes.TaxPayerVerifiedOn = this.SetAttrribute(ref this._Attributes.TaxPayerVerifiedOn, value);
            }
        }


        /// <summary>
        /// Helper attribute - when successfull verification that was done against external service, this is filled in with secret verification code that can be later checked through web pages how firm tax ID was verified
        /// </summary>
        [ExchangeAttrs(true)]
        public String TaxIDVerificationCode
        {
            get
            {
                this.CheckAttributes("TaxIDVerificationCode");
                return this._Attributes.TaxIDVerificationCode;
            }
            set
            {
                this._Attributes.TaxIDVerificationCode = this.SetAttrribute(ref this._Attributes.TaxIDVerificationCode, value);
            }
        }

       /// <summary>
       /// Pokud dojde ke zmene zakaznikova DIC, funkce vraci, jestli je stale verifikovany
       /// </summary>
        public Boolean TaxIDVerified
        {
            get 
            {
                EnumTaxPayerVerificationLevel tpvLevel = (EnumTaxPayerVerificationLevel)(TaxPayerVerification);
                // Relies on the numeric order of the verification levels: the state must reach the
                // level the price module requires.
                if (tpvLevel >= _BusinessCore.PriceModule.TaxPayerVerificationLevel)
                {                                         
                    // A manual verification never expires; any other expires 24 hours after
                    // TaxPayerVerifiedOn. For example, one verified 25 hours ago returns false.
                    if (tpvLevel != EnumTaxPayerVerificationLevel.MANUAL)
                        if (TaxPayerVerifiedOn < DateTime.Now.AddHours(-24)) //DIC platny -24H od okamziku kdy jsem ho oveoval
                            return false;
                    return true;
                }
                return false;
            }
        }

       /// <summary>
       /// Pouze modifikuje ci vraci dočasnou verifikaci jinak vždy vrací ničeho
       /// </summary>
        public EnumTaxIDVerificationState TaxIDVerificationState
        {
            get
            {
                // Applies the same tax ID change rule as TaxPayerVerification, but returns the
                // in-memory state instead of the stored one.
                if (_Attributes.TaxPayerVerification != (Int16)(EnumTaxPayerVerificationLevel.MANUAL) && VerifiedTaxID != TaxID)
                    return EnumTaxIDVerificationState.NONE;
                else
                    return _taxIDVerificationState;

            }
            set
            { _taxIDVerificationState = value; }
        }

        #region konstruktory

        public Firm(BusinessCore inBusinessCore, Int32 PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        /// <summary>
        /// The number passed to the base constructor is the object type for firms.
        /// </summary>
        public Firm(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.FIRM, inBusinessCore) { }

        public Firm(BusinessCore inBusinessCore, String inExternalID, Int32 NestID, Boolean InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.FIRM, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }

        public Firm(BusinessCore inBusinessCore, ObjectData Data, String Property)
            : base(inBusinessCore, Data, Property) { }

        #endregion

        /// <summary>
        /// Gets business core attributes.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get
            {
                return this._Attributes;
            }
        }
                
        protected override void CreateAttributes()
        {
            if (this.Attributes == null)
                _Attributes = new FirmAttributes();
        }

        protected override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Users.Subjects.Firm;
        }

        /// <summary>
        /// The address is prepared too, since it is saved together with the firm.
        /// </summary>
        public override void PrepareForUpdate()
        {
            base.PrepareForUpdate();
            if (this.FirmAddress != null)
                this.FirmAddress.PrepareForUpdate();


        }

        /// <summary>
        /// Rekurzivne maji byt volany potomky, ktere obashuji _Attributes a Zivotni cyklus
        /// </summary>
        /// <returns></returns>
        public override void MarkAsChangedByDependantISObjectBases()
        {
            // Marks the firm as changed when the address has unsaved changes, so the firm is
            // written along with it.
            Boolean hasInnerSave = false;

            if (_FirmAddress != null)
            {
                _FirmAddress.MarkAsChangedByDependantISObjectBases();
                if (_FirmAddress.ObjectNotSaved)
                    hasInnerSave = true;
            }

            if (hasInnerSave)
                this.MarkAsSend();
        }

        protected override void SaveAttrs(Boolean CheckVersion)
        {
            // Checks the address only when the firm itself has no unsaved changes.
            if (!this.ObjectNotSaved)
                this.MarkAsChangedByDependantISObjectBases();

            if (this._FirmAddress != null)
            {
                // The address is saved first so its ID exists before the firm stores it as
                // IDFirmAddress.
                this._FirmAddress.Save(CheckVersion);
                this._Attributes.IDFirmAddress = this.SetAttrribute(ref this._Attributes.IDFirmAddress, FirmAddress.IDAddress);
            }

            base.SaveAttrs(CheckVersion);
        }

        /// <summary>
        /// Rozhoduje ve slozitem objektu, zda se ulozi cely, pokud je parentem pod jmennym prostorem Subject::, nebo jen samotny ISObjectBase (pravzor vysechny pod nim) se nemaji vubec ukladat.
        /// Pokud by se ukladaly vysledek by byl chybny.
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        internal override bool CanSaveInLoadFromXml(BaseBusinessObject parent)
        {
            // When the parent is a Subject, this firm is not saved on its own while loading from
            // XML.
            if (parent != null && parent is Subject)
            {
                return false;
            }

            return true;
        }

        protected override void RegisterInnerObjects()
        {
            base.RegisterInnerObjects();
            this.RegisterInnerObject(this._FirmAddress);
        }

        /// <summary>
        /// Creates new business of Address foss firm
        /// </summary>
        /// <returns>New address.</returns>
        public Address CreateNewFirmAddress()
        {
            // Replaces any loaded address without changing IDFirmAddress; the new ID is written
            // when the firm is saved.
            _FirmAddress = new Address(_BusinessCore);
            _FirmAddress.PrefillValues();
            return _FirmAddress;
        }
    }
}
