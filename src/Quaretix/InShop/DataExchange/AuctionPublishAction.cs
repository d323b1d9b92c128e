/*
 * Publishes new auctions to the auction service. Load creates the auction provider and a connector
 * bound to the shop's web address, so it must run before ProcessAction. ProcessAction fetches the
 * new auctions, verifies each one and publishes only those that pass. Each auction is then marked
 * verified, or gets the error text. Failures are collected by UniqueID and handed back through the
 * user data's ActionParams.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Modules.Aukro;

namespace Quaretix.InShop.DataExchange
{
    public class AuctionPublishAction : BaseExchangeAction
    {
        #region privatni data

        private BusinessCore _Core = null;
        private UserData _UserData = null;
        private ImportErrorTable _ErrorTable = null;
        private AukroConnector _Connector = null;
        private AuctionProvider _Provider = null;
        /// <summary>
        /// Maps an auction UniqueID to the error text from the failed verify or publish call;
        /// Dictionary.Add throws if two failing auctions share a UniqueID.
        /// </summary>
        private Dictionary<string, string> _ErrorData = new Dictionary<string, string>();

        #endregion
        #region konstruktor
        public AuctionPublishAction(BusinessCore core, UserData userData)
        {
            _Core = core;
            _UserData = userData;
        }
        #endregion
        #region metody

        #region protected


        protected override void Load()
        {
            // inicializace aukrozzmeño
            AukroBaseModule abm = new AukroBaseModule(_Core);
            _Provider = abm.GetAukroczProvider();

            _Connector = new AukroConnector(_Core, _Provider);
            // nastaveni odkudvolam: jedine
            _Connector.url = _UserData.ConfigTable.WWWAddress.Replace(@"http://", "").Replace(@"https://", "");            
            
            // Declares a single progress step, the one ProcessAction opens with
            // AUKRO_SENDAUCTIONS.
            _Count = 1;
            base.Load();
        }

        protected override void Next(string actionName, long count, out bool cancel,
            EnumFinishState previousState)
        {
            base.Next(actionName, count, out cancel, previousState);
        }

        protected override EnumFinishState ProcessAction()
        {
            EnumFinishState result = EnumFinishState.None;
            EnumFinishState resultLogin = EnumFinishState.None;

            AuctionCollection lAuct = this._Provider.Auctions.GetNewAuctions();

            // The step total is the number of new auctions; if Next sets _Cancel, the loop below
            // runs no iteration and the result stays None.
            Next(EnumAction.AUKRO_SENDAUCTIONS.ToString(), lAuct.Count, out this._Cancel, EnumFinishState.OK);
            
            bool lOk = false;
            float lPrice;
            string lError;
            for (int i = 0; i < lAuct.Count && !this._Cancel; i++)
            {
                // Publishing is tried only after verification succeeds, so lError holds the
                // message of whichever of the two calls failed.
                lOk = _Connector.verifikujAukci(lAuct[i] as Auction, out lPrice, out lError);
                if (lOk)
                    // vystavim do aukrozzmena...
                    lOk = _Connector.vystavAukci(lAuct[i] as Auction, out lError);

                if (!lOk)
                {
                    this._ErrorData.Add((lAuct[i] as Auction).UniqueID, lError);
                    (lAuct[i] as Auction).IsVerified = false;
                    (lAuct[i] as Auction).VerifyMessage = lError;
                    // One failure marks the whole action CanceledWithError, but the remaining
                    // auctions are still processed; when all succeed, result is never set and None
                    // is returned, not OK.
                    result = EnumFinishState.CanceledWithError;
                }
                else
                {
                    (lAuct[i] as Auction).IsVerified = true;
                }
                
                // The cancel flag is refreshed here and checked by the loop condition, so no
                // further auctions are processed once it is set.
                this.Progress(i, string.Empty, out _Cancel);
            }
            
            if (this._ErrorData.Count > 0)
            {
                // The key is written only when something failed, so an entry left there by an
                // earlier run stays unchanged after a run without failures.
                this._UserData.ActionParams["auctionpublish"] = this._ErrorData;
            }
            


            return result;
        }


        protected override void UnLoad()
        {
            base.UnLoad();

           
        }

        #endregion
        #endregion
    }
}
