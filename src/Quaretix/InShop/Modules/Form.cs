using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;

using Quaretix.InShop;
using Quaretix.InShop.ShopManager;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules
{
	[ToolboxData("<{0}:Form runat=server></{0}:Form>")]
	[ToolboxItem(typeof(WebControlToolboxItem))]
	[Designer(typeof(ContainerControlDesigner))]
	public class Form: System.Web.UI.HtmlControls.HtmlContainerControl
	{
		#region Private Variables

		/// <summary>
		/// Name of the hidden field that records which shop form posted the page.
		/// </summary>
		private const string formName = "Shop.Form" ;

		/// <summary>
		/// Metoda odesilani dat z formulare na server. Post (Default) nebo Get.
		/// </summary>
		private MethodEnum method = MethodEnum.post ;
		/// <summary>
		/// Stranka nebo URL kam se posilaji data z formulare.
		/// </summary>
		private string action = "" ;
		/// <summary>
		/// Oznacuje typ vstupnich dat. 'multipart/form-data' uploaduje soubory z klienta
		/// </summary>
		private string enctype = "" ;
		/// <summary>
		/// Oznacuje ram / okno z nehoz formular posila data.  Hodnoty: _self (Default), _blank, _parent, a _top.
		/// </summary>
		private string target = "" ;

		private bool _postBackEnabled = true;

		private bool _IncludeDiv = true;

		const string category = "<Quaretix.InShop.Modules.Form>";

		#endregion
		
		/// <summary>
		/// True only if postback is enabled and the posted "Shop.Form" field equals this form's
		/// ClientID. This lets several shop forms share one page.
		/// </summary>
		[Category(category)]
		[Description("Priznak, je-li formular zdrojem PostBacku stranky.")]
		public bool IsPostBack
		{
			get 
			{
				// Without an HTTP context, for example at design time, the form is never the
				// postback source.
				if (Context == null)
				{
					return false;
				}
				else
				{
					return _postBackEnabled && Context.Request.Form[formName]==this.ClientID ;
				}
			}
		}		
		
		public bool PostBackEnabled
		{
			get{return _postBackEnabled;}
			set{_postBackEnabled=value;}
		}
		
		public bool IncludeDiv
		{
			get{return _IncludeDiv;}
			set{_IncludeDiv=value;}
		}
		
		
		#region Properties (overrides)
		public override string UniqueID
		{
			get
			{				
				return base.UniqueID;
			}
		}

		/// <summary>
		/// Identifikator formulare, pouzit rovnez jako jmeno.
		/// </summary>
		[Category(category)]
		[Description("Identifikator formulare, pouzit rovnez jako jmeno.")]
		public override string ID
		{
			get
			{				
				return base.ID ;
			}
			set
			{
				base.ID = value ;
			}
		}

		/// <summary>
		/// Metoda odesilani dat z formulare na server. Post (Default) nebo Get.
		/// </summary>
		[Category(category)]
		[Description("Metoda odesilani dat z formulare na server. Post (Default) nebo Get.")]
		[DefaultValue(MethodEnum.post)]
		public MethodEnum Method
		{
			get
			{
				return method;
			}
			set
			{
				method = value ;
			}
		} // Method

		/// <summary>
		/// Stranka nebo URL kam se posilaji data z formulare.  Nastaveni rusi moznost zpracovani PostBack udalosti.
		/// </summary>
		[Category(category)]
		[Description("Stranka nebo URL kam se posilaji data z formulare.  Nastaveni rusi moznost zpracovani PostBack udalosti.")]
		[DefaultValue("")]					
		public string Action
		{
			get
			{
				return action;
			}
			set
			{
				action = value ;
			}
		}

		/// <summary>
		/// Oznacuje typ vstupnich dat. 'multipart/form-data' uploaduje soubory z klienta
		/// </summary>
		[Category(category)]
		[Description("Oznacuje typ vstupnich dat. 'multipart/form-data' uploaduje soubory z klienta")]
		[DefaultValue("")]
		public string EncType
		{
			get
			{
				return enctype;
			}
			set
			{
				enctype = value ;
			}
		}

		/// <summary>
		/// Oznacuje ram / okno z nehoz formular posila data.  Hodnoty: _self (Default), _blank, _parent, a _top.
		/// </summary>
		[Category(category)]
		[Description("Oznacuje ram / okno z nehoz formular posila data.  Hodnoty: _self (Default), _blank, _parent, a _top.")]
		[DefaultValue("")]
		public string Target
		{
			get
			{
				return target;
			}
			set
			{
				target = value ;
			}
		}

		private bool _triggerEvent=true;
		public bool TriggerEvent
		{
			get{return _triggerEvent;}
			set{_triggerEvent = value;}
		}

		/// <summary>
		/// Priznak, zda je formular skutecne vykreslen na strance.
		/// </summary>
		[Category(category)]
		[Description("Priznak, zda je formular skutecne vykreslen na strance.")]
		[DefaultValue(true)]
		public override bool Visible 
		{
			get 
			{
				return base.Visible;
			}
			set 
			{
				base.Visible = value ;
			}
		}

		/// <summary>
		/// Neni implementovano.
		/// </summary>
		[Browsable(false)]
		public bool Disabled
		{
			get
			{
				return false ;
			}
		}

		/// <summary>
		/// Neni implementovano.
		/// </summary>
		[Browsable(false)]
		public override bool EnableViewState
		{
			// Always true, and there is no setter, so view state cannot be turned off for this
			// form.
			get
			{
				return true ;
			}
		} // EnableViewState

		#endregion
		
		/// <summary>
		/// Vraci nazev tagu. ("form")
		/// </summary>
		[Browsable(false)]
		public override string TagName
		{
			get
			{
				return "form" ;
			}
		}

		/// <summary>
		/// Vychozi stranka, na niz se formular nachazi.
		/// </summary>
		[Browsable(false)]
		public new ShopBasePage Page
		{
			// The cast throws on a page that does not derive from ShopBasePage, which OnInit
			// enforces.
			get
			{
				return (ShopBasePage) base.Page ;
			}
		}

		#region Event OnInit
		/// <summary>
		/// Marks the page as holding shop forms and records which form posted back. Any other page
		/// type is rejected here.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			if (base.Page is ShopBasePage)
			{
				Page.hasShopForms = true ;
				if (IsPostBack) 
				{
					Page.postBackForm=this.ClientID;
				}
			}
			else
			{
				throw new Exception("Shop.Form musi byt umisten na strance dedici ze ShopBasePage.") ;
			}
			base.OnInit (e);
		}
		#endregion
		protected Quaretix.InShop.ShopManager.ShopManager SM
		{
			get
			{
				Quaretix.InShop.ShopManager.ShopManager retVal = null ;
				if (base.Page is ShopBasePage)
				{
					retVal=Page.ShopManager;
				}
				return retVal;
			}
		}
		#region Event CreateChildControls
		
		protected override void CreateChildControls()
		{
			// Resets the page-level flag that records whether an anti-forgery token has already
			// been written in a form.
			if(SM!=null) SM.UpdatePageCache("AntiForgeryTokenInFormUsed",false);
			base.CreateChildControls();
						
		}
		#endregion

		#region Event OnPreRender
		protected override void OnPreRender(EventArgs e)
		{						
			// base.OnPreRender is not called, so the PreRender event does not fire for this
			// control.
			CheckValidators(this);
		}
		#endregion
		private void CheckValidators(Control control)
		{
			// Walks the whole subtree, so a validator nested at any depth is rejected with an
			// exception.
			foreach (Control child in control.Controls)
			{
				if (child is BaseValidator)
				{
					throw new Exception("Pouziti serverovych prvku s validatory neni v Shop.Form povoleno.") ;
				}
				CheckValidators(child);
			}
		}

		#region Override RenderAttributes
		/// <summary>
		/// Zapiseni atributu. (vola se ve Visualu, po CreateControlCollection, ale pred RenderChildren).
		/// </summary>
		/// <param name="writer"></param>
		/// 
		protected override void RenderAttributes(HtmlTextWriter writer)
		{
			// Without an ID the id attribute would be missing. The postback script looks the form
			// up by ClientID, so the ID falls back to it.
			if (ID==null)
			{
				ID=this.ClientID;
			}
			base.RenderAttributes(writer);
			
			writer.WriteAttribute("method", Method.ToString()) ;			
			if(action=="") 
			{
				// An empty action posts back to the current raw URL. The value is HTML-encoded in
				// both branches.
				writer.WriteAttribute("action", Context.Request.RawUrl, true);
			}
			else
			{
				writer.WriteAttribute("action", ResolveUrl(action), true);
			}
			if (EncType != "") 
			{
				writer.WriteAttribute("enctype", EncType);
			}								
			if (Target != "") 
			{
				writer.WriteAttribute("target", Target);
			}			
		}
		#endregion
		#region Override RenderChildren
		/// <summary>
		/// Prepise vychozi vlastnost. Prida pevka VIEWSTATE a skriptovaci blok.
		/// </summary>
		/// <param name="writer"></param>
		protected override void RenderChildren(HtmlTextWriter writer)
		{												
			// Children render into a buffer first, so the markup can be scanned for __doPostBack
			// and rewritten before it is written out.
			StringBuilder b = new StringBuilder();			
			StringWriter sw = new StringWriter(b);            
			HtmlTextWriter w2 = new HtmlTextWriter(sw);
			
			// Marks the page as inside a server form only while the children render, and resets it
			// straight after.
			Page.inServerForm = true;
			base.RenderChildren(w2);
			Page.inServerForm = false;

			// Postback fields and script are emitted only when some child uses __doPostBack and
			// postback is enabled.
			bool eventPresent = (b.ToString().IndexOf("__doPostBack") >= 0);
			if (!_postBackEnabled) eventPresent = false ;
			
			// Each form gets its own postback function, doPostBack_<ClientID>. With two forms on
			// one page, each posts only itself.
			b.Replace("__doPostBack", "doPostBack_" + this.ClientID) ;
			
			writer.WriteLine();
			writer.WriteLine("<div>");

			if (Method!=MethodEnum.get)
			{			
				// Writes the token field only for non-GET forms, only if the config switch is on,
				// and only if the page-cache flag shows no token was already written.
				if(!getIsUsedAntiForgeryToken() && SM!=null)
				{
					bool bAntiForgery=SM.getWebConfigValue("AntiForgery.IncludeInForm.Enabled" ,false);
					if(bAntiForgery )
					{
						writer.WriteLine();
						string sToken=SM.ProcessTag("GetAntiForgeryToken",new InShopModuleParametersTable()) as string ;
						writer.WriteLine(string.Format( "<input type=\"hidden\" name=\"_AntiForgeryToken\" value=\"{0}\" />",sToken));
					}
				}
			}
			
			// Written only when postback is enabled or the method is POST. This field is what
			// IsPostBack compares against ClientID.
			if (_postBackEnabled || method==MethodEnum.post)
			{
				writer.WriteLine("<input type='hidden' name='" + formName + "'  value='" + this.ClientID + "' />") ;
				// NotSupported still writes an empty __VIEWSTATE field. Otherwise the field is
				// written only if the page has an HTML form or a postback event is present.
				if (Page.ViewStateType == ViewStateEnum.SessionOnly)
				{					
					writer.WriteLine("<input type='hidden' name='__VIEWSTATE'  value='' />");
				}
				else if ((Page.hasHtmlForm) || (eventPresent))
				{
					writer.WriteLine("<input type='hidden' name='__VIEWSTATE'  value='" + Page.viewState + "' />") ;
				}
			}
			
			if ( eventPresent )
			{ 
				writer.WriteLine("<input type='hidden' name='__EVENTTARGET'  value='' />") ;
				writer.WriteLine("<input type='hidden' name='__EVENTARGUMENT'  value='' />") ;

				writer.WriteLine("<script type='text/javascript'>") ;
				writer.WriteLine("<!--") ;
				writer.WriteLine("	function doPostBack_" + this.ClientID + "(eventTarget, eventArgument) {") ;
				writer.WriteLine("		var theForm = document.getElementById('" + this.ClientID + "');") ;
				writer.WriteLine("		theForm.__EVENTTARGET.value = eventTarget;") ;
				writer.WriteLine("		theForm.__EVENTARGUMENT.value = eventArgument;") ;
				// Dispatches a synthetic submit event before submit() so that submit handlers run,
				// because submit() alone does not trigger them.
				if (_triggerEvent)
				{
					writer.WriteLine("		 if (document.createEvent && theForm.dispatchEvent)") ;
					writer.WriteLine("		 {") ;
					writer.WriteLine("			  var evt = document.createEvent(\"HTMLEvents\");") ;
					writer.WriteLine("			  evt.initEvent(\"submit\", false, true);") ;
					writer.WriteLine("			  theForm.dispatchEvent(evt);") ;
					writer.WriteLine("		 }") ;
				}
				writer.WriteLine("		theForm.submit();") ;
				writer.WriteLine("	}") ;
				writer.WriteLine("//-->") ;
				writer.WriteLine("</script>") ;
			}

			writer.Write(b.ToString());
			writer.WriteLine("</div>") ;
		}
		#endregion
		/// <summary>
		/// Vrati priznak, zda je anti forgery token vlozen do aktualni stranky.
		/// </summary>
		/// <returns></returns>
		private bool getIsUsedAntiForgeryToken()
		{
			// Only a stored boolean true counts as used. Null, a non-boolean value or false all
			// return false.
			object oTempValue=SM.LoadDataFromPageCache("AntiForgeryTokenInFormUsed") ;
			if(oTempValue==null || !(oTempValue is bool) || oTempValue is bool && (bool)oTempValue==false)
			{
				return false;
			}
			else
			{
				return (bool)oTempValue;
			}
		}
	} // Form
}
