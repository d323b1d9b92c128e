/*
 * Runs a single step that generates orders from auction sales on the Aukro service as part of a
 * data exchange run. Load decides whether the step is active and prepares the connector.
 * ProcessAction maps the service's result onto a finish state.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Modules.Aukro;

namespace Quaretix.InShop.DataExchange
{
    public class CreateOrdersFromAuctions : BaseExchangeAction
    {
        BusinessCore _Core = null;
        UserData _UserData = null;
        ImportErrorTable _ErrorTable = null;

        AukroConnector _Connector = null;
        AuctionProvider _Provider = null;
        
        bool Enabled = false;

        public CreateOrdersFromAuctions(BusinessCore core,UserData userData)
        {
            _Core = core;
            _UserData = userData;
        }

        protected override void Load()
        {
           AukroBaseModule module = new AukroBaseModule(_Core);
           _Provider = module.GetAukroczProvider();
           // The step counts as configured only when the provider has a user name; otherwise no
           // connector is created and _Count is left unset.
           Enabled = !String.IsNullOrEmpty(_Provider.UserName);
           if(Enabled)
           {
              _Connector = new AukroConnector(_Core,_Provider);              
              _Connector.url = _UserData.ConfigTable.WWWAddress.Replace("http://","").Replace("https://","");
              _Count = 1;
           }
           base.Load();
        }

        protected override EnumFinishState ProcessAction()
        {
            EnumFinishState state = EnumFinishState.Performed;
            if (Enabled)
            {
                // The result maps as follows: success gives Finished, the "loginempty" error gives
                // Disabled, and any other error gives Warning with its text wrapped in Error.
                AukroService3.RequestResult result = _Connector.generateOrders();
                if (result.Result) state = EnumFinishState.Finished;
                else
                {
                    if (result.Error == "loginempty")
                        state = EnumFinishState.Disabled;
                    else
                    {
                        state = EnumFinishState.Warning;
                        Error = new Exception(result.Error);
                    }
                }
            }
            else state = EnumFinishState.Disabled;

            return state;
        }
    }
}
