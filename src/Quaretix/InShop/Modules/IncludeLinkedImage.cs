/*
 * Renders a hyperlink around an image whose URL and size come from the shop manager's ImageInfo,
 * with an optional extra query string and a disabled mode that omits the href. CheckProperties
 * fetches the tag parameters once, and CreateChildControls passes them to ProcessTag and applies
 * the result. Precompile renders to a string with a caller's manager, after AssignParams merges
 * the parameters with the properties. CreateChildControls runs on first demand from OnLoad, Render
 * or Controls.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Web.UI;
using Quaretix.InShop.ShopManager;

namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// tag, ktery pro zadany ImageIdentifier vypise obrazek s odkazem
	/// </summary>
    [ToolboxData("<{0}:IncludeLinkedImage runat=server></{0}:IncludeLinkedImage>")]
	public class IncludeLinkedImage : System.Web.UI.WebControls.HyperLink, IInShopPrecompilableTag
	{
        // reference na shop manazera globalniho
        private Quaretix.InShop.ShopManager.ShopManager _SM;
        /// <summary>
        /// Cached on first read: the current handler's manager, or a new one if there is none.
        /// </summary>
        public Quaretix.InShop.ShopManager.ShopManager SM
        {
            get
            {
                if (_SM == null)
                {
                    _SM = Quaretix.InShop.ShopManager.ShopManager.GetFromCurrentHttpHandler();
                    if (_SM == null)
                        _SM = new Quaretix.InShop.ShopManager.ShopManager();
                }
                return _SM;
            }
        }

		/// <summary>
		/// Set by CheckProperties from SM or by Precompile from its caller; CreateChildControls
		/// needs it set.
		/// </summary>
		IBaseShopManager shopManager;

		private string _SuccImg = "";
		private string _AltImg = "";

		// hodnoty z atributu
		private InShopModuleParametersTable parameters = null;
		private string _imageIdentifier;
		private string _AltImageIdentifier;
		private string _navigateUrl;
        private bool _Disabled = false;
		private bool _UseAlt = false;
		private string _OtherQueryParams;

		[ParsingType(ParseType.Text)]
		[Category("Data"), Bindable(true)]
		public string ImageIdentifier
		{
			get{return _imageIdentifier;}
			set{_imageIdentifier = value;}
		}

		[ParsingType(ParseType.Text)]
		[Category("Data"), Bindable(true)]
		public string AltImageIdentifier
		{
			get{return _AltImageIdentifier;}
			set{_AltImageIdentifier = value;}
		}

		/// <summary>
		/// Declared here as a separate member from HyperLink's own NavigateUrl, so it holds its own
		/// value; AddAttributesToRender writes the href from it.
		/// </summary>
		[ParsingType(ParseType.Text)]
		[UrlProperty][Bindable(true)][DefaultValue(""), Editor("System.Web.UI.Design.UrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))][Category("Data")]
		public string NavigateUrl 
		{
			get
			{
				return _navigateUrl;
			}
			set{_navigateUrl = value;}
		}

		[ParsingType(ParseType.Text)]
		public override string ImageUrl 
		{
			get
			{
				return base.ImageUrl;
			}

			set
			{
				base.ImageUrl = value;
			}
		}

		[ParsingType(ParseType.Text)]
		public override string Text 
		{
			get
			{
				return base.Text;
			}

			set
			{
				base.Text = value;
			}
		}

		[Category("Data"), Bindable(true)]
		[NotParseable(true)]
		public string SuccImg 
		{
			get{return _SuccImg;}
			set {_SuccImg = value;}
		}

		[Category("Data"), Bindable(true)]
		[NotParseable(true)]
		public string AltImg 
		{
			get{return _AltImg;}
			set {_AltImg = value;}
		}

		[Category("Data"), Bindable(true)]
		[NotParseable(true)]
		public bool Disabled 
		{
			get{return _Disabled;}
			set {_Disabled = value;}
		}

		[NotParseable(true)]
		public bool UseAlt
		{
			get{return _UseAlt;}
			set{_UseAlt = value;}
		}

		[Category("Data"), Bindable(true)]
		[NotParseable(true)]
		public string OtherQueryParams
		{
			get{return _OtherQueryParams;}
			set{_OtherQueryParams = value;}
		}

		#region "Overridden Control methods and properties"
		protected override void OnLoad(EventArgs e)
		{
			this.EnsureChildControls();
			base.OnLoad(e);
		}

		protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			// Resolves the image even when rendering happens outside the page lifecycle, as in
			// Precompile.
			this.EnsureChildControls();
			base.Render (writer);
		}

        public override ControlCollection Controls
        {
            get
            {
                EnsureChildControls();
                return base.Controls;
            }
        }

        protected override void CreateChildControls()
        {   
            CheckProperties();

            ImageInfo ii = (ImageInfo)shopManager.ProcessTag(GetType().Name, parameters);

			// The path replaces ImageUrl only when non-empty. The ImageInfo height and width, in
			// pixels, apply only where no size was given.
			if (!string.IsNullOrEmpty(ii.Path)) this.ImageUrl = ii.Path;
			if (this.Height == System.Web.UI.WebControls.Unit.Empty && ii.Height > 0) this.Height = System.Web.UI.WebControls.Unit.Pixel(ii.Height);
			if (this.Width == System.Web.UI.WebControls.Unit.Empty && ii.Width > 0) this.Width = System.Web.UI.WebControls.Unit.Pixel(ii.Width);
			// Extra parameters are appended only to a well-formed absolute NavigateUrl; relative
			// URLs are left as they are.
			if (!string.IsNullOrEmpty(OtherQueryParams) && Uri.IsWellFormedUriString(NavigateUrl, UriKind.Absolute)) 
			{
				UriBuilder ub = new UriBuilder(NavigateUrl);
				ub.Query = (ub.Query.Length > 1 ? ub.Query.Substring(1) + "&" : "") + OtherQueryParams;

				NavigateUrl = ub.ToString();
			}
        }

        protected override void AddAttributesToRender(System.Web.UI.HtmlTextWriter writer)
        {
            // The base attributes are rendered first; a disabled link is rendered with no href.
            base.AddAttributesToRender(writer);
            if (!Disabled) writer.AddAttribute(HtmlTextWriterAttribute.Href, NavigateUrl);
        }
		#endregion

		public void CheckProperties()
		{
			// Loads once; a table supplied by Precompile prevents the reload and keeps the
			// caller's manager.
			if (parameters == null) 
			{
				shopManager = SM;
				parameters = shopManager.GetTagParams(this);
			}
		}

		/// <summary>
		/// Merges by reflection over public properties. A name found in parameters sets the
		/// property after conversion to its type, skipping a Height or Width stored as 0. Any other
		/// name gets the property's current value added to parameters. A TargetInvocationException,
		/// such as one from a getter that throws, skips that property.
		/// </summary>
		public void AssignParams()
		{
			object pvalue;
			PropertyInfo [] props = this.GetType().GetProperties();
			foreach(PropertyInfo prop in props)
			{	
				try
				{
					// Controls is skipped because its getter calls EnsureChildControls and would
					// build the control in the middle of the merge.
					if (prop.Name != "Controls")
					{
						pvalue = prop.GetValue(this, null);
						Type ptypet = prop.PropertyType;

						// jestli atribut obsahuje property
						if (parameters.Contains(prop.Name))
						{
							// je treba nastavit property z tagu, ALE nastavujeme jen ty, ktere nebyly specifikovany v tagu
							// v tagu je mozno nastavit nejaky atribut na hodnotu -1 to se ale nepocita 
							if (!((prop.Name == "Height") && ((Int32)parameters[prop.Name]==0)) && !((prop.Name == "Width") && ((Int32)parameters[prop.Name]==0)))
                                shopManager.SetPropertyValue(this, prop.Name, shopManager.ConvertToSystemType(parameters[prop.Name], ptypet)); 
						}
						else // atribut obsahuje hodnotu, tak ji nastavime
						{
							parameters.Add(prop.Name, shopManager.ConvertToSystemType(pvalue, ptypet));
						}
					}
				}
				catch (TargetInvocationException)
				{}
			}
		}

        /// <summary>
        /// Returns the rendered markup, or null when ImageIdentifier is defined in pars without a
        /// single-schema manager, or when any step throws. Setting parameters first makes
        /// CheckProperties keep sm.
        /// </summary>
        public object Precompile(IBaseShopManager sm, InShopModuleParametersTable pars)
        {
            string res = null;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            System.IO.StringWriter sw = new System.IO.StringWriter(sb);
            System.Web.UI.HtmlTextWriter htw = new System.Web.UI.HtmlTextWriter(sw);
            shopManager = sm;
            parameters = pars;
            try
            {
                if (!parameters.IsDefined("ImageIdentifier", string.Empty) || shopManager.IsOneSchema())
                {
                    AssignParams();
                    RenderControl(htw);
                    res = sb.ToString();
                }
            }
            catch
            {
            }
            return res;
        }

	}
}
