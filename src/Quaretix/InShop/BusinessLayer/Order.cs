/*
 * Models a shop order as a stored business object. Its scalar values live in one attributes
 * record. Related objects such as addresses, currencies, accounts and personal data holders load
 * lazily from stored IDs, and child collections such as ordered products, delivery and payment
 * lines, optional fields and transfer records are created on first access. Totals, per-VAT-rate
 * sums, the access code and the filtered list of usable payment methods are computed on demand
 * from the ordered products, the first non-cancelled delivery line and the first non-refused
 * payment line. Saving runs in a fixed order: addresses and holders, then the order row, then a
 * generated document number for new orders, then the child collections.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Linq;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.BusinessLayer
{
	public class Order : ISObjectBase,
		GDPR.IAuxPersonalDataOwner,
		GDPR.IPersonalDataOwner
	{
        public const string ACCOUNT_GUEST = "ACCOUNT_GUEST";

		/// <summary>
		/// Holds every stored scalar of the order. Getters below call CheckAttributes with the
		/// attribute name before reading, and setters pass through SetAttrribute, whose return
		/// value is stored back into the same field. Related-object properties keep only the ID
		/// here and cache the loaded object in a separate field.
		/// </summary>
		private Quaretix.InShop.MicroCore.Orders.OrderAttributes _Attributes = new Quaretix.InShop.MicroCore.Orders.OrderAttributes();

		#region Properties & Methods

        public int IDOrder
        {
            get { return _Attributes.IDOrder; }
        }

        [ExchangeAttrs(true)]
        public bool PreOrder
        {
			get { CheckAttributes("PreOrder"); return _Attributes.PreOrder; }
			set { _Attributes.PreOrder = SetAttrribute(ref _Attributes.PreOrder, value);}
        }

       [ExchangeAttrs(true)]
       public bool CreatedByAdmin
       {
			get { CheckAttributes("CreatedByAdmin"); return _Attributes.CreatedByAdmin; }
			set { _Attributes.CreatedByAdmin = SetAttrribute(ref _Attributes.CreatedByAdmin, value);}
       }

		[ExchangeAttrs(true)]
		public bool VATFree
		{
			get { CheckAttributes("VATFree"); return _Attributes.VATFree; }
			set { _Attributes.VATFree = SetAttrribute(ref _Attributes.VATFree, value); }
		}

		[ExchangeAttrs(true)]
		public string VATInfo
		{
			get { CheckAttributes("VATInfo"); return _Attributes.VATInfo; }
			set { _Attributes.VATInfo = SetAttrribute(ref _Attributes.VATInfo, value); }
		}

       [ExchangeAttrs(true)]
		public string CountryByIP
       {
			get { CheckAttributes("CountryByIP"); return _Attributes.CountryByIP; }
			set { _Attributes.CountryByIP = SetAttrribute(ref _Attributes.CountryByIP, value);}
       }

       [ExchangeAttrs(true)]
       public string DocumentNumber
       {
            get { CheckAttributes("DocumentNumber"); return _Attributes.DocumentNumber;}
            set { _Attributes.DocumentNumber = SetAttrribute(ref _Attributes.DocumentNumber, value);}
       }

       /// <summary>
       /// Gives the document number with every non-digit character removed by onlyNumbers, so
       /// "AB-12/0042" becomes "120042". A null or empty number comes back unchanged.
       /// </summary>
       public string DocumentNumberAsVS
       {
           get
           {
               CheckAttributes("DocumentNumber"); return onlyNumbers(_Attributes.DocumentNumber);
           }
       }

       [ExchangeAttrs(true)]
       public string ExtraPay
       {
           get { CheckAttributes("ExtraPay"); return _Attributes.ExtraPay; }
           set
           { 
               // The raw text is the source for ExtraPayXml, so the parsed cache is dropped after
               // each assignment. The next ExtraPayXml read parses the new text.
               _Attributes.ExtraPay = SetAttrribute(ref _Attributes.ExtraPay, value);
               _OrderExtraPaylist = null;
           }
       }

       private Quaretix.InShop.Modules.PriceModule.ExtraPay.OrderExtraPaylist _OrderExtraPaylist = null;
       /// <summary>
       /// Parsed form of ExtraPay, built on first read and cached in _OrderExtraPaylist. Setting it
       /// serializes the list into ExtraPay, whose setter clears the cache, and then stores the
       /// given list as the cache again, so later reads return that same instance without
       /// reparsing. The per-VAT-rate sums below read the cache field directly, so extra pay items
       /// count there only after this property has been read or set.
       /// </summary>
       public Quaretix.InShop.Modules.PriceModule.ExtraPay.OrderExtraPaylist ExtraPayXml
       {
           get
           {
               if (_OrderExtraPaylist == null)
                   _OrderExtraPaylist = Quaretix.InShop.Modules.PriceModule.ExtraPay.ParseExtraPay(this.ExtraPay);
               return _OrderExtraPaylist;
           }
           set
           {
               this.ExtraPay = Quaretix.InShop.Modules.PriceModule.ExtraPay.CreateExtraPayXml(value).OuterXml;
               this._OrderExtraPaylist = value;
           }
       }

		[ExchangeAttrs(true)]
		public string SubjectInfo
		{
			get { CheckAttributes("SubjectInfo"); return _Attributes.SubjectInfo; }
			set { _Attributes.SubjectInfo = SetAttrribute(ref _Attributes.SubjectInfo, value); }
		}

		[ExchangeAttrs(true)]
		public DateTime CreatedOn
		{
			get { CheckAttributes("CreatedOn"); return _Attributes.CreatedOn; }
			set { _Attributes.CreatedOn = SetAttrribute(ref _Attributes.CreatedOn, value); }
		}

        public DateTime DateStateChanged
        {
            get { CheckAttributes("DateStateChanged"); return _Attributes.DateStateChanged; }
        }

		[ExchangeAttrs(true)]
		public DateTime AcceptedOn
		{
			get { CheckAttributes("AcceptedOn"); return _Attributes.AcceptedOn; }
			set { _Attributes.AcceptedOn = SetAttrribute(ref _Attributes.AcceptedOn, value); }
		}

		[ExchangeAttrs(true)]
		public DateTime ExecutedOn
		{
			get { CheckAttributes("ExecutedOn"); return _Attributes.ExecutedOn; }
			set { _Attributes.ExecutedOn = SetAttrribute(ref _Attributes.ExecutedOn, value);}
		}

		[ExchangeAttrs(true)]
		public DateTime CancelPossibleTill
		{
			get { CheckAttributes("CancelPossibleTill"); return _Attributes.CancelPossibleTill; }
			set { _Attributes.CancelPossibleTill = SetAttrribute(ref _Attributes.CancelPossibleTill, value); }
		}

		[ExchangeAttrs(true)]
		public DateTime ExpiresOn
		{
			get { CheckAttributes("ExpiresOn"); return _Attributes.ExpiresOn; }
			set { _Attributes.ExpiresOn = SetAttrribute(ref _Attributes.ExpiresOn, value);}
		}

        /// <summary>
        /// Mapping table from the business core. The OrderState setter uses it to turn a state
        /// above 100 into its inner state.
        /// </summary>
        public OrderStateMappings StateMappings
        {
            get 
            {
                return _BusinessCore.OrderStateMappings;
            }
        }

        [ExchangeAttrs(true)]
        public short OrderState
        { 
            get { CheckAttributes("OrderState"); return _Attributes.OrderState; }
            // Assigning the current value does nothing. A value up to 100 goes into both
            // OrderState and InnerOrderState, so 5 gives 5 and 5. A larger value is looked up in
            // the mappings: 150 mapped to 3 stores 150 and 3, and an unmapped value (-1 from the
            // mapping) throws ArgumentException before anything changes. After a real change the
            // personal data helper is notified, except while importing from the server.
            set 
            {
                CheckAttributes("OrderState");
                if(value != _Attributes.OrderState)
                {
                    if (value <= 100)
                    {
                        _Attributes.OrderState = SetAttrribute(ref _Attributes.OrderState, value);
                        _Attributes.InnerOrderState = SetAttrribute(ref _Attributes.InnerOrderState, value);
                    }
                    else
                    {
                        short innerOrderState = StateMappings.GetInnerState(value);
                        if (innerOrderState == -1)
                            throw new ArgumentException(string.Format("Unknown order state supplied: {0}", value));

                        _Attributes.OrderState = SetAttrribute(ref _Attributes.OrderState, value);
                        _Attributes.InnerOrderState = SetAttrribute(ref _Attributes.InnerOrderState, innerOrderState);
                    }
                    if (!_BusinessCore.ImportFromServer)
                        GDPR.GDPRHelper.OnOrderStateChanged(this);
                }
            }
        }

        /// <summary>
        /// Has no setter in this class, so its value comes only from the loaded attributes.
        /// </summary>
        public short PreviousInnerOrderState
        { 
            get { CheckAttributes("PreviousInnerOrderState"); return (short)_Attributes.PreviousInnerOrderState; }
        }

        /// <summary>
        /// Has no setter. It changes only through the OrderState setter, which keeps it equal to
        /// OrderState up to 100 and to the mapped inner state above that. IsRevocable and
        /// AvalaibleOrderStates decide on this value.
        /// </summary>
        [ExchangeAttrs(true)]
        public short InnerOrderState
        { 
            get { CheckAttributes("InnerOrderState"); return (short)_Attributes.InnerOrderState; }
        }

        [ExchangeAttrs(true)]
        public bool CancelRequested
        { 
            get { CheckAttributes("CancelRequested"); return _Attributes.CancelRequested; }
            set { _Attributes.CancelRequested = SetAttrribute(ref _Attributes.CancelRequested, value);}
        }
		
		[ExchangeAttrs(true)]
		public bool CancelDueToMergeRequested
		{
			get { CheckAttributes("CancelDueToMergeRequested"); return _Attributes.CancelDueToMergeRequested; }
			set { _Attributes.CancelDueToMergeRequested = SetAttrribute(ref _Attributes.CancelDueToMergeRequested, value); }
		}
        
        [ExchangeAttrs(true)]
        public bool SequentialExecutionRequested
        {
            get { CheckAttributes("SequentialExecutionRequested"); return _Attributes.SequentialExecutionRequested; }
            set { _Attributes.SequentialExecutionRequested = SetAttrribute(ref _Attributes.SequentialExecutionRequested, value); }
        }

        [ExchangeAttrs(true)]
        public bool ExecuteSequentially
        { 
            get { CheckAttributes("ExecuteSequentially"); return _Attributes.ExecuteSequentially; }
            set { _Attributes.ExecuteSequentially = SetAttrribute(ref _Attributes.ExecuteSequentially, value);}
        }

        [ExchangeAttrs(true)]
        public bool Accounted
        { 
            get { CheckAttributes("Accounted"); return _Attributes.Accounted; }
            set { _Attributes.Accounted = SetAttrribute(ref _Attributes.Accounted, value);}
        }

        [ExchangeAttrs(true)]
        public double ExchangeRateUsedForConversion
        { 
            get { CheckAttributes("ExchangeRateUsedForConversion"); return _Attributes.ExchangeRateUsedForConversion; }
            set { _Attributes.ExchangeRateUsedForConversion = SetAttrribute(ref _Attributes.ExchangeRateUsedForConversion, value);}
        }

        /// <summary>
        /// The only property in this class that carries the CanBeAnonymized attribute.
        /// </summary>
        [ExchangeAttrs(true)]
        [Quaretix.InShop.BusinessLayer.GDPR.CanBeAnonymized(true)]
        public string Comment
        { 
            get { CheckAttributes("Comment"); return _Attributes.Comment; }
            set { _Attributes.Comment = SetAttrribute(ref _Attributes.Comment, value);}
        }

		[ExchangeAttrs(true)]
		public string Report
		{
			get { CheckAttributes("Report"); return _Attributes.Report; }
			set { _Attributes.Report = SetAttrribute(ref _Attributes.Report, value); }
		}
		
		[ExchangeAttrs(true)]
		public string LanguageCode
		{
			get { CheckAttributes("LanguageCode"); return _Attributes.LanguageCode; }
			set { _Attributes.LanguageCode = SetAttrribute(ref _Attributes.LanguageCode, value); }
		}

        [ExchangeAttrs(true)]
        public string IPAddress
        { 
            get { CheckAttributes("IPAddress"); return _Attributes.IPAddress; }
            set { _Attributes.IPAddress = SetAttrribute(ref _Attributes.IPAddress, value);}
        }

        [ExchangeAttrs(true)]
        public int IDVisit
        { 
            get { CheckAttributes("IDVisit"); return _Attributes.IDVisit; }
            set { _Attributes.IDVisit = SetAttrribute(ref _Attributes.IDVisit, value);}
        }

        [ExchangeAttrs(true)]
        public string Domain
        { 
            get { CheckAttributes("Domain"); return _Attributes.Domain; }
            set { _Attributes.Domain = SetAttrribute(ref _Attributes.Domain, value);}
        }

        [ExchangeAttrs(true)]
        public int IDAuctionProvider
        { 
            get { CheckAttributes("IDAuctionProvider"); return _Attributes.IDAuctionProvider; }
            set { _Attributes.IDAuctionProvider = SetAttrribute(ref _Attributes.IDAuctionProvider, value);}
        }

        [ExchangeAttrs(true)]
        public int IDAuctionTransaction
        { 
            get { CheckAttributes("IDAuctionTransaction"); return _Attributes.IDAuctionTransaction; }
            set { _Attributes.IDAuctionTransaction = SetAttrribute(ref _Attributes.IDAuctionTransaction, value);}
        }

        /// <summary>
        /// Zakaznikovy cena bez/s DPH pozuzita k zarovnani nezaovnanch cen na prislusne polozky
        /// </summary>
        [ExchangeAttrs(true)]
        public double CustomerPrice
        { 
            get { CheckAttributes("CustomerPrice"); return _Attributes.CustomerPrice; }
            set { _Attributes.CustomerPrice = SetAttrribute(ref _Attributes.CustomerPrice, value);}
        }

        /// <summary>
        /// Zakaznikovy cena bez/s DPH pozuzita k zarovnani nezaovnanch cen na prislusne polozky
        /// </summary>
        [ExchangeAttrs(true)]
        public double CustomerPriceWithVAT
        { 
            get { CheckAttributes("CustomerPriceWithVAT"); return _Attributes.CustomerPriceWithVAT; }
            set { _Attributes.CustomerPriceWithVAT = SetAttrribute(ref _Attributes.CustomerPriceWithVAT, value);}
        }

        [ExchangeAttrs(true)]
        public double UsedPoints
        { 
            get { CheckAttributes("UsedPoints"); return _Attributes.UsedPoints; }
            set { _Attributes.UsedPoints = SetAttrribute(ref _Attributes.UsedPoints, value);}
        }

        [ExchangeAttrs(true)]
        public double GainedPoints
        { 
            get { CheckAttributes("GainedPoints"); return _Attributes.GainedPoints; }
            set { _Attributes.GainedPoints = SetAttrribute(ref _Attributes.GainedPoints, value);}
        }

        [ExchangeAttrs(true)]
        public double VolumeDiscountValue
        { 
            get { CheckAttributes("VolumeDiscountValue"); return _Attributes.VolumeDiscountValue; }
            set { _Attributes.VolumeDiscountValue = SetAttrribute(ref _Attributes.VolumeDiscountValue, value);}
        }

        [ExchangeAttrs(true)]
        public double VolumeDiscountValueWithVat
        { 
            get { CheckAttributes("VolumeDiscountValueWithVat"); return _Attributes.VolumeDiscountValueWithVat; }
            set { _Attributes.VolumeDiscountValueWithVat = SetAttrribute(ref _Attributes.VolumeDiscountValueWithVat, value);}
        }

        [ExchangeAttrs(true)]
        public double OtherDiscountsValue
        { 
            get { CheckAttributes("OtherDiscountsValue"); return _Attributes.OtherDiscountsValue; }
            set { _Attributes.OtherDiscountsValue = SetAttrribute(ref _Attributes.OtherDiscountsValue, value);}
        }

        [ExchangeAttrs(true)]
        public double OtherDiscountsValueWithVat
        { 
            get { CheckAttributes("OtherDiscountsValueWithVat"); return _Attributes.OtherDiscountsValueWithVat; }
            set { _Attributes.OtherDiscountsValueWithVat = SetAttrribute(ref _Attributes.OtherDiscountsValueWithVat, value);}
        }  

        [ExchangeAttrs(true)]
        public double CustomerPriceAndPostagePacking
        { 
            get { CheckAttributes("CustomerPriceAndPostagePacking"); return _Attributes.CustomerPriceAndPostagePacking; }
            set { _Attributes.CustomerPriceAndPostagePacking = SetAttrribute(ref _Attributes.CustomerPriceAndPostagePacking, value);}
        }

        [ExchangeAttrs(true)]
        public double CustomerPriceAndPostagePackingWithVAT
        { 
            get { CheckAttributes("CustomerPriceAndPostagePackingWithVAT"); return _Attributes.CustomerPriceAndPostagePackingWithVAT; }
            set { _Attributes.CustomerPriceAndPostagePackingWithVAT = SetAttrribute(ref _Attributes.CustomerPriceAndPostagePackingWithVAT, value);}
        }

        /// <summary>
        /// Vypocita a vrati hodnotu DPH jako rozdil
        /// CustomerPriceAndPaymentWithVAT - CustomerPriceAndPayment
        /// </summary>
        public double CustomerVatRateValue
        {
            // Derived VAT amount: 1210 gross minus 1000 net gives 210. Neither value is checked
            // for the null sentinel, so an unset price flows straight into the difference.
            get { return this.CustomerPriceAndPaymentWithVAT - this.CustomerPriceAndPayment; }
        }

        [ExchangeAttrs(true)]
        public double CustomerPriceAndPayment
        { 
            get { CheckAttributes("CustomerPriceAndPayment"); return _Attributes.CustomerPriceAndPayment; }
            set { _Attributes.CustomerPriceAndPayment = SetAttrribute(ref _Attributes.CustomerPriceAndPayment, value);}
        }

        /// <summary>
        /// Vraci retezec s ceneplatbou zakaznika pro vyuziti v Google analytics. Retezec odpovida dvema desetinnemu mistu, pokud je hodnota platna. V opacnem pripade vraci hodnotu "0.00".
        /// </summary>
        public string GoogleCustomerPriceAndPayment
        {
            get
            {
                // The value is turned into text with the current culture's default number format,
                // and any comma is replaced by a dot, so 12,5 becomes "12.5". Only the null
                // sentinel gives the fixed text "0.00".
                if (CustomerPriceAndPayment != Constants.DOUBLE_NULL_VALUE)
                    return CustomerPriceAndPayment.ToString().Replace(",", ".");
                else
                    return "0.00";
            }
        }

        [ExchangeAttrs(true)]
        public double CustomerPriceAndPaymentWithVAT
        { 
            get { CheckAttributes("CustomerPriceAndPaymentWithVAT"); return _Attributes.CustomerPriceAndPaymentWithVAT; }
            set { _Attributes.CustomerPriceAndPaymentWithVAT = SetAttrribute(ref _Attributes.CustomerPriceAndPaymentWithVAT, value);}
        }

        /// <summary>
        /// Obchodnkova cena bez/s DPH pozuzita k zarovnani nezaovnanch cen na prislusne polozky
        /// </summary>
        [ExchangeAttrs(true)]
        public double MerchantPrice
        { 
            get { CheckAttributes("MerchantPrice"); return _Attributes.MerchantPrice; }
            set { _Attributes.MerchantPrice = SetAttrribute(ref _Attributes.MerchantPrice, value);}
        }

		/// <summary>
		/// Vrac soucet hodnot zbozi bez DPH
		/// </summary>
		public double ItemSumPrice
		{
			get
			{
				// Adds the net all-pieces price of every ordered line and rounds the total once,
				// using the price module's round type in the order currency. An order with no
				// lines gives the rounded value of 0.
				double result = 0.0;
				for( int i = 0; i < this.OrderedProducts.Count; i++ )
					result += this.OrderedProducts[i].AllPiecesPrice;

				result = Quaretix.InShop.Modules.PriceModule.CalcPrice.RoundPrice(
							false, _BusinessCore.PriceModule.RoundType, this.Currency, result);
				return result;
			}
		}

		/// <summary>
		/// Vrac soucet hodnot zbozi s DPH
		/// </summary>
		public double ItemSumPriceWithVat
		{
			get
			{
				// Same steps as ItemSumPrice, but over gross line prices. OrderDiscountWithVat and
				// OrderDiscountProcentual compare this total with the stored merchant gross price.
				double result = 0.0;
				for( int i = 0; i < this.OrderedProducts.Count; i++ )
					result += this.OrderedProducts[i].AllPiecesPriceWithVAT;

				result = Quaretix.InShop.Modules.PriceModule.CalcPrice.RoundPrice(
							false, _BusinessCore.PriceModule.RoundType, this.Currency, result);
				return result;

			}
		}

        /// <summary>
        /// Vrací soucet hodnot zboží s DPH, u kterého je nastavena platné (nikoliv -MaxInt) hodnota bodového zisku.
        /// </summary>
        public double GetItemPriceSumWithVatWithPointsGain()
        {
            // Only lines whose product has a points gain set (not the int null sentinel) add their
            // gross price. A line without a points gain is left out of the total entirely. The sum
            // is rounded like ItemSumPriceWithVat.
            double result = 0.0;
            for (int i = 0; i < this.OrderedProducts.Count; i++)
                if (this.OrderedProducts[i].Product.PointsGain != Constants.INT_NULL_VALUE)
                    result += this.OrderedProducts[i].AllPiecesPriceWithVAT;

            result = Quaretix.InShop.Modules.PriceModule.CalcPrice.RoundPrice(
                        false, _BusinessCore.PriceModule.RoundType, this.Currency, result);
            return result;
        }

        public double GetItemPointsGainSumWithPointsGain()
        {
            double result = 0.0;
            for (int i = 0; i < this.OrderedProducts.Count; i++)
            {
                if (this.OrderedProducts[i].Product.PointsGain != Constants.INT_NULL_VALUE)
                {
                    // Points are counted per amount unit: a gain of 10 for 3 pieces with an amount
                    // unit of 0.5 adds 10 * 3 / 0.5 = 60. A zero or null-sentinel amount unit
                    // falls back to 1, so the division is never by zero. Unlike the price sums,
                    // this total is not rounded.
                    double amountUnit = 1.0;
                    if (this.OrderedProducts[i].Product.AmountUnit != 0 && this.OrderedProducts[i].Product.AmountUnit != Constants.DOUBLE_NULL_VALUE)
                        amountUnit = this.OrderedProducts[i].Product.AmountUnit;
                    result += this.OrderedProducts[i].Product.PointsGain * this.OrderedProducts[i].Pieces / amountUnit;
                }
            }
            return result;
        }

        public double OrderDiscount
        {
            get
            {
                // Net discount as the gap between the item total and the stored merchant price,
                // for example 1000 - 900 = 100. A merchant price above the item total gives a
                // negative value.
                return ItemSumPrice - MerchantPrice;
            }
        }

        public double OrderDiscountWithVat
        {
            get
            {
                return ItemSumPriceWithVat - MerchantPriceWithVAT;
            }
        }

        public double OrderDiscountProcentual
        {
            get
            {
                // Returns a fraction, not a percentage: gross items of 1210 against a merchant
                // gross of 1089 give (1210 - 1089) / 1210 = 0.1. When the item total and the
                // difference are both zero, the result is 0. The VAT sums multiply by (1 -
                // fraction), and some of them skip that step when the value is NaN.
                if (ItemSumPriceWithVat - MerchantPriceWithVAT == 0 && ItemSumPriceWithVat == 0)
                    return 0;
                else
                    return (ItemSumPriceWithVat - MerchantPriceWithVAT) / ItemSumPriceWithVat;
            }
        }
        
        [ExchangeAttrs(true)]
        public double MerchantPriceWithVAT
        { 
            get { CheckAttributes("MerchantPriceWithVAT"); return _Attributes.MerchantPriceWithVAT; }
            set { _Attributes.MerchantPriceWithVAT = SetAttrribute(ref _Attributes.MerchantPriceWithVAT, value);}
        }

        [ExchangeAttrs(true)]
        public double MerchantPriceAndPostagePacking
        { 
            get { CheckAttributes("MerchantPriceAndPostagePacking"); return _Attributes.MerchantPriceAndPostagePacking; }
            set { _Attributes.MerchantPriceAndPostagePacking = SetAttrribute(ref _Attributes.MerchantPriceAndPostagePacking, value);}
        }

        [ExchangeAttrs(true)]
        public double MerchantPriceAndPostagePackingWithVAT
        { 
            get { CheckAttributes("MerchantPriceAndPostagePackingWithVAT"); return _Attributes.MerchantPriceAndPostagePackingWithVAT; }
            set { _Attributes.MerchantPriceAndPostagePackingWithVAT = SetAttrribute(ref _Attributes.MerchantPriceAndPostagePackingWithVAT, value);}
        }

        [ExchangeAttrs(true)]
        public double MerchantPriceAndPayment
        { 
            get { CheckAttributes("MerchantPriceAndPayment"); return _Attributes.MerchantPriceAndPayment; }
            set { _Attributes.MerchantPriceAndPayment = SetAttrribute(ref _Attributes.MerchantPriceAndPayment, value);}
        }

        [ExchangeAttrs(true)]
        public double MerchantPriceAndPaymentWithVAT
        { 
            get { CheckAttributes("MerchantPriceAndPaymentWithVAT"); return _Attributes.MerchantPriceAndPaymentWithVAT; }
            set { _Attributes.MerchantPriceAndPaymentWithVAT = SetAttrribute(ref _Attributes.MerchantPriceAndPaymentWithVAT, value);}
        }

        /// <summary>
        /// The ID properties below have no setters. Their attributes change through the
        /// related-object setters, which write the new object's key, or the int null sentinel when
        /// the object is null.
        /// </summary>
        public int IDDeliveryAddress
        {
            get { CheckAttributes("IDDeliveryAddress"); return _Attributes.IDDeliveryAddress; }
        }

        public int IDInvoiceAddress
        {
            get { CheckAttributes("IDInvoiceAddress"); return _Attributes.IDInvoiceAddress; }
        }

        public int IDCurrency
        {
            get { CheckAttributes("IDCurrency"); return _Attributes.IDCurrency; }
        }

        public int IDRootCurrency
        {
            get { CheckAttributes("IDRootCurrency"); return _Attributes.IDRootCurrency; }
        }

        public int IDVATCountry
        {
            get { CheckAttributes("IDVATCountry"); return _Attributes.IDVATCountry; }
        }

        public int IDOrderingAccount
        {
            get { CheckAttributes("IDAccount"); return _Attributes.IDOrderingAccount; }
        }

        public int IDAccountPartner
        {
            get { CheckAttributes("IDAccountPartner"); return _Attributes.IDAccountPartner; }
        }

        public int IDMergingOrder
        {
            get { CheckAttributes("IDMergingOrder"); return _Attributes.IDMergingOrder; }
        }

        public bool IsEETDue
        {
            get { CheckAttributes("IsEETDue"); return _Attributes.IsEETDue; }
            set { _Attributes.IsEETDue = SetAttrribute(ref _Attributes.IsEETDue, value); }
        }

        public string EETRemark
        {
            get { CheckAttributes("EETRemark"); return _Attributes.EETRemark; }
            set { _Attributes.EETRemark = SetAttrribute(ref _Attributes.EETRemark, value); }
        }

        /// <summary>
        /// IDPersonalDataHolder pro holder s tridou MAIN.
        /// </summary>
        public int IDPersonalDataHolder
        {
            get { CheckAttributes("IDPersonalDataHolder"); return _Attributes.IDPersonalDataHolder; }
        }

        /// <summary>
        /// ID pro holder s tridou AUX.
        /// </summary>
        public int IDAuxPersonalDataHolder
        {
            get { CheckAttributes("IDAuxPersonalDataHolder"); return _Attributes.IDAuxPersonalDataHolder; }
        }
        #endregion

		#region Sub Objects

        /// <summary>
        /// Each related-object property follows one pattern. The getter hands the cached field and
        /// the stored ID to GetPropertyValue and keeps the result in the field. The setter passes
        /// the new object and its key to SetProperty, which also updates the ID attribute.
        /// </summary>
        private Order _MergingOrder;
        [ExchangeAttrs(true)]
        public Order MergingOrder
        {
            get { return _MergingOrder = GetPropertyValue("MergingOrder", _MergingOrder, IDMergingOrder); }
            set { _MergingOrder = SetProperty(_MergingOrder, value, ref _Attributes.IDMergingOrder, value != null ? value.IDOrder : Constants.INT_NULL_VALUE); }
        }

        private Address _InvoiceAddress = null;
        [ExchangeAttrs(true)]
        public Address InvoiceAddress
        {
            get { return _InvoiceAddress = GetPropertyValue("InvoiceAddress", _InvoiceAddress, IDInvoiceAddress); }
            set { _InvoiceAddress = SetProperty(_InvoiceAddress, value, ref _Attributes.IDInvoiceAddress, value != null ? value.IDAddress : Constants.INT_NULL_VALUE); }
        }

        private Address _DeliveryAddress = null;
        [ExchangeAttrs(true)]
        public Address DeliveryAddress
        {
            get { return _DeliveryAddress = GetPropertyValue("DeliveryAddress", _DeliveryAddress, IDDeliveryAddress); }
            set { _DeliveryAddress = SetProperty(_DeliveryAddress, value, ref _Attributes.IDDeliveryAddress, value != null ? value.IDAddress : Constants.INT_NULL_VALUE); }
        }
        
        private Currency _Currency;
        [ExchangeAttrs(true)]
        public Currency Currency
		{
            get { return _Currency = GetPropertyValue("Currency", _Currency, IDCurrency); }
            set { _Currency = SetProperty(_Currency, value, ref _Attributes.IDCurrency, value != null ? value.IDCurrency : Constants.INT_NULL_VALUE); }
		}

        public string RootCurrencyTextCode
        {
            // Gives the unique ID of the root currency, or null when none is set.
            get { if (RootCurrency != null) return RootCurrency.UniqueID; else return null;}
            set 
            {
                // Matching is case-insensitive, so "eur" and "EUR" count as the same code and
                // change nothing. A different code is looked up among the business core's
                // currencies. When none matches, a new currency is created with the code as its
                // code, symbol, external ID, text ID and default-language name, then saved and
                // assigned.
                bool differs = true;

                if (RootCurrency != null)
                    differs = RootCurrency.UniqueID.ToLower() != value.ToLower();

                if (differs)
                {
                    bool isExist = false;
                    CurrencyCollection currencies = _BusinessCore.GetCurrencies();

                    for (int i = 0; i < currencies.Count; i++)
                    {
                        if (currencies[i].UniqueID.ToLower() == value.ToLower())
                        {
                            isExist = true;
                            RootCurrency = currencies[i];
                            break;
                        }
                    }

                    if (!isExist)
                    {
                        // The new currency is saved here inside the property setter, so it is
                        // stored even if the order itself is never saved.
                        Currency Cur = _BusinessCore.CreateCurrency();
                        Cur.Code = value;
                        Cur.Symbol = value;
                        Cur.PrefillValues();
                        Cur.PrepareForUpdate();

                        Cur.ISObject.ExternalID = value;
                        Cur.TextID = Cur.Code;

                        LanguageAttrs origLang = Cur.AddLanguageAttrs( _BusinessCore.GetDefaultLanguage() );
                        origLang.Name = Cur.TextID;

                        Cur.Save();
                        RootCurrency = Cur;
                    }
                }
            }
        }

        public string CurrencyTextCode
        {
            get { if (this.Currency != null) return this.Currency.UniqueID; else return null; }
            set
            {
                // An empty or null code sets the price module's default currency, but only on an
                // order that is still being inserted. On a loaded order it leaves the currency
                // unchanged.
                if (value == string.Empty || value == null)
                {
                    if (this.SaveState == EnumSaveState.INSERTED)
                        this.Currency = _BusinessCore.PriceModule.DefaultCurrency;
                }
                else
                {
                    // From here the steps match RootCurrencyTextCode: a case-insensitive
                    // comparison with the current code, a lookup in the currency list, and
                    // creation and save of a new currency when the code is unknown.
                    bool differs = true;

                    if (this.Currency != null)
                        differs = this.Currency.UniqueID.ToLower() != value.ToLower();

                    if (differs)
                    {
                        bool isExist = false;
                        CurrencyCollection currencies = _BusinessCore.GetCurrencies();

                        for (int i = 0; i < currencies.Count; i++)
                        {
                            if (currencies[i].UniqueID.ToLower() == value.ToLower())
                            {
                                isExist = true;
                                this.Currency = currencies[i];
                                break;
                            }
                        }

                        if (!isExist)
                        {
                            Currency Cur = _BusinessCore.CreateCurrency();
                            Cur.Code = value;
                            Cur.PrefillValues();
                            Cur.PrepareForUpdate();

                            Cur.ISObject.ExternalID = value;
                            Cur.TextID = Cur.Code;
                            Cur.Symbol = value;

                            LanguageAttrs origLang = Cur.AddLanguageAttrs(_BusinessCore.GetDefaultLanguage());
                            origLang.Name = Cur.TextID;

                            Cur.Save();
                            this.Currency = Cur;
                        }
                    }
                }
            }
        }

        private Currency _RootCurrency;
        [ExchangeAttrs(true)]
        public Currency RootCurrency
        {
            get { return _RootCurrency = GetPropertyValue("RootCurrency", _RootCurrency, IDRootCurrency); }
            set { _RootCurrency = SetProperty(_RootCurrency, value, ref _Attributes.IDRootCurrency, value != null ? value.IDCurrency : Constants.INT_NULL_VALUE); }
		}

        private Country _VATCountry;
        [ExchangeAttrs(true)]
        public Country VATCountry
        {
            get { return _VATCountry = GetPropertyValue("VATCountry", _VATCountry, IDVATCountry); }
            set { _VATCountry = SetProperty(_VATCountry, value, ref _Attributes.IDVATCountry, value != null ? value.IDCountry : Constants.INT_NULL_VALUE); }
		}

        private Account _OrderingAccount;
        [ExchangeAttrs(true)]
        public Account OrderingAccount
        {
            get
            {
                // The account is flagged FromOrder both when loaded through this getter and when
                // assigned, so any account reached through an order carries the flag.
                _OrderingAccount = GetPropertyValue("OrderingAccount", _OrderingAccount, IDOrderingAccount);
                if (_OrderingAccount != null)
                    _OrderingAccount.FromOrder = true;
                return _OrderingAccount;
            }
            set 
            {
                _OrderingAccount = SetProperty(_OrderingAccount, value, ref _Attributes.IDOrderingAccount, value != null ? value.IDAccount : Constants.INT_NULL_VALUE);
                if (_OrderingAccount != null)
                    _OrderingAccount.FromOrder = true;
            }
        }

        private ISObjectBase _AuctionProvider = null;
        [ExchangeAttrs(true)]
        public ISObjectBase AuctionProvider
        {
            get {
                // Unlike the other related objects, this one is loaded by hand. A cached instance
                // is returned as it is. Otherwise the object is fetched by a fixed object type
                // code, and only when the stored ID is positive, so zero, negative or sentinel IDs
                // give null without a lookup.
                if (_AuctionProvider != null)
                    return _AuctionProvider;

                if (IDAuctionProvider > 0)
                {
                    _AuctionProvider = _BusinessCore.GetISObjectByType(7001, IDAuctionProvider) as ISObjectBase;
                }

                return _AuctionProvider;
            }
            set { _AuctionProvider = SetProperty(_AuctionProvider, value, ref _Attributes.IDAuctionProvider, value != null ? value.PrimaryKey : Constants.INT_NULL_VALUE); }
        }

        public string AuctionProviderUID
        { 
            get 
            { 
                if (AuctionProvider == null)
                    return null;

                return AuctionProvider.UniqueID; 
            }
            set 
            {
                // Empty or null text clears the provider. Any other text is looked up by external
                // ID under the same fixed object type code, and whatever that lookup returns,
                // including null, becomes the provider.
                if (string.IsNullOrEmpty(value))
                    AuctionProvider = null;
                else
                {
                    ISObjectType type = _BusinessCore.GetISObjectType(7001);
                    AuctionProvider = _BusinessCore.GetISObjectByExternalID(type, value);
                }
            }
        }

        private Account _AccountPartner;
        [ExchangeAttrs(true)]
        public Account AccountPartner
        {
            get { return _AccountPartner = GetPropertyValue("AccountPartner", _AccountPartner, IDAccountPartner); }
            set { _AccountPartner = SetProperty(_AccountPartner, value, ref _Attributes.IDAccountPartner, value != null ? value.IDAccount : Constants.INT_NULL_VALUE); }
        }

        private GDPR.PersonalDataHolder _PersonalDataHolder;
        /// <summary>
        /// Přímý kontejner pro objekt je ten s tridou MAIN.
        /// </summary>
        [ExchangeAttrs(false)]
        public GDPR.PersonalDataHolder PersonalDataHolder
        {
            get { return _PersonalDataHolder = GetPropertyValue("PersonalDataHolder", _PersonalDataHolder, IDPersonalDataHolder); }
            set { _PersonalDataHolder = SetProperty(_PersonalDataHolder, value, ref _Attributes.IDPersonalDataHolder, value != null ? value.IDPersonalDataHolder : Constants.INT_NULL_VALUE); }
        }

        private GDPR.PersonalDataHolder _AuxPersonalDataHolder;
        /// <summary>
        /// Přímý kontejner pro objekt je ten s tridou AUX.
        /// </summary>
        [ExchangeAttrs(false)]
        public GDPR.PersonalDataHolder AuxPersonalDataHolder
        {
            get { return _AuxPersonalDataHolder = GetPropertyValue("AuxPersonalDataHolder", _AuxPersonalDataHolder, IDAuxPersonalDataHolder); }
            set { _AuxPersonalDataHolder = SetProperty(_AuxPersonalDataHolder, value, ref _Attributes.IDAuxPersonalDataHolder, value != null ? value.IDPersonalDataHolder : Constants.INT_NULL_VALUE); }
        }

        /// <summary>
        /// Kolekce pro ziskani zajmu o zpracovani osobnich udaju pro Order v danem kontejneru na data.
        /// </summary>
        [ExchangeAttrs(true, "PersonalDataHolder", "PersonalDataHolder", CreateCollectionMethod = "EnsureMainPersonalDataHolder")]
        public GDPR.AssignedProcessingReasonCollection MainProcessingReasons
        {
            get
            {
                // Returns the reasons of the main holder, or null when the order has none. The
                // exchange attribute names EnsureMainPersonalDataHolder as the method that creates
                // the holder when the collection is needed.
                if (PersonalDataHolder != null)
                    return PersonalDataHolder.ProcessingReasons;
                else
                    return null;
            }
        }

        public void EnsureMainPersonalDataHolder()
        {
            // Creates an empty main holder (container type 0) only when none is cached or loadable
            // from the stored ID. The holder gets its ID when SaveAttrs saves it, and that ID is
            // then copied into the order.
            if (PersonalDataHolder == null)
            {
                _PersonalDataHolder = new GDPR.PersonalDataHolder(_BusinessCore, GDPR.EnumPersonalDataHolderType.ORDER, 0);
            }
        }

        public void EnsureAuxPersonalDataHolder()
        {
            // Same as EnsureMainPersonalDataHolder, but for the auxiliary holder, which is created
            // with the AUX container type.
            if (AuxPersonalDataHolder == null)
            {
                _AuxPersonalDataHolder = new GDPR.PersonalDataHolder(_BusinessCore, GDPR.EnumPersonalDataHolderType.ORDER, (int)GDPR.EnumContainerType.AUX);
            }
        }

        public bool MainPersonalDataIsErased
        {
            get
            {
                if (PersonalDataHolder != null)
                    return PersonalDataHolder.IsDataErased;
                else
                    return false;
            }
            set
            {
                // Setting the flag first creates a main holder if none exists, so even setting
                // false on an order without a holder leaves a new holder to be saved. Reading
                // without a holder gives false.
                if (PersonalDataHolder == null)
                    _PersonalDataHolder = new GDPR.PersonalDataHolder(_BusinessCore, GDPR.EnumPersonalDataHolderType.ORDER, 0);
                if (PersonalDataHolder != null)
                    PersonalDataHolder.IsDataErased = value;
            }
        }

        public bool MainPersonalDataIsLegacy
        {
            get 
            {
                if (PersonalDataHolder != null)
                    return PersonalDataHolder.IsLegacy;
                else
                    return false;
            }
            set
            {
                // Uses EnsureMainPersonalDataHolder for the same create-if-missing step that the
                // erased setters write out inline.
                EnsureMainPersonalDataHolder();
                if (PersonalDataHolder != null)
                    PersonalDataHolder.IsLegacy = value;
            }
        }

        public DateTime MainPersonalDataErasedOn
        {
            get
            {
                // Without a holder the getter gives DateTime.MinValue, and the setter creates a
                // main holder before writing the date.
                if (PersonalDataHolder != null)
                    return PersonalDataHolder.DataErasedOn;
                else
                    return DateTime.MinValue;
            }
            set
            {
                if (PersonalDataHolder == null)
                    _PersonalDataHolder = new GDPR.PersonalDataHolder(_BusinessCore, GDPR.EnumPersonalDataHolderType.ORDER, 0);
                if (PersonalDataHolder != null)
                    PersonalDataHolder.DataErasedOn = value;
            }
        }

        /// <summary>
        /// Kolekce pro ziskani zajmu o zpracovani osobnich udaju pro Order v danem kontejneru na data.
        /// </summary>
        [ExchangeAttrs(true, "PersonalDataHolder", "AuxPersonalDataHolder", CreateCollectionMethod = "EnsureAuxPersonalDataHolder")]
        public GDPR.AssignedProcessingReasonCollection AuxProcessingReasons
        {
            get
            {
                // Auxiliary counterpart of MainProcessingReasons: null when no auxiliary holder
                // exists, with EnsureAuxPersonalDataHolder named as the creating method.
                if (AuxPersonalDataHolder != null)
                    return AuxPersonalDataHolder.ProcessingReasons;
                else
                    return null;
            }
        }

        public bool AuxPersonalDataIsErased
        {
            get
            {
                if (AuxPersonalDataHolder != null)
                    return AuxPersonalDataHolder.IsDataErased;
                else
                    return false;
            }
            set
            {
                // As with the main holder, setting either auxiliary erase value creates the
                // auxiliary holder when it is missing.
                if (AuxPersonalDataHolder == null)
                    _AuxPersonalDataHolder = new GDPR.PersonalDataHolder(_BusinessCore, GDPR.EnumPersonalDataHolderType.ORDER, (int)GDPR.EnumContainerType.AUX);
                if (AuxPersonalDataHolder != null)
                    AuxPersonalDataHolder.IsDataErased = value;
            }
        }

        public DateTime AuxPersonalDataErasedOn
        {
            get
            {
                if (AuxPersonalDataHolder != null)
                    return AuxPersonalDataHolder.DataErasedOn;
                else
                    return DateTime.MinValue;
            }
            set
            {
                if (AuxPersonalDataHolder == null)
                    _AuxPersonalDataHolder = new GDPR.PersonalDataHolder(_BusinessCore, GDPR.EnumPersonalDataHolderType.ORDER, (int)GDPR.EnumContainerType.AUX);
                if (AuxPersonalDataHolder != null)
                    AuxPersonalDataHolder.DataErasedOn = value;
            }
        }

        private OrderOptionalFieldCollection _OrderOptionalFields;
        [ExchangeAttrs(false, "Order")]
        public OrderOptionalFieldCollection OrderOptionalFields
		{
             get
             {
                 // The child collections here are created on first access and bound to this order
                 // under a fixed collection name. SaveAttrs and DisableRemovingFromCache touch
                 // only collections that already exist, so an untouched collection is neither
                 // loaded nor saved.
                 if (_OrderOptionalFields == null)
                     _OrderOptionalFields = new OrderOptionalFieldCollection(_BusinessCore, "OrderOptionalFields", this);

                 return _OrderOptionalFields;
             }
		}

        public OrderOptionalField AddNewOrderOptionalField()
        {
            // Adds a blank field without any duplicate check.
            OrderOptionalField OOF = new OrderOptionalField(_BusinessCore, this);
            OrderOptionalFields.Add(OOF);
            return OOF;
        }

        public OrderOptionalField AddNewOrderOptionalField(string name, string value)
        {
            // Looks for an existing field with FindField. When one exists, only its value is
            // replaced, so repeated calls with the same name keep a single field.
            OrderOptionalField OOF = OrderOptionalFields.FindField(name);
            if (OOF == null)
            {
                OOF = new OrderOptionalField(_BusinessCore, this);
                OOF.Name = name;
                OOF.Value = value;
                OrderOptionalFields.Add(OOF);
            }
            else
            {
                OOF.Value = value;
            }
            return OOF;
        }

        public OrderOptionalField AddNewOrderOptionalField(string name)
        {
            // Names are matched case-insensitively by lower-casing both sides. An existing field
            // is returned untouched, and a new field with that name and no value is added only
            // when none matches.
            for (int i = 0; i < OrderOptionalFields.Count; i++)
            {
                if (OrderOptionalFields[i].Name.ToLower().CompareTo(name.ToLower()) == 0)
                    return OrderOptionalFields[i];
            }

            OrderOptionalField OOF = new OrderOptionalField(_BusinessCore, this);
            OOF.Name = name;
            OrderOptionalFields.Add(OOF);
            return OOF;
        }

        private OrderPaymentMethodCollection _OrderPaymentMethods;
        [ExchangeAttrs(true, "Order", ExportableISObject=true)]
        public OrderPaymentMethodCollection OrderPaymentMethods
        {
            get
            {
                if (_OrderPaymentMethods == null)
                    _OrderPaymentMethods = new OrderPaymentMethodCollection(_BusinessCore, "OrderPaymentMethods", this);

                return _OrderPaymentMethods;
            }
        }

        public OrderPaymentMethod AddNewOrderPaymentMethod(PaymentMethod paymentMethod)
        {
            // The new line is appended after the existing ones. SelectedPaymentMethod returns the
            // first line that is not refused, so the new one becomes selected only when every
            // earlier line is refused, as the PaymentTextCode setter arranges.
            OrderPaymentMethod OPM = new OrderPaymentMethod(_BusinessCore, this, paymentMethod);

            OrderPaymentMethods.Add(OPM);
            return OPM;
        }

        private OrderedProductCollection _OrderedProducts;
        [ExchangeAttrs(true, "Order", ExportableISObject=true)]
        public OrderedProductCollection OrderedProducts
        {
            get
            {
                if (_OrderedProducts == null)
                    _OrderedProducts = new OrderedProductCollection(_BusinessCore, "OrderedProducts", this);

                return _OrderedProducts;
            }
        }

        private OrderCollection _MergedOrders;
        public OrderCollection MergedOrders
        {
            get 
            {
                // Declared as OrderCollection but filled with a MergedOrderCollection. Neither
                // SaveAttrs nor DisableRemovingFromCache touches it.
                if (_MergedOrders == null)
                    _MergedOrders = new MergedOrderCollection(_BusinessCore, "MergedOrders", this);

                return _MergedOrders;
            }
        }

        public OrderedProduct AddNewOrderedProduct()
        {
            // Adds an empty line bound to this order. The price totals, weight, VAT sums and
            // payment filters read every line in this collection.
            OrderedProduct OP = new OrderedProduct(_BusinessCore, this);
            OrderedProducts.Add(OP);
            return OP;
        }
        
        private OrderDeliveryMethodCollection _OrderDeliveryMethods;
        [ExchangeAttrs(true, "Order", ExportableISObject=true)]
        public OrderDeliveryMethodCollection OrderDeliveryMethods
        {
            get 
            {
                if (_OrderDeliveryMethods == null)
                    _OrderDeliveryMethods = new OrderDeliveryMethodCollection(_BusinessCore, "OrderDeliveryMethods", this);

                return _OrderDeliveryMethods;
            }
        }

        public OrderDeliveryMethod AddNewOrderDeliveryMethod(DeliveryMethod deliveryMethod)
        {
            // The line is appended after existing ones. SelectedDeliveryMethod returns the first
            // line whose delivery is not cancelled.
            OrderDeliveryMethod ODM = new OrderDeliveryMethod(_BusinessCore, this, deliveryMethod);

            OrderDeliveryMethods.Add(ODM);
            return ODM;
        }
		#endregion

        #region Constructors
        /// <summary>
        /// Loads an existing order by primary key through the base class. No personal data holders
        /// are created here; they load lazily from their stored IDs.
        /// </summary>
        public Order(BusinessCore inBusinessCore, int PrimaryKey)
			: 
			base(inBusinessCore, PrimaryKey)
		{}

        public Order(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) : base((int)ISObjectTypeEnum.ORDER, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
            // Holders are created only for a new order. For an order found by external ID, they
            // load lazily from the stored IDs.
            if (_SaveState == EnumSaveState.INSERTED)
            {
                _PersonalDataHolder = new GDPR.PersonalDataHolder(
                    inBusinessCore, GDPR.EnumPersonalDataHolderType.ORDER, 0);

                _AuxPersonalDataHolder = new GDPR.PersonalDataHolder(
                    inBusinessCore, GDPR.EnumPersonalDataHolderType.ORDER, (int)GDPR.EnumContainerType.AUX);
            }
        }

        public Order(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property)
        { }

        public Order(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.ORDER, inBusinessCore)
		{
        }

        internal Order(BusinessCore inBusinessCore, Account Account) : base((int)ISObjectTypeEnum.ORDER, inBusinessCore)
        {
            // Both holders are always created for an order started for an account, so the first
            // save writes them and records their IDs.
            this.OrderingAccount = Account;
            _PersonalDataHolder = new GDPR.PersonalDataHolder(
                inBusinessCore, GDPR.EnumPersonalDataHolderType.ORDER, 0);

            _AuxPersonalDataHolder = new GDPR.PersonalDataHolder(
                inBusinessCore, GDPR.EnumPersonalDataHolderType.ORDER, (int)GDPR.EnumContainerType.AUX);
        }

        internal Order(BusinessCore inBusinessCore, Account Account, Account Partner) : base((int)ISObjectTypeEnum.ORDER, inBusinessCore)
        {
            // Same as the single-account constructor, plus the partner account. Both related IDs
            // are set through the property setters.
            this.OrderingAccount = Account;
            this.AccountPartner = Partner;

            _PersonalDataHolder = new GDPR.PersonalDataHolder(
                inBusinessCore, GDPR.EnumPersonalDataHolderType.ORDER, 0);

            _AuxPersonalDataHolder = new GDPR.PersonalDataHolder(
                inBusinessCore, GDPR.EnumPersonalDataHolderType.ORDER, (int)GDPR.EnumContainerType.AUX);
        }

        /// <summary>
        /// Nacte objekt podle zadaneho container a tridy.
        /// </summary>
        /// <param name="isAux">true pro aux kontejner</param>
        public Order(BusinessCore _BusinessCore, GDPR.PersonalDataHolder personalDataHolder, bool isAux)
        {
            // Only the business core is set before loading. The order is found through the
            // holder's ID and group, not through its own key.
            this._BusinessCore = _BusinessCore;
            LoadByPersonalDataHolder(personalDataHolder.IDPersonalDataHolder, personalDataHolder.Group);
        }

        protected void LoadByPersonalDataHolder(int idPersonalDataHolder, int group)
        {
            RESULT_STATE State;

            int primaryKey = int.MinValue;


            if (primaryKey == int.MinValue)
            {
                BaseData data = AssignDataToMicroCore();
                Quaretix.InShop.MicroCore.Orders.OrderModule module = _BusinessCore.MicroCore.Orders.Order;
                BusinessConfig.SimpleProcedure procedure = GetProcedure("READBYPERSONALDATAHOLDER");

                string dataKey = "PersonalDataKey";
                string dataCert = "PersonalDataCert";
                bool opened = false;
                // When stored data is encrypted, the personal data key is opened before the read
                // and closed in the finally block, so it is closed even when the read throws. The
                // opened flag keeps CloseKey from running when no key was opened.
                if (_BusinessCore.IsDataEncrypted)
                {
                    _BusinessCore.OpenKey(dataKey, dataCert, _BusinessCore.PersonalDataKeyPassword);
                    opened = true;
                }

                try
                {
                    // A read that does not finish becomes the exception that the business core
                    // builds from the result state and the module's last exception.
                    State = module.ReadOrderByPersonalDataHolder(idPersonalDataHolder, group, ref data, procedure.SqlName, _BusinessCore.IsDataEncrypted, dataKey);

                    if (State == RESULT_STATE.READ_FINISHED)
                    {
                        _BusinessCore.DebugToDB("ReadOrderByPersonalDataHolder status=finished");
                        // The steps run in order: the procedure's mapped tables are attached, the
                        // data prefix is derived, the primary key is set from the data, and the
                        // data is cached. Each step is followed by a debug log entry.
                        data.Data.Tables = procedure.MappedTables;
                        _Prefix = GetDataPrefix(data);
                        _BusinessCore.DebugToDB("GetDataPrefix completed");

                        SetPrimaryKey(data.Data);
                        _BusinessCore.DebugToDB("SetPrimaryKey completed");

                        SaveDataToCache(data.Data);
                        _BusinessCore.DebugToDB("SaveDataToCache completed");
                    }
                    else
                        throw _BusinessCore.GetExceptionByResult(State, module.LastException);
                }
                finally
                {
                    if (opened)
                        _BusinessCore.CloseKey(dataKey);
                }
            }
            else
                LoadByPrimaryKey(primaryKey);
        }

        #endregion

        #region ISObjectBase Overrides
        /// <summary>
        /// Gives the base class access to the attributes record that every property above reads and
        /// writes.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// Only a new order gets its creation time set to the local current time and the order
        /// number class read. A loaded order keeps its values.
        /// </summary>
        public override void PrefillValues()
        {
            if (_SaveState == EnumSaveState.INSERTED)
            {
                _Attributes.CreatedOn = System.DateTime.Now;
                _BusinessCore.ReadOrdernumberClass();
            }
        }

        /// <summary>
        /// While true, SaveAttrs writes only the order row and, for a new order, its document
        /// number. Addresses, personal data holders and child collections are skipped.
        /// </summary>
        private bool _saveOnlyAttrs = false;
        public void SaveAttrsOnly()
        {
            _saveOnlyAttrs = true;
            // The finally block resets the flag even if saving throws, so a later full save is not
            // reduced to attributes only.
            try
            {
                this.SaveAttrs(false);
            }
            finally
            {
                _saveOnlyAttrs = false;
            }
        }

        public override void DisableRemovingFromCache(bool onlyInternals)
        {
            // With onlyInternals set, the order itself is left to the base class rules and only
            // its dependents are pinned. Only addresses, holders and collections already loaded
            // are touched, so this never forces a lazy load.
            if (!onlyInternals)
                base.DisableRemovingFromCache(onlyInternals);

            if (_DeliveryAddress != null) _DeliveryAddress.DisableRemovingFromCache(false);
            if (_InvoiceAddress != null) _InvoiceAddress.DisableRemovingFromCache(false);
            if (_PersonalDataHolder != null) _PersonalDataHolder.DisableRemovingFromCache(false);
            if (_AuxPersonalDataHolder != null) _AuxPersonalDataHolder.DisableRemovingFromCache(false);

            if (_OrderedProducts != null) _OrderedProducts.DisableRemovingFromCache();
            if (_OrderDeliveryMethods != null) _OrderDeliveryMethods.DisableRemovingFromCache();
            if (_OrderOptionalFields != null) _OrderOptionalFields.DisableRemovingFromCache();
            if (_OrderPaymentMethods != null) _OrderPaymentMethods.DisableRemovingFromCache();
            if (_EETTransferRecords != null) _EETTransferRecords.DisableRemovingFromCache();

        }

		//Metoda protected override void SaveAttrs(bool CheckVersion) nesmi nikdy vyuzivat
		//Metodu PrepareForUpdate, protoze metoda PrepareForUpdate vytvari uzamceni objektu a pak se ceka
		//ve fronte SQL serveru. To je ale spatne, protoze pokud je frta SQL serveru zrovna obsazena vypadkove
		//pak uzamceni objektu na obdobi cekani ve fronte je neekonomicke
		protected override void SaveAttrs(bool CheckVersion)
		{
            // Addresses and holders are saved before the order row. Each holder's ID is then
            // copied into the order attributes, so the row written by base.SaveAttrs refers to
            // saved holders.
            if (!_saveOnlyAttrs)
            {
                if (_DeliveryAddress != null) _DeliveryAddress.Save(CheckVersion);
                if (_InvoiceAddress != null) _InvoiceAddress.Save(CheckVersion);

                if (_PersonalDataHolder != null)
                {
                    PersonalDataHolder.Save(CheckVersion);
                    _Attributes.IDPersonalDataHolder = SetAttrribute(ref _Attributes.IDPersonalDataHolder, PersonalDataHolder.IDPersonalDataHolder);
                }

                if (_AuxPersonalDataHolder != null)
                {
                    AuxPersonalDataHolder.Save(CheckVersion);
                    _Attributes.IDAuxPersonalDataHolder = SetAttrribute(ref _Attributes.IDAuxPersonalDataHolder, AuxPersonalDataHolder.IDPersonalDataHolder);
                }
            }

			// The check is made before the base save, reading the insert state as it stands at
			// that moment. A new order that already has a document number keeps it.
			bool UpdateDoc = SaveState == EnumSaveState.INSERTED && (_Attributes.DocumentNumber == null || _Attributes.DocumentNumber == string.Empty);

			base.SaveAttrs(CheckVersion);
    
            // The number is generated only after the base save, because GetDocumentNumber and the
            // update procedure both pass the order's primary key. The procedure writes the number
            // and counter to the database, and the attribute is then set directly, bypassing
            // SetAttrribute.
            if (UpdateDoc)
            {
                int counter;
                string documentNumber = GetDocumentNumber(out counter);

                SqlParameter[] parameters = new SqlParameter[] {
                                        new SqlParameter("@DocNum",     documentNumber),
                                        new SqlParameter("@Counter", counter),
                                        new SqlParameter("@idorder", this.Attributes.GetPrimaryKey())};
                _BusinessCore.DBEngineMod.ExecuteProcedureNonQuery("spUpdateDocumentNumber", parameters);
                _Attributes.DocumentNumber = documentNumber;
            }

            if (!_saveOnlyAttrs)
            {
                // Child collections are saved last, after the order row exists. Merged orders and
                // URL references are not saved here.
                if (_OrderedProducts != null) _OrderedProducts.SaveCollection(CheckVersion);
                if (_OrderDeliveryMethods != null) _OrderDeliveryMethods.SaveCollection(CheckVersion);
                if (_OrderOptionalFields != null) _OrderOptionalFields.SaveCollection(CheckVersion);
                if (_OrderPaymentMethods != null) _OrderPaymentMethods.SaveCollection(CheckVersion);

                if (_EETTransferRecords != null) _EETTransferRecords.SaveCollection(CheckVersion);
            }
		}
        #endregion

        #region SaveInfos
        protected override EnumSaveState GetPropertiesState()
        {
            // Starts from the base state and turns it into MODIFIED when either holder, the
            // optional fields or the transfer records report anything other than UNCHANGED.
            // Otherwise the base result is kept.
            EnumSaveState result = base.GetPropertiesState();

            //nemusi existovat pokud je objekt novy, ale uz je nastaven parent property
            result = WriteSinglePropertyToSaveInfos(_PersonalDataHolder, "PersonalDataHolder") == EnumSaveState.UNCHANGED ? result : EnumSaveState.MODIFIED;
            result = WriteSinglePropertyToSaveInfos(_AuxPersonalDataHolder, "AuxPersonalDataHolder") == EnumSaveState.UNCHANGED ? result : EnumSaveState.MODIFIED;

            result = WriteCollectionToSaveInfos(_OrderOptionalFields, "OrderOptionalFields") == EnumSaveState.UNCHANGED ? result : EnumSaveState.MODIFIED;
            result = WriteCollectionToSaveInfos(_EETTransferRecords, "EETTransferRecords") == EnumSaveState.UNCHANGED ? result : EnumSaveState.MODIFIED;

            return result;
        }
        #endregion

		#region Local members
        /// <summary>
        /// Asks a stored procedure for the last counter used for this order number type since the
        /// reset date, for the session account and the new order's key, and adds one. A returned 41
        /// gives counter 42, and no result gives 1. The counter goes back through the out parameter
        /// so SaveAttrs can store it beside the number formatted by the order number constructor.
        /// </summary>
        private string GetDocumentNumber(out int Counter)
        {
            Modules.OrderNumberConstructor on = _BusinessCore.OrderNumber;
            DateTime LastDate = on.GetNumericArrayResetDate();
            
            Modules.OrderNumberType type = on.GetOrderNumberType();

            int num = 0;
            SqlParameter[] Parameters = new SqlParameter[]{ new SqlParameter("@OrderType", (int)type),
                                                            new SqlParameter("@LastDate", LastDate),
                                                            new SqlParameter("@AccountID", _BusinessCore.UserSession.IDAccount),
                                                            new SqlParameter("@newOrder", this.Attributes.GetPrimaryKey())};
            object RecordCounter = _BusinessCore.DBEngineMod.ExecuteScalar("spGetLastOrderCounter", System.Data.CommandType.StoredProcedure, "spGetLastOrderCounter", Parameters);

            if (RecordCounter != null)
                num = Convert.ToInt32(RecordCounter);

            num++;
            Counter = num;
            
            return on.GetOrderNumber(num, _BusinessCore.UserSession.IDAccount);
        }


		public override void PrepareForUpdate()
		{
			// Also prepares the delivery address when it is loaded. The invoice address, holders
			// and collections are not prepared here.
			base.PrepareForUpdate();
			
			if (_DeliveryAddress != null)
				_DeliveryAddress.PrepareForUpdate();
		}

        public void GenerateDocumentNumber(string Masc, int idaccount)
        {
            // The account ID is left-padded to five digits, so 42 becomes "00042", and a longer ID
            // is kept whole. The mask is formatted with {0} replaced by the literal text "{0}",
            // {1} by the padded ID and {2} by the local date as yyyyMMdd. This leaves a {0}
            // placeholder in the result for a later formatting step.
            string sIDAccount = idaccount.ToString();
            sIDAccount = sIDAccount.PadLeft(5, '0');
			this.DocumentNumber = string.Format(Masc, "{0}", sIDAccount, System.DateTime.Now.ToString("yyyyMMdd"));
        }

		public bool IsRevocable
		{
            get
            {
                // An order is revocable only before CancelPossibleTill, compared with the local
                // clock, and only while its inner state is none of the eight listed states. At or
                // after the deadline, the state is not checked at all.
                bool ret = DateTime.Now < this.CancelPossibleTill;
                if (ret)
                {
                    ret = InnerOrderState != (short)EnumInnerOrderState.UNEXECUTABLE
                        && InnerOrderState != (short)EnumInnerOrderState.SHIPPED
                        && InnerOrderState != (short)EnumInnerOrderState.SHIPPED_PARTIALLY
                        && InnerOrderState != (short)EnumInnerOrderState.DELIVERY_DONE
                        && InnerOrderState != (short)EnumInnerOrderState.DELIVERY_NOT_DONE
                        && InnerOrderState != (short)EnumInnerOrderState.RETURNED
                        && InnerOrderState != (short)EnumInnerOrderState.CANCELLED
                        && InnerOrderState != (short)EnumInnerOrderState.UNDELIVERED;
                }
                return ret;
            }
		}

        public OrderPaymentMethod SelectedPaymentMethod
		{
			get
			{
				// Returns the first line not marked Refused, in collection order, or null when
				// there is no such line. The payment helper properties below delegate to this
				// line.
				for (int i = 0; i < this.OrderPaymentMethods.Count; i++)
				{
					if (!this.OrderPaymentMethods[i].Refused)
                        return this.OrderPaymentMethods[i];
				}

                return null;
			}
        }

        public OrderDeliveryMethod SelectedDeliveryMethod
        {
            get
            {
                // Returns the first line whose delivery is not cancelled, or null when all lines
                // are cancelled or there are none. Postage, packing, shipping code and delivery
                // state are read and written through this line.
                for (int i = 0; i <  this.OrderDeliveryMethods.Count; i++)
                {
                    if ( !this.OrderDeliveryMethods[i].DeliveryCancelled)
                        return this.OrderDeliveryMethods[i] ;
                }

                return null;
            }
        }

        public bool IsEETTransferRecord
        {
            get
            {
                // Reading this creates and loads the transfer record collection.
                return (this.EETTransferRecords.Count > 0);
            }
        }

        public EetTransferRecord LastEETTransferRecord
        {
            get
            {
                if (this.EETTransferRecords.Count > 0)
                {
                    // Returns the last record in the collection's DateCreated ordering, or null
                    // when there are none.
                    return this.EETTransferRecords[this.EETTransferRecords.Count - 1];
                }
                return null;
            }
        }

        private EetTransferRecordCollection _EETTransferRecords;
        [ExchangeAttrs(true, "Order")]
        public EetTransferRecordCollection EETTransferRecords
        {
            get
            {
                if (_EETTransferRecords == null)
                {
                    // The collection is created once, with a DateCreated ordering added to its
                    // query. RefreshEETTransferRecords drops it so that the next access builds a
                    // fresh one.
                    _EETTransferRecords = new EetTransferRecordCollectionForOrder(_BusinessCore, "TransferRecordsForOrder", this);

                    BusinessLayer.DynSql.Ordering ordering = new Quaretix.InShop.BusinessLayer.DynSql.Ordering(
                    _BusinessCore.Config.GetConstraint("DateCreated"));
                    _EETTransferRecords.DynamicSql.Ordering.Add(ordering);
                }
                return _EETTransferRecords;
            }
        }

        
		public EnumOrderState[] AvalaibleOrderStates()
		{
			ArrayList result = new ArrayList();
			EnumOrderState ES = 0;
			
			// Lists the states an order may move to from its current inner state. SHIPPED and
			// DELIVERY_DONE have explicit empty cases, and any inner state without a case also
			// yields an empty array. For example, an order in PRINTED can move to SHIPPED,
			// CANCELLED, UNEXECUTABLE, PARTIALLY_EXECUTED, FINISHED or REACTION.
			switch (this.InnerOrderState)
			{
				case (short)EnumInnerOrderState.UNSOLVED :
					ES = 0; ES = EnumOrderState.ACCEPTED; result.Add(ES);
					ES = 0; ES = EnumOrderState.PROCESSING; result.Add(ES);
					ES = 0; ES = EnumOrderState.SHIPPED; result.Add(ES);
					ES = 0; ES = EnumOrderState.CANCELLED; result.Add(ES);
					ES = 0; ES = EnumOrderState.UNEXECUTABLE; result.Add(ES);
					ES = 0; ES = EnumOrderState.PARTIALLY_EXECUTED; result.Add(ES);
					ES = 0; ES = EnumOrderState.FINISHED; result.Add(ES);
					ES = 0; ES = EnumOrderState.REACTION; result.Add(ES);
					break;

                // Same targets as UNSOLVED, except REACTION.
                case (short)EnumInnerOrderState.WAITING_FOR_PAYMENT:
                    ES = 0; ES = EnumOrderState.ACCEPTED; result.Add(ES);
                    ES = 0; ES = EnumOrderState.PROCESSING; result.Add(ES);
                    ES = 0; ES = EnumOrderState.SHIPPED; result.Add(ES);
                    ES = 0; ES = EnumOrderState.CANCELLED; result.Add(ES);
                    ES = 0; ES = EnumOrderState.UNEXECUTABLE; result.Add(ES);
                    ES = 0; ES = EnumOrderState.PARTIALLY_EXECUTED; result.Add(ES);
                    ES = 0; ES = EnumOrderState.FINISHED; result.Add(ES);
                    break;

                case (short)EnumInnerOrderState.SUCCESSFULLY_ACCEPTED:
                    ES = 0; ES = EnumOrderState.PROCESSING; result.Add(ES);
                    ES = 0; ES = EnumOrderState.SHIPPED; result.Add(ES);
                    ES = 0; ES = EnumOrderState.CANCELLED; result.Add(ES);
                    ES = 0; ES = EnumOrderState.UNEXECUTABLE; result.Add(ES);
                    ES = 0; ES = EnumOrderState.PARTIALLY_EXECUTED; result.Add(ES);
                    ES = 0; ES = EnumOrderState.FINISHED; result.Add(ES);
                    ES = 0; ES = EnumOrderState.REACTION; result.Add(ES);
                    break;

				case (short)EnumInnerOrderState.PRINTED :
					ES = 0; ES = EnumOrderState.SHIPPED; result.Add(ES);
					ES = 0; ES = EnumOrderState.CANCELLED; result.Add(ES);
					ES = 0; ES = EnumOrderState.UNEXECUTABLE; result.Add(ES);
					ES = 0; ES = EnumOrderState.PARTIALLY_EXECUTED; result.Add(ES);
					ES = 0; ES = EnumOrderState.FINISHED; result.Add(ES);
					ES = 0; ES = EnumOrderState.REACTION; result.Add(ES);
					break;

                case (short)EnumInnerOrderState.SHIPPED_PARTIALLY:
                    ES = 0; ES = EnumOrderState.PARTIALLY_EXECUTED; result.Add(ES);
                    ES = 0; ES = EnumOrderState.FINISHED; result.Add(ES);
                    break;

				case (short)EnumInnerOrderState.SHIPPED :
					break;

				case (short)EnumInnerOrderState.DELIVERY_NOT_DONE :
					ES = 0; ES = EnumOrderState.SUCCESSFULLY_DELIVERED; result.Add(ES);
					ES = 0; ES = EnumOrderState.UNDELIVERED; result.Add(ES);
					ES = 0; ES = EnumOrderState.RETURNED_TRIALPERIOD; result.Add(ES);
					ES = 0; ES = EnumOrderState.RETURNED_COMPLAINT; result.Add(ES);
					break;

				case (short)EnumInnerOrderState.DELIVERY_DONE : 
					break;

				case (short)EnumInnerOrderState.UNEXECUTABLE :
					ES = 0; ES = EnumOrderState.FINISHED; result.Add(ES);
					ES = 0; ES = EnumOrderState.REACTION; result.Add(ES);
					break;

                case (short)EnumInnerOrderState.LOST:
                    ES = 0; ES = EnumOrderState.FINISHED; result.Add(ES);
                    ES = 0; ES = EnumOrderState.SUCCESSFULLY_DELIVERED; result.Add(ES);
                    break;
					
				case (short)EnumInnerOrderState.RETURNED:
					ES = 0; ES = EnumOrderState.RETURNED_TRIALPERIOD; result.Add(ES);
					ES = 0; ES = EnumOrderState.RETURNED_COMPLAINT; result.Add(ES);
					break;
			}

            return (EnumOrderState[])result.ToArray(typeof(EnumOrderState));
		}

		public bool PaymentRepeatEnabled
		{
			get 
			{
                // True when the selected line's state is PAYMENT_SUCCESS, CIRCULATING, UNKNOWN or
                // NOT_DONE, and false for any other state. A selected payment line must exist,
                // since its state is read directly.
                return !(this.SelectedPaymentMethod.PaymentState != (short)EnumPaymentState.PAYMENT_SUCCESS
						&& this.SelectedPaymentMethod.PaymentState != (short)EnumPaymentState.CIRCULATING
						&& this.SelectedPaymentMethod.PaymentState != (short)EnumPaymentState.UNKNOWN)
						|| this.SelectedPaymentMethod.PaymentState == (short)EnumPaymentState.NOT_DONE;
			}
		}

        public string DeliveryTextCode
        { 
            get 
            {
                // Joins the merchant name and unique ID of the selected delivery line with the
                // separator "##$#". Without a selected line, the result is an empty string.
                if (this.SelectedDeliveryMethod != null)
                    return SelectedDeliveryMethod.NameForMerch + "##$#" + SelectedDeliveryMethod.UniqueID;
                else return string.Empty;
            }
            set 
            {
                // A value equal to the current code changes nothing. Otherwise the current line is
                // cancelled first, and a new line is added only when the value splits into at
                // least three parts. "Courier##$#COUR##$#X1" yields a line for the method whose
                // unique ID matches "COUR" case-insensitively, with external ID "COUR##$#X1" and
                // all three names "Courier". With fewer parts, such as the two-part form the
                // getter returns, the old line stays cancelled and nothing replaces it.
                if (this.DeliveryTextCode != value)
                {
                    if (this.SelectedDeliveryMethod != null)
                        this.SelectedDeliveryMethod.DeliveryCancelled = true;

                    string[] separator = {"##$#"};
                    string[] splitted = value.Split(separator, StringSplitOptions.None);
                    if (splitted.Length >= 3)
                    {
                        string externalid = splitted[2];

                        // When no delivery method matches, null is passed to the line constructor.
                        // The line still gets its names and external ID from the text.
                        DeliveryMethod deliveryMethod = null;
                        DeliveryMethodCollection deliveryMethods = _BusinessCore.GetDeliveryMethods(false);
                        for (int i = 0; i < deliveryMethods.Count; i++)
                        {
                            if (deliveryMethods[i].UniqueID.ToLower() == splitted[1].ToLower())
                            {
                                deliveryMethod = deliveryMethods[i];
                                break;
                            }
                        }

                        OrderDeliveryMethod odm = new OrderDeliveryMethod(_BusinessCore, this, deliveryMethod);
                        odm.PrefillValues();
                        odm.PrepareForUpdate();
                        
                        odm.ISObject.ExternalID = splitted[1] + "##$#" + splitted[2];
                        odm.NameForMerch = splitted[0];
                        odm.TextID = splitted[0];
                        odm.NameForCust = splitted[0];

                        this.OrderDeliveryMethods.Add(odm);
                    }
                }
            }
        }

		#region Helper porperties ure payment a delivery
		/// <summary>
		/// The payment helpers read from the selected payment line and give 0, an empty string or
		/// the database null date when there is none. Their setters do nothing without a selected
		/// line.
		/// </summary>
		public short PaymentInnerState
		{
			get { return this.SelectedPaymentMethod != null ? this.SelectedPaymentMethod.InnerPaymentState : (short)0;}
			set { if (this.SelectedPaymentMethod != null) this.SelectedPaymentMethod.InnerPaymentState = value; }
		}
		
		public short PaymentState
		{
			get { return this.SelectedPaymentMethod != null ? this.SelectedPaymentMethod.PaymentState : (short)0;} 
			set { if (this.SelectedPaymentMethod != null) this.SelectedPaymentMethod.PaymentState = value; }
		}

		public double PaymentFee
		{
			get { return this.SelectedPaymentMethod != null ? this.SelectedPaymentMethod.Fee : 0; }
			set { if (this.SelectedPaymentMethod != null) this.SelectedPaymentMethod.Fee = value; }	
		}

		public double PaymentFeeWithVat
		{
			get { return this.SelectedPaymentMethod != null ? this.SelectedPaymentMethod.FeeWithVAT : 0; }
			set { if (this.SelectedPaymentMethod != null) this.SelectedPaymentMethod.FeeWithVAT = value; }	
        }

        public double PaymentFeeVat
        {
            get { return this.SelectedPaymentMethod != null ? this.SelectedPaymentMethod.VATRate : 0; }
            set { if (this.SelectedPaymentMethod != null) this.SelectedPaymentMethod.VATRate = value; }	
        }
		
		public DateTime PaymentAcceptedOn
		{
			get { return this.SelectedPaymentMethod != null ? this.SelectedPaymentMethod.PaymentAcceptedOn : Quaretix.InShop.DatabaseLayer.DBEngine.DATETIME_NULL_VALUE; }
			set { if (this.SelectedPaymentMethod != null) this.SelectedPaymentMethod.PaymentAcceptedOn = value; }	
		}

		public string PaymentVarSymbol 
		{
			get { return this.SelectedPaymentMethod != null ? this.SelectedPaymentMethod.VarSymbol : string.Empty ;}
			set { if (this.SelectedPaymentMethod != null) this.SelectedPaymentMethod.VarSymbol = value;}
		}

		public string PaymentTextCode
		{
			get 
				{
				if (this.SelectedPaymentMethod != null) 
					return this.SelectedPaymentMethod.UniqueID; 
				else 
					return string.Empty;
				}

			set 
				{ 
				// Expects at least two parts split on "##$#"; shorter values are ignored. The
				// second part has its diacritics removed for the comparison and the external ID.
				// When the current code differs case-insensitively from first##$#cleaned-second,
				// the current line is refused and a new line is appended, which becomes the
				// selected one. The method lookup uses the raw second part, so "PAY##$#Café"
				// stores "PAY##$#Cafe" but is matched against "Café".
				string[] separator = {"##$#"};
                string[] splitted = value.Split(separator, StringSplitOptions.None);
                if (splitted.Length >= 2)
                {
                    string externalid = StaticFunctions.RemoveDiacritics(splitted[1]);

                    if (this.PaymentTextCode.ToLower() != (splitted[0] + "##$#" + externalid).ToLower())
                    {
                        if (this.SelectedPaymentMethod != null)
                            this.SelectedPaymentMethod.Refused = true;

                        PaymentMethodCollection payments = _BusinessCore.GetPayments(false);
                        PaymentMethod paymentMethod = null;
                        for (int i = 0; i < payments.Count; i++)
                        {
                            if (payments[i].UniqueID.ToLower() == splitted[1].ToLower())
                            {
                                paymentMethod = payments[i];
                                break;
                            }
                        }

                        OrderPaymentMethod opm = new OrderPaymentMethod(_BusinessCore, this, paymentMethod);
                        opm.PrepareForUpdate();

                        opm.ISObject.ExternalID = splitted[0] + "##$#" + externalid;

                        // Without a matching payment method, the customer and merchant names fall
                        // back to the raw second part. The issue date copies the order's creation
                        // time.
                        opm.NameForCust = paymentMethod == null ? splitted[1] : paymentMethod.Name;
                        opm.NameForMerch = opm.NameForCust;
                        opm.ISObject.TextID = splitted[1];
                        opm.PaymentIssuedOn = this.CreatedOn;

                        this.OrderPaymentMethods.Add(opm);
                    }
                }
			}
		}

		/// <summary>
		/// The delivery helpers mirror the payment ones. They read and write the selected delivery
		/// line and return 0 or an empty text when there is none.
		/// </summary>
		public double PostagePrice
		{
			get { return this.SelectedDeliveryMethod != null ? this.SelectedDeliveryMethod.PostagePrice : 0; }
			set { if (this.SelectedDeliveryMethod != null) this.SelectedDeliveryMethod.PostagePrice = value;}
		}

		public double PostagePriceWithVat
		{
			get { return this.SelectedDeliveryMethod != null ? this.SelectedDeliveryMethod.PostagePriceWithVAT : 0; }
			set { if (this.SelectedDeliveryMethod != null) this.SelectedDeliveryMethod.PostagePriceWithVAT = value; }
		}

        public double PostageVat
        {
            get { return this.SelectedDeliveryMethod != null ? this.SelectedDeliveryMethod.PostageVATRate : 0; }
            set { if (this.SelectedDeliveryMethod != null) this.SelectedDeliveryMethod.PostageVATRate = value; }
        }

		public double PackingPrice
		{
            get { return this.SelectedDeliveryMethod != null ? this.SelectedDeliveryMethod.PackingPrice : 0; }
			set { if (this.SelectedDeliveryMethod != null) this.SelectedDeliveryMethod.PackingPrice = value;}
		}

		public double PackingPriceWithVat
		{
            get { return this.SelectedDeliveryMethod != null ? this.SelectedDeliveryMethod.PackingPriceWithVAT : 0; }
            set { if (this.SelectedDeliveryMethod != null) this.SelectedDeliveryMethod.PackingPriceWithVAT = value; }
        }

        public double PackingVat
        {
            get { return this.SelectedDeliveryMethod != null ? this.SelectedDeliveryMethod.PackingVATRate : 0; }
            set { if (this.SelectedDeliveryMethod != null) this.SelectedDeliveryMethod.PackingVATRate = value; }
        }
		
		public short DeliveryState
		{
			get { return this.SelectedDeliveryMethod != null ? this.SelectedDeliveryMethod.DeliveryState : (short)0; }
			set { if (this.SelectedDeliveryMethod != null) this.SelectedDeliveryMethod.DeliveryState = value; }
		}

        /// <summary>
        /// Vraci kontrolni kod zasilkovny u dane objednavky ve formatu Typ_kontrolnikodu,Kontrolni_kod
        /// </summary>
        public string ShippingCode
        {
            // Also feeds GetTrackingUrl, which needs this value to be non-empty.
            get { return this.SelectedDeliveryMethod != null ? this.SelectedDeliveryMethod.ShippingCode : string.Empty; }
            set { if (this.SelectedDeliveryMethod != null) this.SelectedDeliveryMethod.ShippingCode = value; }
        }

		#endregion

        /// <summary>
        /// Vrací hodnotu Extra Pay 101 v základní měně bez DPH.
        /// </summary>
        public virtual double SettlingExtraPay
        {
            // All the extra pay sums come from the parsed ExtraPayXml list. Reading any of them
            // parses ExtraPay once and fills the cache that the per-VAT-rate sums use.
            get { return this.ExtraPayXml.Sum_101; }
        }

        /// <summary>
        /// Vrací hodnotu Extra Pay 101 v základní měně s DPH.
        /// </summary>
        public virtual double SettlingExtraPayWithVat
        {
            get { return this.ExtraPayXml.SumWithVat_101; }
        }

        /// <summary>
        /// Vrací hodnotu Extra Pay 102 v základní měně bez DPH
        /// </summary>
        public virtual Double AuthorExtraPay
        {
            get { return this.ExtraPayXml.Sum_102; }
        }

        /// <summary>
        /// Vrací hodnotu Extra Pay 102 v základní měně s DPH
        /// </summary>
        public virtual double AuthorExtraPayWithVat
        {
            get { return this.ExtraPayXml.SumWithVat_102; }
        }

        /// <summary>
        /// Vrací hodnotu Extra Pay 103 v základní měně bez DPH
        /// </summary>
        public virtual Double UserExtraPay1
        {
            get { return this.ExtraPayXml.Sum_103; }
        }

        /// <summary>
        /// Vrací hodnotu Extra Pay 103 v základní měně s DPH
        /// </summary>
        public virtual Double UserExtraPayWithVat1
        {
            get { return this.ExtraPayXml.SumWithVat_103; }
        }

        /// <summary>
        /// Vrací hodnotu Extra Pay 104 v základní měně bez DPH
        /// </summary>
        public virtual Double UserExtraPay2
        {
            get { return this.ExtraPayXml.Sum_104; }
        }

        /// <summary>
        /// Vrací hodnotu Extra Pay 104 v základní měně s DPH
        /// </summary>
        public virtual Double UserExtraPayWithVat2
        {
            get { return this.ExtraPayXml.SumWithVat_104; }
        }

        /// <summary>
        /// Vrací hodnotu Extra Pay 105 v základní měně bez DPH
        /// </summary>
        public virtual Double UserExtraPay3
        {
            get { return this.ExtraPayXml.Sum_105; }
        }

        /// <summary>
        /// Vrací hodnotu Extra Pay 105 v základní měně s DPH
        /// </summary>
        public virtual Double UserExtraPayWithVat3
        {
            get { return this.ExtraPayXml.SumWithVat_105; }
        }

        /// <summary>
        /// Vrací hodnotu součtu všech Extra Pay položek v základní měně bez DPH
        /// </summary>
        public virtual Double TotalExtraPay
        {
            get { return this.ExtraPayXml.Sum; }
        }

        /// <summary>
        /// Vrací hodnotu součtu všech Extra Pay položek v základní měně s DPH
        /// </summary>
        public virtual Double TotalExtraPayWithVat
        {
            get { return this.ExtraPayXml.SumWithVat; }
        }

        /// <summary>
        /// Vrací track and trace url pro externí sledování stavu zásilky.
        /// </summary>
        public string GetTrackingUrl()
        {
            string res = string.Empty;
            // A URL is built only when a delivery line, its delivery method definition and a
            // shipping code all exist. The method's template gets the shipping code in place of
            // {0}. An empty template or any missing piece yields an empty string.
            if (this.SelectedDeliveryMethod != null && this.SelectedDeliveryMethod.DeliveryMethod != null && !string.IsNullOrEmpty(this.ShippingCode))
            {
                res = this.SelectedDeliveryMethod.DeliveryMethod.GetTrackingUrl();
                if (!string.IsNullOrEmpty(res))
                {
                    res = String.Format(res, this.ShippingCode);
                }
            }

            return res;
        }

        public string AccessCode
        {
            get
            {
                // Recomputed on every read from the document number, unique ID and an email, so
                // changing any of them changes the code.
                return getAccessCode();
            }
        }

        /// <summary>
        /// Vraci hmotnost objednavky spocitanou jako souèet všech položek objednávky
        /// </summary>
        public double Weight
        {
            get
            {
                double value = 0.0;
                // Sums the line weights. If reading any line throws, the whole result becomes the
                // double null sentinel rather than a partial sum.
                try
                {
                    for (int i = 0; i < this.OrderedProducts.Count; i++)
                    {
                        value += this.OrderedProducts[i].Weight;
                    }
                    return value;
                }
                catch (Exception)
                {
                    return Constants.DOUBLE_NULL_VALUE;
                }
            }
        }

        /// <summary>
        /// Vraci priznak, zda v objednavce je zbozi typu Software ke stazeni nebo Licence
        /// </summary>
        public bool ContainsElectronicGoods
        {
            get
            {
                // True as soon as one line's product is of the electronic goods kind. An exception
                // while reading the lines gives false.
                try
                {
                    for (int i = 0; i < this.OrderedProducts.Count; i++)
                    {
                        if (this.OrderedProducts[i].Product.Kind == (short)EnumProductKind.ELECTRONICGOODS)
                            return true;
                    }
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
        
        /// <summary>
        /// Vraci priznak, zda v objednavce je zbozi typu Software ke stazeni nebo Licence
        /// </summary>
        public bool HasElectronicGoods
        {
            get{ return this.ContainsElectronicGoods;}
        }
        
        /// <summary>
        /// Vraci priznak, zda v objednavce je zbozi nektereho z typu Zbozi, Balicek zbozi nebo Sluzba
        /// </summary>
        public bool HasNonElectronicGoods
        {
            get
            {
                // True if any line's product kind differs from electronic goods, and false for an
                // empty order. There is no exception guard here, so errors from reading a line
                // reach the caller.
                for (int i = 0; i < this.OrderedProducts.Count; i++)
                {
                    if (this.OrderedProducts[i].Product.Kind != (short)EnumProductKind.ELECTRONICGOODS )
                        return true;
                }

                return false;
            }
        }

        
        /// <summary>
        /// Vraci priznak, zda v objednavce je zbozi nektereho z typu Zbozi, Balicek zbozi nebo BalicekPC
        /// </summary>
        public bool HasService
        {
            get
            {
                // Checks only for the SERVICE kind; an empty order gives false.
                for (int i = 0; i < this.OrderedProducts.Count; i++)
                {
                    if (this.OrderedProducts[i].Product.Kind == (short)EnumProductKind.SERVICE)
                        return true;
                }

                return false;
            }
        }

        OrderedURLReferenceCollection _OrderedURLReferences;

        public OrderedURLReferenceCollection OrderedURLReferences
        {
            get
            {
                if (_OrderedURLReferences == null)
                {
                    // Created lazily like the other collections. Unlike them, it is neither saved
                    // by SaveAttrs nor pinned by DisableRemovingFromCache.
                    _OrderedURLReferences = new OrderedURLReferenceCollectionForOrder(_BusinessCore, "OrderedURLReferences", this);
                }

                return _OrderedURLReferences;
            }
        }

        #region Hash Methods
        internal static string getHashStr(string value)
        {
            // Use input string to calculate MD5 hash
            using (MD5 md5 = MD5.Create())
            {
                // Hashes the UTF-8 bytes with MD5. The 16-byte digest comes out of BitConverter as
                // dash-separated uppercase hex pairs, and removing the dashes leaves 32 hex
                // characters.
                byte[] inputBytes = Encoding.UTF8.GetBytes(value);
                byte[] hash = md5.ComputeHash(inputBytes);

                // Convert the byte array to hexadecimal string
                string hashStr = BitConverter.ToString(hash).Replace("-","");
                return hashStr;
            }
        }

        private string getAccessCode()
        {
            //email se bere bud z deliveryAddress nebo pokud neexistuje, tak z invoiceAddress
            string email = string.Empty;
            // An address whose email is empty is passed over, so the invoice email is used when
            // the delivery address exists but has no email.
            if (this.DeliveryAddress != null && !string.IsNullOrEmpty(this.DeliveryAddress.Email))
                email = this.DeliveryAddress.Email;
            else if (this.InvoiceAddress != null && !string.IsNullOrEmpty(this.InvoiceAddress.Email))
                email = this.InvoiceAddress.Email;

            //pokud neni email, bere se datum accepted
            if (string.IsNullOrEmpty(email))
                email = AcceptedOn.ToString(CultureInfo.InvariantCulture);

            // The hash input joins the document number, unique ID and email with "|". An MD5 hex
            // string always has 32 characters, so the code is always the 8 characters at index 1
            // through 8.
            string str = DocumentNumber + "|" + UniqueID + "|" + email;
            string hashStr = getHashStr(str);
            if (hashStr.Length > 8)
                hashStr = hashStr.Substring(1, 8);
            return hashStr;
        }

        private static string onlyNumbers(string value)
        {
            string ret = String.Empty;
            // Null or empty input is returned as it came. Otherwise only characters accepted by
            // char.IsDigit are kept, which includes decimal digits from other scripts as well as 0
            // to 9.
            if (string.IsNullOrEmpty(value))
                return value;

            for (int i = 0; i < value.Length; i++)
            {
                char ch = value[i];
                if (char.IsDigit(ch))
                    ret += ch;
            }
            return ret;
        }
        #endregion

        /// <summary>
        /// Vrátí sumu cen ve všech zbožích v objednávce s uvedenou sazbou DPH a s přidanými
        /// hodnotami Extra Pay položek, náklady na doručení, platbu a balení.
        /// </summary>
        /// <param name="idVatRate">ID sazby DPH</param>
        /// <returns>Vrací hodnotu sumy v CustomerCurrency bez DPH</returns>
        public double GetPriceSumWithoutVATForVATRate(int idVatRate)
        {
            double sum = 0;

            // Returns 0 at once when the shop is not a tax payer. Otherwise it adds the gross
            // prices of lines with exactly this VAT rate ID and applies the order discount
            // fraction. It then adds extra pay, packing, postage and payment fee amounts whose
            // rate is within one percentage point of this rate, and divides the gross total by (1
            // + rate / 100).
            if (!_BusinessCore.PriceModule.IAmTaxPayer)
                return 0;

            for (int i = 0; i < this.OrderedProducts.Count; i++)
            {
                OrderedProduct p = this.OrderedProducts[i];
                if (p.VATRate != null && p.VATRate.IDVATRate == idVatRate)
                {
                    sum += p.AllPiecesPriceWithVAT;
                }
            }
            
            //vcetne slevy z objednavky, pokud je
            double rate;
            // A NaN discount fraction is skipped so it cannot turn the sum into NaN. A fraction of
            // 0.1 turns 1210 into 1089.
            if (!Double.IsNaN(OrderDiscountProcentual))
            {
                rate = this.OrderDiscountProcentual;
                sum *= (1 - rate);
            }

            // The rate value comes from the VAT country's matching rate entry, and is 0 when the
            // country has no entry for this ID.
            double rateValue = this.getVATRateValue(idVatRate);
            //hodnota slevy se musi kalkulovat za pomoci aktualni hodnoty DPH

            //projdeme extraPay polozky a sectu je, jakou maji hodnotu DPH
            if (this._OrderExtraPaylist != null)
            {
                for (int i = 0; i < this._OrderExtraPaylist.Count; i++)
                {
                    Quaretix.InShop.Modules.PriceModule.ExtraPay.OrderExtraPay ep = this._OrderExtraPaylist[i];
                    // Each extra pay item's rate is inferred from its own net and gross values, so
                    // 100 and 121 give 21.
                    double ratePriceValue = getRateOfPrice(ep.Value, ep.ValueWithVat);
                    if (compareRateValue(rateValue, ratePriceValue) == 0)
                    {
                        sum += ep.ValueForAmountWithVat;
                    }
                }
            }

            //podivame se, jakou hodnotu DPH maji naklady na balne
            double packRateValue = getRateOfPrice(this.PackingPrice, this.PackingPriceWithVat);
            // The packing rate is likewise inferred from its prices, while postage and the payment
            // fee use their stored rates.
            if (compareRateValue(rateValue, packRateValue) == 0)
            {
                sum += this.PackingPriceWithVat;
            }

            //to same pro doruceni
            double deliverRateValue = this.PostageVat;
            if (compareRateValue(rateValue, deliverRateValue) == 0)
                sum += this.PostagePriceWithVat;

            //to same pro platbu
            double paymentRateValue = this.PaymentFeeVat;
            if (compareRateValue(rateValue, paymentRateValue) == 0)
                sum += this.PaymentFeeWithVat;

            // Worked example at 21%: lines of 1210 minus a 0.1 discount give 1089. Postage of 121
            // at a 21% rate brings the total to 1210, and 1210 / 1.21 = 1000 is returned.
            sum = sum / (1 + (rateValue / 100.0));

            return sum;
        }

        /// <summary>
        /// Vrátí sumu cen ve všech zbožích v objednávce s uvedenou sazbou DPH a s přidanými
        /// hodnotami Extra Pay položek, náklady na doručení, platbu a balení.
        /// </summary>
        /// <param name="idVatRates">ID sazeb DPH</param>
        /// <param name="rateValue">hodnota refundující hodnoty celkové sumy - pouziva se jen v pripade, ze se jedna jen o jednu ze sazeb zbozi v ramci refundace</param>
        /// <returns>Vrací hodnotu sumy v CustomerCurrency bez DPH</returns>
        public double GetPriceSumWithoutVATForVATRates(int[] idVatRates, double rateValue)
        {
            // Works like GetPriceSumWithoutVATForVATRate, but for a set of rate IDs: a line
            // matches when its rate ID appears anywhere in idVatRates. The same tax payer check
            // and discount step come first.
            double sum = 0;

            if (!_BusinessCore.PriceModule.IAmTaxPayer)
                return 0;

            for (int i = 0; i < this.OrderedProducts.Count; i++)
            {
                OrderedProduct p = this.OrderedProducts[i];
                if (p.VATRate != null && Array.IndexOf(idVatRates, p.VATRate.IDVATRate) != -1)
                {
                    sum += p.AllPiecesPriceWithVAT;
                }
            }

            //vcetne slevy z objednavky, pokud je
            double rate;
            if (!Double.IsNaN(OrderDiscountProcentual))
            {
                rate = this.OrderDiscountProcentual;
                sum *= (1 - rate);
            }

            // Rate matching uses the value of the first ID in the array, falling back to the
            // rateValue argument only for an empty array. The final division always uses the
            // rateValue argument.
            double rateRateValue = rateValue;

            if (idVatRates.Length > 0)
            {
                rateRateValue = this.getVATRateValue(idVatRates[0]);
            }
            //hodnota slevy se musi kalkulovat za pomoci aktualni hodnoty DPH

            //projdeme extraPay polozky a sectu je, jakou maji hodnotu DPH
            if (this._OrderExtraPaylist != null)
            {
                for (int i = 0; i < this._OrderExtraPaylist.Count; i++)
                {
                    Quaretix.InShop.Modules.PriceModule.ExtraPay.OrderExtraPay ep = this._OrderExtraPaylist[i];
                    double ratePriceValue = getRateOfPrice(ep.Value, ep.ValueWithVat);
                    if (compareRateValue(rateRateValue, ratePriceValue) == 0)
                    {
                        sum += ep.ValueForAmountWithVat;
                    }
                }
            }

            //podivame se, jakou hodnotu DPH maji naklady na balne
            bool packRateCalculationNeeded = false;
            // Packing is included when its delivery method's packing rate ID is in the set.
            // Otherwise it is included only when its price-derived rate is within one point of the
            // matching rate. Postage and the payment fee follow the same two-step rule.
            if (this.SelectedDeliveryMethod != null && this.SelectedDeliveryMethod.DeliveryMethod != null && this.SelectedDeliveryMethod.DeliveryMethod.PackingVATRate != null)
                packRateCalculationNeeded = Array.IndexOf(idVatRates, this.SelectedDeliveryMethod.DeliveryMethod.PackingVATRate.IDVATRate) != -1;

            if (!packRateCalculationNeeded)
            {
                double packRateValue = getRateOfPrice(this.PackingPrice, this.PackingPriceWithVat);
                if (compareRateValue(rateRateValue, packRateValue) == 0)
                {
                    packRateCalculationNeeded = true;
                }
            }
            if (packRateCalculationNeeded)
                sum += this.PackingPriceWithVat;

            //to same pro doruceni

            bool deliverRateCalculationNeeded = false;
            if (this.SelectedDeliveryMethod != null && this.SelectedDeliveryMethod.DeliveryMethod != null && this.SelectedDeliveryMethod.DeliveryMethod.PostageVATRate != null)
                deliverRateCalculationNeeded = Array.IndexOf(idVatRates, this.SelectedDeliveryMethod.DeliveryMethod.PostageVATRate.IDVATRate) != -1;

            if (!deliverRateCalculationNeeded)
            {
                double deliverRateValue = this.PostageVat;
                if (compareRateValue(rateRateValue, deliverRateValue) == 0)
                    deliverRateCalculationNeeded = true;
            }
            if (deliverRateCalculationNeeded)
                sum += this.PostagePriceWithVat;

            //to same pro platbu

            bool paymentRateCalculationNeeded = false;
            // The selected payment line is read directly here, so the order must have a
            // non-refused payment line.
            if (this.SelectedPaymentMethod.PaymentMethod != null && this.SelectedPaymentMethod.PaymentMethod.VATRate != null)
                paymentRateCalculationNeeded = Array.IndexOf(idVatRates, this.SelectedPaymentMethod.PaymentMethod.VATRate.IDVATRate) != -1;

            if (!paymentRateCalculationNeeded)
            {
                double paymentRateValue = this.PaymentFeeVat;
                if (compareRateValue(rateRateValue, paymentRateValue) == 0)
                    paymentRateCalculationNeeded = true;
            }
            if (paymentRateCalculationNeeded)
                sum += this.PaymentFeeWithVat;

            sum = sum / (1 + (rateValue / 100.0));

            return sum;
        }

        /// <summary>
        /// Infers a percentage rate from a net and gross pair: (121 - 100) / 100 * 100 = 21. A zero
        /// net value gives 0, so zero-priced items count as rate 0.
        /// </summary>
        private double getRateOfPrice(double Value, double ValueWithVat)
        {
            double result = 0;
            if (Value != 0)
                result = ((ValueWithVat - Value) / Value) * 100;
            return result;
        }

        private int compareRateValue(double rate1, double rate2)
        {
            // Rates less than one percentage point apart count as equal, so 20.6 and 21 return 0.
            // Otherwise the result is 1 when rate1 is larger and -1 when it is smaller.
            if (Math.Abs(rate1 - rate2) < 1)
                return 0;
            else if (rate1 > rate2)
                return 1;
            return -1;
        }

        /// <summary>
        /// Vrati cenu v rozsahu uvedene sazby DPH jako castku DPH, ktera se vztahuje k uvedene sazbe, tj. castka je ve zbozi
        /// se sazbou DPH 22%, z objednavky bude vracena castka DPH zapocitaná ve zbozí a dalsich polozkach v cene zakaznika
        /// se sazbou DPH 22%
        /// </summary>
        public double GetVATSumForVATRate(int idVatRate)
        {
            // Applies the rate to the net sum, so a net 1000 at 21% gives 210. With no country
            // rate for the ID, the rate is 0 and so is the result.
            double sum = GetPriceSumWithoutVATForVATRate(idVatRate);
            double rateValue = this.getVATRateValue(idVatRate);
            sum = rateValue / 100.0 * sum;
            return sum;
        }

        /// <summary>
        /// Vrati cenu v rozsahu uvedene sazby DPH jako castku DPH, ktera se vztahuje k uvedene sazbe, tj. castka je ve zbozi
        /// se sazbou DPH 22%, z objednavky bude vracena castka DPH zapocitaná ve zbozí a dalsich polozkach v cene zakaznika
        /// se sazbou DPH 22%
        /// </summary>
        public double GetVATSumForVATRates(int[] idVatRates, double rateValue)
        {
            // Uses the rateValue argument both for the net division and here, so the result is the
            // net sum times rateValue / 100.
            double sum = GetPriceSumWithoutVATForVATRates(idVatRates, rateValue);
            sum = rateValue / 100.0 * sum;
            return sum;
        }
        
        private double getVATRateValue(int idVatRate)
        {
            // Resolves the percentage through the order country's rate table. A missing entry
            // yields 0.
            VATRate rate = new VATRate(_BusinessCore, idVatRate);
            CountryVATRate cRate = this.GetCountryVatRate(idVatRate);
            double rateValue = 0;
            if (cRate != null)
            {
                rateValue = cRate.Rate;
            }
            return rateValue;
        }

        private CountryVATRate GetCountryVatRate(int idVatRate)
        {
            //musime nalezit souvisejici sazbu DPH, kterou pouzivame k vypoctum na aktualnim pozadavku
            Country C = null;
            // The country is chosen by fallback: the order's VAT country, then the price module's
            // active VAT country, then its target country, then its default country. The first
            // rate entry with the requested ID is returned, or null when none has it.
            if (this.VATCountry != null)
                C = this.VATCountry;
            else
                C = _BusinessCore.PriceModule.ActiveVatCountry;

            if (C == null)
                C = _BusinessCore.PriceModule.TargetCountry;

            if (C == null)
                C = _BusinessCore.PriceModule.DefaultCountry;

            for (int i = 0; i < C.CountryVATRates.Count; i++)
            {
                CountryVATRate cVatRate = C.CountryVATRates[i];
                if (cVatRate.IDVATRate == idVatRate)
                {
                    return cVatRate;
                }
            }

            return null;
        }

        /// <summary>
        /// Vrátí sumu cen ve všech zbožích v objednávce s uvedenou sazbou DPH a s přidanými
        /// hodnotami Extra Pay položek, náklady na doručení, platbu a balení, u kterých je
        /// sazba DPH = 0%
        /// </summary>
        /// <returns>Vrací hodnotu sumy v CustomerCurrency bez DPH</returns>
        public double GetPriceWithNoVat()
        {
            double sum = 0;

            // Collects net amounts charged at zero VAT. These are lines whose VAT rate value is 0,
            // reduced by the order discount fraction, plus extra pay items, packing, postage and
            // payment fees whose rate is within one point of 0. The amounts are already net, so
            // nothing is divided at the end. Non-tax-payers get 0.
            if (!_BusinessCore.PriceModule.IAmTaxPayer)
                return 0;

            for (int i = 0; i < this.OrderedProducts.Count; i++)
            {
                OrderedProduct p = this.OrderedProducts[i];
                if (p.VATRateValue == 0)
                {
                    sum += p.AllPiecesPrice;
                }
            }

            //vcetne slevy z objednavky
            double rate = this.OrderDiscountProcentual;
            // A discount fraction of 0.1 reduces 500 to 450.
            sum *= (1 - rate);

            double rateValue = 0.0;

            //projdeme extraPay polozky a sectu je, jakou maji hodnotu DPH
            if (this._OrderExtraPaylist != null)
            {
                for (int i = 0; i < this._OrderExtraPaylist.Count; i++)
                {
                    Quaretix.InShop.Modules.PriceModule.ExtraPay.OrderExtraPay ep = this._OrderExtraPaylist[i];
                    // A rate below one percent, such as 0.5, still counts as zero here because of
                    // the one-point tolerance.
                    double ratePriceValue = getRateOfPrice(ep.Value, ep.ValueWithVat);
                    if (compareRateValue(rateValue, ratePriceValue) == 0)
                    {
                        sum += ep.ValueForAmount;
                    }
                }
            }

            //podivame se, jakou hodnotu DPH maji naklady na balne
            double packRateValue = getRateOfPrice(this.PackingPrice, this.PackingPriceWithVat);
            if (compareRateValue(rateValue, packRateValue) == 0)
            {
                sum += this.PackingPrice;
            }

            //to same pro doruceni
            double deliverRateValue = this.PostageVat;
            if (compareRateValue(rateValue, deliverRateValue) == 0)
                sum += this.PostagePrice;

            //to same pro platbu
            double paymentRateValue = this.PaymentFeeVat;
            if (compareRateValue(rateValue, paymentRateValue) == 0)
                sum += this.PaymentFee;

            return sum;
        }

        public void RefreshEETTransferRecords()
        { 
            // Drops the cached collection, so the next EETTransferRecords access creates a new
            // one. Any unsaved change held in the old collection is then no longer saved by
            // SaveAttrs.
            this._EETTransferRecords = null;
        }

        /// <summary>
        /// Vypočte do uvedené měny hodnoty atribútů obsahující ceny přepočítáním z aktuální měny. 
        /// Slouží k přepočtu objednávky v cizí měně v rámci centralizovaného řízení.
        /// </summary>
        /// <param name="targetCurrency">Cílová měna.</param>
        public void RecalcToCurrency(Currency targetCurrency)
        { 
            // Converting to the order's own currency returns without changes.
            this.CheckAttributes();

            if(this.IDCurrency == targetCurrency.IDCurrency)
                return;

            // The stored conversion rate is used as it is when the target is the root currency.
            // For any other target, it is divided by that currency's rate to the root. With a
            // stored rate of 25, a price of 40 becomes 1000 in the root currency, and 500 in a
            // target whose root exchange rate is 2.
            double usedRate = this.ExchangeRateUsedForConversion;
            if (targetCurrency.IDCurrency != this.IDRootCurrency)
            {
                usedRate = usedRate / targetCurrency.RootCurrencyExchangeRate;
            }

            // The field and ID are set directly, bypassing the Currency setter and SetProperty.
            // The prices below are also written straight into the attributes.
            this._Currency = targetCurrency;
            this._Attributes.IDCurrency = targetCurrency.IDCurrency;

            this._Attributes.MerchantPrice = this._Attributes.MerchantPrice * usedRate;
            this._Attributes.MerchantPriceAndPayment = this._Attributes.MerchantPriceAndPayment * usedRate;
            this._Attributes.MerchantPriceAndPaymentWithVAT = this._Attributes.MerchantPriceAndPaymentWithVAT * usedRate;
            this._Attributes.MerchantPriceAndPostagePacking = this._Attributes.MerchantPriceAndPostagePacking * usedRate;
            this._Attributes.MerchantPriceAndPostagePackingWithVAT = this._Attributes.MerchantPriceAndPostagePackingWithVAT * usedRate;
            this._Attributes.MerchantPriceWithVAT = this._Attributes.MerchantPriceWithVAT * usedRate;

            // The other discounts are scaled only when set, so the null sentinel is never
            // multiplied.
            if (this._Attributes.OtherDiscountsValue != Constants.DOUBLE_NULL_VALUE)
            {
                this._Attributes.OtherDiscountsValue = this._Attributes.OtherDiscountsValue * usedRate;
                this._Attributes.OtherDiscountsValueWithVat = this._Attributes.OtherDiscountsValueWithVat * usedRate;
            }

            // Lines, the selected delivery line and the selected payment line are converted too,
            // and both selected lines must exist. Customer price attributes are left as they were.
            for (int i = 0; i < this.OrderedProducts.Count; i++)
            {
                OrderedProduct currOrderedProduct = this.OrderedProducts[i];
                currOrderedProduct.MultiplyPricesWithRate(usedRate, targetCurrency);
            }

            this.SelectedDeliveryMethod.MultiplyPricesWithRate(usedRate, targetCurrency);
            this.SelectedPaymentMethod.MultiplyPricesWithRate(usedRate, targetCurrency);
        }

        /// <summary>
        /// Funkce provede zaokrouhleni hodnoty dle ziskanych parametru objektu kalkulace ceny
        /// </summary>
        private double roundPrice(double value, Currency currency)
        { 
            // Rounds with the fixed ROUND type instead of the configured round type that the item
            // sums use.
            double res = Quaretix.InShop.Modules.PriceModule.CalcPrice.RoundPrice(false,
                Quaretix.InShop.Modules.PriceModule.CalcPrice.EnumRoundType.ROUND, currency, value);
            return res;
        }

        public EnumAccountType GetAccountType(bool useRegTypeCheck)
        {
            // For the guest account, matched case-insensitively, the type comes from the
            // addresses. With useRegTypeCheck, a non-empty firm on the invoice address means
            // COMPANY. Otherwise an empty firm name on the delivery address means ENDCUSTOMER, and
            // any firm name means COMPANY. Both addresses must exist for a guest order. Other
            // accounts report their own type.
            if (this.OrderingAccount.Username.ToLower() == "guest")
            {
                if (useRegTypeCheck && !this.InvoiceAddress.FirmIsEmpty)
                    return EnumAccountType.COMPANY;
                else if (string.IsNullOrEmpty(this.DeliveryAddress.FirmName))
                    return EnumAccountType.ENDCUSTOMER;
                else
                    return EnumAccountType.COMPANY;
            }
            else
            {
                return OrderingAccount.GetAccountType();
            }
        }
        
        /// <summary>
        /// Prepocita cenu z aktivni do default meny
        /// </summary>
        private Quaretix.InShop.Modules.PriceModule.CalcPrice RecalcPriceToDefaultCurrency(Quaretix.InShop.Modules.PriceModule.CalcPrice price)
        { 
            // When the active and default currencies differ, the values are copied into a new
            // price in the active currency and exchanged into the default one. When they match,
            // the same instance comes back unchanged.
            if(_BusinessCore.PriceModule.ActiveCurrency.IDCurrency != _BusinessCore.PriceModule.DefaultCurrency.IDCurrency)
            {
                Quaretix.InShop.Modules.PriceModule.CalcPrice tmpPrice = new Quaretix.InShop.Modules.PriceModule.CalcPrice(
                   _BusinessCore, _BusinessCore.PriceModule.ActiveCurrency, null);
                tmpPrice.Value = price.Value;
                tmpPrice.ValueWithVat = price.ValueWithVat;

                tmpPrice.ExchangeCurrency(_BusinessCore.PriceModule.DefaultCurrency);
                return tmpPrice;  
            }
            else
                return price;
        }

        private PaymentMethodCollection _EnabledPaymentMethods = null;
        /// <summary>
        /// Vraci seznam povolenych plateb pro vybrany zpusob doreceni
        /// </summary>
        public PaymentMethodCollection EnabledPaymentMethodsForDelivery
        {
            get
            {
                // Computed once per order instance and kept in _EnabledPaymentMethods. Nothing in
                // this class clears it, so later changes to delivery, addresses, domain or items
                // do not reach a list already built. Each stage below narrows the methods enabled
                // in the current language.
                if (_EnabledPaymentMethods == null)
                {
                    // Delivery pairing applies only when the selected delivery method lists at
                    // least one payment combination. The selected line's DeliveryMethod is read
                    // directly.
                    bool deliveryEnabled = SelectedDeliveryMethod != null ? SelectedDeliveryMethod.DeliveryMethod.PaymentDeliveryCombos.Count > 0 : false ;

                    PaymentMethodCollection enPaymentMethods = (PaymentMethodCollection)_BusinessCore.GetPayments(true).GetViewForCurrentLangauage();

                    // The variable named priceWithVat holds the net order total plus postage and
                    // packing, and price holds the gross one. Both are treated as active-currency
                    // amounts and converted to the default currency before the limits are checked.
                    double priceWithVat = this.CustomerPriceAndPostagePacking;
                    double price = this.CustomerPriceAndPostagePackingWithVAT;

                    //pokud je aktivni mena jina nez zakladni, je nutne provest zmenu na zakladni menu -> pokud se pouzije prepocet z handleru,
                    //vse je prepocitano s ohledem na aktivni menu a je to nekompatibilni se zbytkem CMS
                    Quaretix.InShop.Modules.PriceModule.CalcPrice orderPrice = new Quaretix.InShop.Modules.PriceModule.CalcPrice(_BusinessCore,
                        _BusinessCore.PriceModule.ActiveCurrency, null);
                    orderPrice.Value = priceWithVat;
                    orderPrice.ValueWithVat = price;

                    orderPrice = RecalcPriceToDefaultCurrency(orderPrice);

                    priceWithVat = orderPrice.Value;
                    price = orderPrice.ValueWithVat;

                    bool currencyFiltered = false;
                    bool countryFiltered = false;
                    bool domainFiltered = false;
                    bool noOnlineFiltered = false;
                    bool bySignFiltered = false;

                    enPaymentMethods.AccountType = GetAccountType(true);

                    if (enPaymentMethods.Count > 0)
                    {
                        PaymentMethodCollection pmColl1 = new PaymentMethodCollection(_BusinessCore, "EnabledPaymentMethodsForOrder");
                        pmColl1.ManuallyFilled = true;
                        for (int i = 0; i < enPaymentMethods.Count; i++)
                        {
                            PaymentMethod pm = enPaymentMethods[i];
                            // Each method compares its limits with the gross amount when
                            // MinMaxPriceWithVat is set, and with the net amount otherwise. A
                            // limit equal to the double null sentinel is not applied, so a method
                            // with only a maximum of 5000 drops out at 6000 and stays in at 100.
                            double val = priceWithVat;
                            if (pm.MinMaxPriceWithVat)
                                val = price;

                            bool canAdd = true;

                            if (pm.MinPrice > Constants.DOUBLE_NULL_VALUE & val < pm.MinPrice) canAdd = false;
                            if (pm.MaxPrice > Constants.DOUBLE_NULL_VALUE & val > pm.MaxPrice) canAdd = false;

                            if (canAdd)
                                pmColl1.Add(pm);
                        }

                        enPaymentMethods = pmColl1;

                        // When the delivery method has combinations, only payment methods whose ID
                        // appears in them are kept. The dictionary only removes duplicate IDs.
                        if (deliveryEnabled)
                        {
                            Dictionary<int, bool> dicByDelivery = new Dictionary<int, bool>();
                            PaymentMethodCollection pmColl1byDelivery = new PaymentMethodCollection(_BusinessCore, "EnabledPaymentMethodsForDelivery");
                            pmColl1byDelivery.ManuallyFilled = true;
                            for (int i = 0; i < SelectedDeliveryMethod.DeliveryMethod.PaymentDeliveryCombos.Count; i++)
                            {
                                int idPayment = SelectedDeliveryMethod.DeliveryMethod.PaymentDeliveryCombos[i].IDPaymentMethod;
                                if (!dicByDelivery.ContainsKey(idPayment))
                                    dicByDelivery.Add(idPayment, true);
                            }

                            for (int i = 0; i < enPaymentMethods.Count; i++)
                            {
                                PaymentMethod pm = enPaymentMethods[i];
                                if (dicByDelivery.ContainsKey(pm.IDPaymentMethod))
                                    pmColl1byDelivery.Add(pm);
                            }

                            enPaymentMethods = pmColl1byDelivery;
                        }

                        // The currency, domain, country and no-online stages each build a filtered
                        // copy. A stage takes its copy only when at least one method was removed,
                        // which also sets the matching flag. A missing currency, an empty domain
                        // or a missing country skips its stage.
                        Currency cur = this.Currency;
                        PaymentMethodCollection pmColl = new PaymentMethodCollection(_BusinessCore, "EnabledPaymentMethodsForCurrency");
                        pmColl.ManuallyFilled = true;
                        if (cur != null)
                        {
                            for (int i = 0; i < enPaymentMethods.Count; i++)
                            {
                                PaymentMethod pm = enPaymentMethods[i];
                                if (pm.IsEnabledForCurrency(cur.UniqueID))
                                {
                                    pmColl.Add(pm);
                                }
                                else currencyFiltered = true;
                            }

                            if (currencyFiltered)
                            {
                                enPaymentMethods = pmColl;
                            }
                        }

                        string domain = this.Domain;
                        if (!string.IsNullOrEmpty(domain))
                        {
                            pmColl = new PaymentMethodCollection(_BusinessCore, "EnabledPaymentMethodsForDomain");
                            pmColl.ManuallyFilled = true;
                            for (int i = 0; i < enPaymentMethods.Count; i++)
                            {
                                PaymentMethod pm = enPaymentMethods[i];
                                if (pm.IsEnabledForDomain(domain))
                                {
                                    pmColl.Add(pm);
                                }
                                else domainFiltered = true;
                            }

                            if (domainFiltered)
                            {
                                enPaymentMethods = pmColl;
                            }
                        }

                        Country cntr = null;

                        // The country comes from the delivery address whenever that address
                        // exists, even if it has no country. The invoice address is used only when
                        // there is no delivery address.
                        if (this.DeliveryAddress != null)
                            cntr = this.DeliveryAddress.Country;
                        else if (this.InvoiceAddress != null)
                            cntr = this.InvoiceAddress.Country;

                        if (cntr != null)
                        {
                            pmColl = new PaymentMethodCollection(_BusinessCore, "OrderEnabledPaymentsNoOnline");
                            pmColl.ManuallyFilled = true;

                            for (int i = 0; i < enPaymentMethods.Count; i++)
                            {
                                PaymentMethod pm = enPaymentMethods[i];
                                if (pm.IsEnabledForCountry(cntr.TextCode))
                                {
                                    pmColl.Add(pm);
                                }
                                else countryFiltered = true;
                            }

                            if (countryFiltered)
                            {
                                enPaymentMethods = pmColl;
                            }
                        }



                        // Online methods are removed only when IsOnlinePaymentDisabled holds for
                        // this order.
                        if (this.IsOnlinePaymentDisabled)
                        {
                            pmColl = new PaymentMethodCollection(_BusinessCore, "OrderEnabledPaymentsNoOnline");
                            pmColl.ManuallyFilled = true;

                            for (int i = 0; i < enPaymentMethods.Count; i++)
                            {
                                PaymentMethod pm = enPaymentMethods[i];
                                if (!pm.IsOnlinePayment())
                                {
                                    pmColl.Add(pm);
                                }
                                else noOnlineFiltered = true;
                            }

                            if (noOnlineFiltered)
                            {
                                enPaymentMethods = pmColl;
                            }
                        }

                        PaymentMethodCollection pmCollBySigns = new PaymentMethodCollection(_BusinessCore, "PaymentsFilteredByProducts");
                        pmCollBySigns.ManuallyFilled = true;
                        for (int i = 0; i < enPaymentMethods.Count; i++)
                        {
                            PaymentMethod pm = enPaymentMethods[i];

                            bool canAdd = true;


                            // A method is dropped when it has a non-empty DisabledForSigns
                            // merchant attribute, split on ';', and any ordered product has one of
                            // those named values set to true.
                            if (pm.PaymentMethodMerchantAttrs.Count > 0)
                            {
                                PaymentMethodMerchantAttrs disabledForSignsAttrs = pm.PaymentMethodMerchantAttrs["DisabledForSigns"];
                                if (disabledForSignsAttrs != null && !string.IsNullOrEmpty(disabledForSignsAttrs.Value))
                                {
                                    string sBySign = disabledForSignsAttrs.Value;
                                    string[] signs = sBySign.Split(new char[] { ';' });
                                    if (signs != null && signs.Length > 0)
                                    {
                                        bool containsSign = ContainsGoodsWithSigns(signs);
                                        if (containsSign)
                                        {
                                            canAdd = false;
                                            bySignFiltered = true;
                                        }
                                    }
                                }
                            }

                            if (canAdd)
                                pmCollBySigns.Add(pm);
                        }

                        if (bySignFiltered)
                        {
                            enPaymentMethods = pmCollBySigns;
                        }

                        // The flags are stored on whichever collection ends up as the result. When
                        // the starting list is empty, none of the stages run and no flags are set.
                        enPaymentMethods.IsFilteredByCountry = countryFiltered;
                        enPaymentMethods.IsFilteredByCurrency = currencyFiltered;
                        enPaymentMethods.IsFilteredByDomain = domainFiltered;
                        enPaymentMethods.IsFilteredNoOnline = noOnlineFiltered;
                        enPaymentMethods.IsFilteredBySigns = bySignFiltered;
                    }
                    _EnabledPaymentMethods = enPaymentMethods;
                }
                return _EnabledPaymentMethods;
            }
        }

        private bool ContainsGoodsWithSigns(string[] signs)
        {
            // Asks each product for each named value and returns true on the first that is a
            // boolean true. Values of other types are ignored, and any exception while reading
            // gives false.
            try
            {
                for (int i = 0; i < this.OrderedProducts.Count; i++)
                {
                    foreach (string sign in signs)
                    {
                        object value = OrderedProducts[i].Product.GetValue(sign);
                        if (value != null && value is bool)
                        {
                            bool locValue = (bool)value;
                            if (locValue)
                                return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception )
            {
                return false;
            }
        }

        /// <summary>
        /// Vraci seznam povolenych plateb pro objednavku, s ohledem na sumu objednavky a skupinu uzivatele, ktery provadi operaci
        /// </summary>
        public PaymentMethodCollection GetOrderEnabledPayments(EnumAccountType accountType)
        {
            // No filtering happens here. The language view of enabled payments is returned with
            // the customer price in the default currency and the given account type set on it.
            PaymentMethodCollection paymentMethods = (PaymentMethodCollection)_BusinessCore.GetPayments(true).GetViewForCurrentLangauage();
            double price = this.getCustomerPriceInDefaultCurrency();


            paymentMethods.Price = price;
            paymentMethods.AccountType = accountType;

            return paymentMethods;
        }

        private double getCustomerPriceInDefaultCurrency()
        { 
            // Converts the net customer price from the order currency into the default currency,
            // passing the gross value along to the exchange. When the currencies match, the stored
            // value is returned untouched.
            double price = this.CustomerPrice;
            if (this.IDCurrency != _BusinessCore.PriceModule.DefaultCurrency.IDCurrency)
            { 
                Quaretix.InShop.Modules.PriceModule.CalcPrice tmpPrice = new Quaretix.InShop.Modules.PriceModule.CalcPrice(
                    _BusinessCore, this.Currency, null);
              
                tmpPrice.Value = price;
                tmpPrice.ValueWithVat = this.CustomerPriceWithVAT;

                tmpPrice.ExchangeCurrency(_BusinessCore.PriceModule.DefaultCurrency);
                price = tmpPrice.Value;
            }
            return price;
        }

        #region IInternationalModeTest methods
        internal Country InvoiceCountry
        {
            get
            {
                // Null when there is no invoice address or the address has no country.
                if (this.InvoiceAddress != null &&
                    this.InvoiceAddress.Country != null)
                    return this.InvoiceAddress.Country;

                return null;
            }
        }

        public bool IsInternationalSale
        {
            get
            {
                // Decided by the invoice address only: a sale is international when its country
                // differs from the price module's default country. It is false when there is no
                // invoice address or country.
                return this.InvoiceAddress != null && this.InvoiceAddress.Country != null && this.InvoiceAddress.Country.IDCountry != _BusinessCore.PriceModule.DefaultCountry.IDCountry;
            }
        }

        public bool IsEUSale
        {
            get
            {
                // Requires an international sale, the EU-rules VAT mode, and EU membership of both
                // the invoice country and the default country. Because of short-circuit
                // evaluation, InvoiceCountry is read only after it is known to exist.
                return this.IsInternationalSale
                    && _BusinessCore.PriceModule.InternationalVATMode == Quaretix.InShop.Modules.PriceModule.EnumInternationalVATMode.BYEURULES
                    && this.InvoiceCountry.IsEUMember
                    && _BusinessCore.PriceModule.DefaultCountry.IsEUMember;
            }
        }

        internal bool GetIsOnlinePaymentDisabledByContent(bool inEU, bool isVATFreeOrder)
        {
            // One product is enough. Inside the EU, a product whose international sale is
            // EU_DISABLED or DISABLED disables online payment; outside the EU, only DISABLED does.
            for (int i = 0; i < this.OrderedProducts.Count; i++)
            {
                OrderedProduct curr = this.OrderedProducts[i];

                if (inEU && (curr.Product.InternationalSale == (short)EnumInternationalSale.EU_DISABLED || curr.Product.InternationalSale == (short)EnumInternationalSale.DISABLED))
                    return true;

                if (!inEU && curr.Product.InternationalSale == (short)EnumInternationalSale.DISABLED)
                    return true;
            }

            return false;
        }

        public bool IsOnlinePaymentDisabled
        {
            get
            {

                // Product content is checked first. A VAT-free order is also blocked when the
                // price module disables online payment without VAT for EU sales and this is an EU
                // sale, or for local sales and this sale is not international.
                bool vatFreeOrder = this.VATFree;

                    if (this.GetIsOnlinePaymentDisabledByContent(this.IsEUSale, vatFreeOrder))
                        return true;
                    if (vatFreeOrder)
                    {
                        if (_BusinessCore.PriceModule.EUOnlinePaymentWithoutVATDisabled && this.IsEUSale)
                            return true;

                        if (_BusinessCore.PriceModule.LocalOnlinePaymentWithoutVATDisabled && !this.IsInternationalSale)
                            return true;
                    }

                return false;
            }
        }
        #endregion

        internal double GetMaxGuaranty()
        {
            // Starts from the double null sentinel and takes each line's own guarantee when set,
            // or its product's guarantee otherwise, keeping the largest. An empty order, or lines
            // with neither value, return the sentinel.
            double max = Constants.DOUBLE_NULL_VALUE;

            for (int i = 0; i < this.OrderedProducts.Count; i++)
            {
                OrderedProduct curr = this.OrderedProducts[i];

				double val = Constants.DOUBLE_NULL_VALUE;

				if (curr.Guarantee != Constants.DOUBLE_NULL_VALUE)
				{
					val = curr.Guarantee;
				}
				else if (curr.Product != null)
					val = curr.Product.Guarantee;

                if (val > max)
                    max = val;
            }

            return max;
        }

        /// <summary>
        /// Vytvori novy anonymni kontejner Main.
        /// </summary>
        public void CreateMainPersonalDataHolder()
        {
            // Acts only when the order has no stored holder ID and no cached holder; otherwise the
            // existing holder is kept and nothing is created. The new holder gets empty processing
            // reasons and is pinned in the cache.
            if (IDPersonalDataHolder == int.MinValue && _PersonalDataHolder == null)
            {
                _PersonalDataHolder = new GDPR.PersonalDataHolder(_BusinessCore, GDPR.EnumPersonalDataHolderType.ORDER, 0);
                _PersonalDataHolder.CreateEmptyProcessingReasons(); //cachovani a pozdejsi UPDATE
                _PersonalDataHolder.DisableRemovingFromCache(false);
            }
        }

        internal BusinessCore GetBusinessCore()
        {
            return _BusinessCore;
        }

        #region IAuxPersonalDataOwner Members

        /// <summary>
        /// Always reports true, whether or not an auxiliary holder exists.
        /// </summary>
        public bool HasAuxData()
        {
            return true;
        }

        public string GetEmail()
        {
            // For a guest account, matched case-insensitively, the delivery address email is used
            // when non-empty, and the invoice email otherwise, even if that one is empty. Other
            // accounts use the subject's contact address email, then the firm address email. An
            // account without a subject or any usable address gives null.
            Account oAccount = this.OrderingAccount;
            Order order = this;
            string email = null;

			if ( string.Compare( oAccount.Username, "guest", true ) == 0 )
			{
                if (order.DeliveryAddress != null && !string.IsNullOrEmpty(order.DeliveryAddress.Email))
                    email = order.DeliveryAddress.Email;
                else if (order.InvoiceAddress != null)
                    email = order.InvoiceAddress.Email;
            }
            else
            {
                if (oAccount.Subject != null)
                {
                    if (oAccount.Subject.ContactAddress != null && oAccount.Subject.ContactAddress.Email != String.Empty)
                        email = oAccount.Subject.ContactAddress.Email;
                    else if (oAccount.Subject.Firm != null && oAccount.Subject.Firm.FirmAddress != null && oAccount.Subject.Firm.FirmAddress.Email != String.Empty)
                        email = oAccount.Subject.Firm.FirmAddress.Email;
                }
            }

            return email;
        }

        public string GenerateNewConsentRequest(string email, string[] processingReasonCodes, GDPR.UserConsentText consentText)
        {
            if (PersonalDataHolder == null)
                return null;

            string cncode = string.Empty;
            if (consentText != null)
                cncode = consentText.Code;

            // The code is a fresh GUID written as 32 hex digits, followed by "$" and the consent
            // text code when there is one. The email is stored only as its verification hash. The
            // same code goes to the main holder and, if present, the auxiliary one, and is then
            // returned. Without a main holder, nothing is stored and null comes back.
            string verificationCode = Guid.NewGuid().ToString("N");
            if(!string.IsNullOrEmpty(cncode))
                verificationCode = verificationCode + "$" + cncode;

            string emailInternal = Account.getEmailVerificationHash(email);

            PersonalDataHolder.SetUserConsentsVerificationCode(emailInternal, verificationCode, processingReasonCodes, consentText);
            if(AuxPersonalDataHolder != null)
                AuxPersonalDataHolder.SetUserConsentsVerificationCode(emailInternal, verificationCode, processingReasonCodes, consentText);

            return verificationCode;
        }

        public bool ConfirmConsentRequest(string code, string[] processingReasonCodes, string fromIP)
        {
            // Both holders are asked whenever they exist, so the code is verified on each. The
            // result is true when either verification succeeds. A main holder must exist.
            bool ret = PersonalDataHolder.VerifyUserConsentsVerificationCode(code, processingReasonCodes, fromIP);
            if (AuxPersonalDataHolder != null)
                ret = AuxPersonalDataHolder.VerifyUserConsentsVerificationCode(code, processingReasonCodes, fromIP) ? true : ret;
            return ret;
        }

        public bool HasMissingConsents()
        {
            // False without a main holder. The auxiliary holder is checked only when the main one
            // has nothing missing.
            if (PersonalDataHolder == null)
                return false;

            bool ret = PersonalDataHolder.HasMissingConsents();

            if (!ret && AuxPersonalDataHolder != null)
                ret = AuxPersonalDataHolder.HasMissingConsents();

            return ret;
        }

        public bool HasUnverifiedConsents(string verifyEmail, bool withWaiting, bool withRevoked)
        {
            bool ret = false;
            // An empty email returns false before any holder is read. The email is hashed the same
            // way as in GenerateNewConsentRequest so the stored hash can match, and the auxiliary
            // holder is checked only if the main one finds nothing.
            if (string.IsNullOrEmpty(verifyEmail))
                return false;

            string emailInternal = Account.getEmailVerificationHash(verifyEmail);

            if (PersonalDataHolder != null)
            {
                ret = PersonalDataHolder.HasUnverifiedConsents(emailInternal, withWaiting, withRevoked);
            }

            if (!ret && AuxPersonalDataHolder != null)
            {
                ret = AuxPersonalDataHolder.HasUnverifiedConsents(emailInternal, withWaiting, withRevoked);
            }

            return ret;
        }

        public void MarkAsSentConsentRequests(DateTime preparingStart)
        {
            // Marks the verification codes in both holders as sent as of preparingStart. A main
            // holder must exist.
            PersonalDataHolder.MarkUserConsentsVerificationCodeAsSent(preparingStart);
            if (AuxPersonalDataHolder != null)
                AuxPersonalDataHolder.MarkUserConsentsVerificationCodeAsSent(preparingStart);
        }
        
        public bool Anonymize(GDPR.EnumMainAuxData eAnonymizeDataType)
        {
            // Anonymizes the order first, then its invoice and delivery addresses when present,
            // passing the same data type selection to each call. The method always returns true.
            GDPR.AnonymizeDataProvider.Anonymize(this, eAnonymizeDataType);

            if (InvoiceAddress != null)
            {
                GDPR.AnonymizeDataProvider.Anonymize(InvoiceAddress, eAnonymizeDataType);
            }

            if (DeliveryAddress != null)
            {
                GDPR.AnonymizeDataProvider.Anonymize(DeliveryAddress, eAnonymizeDataType);
            }
            
            return true;
        }
        #endregion

        /// <summary>
        /// Takes no action for an order.
        /// </summary>
        public void FinishedProcessingReason(GDPR.AssignedProcessingReason assignedReason)
        {

        }
		#endregion
	}
}
