/*
 * Renders an img element whose source, size and alt text come from the shop manager's answer for
 * an image tag. CheckProperties loads the tag parameters once. CreateChildControls, reached
 * through EnsureChildControls from OnLoad, Render or Controls, sends those parameters to
 * ProcessTag and applies the returned ImageInfo. Precompile runs the same path outside a page: it
 * takes a manager and a parameter table from the caller, merges them with the control's own
 * properties in AssignParams, and renders into a string. The shopManager and parameters fields are
 * shared state and must be set before CreateChildControls runs.
 */
namespace Quaretix.InShop.Modules
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Reflection;
    using System.Web;
    using System.Web.UI;
    using Quaretix.InShop.ShopManager;

    /// <summary>
    /// tag, ktery pro zadany ImageIdentifier vypise obrazek
    /// </summary>
    [ToolboxData("<{0}:IncludeImage runat=server />")]
    public class IncludeImage : System.Web.UI.HtmlControls.HtmlImage, IInShopPrecompilableTag
    {
        /// <summary>Contains reference to shopmanager</summary>
        private ShopManager _SM;

        /// <summary>
        /// Manager used for ProcessTag and for type conversions; set from SM in CheckProperties or
        /// from the caller in Precompile.
        /// </summary>
        IBaseShopManager shopManager;

        #region aatributy
        /// <summary>
        /// Stays null until CheckProperties or Precompile supplies the table; once it is non-null,
        /// CheckProperties does not reload it.
        /// </summary>
        private InShopModuleParametersTable parameters = null;
        private string _imageIdentifier;
        private string _src;

        private string _width;
        private string _height;
        private string _title;
        private string _pathsForSchemata;
        private string _Inheritance;
        private string _srcset;
        #endregion

        #region "Accessors"
        /// <summary>
        /// Cached after the first read; falls back to a new ShopManager when the current HTTP
        /// handler provides none.
        /// </summary>
        public ShopManager SM
        {
            get
            {
                if (this._SM == null)
                {
                    this._SM = ShopManager.GetFromCurrentHttpHandler();
                    if (this._SM == null)
                        this._SM = new ShopManager();
                }
                return this._SM;
            }
        }

        [ParsingType(ParseType.UniqueIdentifier)]
        [Bindable(true), Category("Data")]
        public string ImageIdentifier
        {
            get { return this._imageIdentifier; }
            set { this._imageIdentifier = value; }
        }

        public string Inheritance
        {
            get { return _Inheritance; }
            set { _Inheritance = value; }
        }

        [Bindable(true), Category("Data")]
        [ParsingType(ParseType.UniqueIdentifier)]
        public string Src
        {
            get { return this._src; }
            set { this._src = value; }
        }

        [ParsingType(ParseType.UniqueIdentifier)]
        [Bindable(true), Category("Appearence")]
        public string PictureWidth
        {
            get { return this._width; }
            set { this._width = value; }
        }

        [Bindable(true), Category("Appearence")]
        [ParsingType(ParseType.UniqueIdentifier)]
        public string PictureHeight
        {
            get { return this._height; }
            set { this._height = value; }
        }


        [Bindable(true), ParsingType(ParseType.Text), Category("Data")]
        public string Title
        {
            get { return this._title; }
            set { this._title = value; }
        }

        [Bindable(true), Category("Data")]
        [ParsingType(ParseType.UniqueIdentifier)]
        public string Alt
        {
            get { return base.Alt; }
            set { base.Alt = value; }
        }

        [Bindable(true), Category("Data")]
        public string PathsForSchemata
        {
            get { return this._pathsForSchemata; }
            set { this._pathsForSchemata = value; }
        }

        [Bindable(true), Category("Data")]
        [ParsingType(ParseType.UniqueIdentifier)]
        public string SrcSet
        {
            get { return _srcset; }
            set { _srcset = value; }
        }
        #endregion

        #region  Overriden methods and Properties

        public override System.Web.UI.ControlCollection Controls
        {
            get
            {
                // Every access goes through EnsureChildControls, so child creation runs before the
                // collection is returned.
                EnsureChildControls();
                return base.Controls;
            }
        }

        /// <summary>
        /// Prefers the configured SEO domain when it is non-empty, otherwise the domain UrlPath
        /// reports for the current request; shopManager must already be set.
        /// </summary>
        private string getCurrentDomain() {
            if (!string.IsNullOrEmpty(shopManager.BusinessCore.DomainForSEO)) return shopManager.BusinessCore.DomainForSEO;
            else return UrlPath.GetCurrentDomain();
        }

        protected override void CreateChildControls()
        {
            // Makes sure shopManager and parameters exist before ProcessTag, unless Precompile has
            // already supplied them.
            this.CheckProperties();

            // ziskani informace o obrazku
            ImageInfo ii = (ImageInfo)shopManager.ProcessTag(GetType().Name, parameters);
            
            // nastaveni hodnot dle ziskaného obrázku
            if (!string.IsNullOrEmpty(ii.Path))
            {
                // When absolute URLs are required, the image path is joined with getCurrentDomain;
                // otherwise the ImageInfo path is used as is. An empty path leaves Src untouched.
                if (shopManager.AbsoluteUrlsRequired)
                {
                    var fullDomain = getCurrentDomain();
 
                    base.Src = UrlPath.GetAbsoluteUrl(ii.Path, fullDomain);
                }
                else 
                    base.Src = ii.Path;
            }

			// An empty Alt falls back to the image file name, so a path /img/logo.png gives
			// logo.png; with no path, Alt becomes empty.
			if (String.IsNullOrEmpty (Alt))
				Alt = !String.IsNullOrEmpty (ii.Path) ? Path.GetFileName (ii.Path) : String.Empty;


            int FinalHeight;
            // PictureHeight wins only if it parses to a positive integer. Otherwise the ImageInfo
            // height is used, but only while Height is still 0, so "abc" with an image 200 high
            // gives 200.
            if (Int32.TryParse(this.PictureHeight, out FinalHeight) && FinalHeight > 0)
                Height = FinalHeight;
            else
                if ((this.Height == 0) && (ii.Height > 0))
                Height = ii.Height;


            int FinalWidth;
            // Width follows PictureWidth when it parses above zero, so "120" gives 120. Failing
            // that, Width takes the ImageInfo width if positive, else -1. Unlike height, a Width
            // that was already set is overwritten.
            if (Int32.TryParse(this.PictureWidth, out FinalWidth) && FinalWidth > 0)
                Width = FinalWidth;
            else
                if (ii.Width > 0)
                this.Width = ii.Width;
            else
                this.Width = -1;
        }


        protected override void RenderAttributes(System.Web.UI.HtmlTextWriter writer)
        {
            // title and srcset are written encoded, ahead of the attributes the base image emits.
            if (!string.IsNullOrEmpty(Title)) writer.WriteAttribute("title", Title, true);
            if (!string.IsNullOrEmpty(SrcSet)) writer.WriteAttribute("srcset", SrcSet, true);
            base.RenderAttributes(writer);
        }
        protected override void OnLoad(EventArgs e)
        {
            this.EnsureChildControls();
            base.OnLoad(e);
        }

        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            // Needed for Precompile, where RenderControl runs without OnLoad. When no source was
            // resolved, only the encoded Alt text is written instead of an img tag.
            this.EnsureChildControls();
            if (string.IsNullOrEmpty(base.Src)) writer.Write(HttpUtility.HtmlEncode(this.Alt));
            else base.Render(writer);
        }
        #endregion

        public IncludeImage() { }

        public IncludeImage(string imgIdent, string src)
        {
            _imageIdentifier = imgIdent;
            _src = src;
        }

        public void CheckProperties()
        {
            // Loads only once; because Precompile sets parameters first, this then keeps the
            // caller's manager.
            if (this.parameters == null)
            {
                shopManager = SM;
                this.parameters = shopManager.GetTagParams(this);
            }
        }

        /// <summary>
        /// Two-way merge by reflection over public properties. A name present in parameters sets
        /// the property, after conversion to its type; a Height or Width stored there as 0 is not
        /// applied. A name absent from parameters gets the property's current value added to the
        /// table. A TargetInvocationException, such as one from a getter that throws, skips that
        /// property.
        /// </summary>
        public void AssignParams()
        {
            object pvalue;
            PropertyInfo[] props = this.GetType().GetProperties();
            foreach (PropertyInfo prop in props)
            {
                try
                {
                    // Controls is excluded because reading it would trigger CreateChildControls
                    // before the merge finishes.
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
                catch (TargetInvocationException) { }
            }
        }


        /// <summary>
        /// Renders the control to a string using the given manager and parameters. Returns null
        /// when ImageIdentifier is defined in pars and the manager is not single-schema, or when
        /// any step throws.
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
                    // RenderControl reaches Render, which calls EnsureChildControls, so
                    // CreateChildControls runs here with the merged parameters.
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
