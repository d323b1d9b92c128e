/*
 * Declares helper types nested in SeoSettings: a kind of example URL, a web client that can probe
 * addresses with short HEAD requests, a holder pairing a friendly-URL rule with a language code
 * and main flag, and a struct viewing a 16-bit value as two bytes.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Quaretix.InShop.Modules.FriendlyURL.URLActionDataRule;
using System.Net;


namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
	public delegate void SaveTextEventHandler(object sender);

	public partial class SeoSettings : UserControl, ISettingsInterface, IReportsChanges
	{        
		protected enum ExampleUrlType
		{
			Product,
			Level,
		}

        private class MyHttpsInvokeClient : WebClient
        {
            private bool _headOnly;

            public bool HeadOnly
            {
                get { return _headOnly; }
                set { _headOnly = value; }
            }

            /// <summary>
            /// Each request gets a 5000 ms timeout; with HeadOnly set, GET becomes HEAD so only
            /// headers are fetched, while other methods such as POST keep their method.
            /// </summary>
            protected override WebRequest GetWebRequest(Uri address)
            {
                WebRequest request = base.GetWebRequest(address);
                request.Timeout = 5000;

                if (HeadOnly)
                {
                    if (request.Method== "GET")
                        request.Method = "HEAD";
                }
                return request;
            }
            
        }
		
		
		internal class ActionRuleRowHolder
		{
			public Quaretix.InShop.Modules.FriendlyURL.URLActionDataRule.ActionDataRule Rule { get; private set; }
			public string LangCode { get; set; }
			public bool IsMain { get; private set; }

			
			/// <summary>
			/// Rule and IsMain are fixed here, but LangCode can be changed later.
			/// </summary>
			public ActionRuleRowHolder(Quaretix.InShop.Modules.FriendlyURL.URLActionDataRule.ActionDataRule rule, string langCode, bool isMain)
			{
				this.Rule = rule;
				this.LangCode = langCode;
				this.IsMain = isMain;
			}
		}
		
		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
		struct Helper 
		{
			[System.Runtime.InteropServices.FieldOffset(0)] public Int16 Value;
			/// <summary>
			/// Low and High share Value's storage; on a little-endian machine Value 0x0102 gives
			/// Low 2 and High 1.
			/// </summary>
			[System.Runtime.InteropServices.FieldOffset(0)] public byte Low;
			[System.Runtime.InteropServices.FieldOffset(1)] public byte High;
		} 


		
		
	}
}
