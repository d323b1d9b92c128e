/*
 * Renders a shop button as either a text button or an image input, optionally followed by a hidden
 * "action" field, and wraps the result in a link when Url is set. CreateChildControls first loads
 * the manager and tag parameters through CheckProperties. It then renders the chosen controls into
 * a string buffer and replaces the child collection with one literal or anchor holding that
 * markup. Clicks become either a client postback carrying "Action=..." arguments or data-
 * attributes for client script, depending on Postback. Precompile renders the control to an HTML
 * string using an injected manager and parameters, copying the parameters onto properties through
 * AssignParams.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;

using Quaretix.InShop.ShopManager;

namespace Quaretix.InShop.Modules
{
        [ToolboxData("<{0}:IncludeButton runat=server />")]
        public class IncludeButton: System.Web.UI.Control, INamingContainer, IInShopPrecompilableTag, IUserTextContainer
{

        /// <summary>
        /// Raised by ButtonClicked, with this control as sender and an empty EventArgs.
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// Backing fields start as empty strings, and CreateChildControls compares several of them
        /// with string.Empty to choose its branches.
        /// </summary>
        string _ImageIdentifier = string.Empty;
        string _Action = string.Empty;
		string _ActionParams = string.Empty;
		string _Alt = string.Empty;
        string _Src = string.Empty;
        string _Text = string.Empty;
        string _Type = string.Empty;
        string _Params = string.Empty;
        string _Url = string.Empty;
		string _cssClass = string.Empty;

        /// <summary>
        /// Created during CreateChildControls and rendered into a buffer; the final child
        /// collection holds only a literal or an anchor built from that markup.
        /// </summary>
        HtmlInputImage buttonImage;
        HiddenAction hiddenAction;
        HtmlInputButton inputButton;
        HtmlButton button;
        HtmlGenericControl anchor;

        private Quaretix.InShop.ShopManager.ShopManager _SM;
        /// <summary>
        /// Lazily takes the manager from the current HTTP handler, creates a new ShopManager if
        /// none is found, and caches the result in _SM.
        /// </summary>
        public ShopManager.ShopManager SM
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
        /// Set either by CheckProperties (from SM) or by Precompile; a null parameters table is
        /// what tells CheckProperties to load them.
        /// </summary>
        IBaseShopManager shopManager;
        InShopModuleParametersTable parameters;


        [ParsingType(ParseType.Str)]
        [Category("Data")]
        [Bindable(true)]
        public string ImageIdentifier
        {
            get { return _ImageIdentifier; }
            set { _ImageIdentifier = value; }
        }

        /// <summary>
        /// Emitted as a data-TextID attribute only on the text button, and only in designer mode.
        /// </summary>
        string userTextID;

        public string UserTextID
        {
            get
            {
                return userTextID;
            }
            set
            {
                userTextID = value;
            }
        }

        [Bindable(true)]
        [ParsingType(ParseType.StrInsensitive)]
        [Category("Data")]
        public string Action
        {
            get { return _Action; }
            set { _Action = value; }
        }

        [Bindable(true)]
        [Category("Data")]
        [ParsingType(ParseType.Str)]
        public string ActionParams
        {
            get { return _ActionParams; }
            set { _ActionParams = value; }
        }

		[Category("Data")]
		[Bindable(true)]
		[NotParseable(true)]
		public string Alt
		{
			get { return _Alt; }
			set { _Alt = value; }
		}

        [ParsingType(ParseType.Str)]
        [Category("Data")]
        [Bindable(true)]
        public string Src
        {
            get { return _Src; }
            set { _Src = value; }
        }

        [Bindable(true)]
        [ParsingType(ParseType.StrInsensitive)]
        [Category("Data")]
        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }

        /// <summary>
        /// Nepovinný, nejedná se o parametr v klasickém slova smyslu, ale o atribut tagu.
        /// Zdůrazňuji, že nejde o element kaskádového stylu (CssClass)
        /// </summary>
        [NotParseable(true)]
        [Bindable(true)]
        [Category("Data")]
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        [Bindable(true)]
        [ParsingType(ParseType.Str)]
        [Category("Data")]
        public string Params
        {
            get { return _Params; }
            set { _Params = value; }
        }

        [ParsingType(ParseType.StrInsensitive)]
        [Bindable(true)]
        [Category("Data")]
        public string Url
        {
            get { return _Url; }
            set { _Url = value; }
        }

        [Bindable(true)]
        [Category("Data")]
        [ParsingType(ParseType.Str)]
        public string CssClass
        {
            get { return this._cssClass; }
            set { this._cssClass = value; }
        }

        string postback;
        /// <summary>
        /// Read through isPostback: an empty value means postback mode, so another value must be
        /// set to switch text buttons to data- attributes.
        /// </summary>
        public string Postback
        {
            get { return postback; }
            set { postback = value; }
        }

        /// <summary>
        /// Reading the collection triggers EnsureChildControls, so any access builds the button
        /// markup first.
        /// </summary>
        public override ControlCollection Controls
        {
            get
            {
                EnsureChildControls();
                return base.Controls;
            }
        }

        bool isPostback()
        {
            // Null, empty, "1" or any casing of "true" count as postback; for example, "False"
            // lowers to "false" and returns false.
            if (string.IsNullOrEmpty(Postback) || Postback == "1" || Postback.ToLower() == "true")
                return true;
            else
                return false;
        }

        protected override void OnLoad(EventArgs e)
        {
            EnsureChildControls();
            base.OnLoad(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            EnsureChildControls();
            base.Render(writer);
        }

        string onClickCode;
        public string OnClick
        {
            get { return onClickCode; }
            set { onClickCode = value; }
        }

        /// <summary>
        /// True unless Type is "button" or "reset" in any casing; an empty Type or "Submit" returns
        /// true, which causes the hidden action field to be emitted.
        /// </summary>
        bool IsSubmitButton()
        {
            bool isSubmitButton = true;
            if (!string.IsNullOrEmpty(_Type))
            {
                if (_Type.ToLower() == "button" || _Type.ToLower() == "reset")
                    isSubmitButton = false;
            }
            return isSubmitButton;
        }

        protected override void CreateChildControls()
        {
            // Must run before anything reads shopManager or parameters; it throws if the page does
            // not implement IInShopBasePage.
            CheckProperties();

            Controls.Clear();

            // Child controls write into this buffer instead of the page; at the end the buffered
            // markup replaces the child collection.
            StringBuilder output = new StringBuilder();
            StringWriter sw = new StringWriter(output);

            HtmlTextWriter writer = new HtmlTextWriter(sw);

            // A non-empty Text selects an HtmlButton with Text as its inner HTML; otherwise an
            // image input is built.
            if (_Text != string.Empty)
            {
                button = new HtmlButton();
                button.InnerHtml = _Text;
                button.ID = GetButtonName(parameters);
                // Action wiring on the text button applies only without a Url, because with a Url
                // the markup is wrapped in a link below.
                if (_Url == string.Empty)
                {
                    if (_Action != string.Empty)
                    {
                        if (isPostback())
                        {
                            // Action "Buy" with ActionParams "Qty=2" gives "Action=Buy;Qty=2", and
                            // with no ActionParams just "Action=Buy"; the result is stored back
                            // into _ActionParams.
                            _ActionParams = string.IsNullOrEmpty(_ActionParams) ? "Action=" + _Action : "Action=" + _Action + ";" + _ActionParams;
                            string postbackJS = Page.ClientScript.GetPostBackEventReference(button, _ActionParams);
                            // Returning false stops the browser's default submit after the
                            // scripted postback has been issued.
                            postbackJS += "; return false";

                            // The caller's OnClick script is placed first, so it runs before the
                            // postback call.
                            if (!string.IsNullOrEmpty(OnClick))
                                postbackJS = OnClick + ";" + postbackJS;

                            button.Attributes.Add("onclick", postbackJS);
                        }
                        else
                        {

                            // Without postback, the action, target ID and optional parameters are
                            // exposed as data- attributes for client script to read.
                            button.Attributes.Add("data-action", _Action);
                            button.Attributes.Add("data-eventtarget", button.ID);

                            if(!string.IsNullOrEmpty(_ActionParams))
                                button.Attributes.Add("data-actionparams", _ActionParams);

                        }
                    }
                }
                else
                {
                    // Only when the browser reports itself as "IE" does the button get an onclick
                    // navigation; the URL is read from the parameters table and trimmed, not from
                    // _Url.
                    if (HttpContext.Current.Request.Browser.Browser.ToUpper() == "IE")
                    {
                        string targetUrlString = Convert.ToString(parameters["Url"]).Trim();

                        if (!targetUrlString.Contains(".aspx") && !targetUrlString.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !targetUrlString.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                            targetUrlString = "~/scripts/shop.aspx?" + targetUrlString;

                        targetUrlString = UrlPath.GetAbsoluteUrl(targetUrlString);

                        string targetUrlVal = "self.location.href='" + targetUrlString + "'";

                        if (!string.IsNullOrEmpty(OnClick))
                            targetUrlVal = OnClick + ";" + targetUrlVal;

                        button.Attributes.Add("onclick", targetUrlVal); 
                    }
                }

                if (_cssClass != string.Empty)
                    button.Attributes.Add("class", CssClass);

                if (!string.IsNullOrEmpty(_Type))
                {
                    // Any non-empty Type is copied verbatim to the type attribute.
                    button.Attributes["type"] = _Type;
                }

                // Depends on shopManager having been set earlier by CheckProperties or Precompile.
                if (!string.IsNullOrEmpty(UserTextID) && shopManager.IsDesignerMode)
                {
                    button.Attributes.Add("data-TextID", UserTextID);
                }

                // The button is added to this control before being rendered into the buffer, so it
                // renders as a child of this naming container.
                Controls.Add(button);
                button.RenderControl(writer);
            }
            else
            {
                buttonImage = new HtmlInputImage();

                Controls.Add(buttonImage);

                buttonImage.ID = GetButtonName(parameters);

                if (_Action != string.Empty)
                {
                    _ActionParams = string.IsNullOrEmpty(_ActionParams) ? "Action=" + _Action : "Action=" + _Action + ";" + _ActionParams;
                    string postbackJS = Page.ClientScript.GetPostBackEventReference(buttonImage, _ActionParams);
                    postbackJS += "; return false";

                    if (!string.IsNullOrEmpty(OnClick))
                        postbackJS = OnClick + ";" + postbackJS;

                    buttonImage.Attributes.Add("onclick", postbackJS);
                }

                // The image path comes from SM.ProcessTag, keyed by GetTagName and the tag
                // parameters; this call uses the SM property, not the shopManager field, and casts
                // the result to ImageInfo.
                ImageInfo info = (ImageInfo)SM.ProcessTag(GetTagName(), parameters);

                if (!string.IsNullOrEmpty(info.Path))
                    buttonImage.Src = info.Path;
                // An explicit Alt wins; otherwise the file name is used, so a path "/img/buy.png"
                // gives alt "buy.png", and no path gives an empty alt.
                if (!string.IsNullOrEmpty(Alt))
                    buttonImage.Alt = Alt;
                else
                    buttonImage.Alt = !string.IsNullOrEmpty(info.Path) ? Path.GetFileName(info.Path) : string.Empty;

                // OnClick is attached on its own only when no postback script was added, that is,
                // when Action is empty.
                if (buttonImage.Attributes["onclick"] == null && !string.IsNullOrEmpty(OnClick))
                    buttonImage.Attributes["onclick"] = OnClick;

                if (_cssClass != string.Empty)
                    buttonImage.Attributes["class"] = CssClass;

                buttonImage.RenderControl(writer);
            }

            // Submit-type buttons with an Action also post a hidden field named "action", in both
            // postback and data-attribute modes and for both text and image buttons.
            if (_Action != string.Empty && IsSubmitButton())
            {
                hiddenAction = new HiddenAction();
                Controls.Add(hiddenAction);
                hiddenAction.Name = "action";
                hiddenAction.Value = _Action;
                hiddenAction.RenderControl(writer);

                #region Při setování Text ze souboru zdrojů a používáme tlačítko typu Submit example AddConfigurableAssemblyToCart jsme chudáci bez ohledu na parametr Id produktu
                // Reads the _SM field directly; it adds a ProductID hidden field only when a
                // product is selected and the action is "addconfigurableassemblytocart" in any
                // casing.
                if (_SM.Infrastructure.BaseShopManager.ActualSelectedProduct != null && _Action.ToLower() == "addconfigurableassemblytocart")
                {
                    Hidden id = new Hidden();
                    id.Name = "ProductID";
                    id.Value = ((BusinessLayer.SelectedProductPart)_SM.Infrastructure.BaseShopManager.ActualSelectedProduct).IDProduct.ToString();
                    Controls.Add(id);
                    id.RenderControl(writer);
                }
                #endregion
            }

            if (_Url != string.Empty)
            {
                // Removes the controls that were added only so they could be rendered into the
                // buffer, leaving the anchor as the sole child.
                Controls.Clear();

                anchor = new HtmlGenericControl("a");

                string targetUrlString = _Url; 

                // Uses the same rule as the IE branch: bare query strings are routed to
                // ~/scripts/shop.aspx before being made absolute.
                if (!targetUrlString.Contains(".aspx") && !targetUrlString.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !targetUrlString.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    targetUrlString = "~/scripts/shop.aspx?" + targetUrlString;

                targetUrlString = UrlPath.GetAbsoluteUrl(targetUrlString);

                anchor.Attributes["href"] = targetUrlString;
                anchor.Attributes["style"] = "TEXT-DECORATION: none;";
                // The buffered button markup becomes the link's content, and the inline style
                // removes the underline.
                anchor.InnerHtml = output.ToString();
                
                Controls.Add(anchor);
            }
            else
            {
                // Without a Url, the buffered markup replaces all child controls as a single
                // literal.
                LiteralControl controlsOutput = new LiteralControl(output.ToString());

                Controls.Clear();
                Controls.Add(controlsOutput);
            }
        }

        protected virtual string GetTagName()
        {
            // Uses the runtime class name, so each subclass passes its own name to ProcessTag.
            return GetType().Name;
        }

        protected virtual string GetButtonName(InShopModuleParametersTable parameters)
        {
            // Returns the control's own ID and ignores the parameters; subclasses can override
            // this to derive the ID from them.
            return this.ID;
        }

        protected void ButtonClicked(object sender, EventArgs e)
        {
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }

        public void CheckProperties()
        {
            // Loads the parameters only once; after Precompile has injected them, this method does
            // nothing.
            if (parameters == null)
            {
                // When Page is null the interface check is skipped and the parameters are still
                // loaded.
                if (this.Page != null)
                    if (this.Page.GetType().GetInterface("Quaretix.InShop.ShopManager.IInShopBasePage") == null)
                        throw new Exception("Control must be placed on IInShopBasePage control!");

                shopManager = SM;
                parameters = shopManager.GetTagParams(this);
            }
        }

        /// <summary>
        /// Assign parameteres given in InShop.TagParams to ShopTag's controls. The object must implment
        /// IInShopPrecompilableTag interface.
        /// </summary>
        public void AssignParams()
        {
            object val = null;
            Type t = null;

            // GetProperties also returns the public properties inherited from Control, so those
            // are matched against the parameters as well.
            PropertyInfo[] p = GetType().GetProperties();

            foreach (PropertyInfo i in p)
            {
                try
                {
                    if (i.Name != "Controls")
                    {

                        val = i.GetValue(this, null);
                        t = i.PropertyType;

                        // A matching parameter is converted to the property's type and set through
                        // the manager; a missing one is added from the current property value, so
                        // afterwards the table holds an entry for each property read.
                        if (parameters.Contains(i.Name))
                        {
                            // A Height or Width parameter of 0 is skipped, leaving the property's
                            // current value in place.
                            if (!((i.Name == "Height" && (int)parameters[i.Name] == 0) || (i.Name == "Width" && (int)parameters[i.Name] == 0)))
                                shopManager.SetPropertyValue(this, i.Name, shopManager.ConvertToSystemType(parameters[i.Name], t));
                        }
                        else
                        {
                            parameters.Add(i.Name, shopManager.ConvertToSystemType(val, t)); 
                            
                        }
                    }
                }
                catch (TargetInvocationException)
                { }
            }


        }


        #region Implementation of IInShopPrecompilableTag

        public object Precompile(IBaseShopManager sm, InShopModuleParametersTable pars)
        {
            string result = null;

            StringBuilder output = new StringBuilder();
            StringWriter sw = new StringWriter(output);

            HtmlTextWriter writer = new HtmlTextWriter(sw);

            // Injecting the manager and parameters before rendering makes CheckProperties skip its
            // own lookup during CreateChildControls.
            shopManager = sm;
            parameters = pars;

            try
            {
                // Renders unless the table reports ImageIdentifier as defined and the manager is
                // not in one-schema mode, in which case the result stays null.
                if (!parameters.IsDefined("ImageIdentifier", string.Empty) || shopManager.IsOneSchema())
                {
                    AssignParams();
                    RenderControl(writer);
                    result = output.ToString();
                }
            }
            catch { }

            return result;
        }

        #endregion
}
}
