/*
 * A persistent auction provider account and its attribute record. AuctionProviderAttributes holds
 * the columns, with IDAuctionProvider as the key, which starts at int.MinValue. AuctionProvider
 * supplies that record to ISObjectBase through the Attributes override and creates it in
 * CreateAttributes. It also exposes a collection of its auctions that is built on demand.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Aukro
{
    /// <summary>
    /// Attributes of an auction provider (auction server account); the fields are the mapped columns
    /// of its business object config.
    /// </summary>
    [Serializable]
    public class AuctionProviderAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDAuctionProvider;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDAuctionProvider = Value;
        }

        public int IDAuctionProvider = int.MinValue;
        public string UserName = string.Empty;
    }

    /// <summary>
    /// An auction server with the shop's account there (ISObject type AUCTIONPROVIDER_ISOBJECTTYPE);
    /// Auctions holds its auctions.
    /// </summary>
    public class AuctionProvider : ISObjectBase
    {
        private AuctionProviderAttributes _Attributes;
        private AuctionCollection _Auctions;

        public AuctionProvider(BusinessCore core, int primaryKey)
            : base(core, primaryKey)
        { }

        public AuctionProvider(BusinessCore core, ObjectData objectData, string propertyName)
            : base(core, objectData, propertyName)
        { }

        /// <summary>
        /// Looks the provider up by external ID within a nest, under the
        /// AUCTIONPROVIDER_ISOBJECTTYPE type.
        /// </summary>
        public AuctionProvider(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base(Constants.AUCTIONPROVIDER_ISOBJECTTYPE, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        { }

        /// <summary>
        /// UserName is read-only here and is checked through CheckAttributes before it is returned.
        /// </summary>
        public string UserName
        {
            get
            {
                this.CheckAttributes("UserName");
                return this._Attributes.UserName;
            }
        }

        /// <summary>
        /// The collection is created on first access, with the property name "Auctions" and this
        /// provider as owner. Later reads return the same instance, so its loaded state is shared
        /// by all callers.
        /// </summary>
        public AuctionCollection Auctions
        {
            get
            {
                if (this._Auctions == null)
                    this._Auctions = new AuctionCollection(this._BusinessCore, "Auctions", this);
                return this._Auctions;
            }
        }

        protected override BaseAttributes Attributes
        {
            get
            {
                return this._Attributes;
            }
        }

        /// <summary>
        /// The record is created only once; a repeated call keeps the existing values.
        /// </summary>
        protected override void CreateAttributes()
        {
            if (_Attributes == null)
                _Attributes = new AuctionProviderAttributes();
        }
    }
}
