/*
 * A persistent auction business object and its attribute record. AuctionAttributes holds the
 * column values, with IDAuction as the primary key, which starts at int.MinValue. Auction hands
 * that record to ISObjectBase through the overridden Attributes property and creates it in
 * CreateAttributes. Its getters call CheckAttributes with the attribute name before reading, and
 * its setters go through SetAttrribute.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Aukro
{
    /// <summary>
    /// Attributes of an auction; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class AuctionAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDAuction;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDAuction = Value;
        }

        public int IDAuction = int.MinValue;
        /// <summary>
        /// A new record starts in the PREPARING state, stored as the enum's int value.
        /// </summary>
        public int State = (int)EnumAuctionState.PREPARING;
        public bool IsVerified = false;
        public string VerifyMessage = string.Empty;
    }

    /// <summary>
    /// One auction of an auction provider (ISObject type AUCTION_ISOBJECTTYPE).
    /// </summary>
    public class Auction : ISObjectBase
    {
        private AuctionAttributes _Attributes;

        public Auction(BusinessCore core, int primaryKey)
            : base(core, primaryKey)
        { }

        public Auction(BusinessCore core, ObjectData objectData, string propertyName)
            : base(core, objectData, propertyName)
        { }

        /// <summary>
        /// Looks the auction up by external ID within a nest, passing the AUCTION_ISOBJECTTYPE type
        /// and the InvokeErrorOnMissing flag on to the base.
        /// </summary>
        public Auction(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base(Constants.AUCTION_ISOBJECTTYPE, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        { }

        public EnumAuctionState State
        {
            get
            {
                this.CheckAttributes("State");
                // The stored int is cast back to EnumAuctionState. State has no setter here.
                return (EnumAuctionState)this._Attributes.State;
            }
        }

        public bool IsVerified
        {
            get
            {
                this.CheckAttributes("IsVerified");
                return this._Attributes.IsVerified;
            }
            set
            {
                // The result of SetAttrribute is assigned back to the field. Unlike the getter,
                // the setter does not call CheckAttributes first.
                this._Attributes.IsVerified = this.SetAttrribute(ref this._Attributes.IsVerified, value);
            }
        }

        public string VerifyMessage
        {
            get
            {
                this.CheckAttributes("VerifyMessage");
                return this._Attributes.VerifyMessage;
            }
            set
            {
                this._Attributes.VerifyMessage = this.SetAttrribute(ref this._Attributes.VerifyMessage, value);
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
        /// The record is created only once; a later call keeps the existing record and its values.
        /// </summary>
        protected override void CreateAttributes()
        {
            if (_Attributes == null)
                _Attributes = new AuctionAttributes();
        }
    }
}
