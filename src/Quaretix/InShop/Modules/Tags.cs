/*
 * Declares markup tag classes for a shop template engine. Most are plain property holders: the
 * date tags, parameter and block tags, and the mail tags. IncludeTemplate and its five position
 * subclasses wrap inclusion done by a base class with optional HTML comment margins. CallTemplate
 * builds a parameter collection from inherited parameters, its Params string and its tag
 * attributes, then publishes it under the page-cache key "CallTemplateParameters" while children
 * are created, events bubble and output renders, restoring state afterwards. Html folds literal
 * text and the results of nested shop tags into its Text, and the two control builders decide
 * which nested tags reach it.
 */
namespace Quaretix.InShop.Modules { 
    using System;
    using System.ComponentModel;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.Design;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Xml.Serialization;
    using Quaretix.InShop.Misc.General;
    using Quaretix.InShop.ShopManager;
    using System.Data.SqlClient;
    using Quaretix.InShop.Misc;
    using System.Text;
    using System.Diagnostics;
    using System.IO;
    using System.Security.AccessControl;

    #region GetActualDate
    /// <summary>
    /// Declares only a Format property, defaulting to an empty string; the class adds no behaviour
    /// of its own beyond the base provider.
    /// </summary>
    [ToolboxData("<{0}:GetActualDate runat=server></{0}:GetActualDate>")]
    public class GetActualDate : InShopBaseTagProvider { 
        private string _Format = string.Empty;

        /// <summary>
        /// Format is marked NotParseable, unlike the date values on the neighbouring tags, which
        /// carry no such marker.
        /// </summary>
        [NotParseable(true)]
        [Category("Data")]
        [Bindable(false)]
        public string Format
        {
            set
            {
                _Format = value;
            }
            get
            {
                return _Format;
            }
        }
    }
    #endregion


    #region DateAdd
    /// <summary>
    /// Holds four string settings, all defaulting to empty, with no validation or conversion here;
    /// Number stays a string, so any numeric parsing happens outside this class.
    /// </summary>
    [ToolboxData("<{0}:DateAdd runat=server></{0}:DateAdd>")]
    public class DateAdd : InShopBaseTagProvider { 
        private string _Format = string.Empty;
        private string _Value = string.Empty;
        private string _DatePart = string.Empty;
        private string _Number = string.Empty;

        [NotParseable(true)]
        [Category("Data")]
        [Bindable(false)]
        public string Format
        {
            set
            {
                _Format = value;
            }
            get
            {
                return _Format;
            }
        }

        [Category("Data")]
        [Bindable(false)]
        public string Value
        {
            set
            {
                _Value = value;
            }
            get
            {
                return _Value;
            }
        }

        [Category("Data")]
        [Bindable(false)]
        public string DatePart
        {
            set
            {
                _DatePart = value;
            }
            get
            {
                return _DatePart;
            }
        }

        [Category("Data")]
        [Bindable(false)]
        public string Number
        {
            set
            {
                _Number = value;
            }
            get
            {
                return _Number;
            }
        }
    }
	#endregion


    #region DateDiff
    /// <summary>
    /// Holds two date values and a date part as raw strings, all defaulting to empty.
    /// </summary>
    [ToolboxData("<{0}:DateDiff runat=server></{0}:DateDiff>")]
    public class DateDiff : InShopBaseTagProvider { 
        private string _Value1 = string.Empty;
        private string _Value2 = string.Empty;
        private string _DatePart = string.Empty;

        [Category("Data")]
        [Bindable(false)]
        public string Value1
        {
            set
            {
                _Value1 = value;
            }
            get
            {
                return _Value1;
            }
        }

        [Category("Data")]
        [Bindable(false)]
        public string Value2
        {
            set
            {
                _Value2 = value;
            }
            get
            {
                return _Value2;
            }
        }

        [Category("Data")]
        [Bindable(false)]
        public string DatePart
        {
            set
            {
                _DatePart = value;
            }
            get
            {
                return _DatePart;
            }
        }
    }
	#endregion


    #region DatePart
    /// <summary>
    /// The markup name in ToolboxData is DatePart, while the class is GetDatePart.
    /// </summary>
    [ToolboxData("<{0}:DatePart runat=server></{0}:DatePart>")]
    public class GetDatePart : InShopBaseTagProvider { 
        private string _Value  = string.Empty;
        private string _DatePart  = string.Empty;

        [Category("Data")]
        [Bindable(false)]
        public string Value
        {
            set
            {
                _Value = value;
            }
            get
            {
                return _Value;
            }
        }

        [Category("Data")]
        [Bindable(false)]
        public string DatePart
        {
            set
            {
                _DatePart = value;
            }
            get
            {
                return _DatePart;
            }
        }
    }
	#endregion

	#region IncludeTemplate
	/// <summary>
	/// Adds optional HTML comment margins around whatever the base IncludeTagProvider adds in
	/// CreateChildControls.
	/// </summary>
	[ToolboxData("<{0}:IncludeTemplate runat=server />")]
	public class IncludeTemplate : IncludeTagProvider , IPropertyListProvider
	{
		/// <summary>
		/// Vraci true jestlize je na strance treba vypisovat HTML komentare okolo templatu.
		/// </summary>
		/// <returns></returns>
		private bool canShowMargins()
		{
            // Margins are off whenever SM, its Page or its Request is null, so this cannot
            // dereference a missing request.
            if (SM != null && SM.Page != null && SM.Page.Request != null)
                return SM.ShowTemplatesEnabled;
            else
				return false;
        }

        protected override void CreateChildControls()
        {
            bool showMargins = canShowMargins();
            // The start time is taken before base.CreateChildControls, so the reported duration
            // covers the base inclusion work.
            System.DateTime timeStarted = DateTime.Now;

            base.CreateChildControls();

            if (showMargins) {
                // The start comment is inserted at index 0 so it precedes the content already
                // added by the base call; the closing comment is appended after it.
                Literal startTemplateMargin = new Literal();
                startTemplateMargin.Text = "<!-- including template \"" + UsedTemplatePath + "\" -->";
                // 20100330: presunuto pred vlozeny template 
                this.Controls.AddAt(0, startTemplateMargin);

                Literal closeTemplateMargin = new Literal();
                // The duration is the TimeSpan's default text, e.g. "00:00:00.0123456" for about
                // 12 ms.
                var timeElapsed = DateTime.Now - timeStarted;
                closeTemplateMargin.Text = "<!-- end template \"" + UsedTemplatePath + "\", duration: " + timeElapsed.ToString() + " -->";
                this.Controls.Add(closeTemplateMargin);
            }
        }
    }
	#endregion IncludeTemplate

	#region Evaluate
	[ToolboxData("<{0}:Evaluate runat=server></{0}:Evaluate>")]
	public class Evaluate : EvaluateTagProvider
	{
		/// <summary>
		/// Only sets the inherited _boolResult to false at construction; all other behaviour comes
		/// from EvaluateTagProvider.
		/// </summary>
		public Evaluate()
		{
			_boolResult = false;			
		}
	}
	#endregion Evaluate

	#region CallTemplate v2
	/// <summary>
	/// Funguje v podstate stejne jako IncludeTemplate, ale umoznuje predavat uvnitr templatu parametry. 
	/// V parametrech se predavaji dve pole:
	/// - parameters. Retezce ve tvaru nazevParametru=hodnotaParametru, oddelene strednikem, napr.: Param1=Hallo World;Param2=abraka dabra
	/// - attributes. Atributy tagu. Priklad:
	/// &lt;shop:callTemplate id=includeTemplate1 templatePath="/templates/header.html" 
	///      Param1="&lt;shop:getText text='products-link-title' /&gt;" 
	///      Param2="" /&gt;
	/// </summary>
	[ToolboxData("<{0}:CallTemplate runat=server Param1=Value1 />")]
	public class CallTemplate : Evaluate, ICalledTemplate, IIncludedTemplate, IPropertyListProvider
	{
		/// <summary>
		/// The collection found under "CallTemplateParameters" before this tag published its own;
		/// it is restored there afterwards so following tags see the outer call's values.
		/// </summary>
		private System.Web.UI.AttributeCollection _parentParameters;
		/// <summary>
		/// Built once by InitParameters; null means not yet initialised, which InitParameters uses
		/// as its guard.
		/// </summary>
		private System.Web.UI.AttributeCollection _currentParameters;
		private string _templatePath;

		[
			Bindable(true),
			ParsingType(ParseType.ShopTag),
			Category("Data")
		]
		public virtual string TemplatePath 
		{ 
			get 
			{
				// Returns the stored value lower-cased; getTemplatePath overwrites the field with
				// the value from SM.GetTagParams.
				return _templatePath.ToLower();
			} 
			set 
			{ 
				_templatePath = value;
			} 
		}

		public override ControlCollection Controls
		{
			get
			{
				// Any read of Controls forces child creation first, so callers always see the
				// template's content rather than an empty collection.
				this.EnsureChildControls();
				return base.Controls;
			}
		}

		/// <summary>
		/// When true, .ascx templates are rendered to plain text with markup stripped instead of
		/// being loaded as controls.
		/// </summary>
		private bool _Truncate = false;

		[NotParseable(true), Bindable(true), Category("Data")]
		public bool Truncate
		{
			set { _Truncate = value; }
			get { return _Truncate; }
		}

		/// <summary>
		/// doCreateChildControls treats values of 0 or less as 3 and caps larger values at 100.
		/// </summary>
		private int _maxNestingLevel = 3;

		public int MaxNestingLevel
		{
			set { _maxNestingLevel = value; }
			get { return _maxNestingLevel; }
		}

		/// <summary>
		/// Builds the children during Init, so the template's controls exist before later page
		/// events.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			// Create Controls
			EnsureChildControls();
		}

		[Browsable(false)]
		public System.Web.UI.AttributeCollection CurrentParameters
		{
			get
			{
				// Null until InitParameters has run.
				return _currentParameters;
			}
		}

		[Browsable(false)]
		public System.Web.UI.AttributeCollection ParentParameters
		{
			get
			{
				return _parentParameters;
			}
		}

		/// <summary>
		/// Vraci true jestlize je na strance treba vypisovat HTML komentare okolo templatu.
		/// </summary>
		/// <returns></returns>
		private bool canShowMargins()
		{
			// Any exception while reading SM turns into false, so a margin check never breaks
			// child creation.
			try
			{
                if (SM != null)
                    return SM.ShowTemplatesEnabled;
                else
                    return false;
            }
			catch  {
                    return false;
            }
        }

		protected override void CreateChildControls()
		{
			((Control)this).Controls.Clear();

			// Margins are checked again inside doCreateChildControls; this local copy is not used
			// further in this method.
			bool showMargins = canShowMargins();
			System.DateTime timeStarted = DateTime.Now;

			// Must run before the save below, because it reads the parent collection from the same
			// cache key that the save then overwrites.
			InitParameters();

			// ulozi params a attributes predchoziho CallTemplate
			SM.SaveDataToPageCache("CallTemplateParameters", _currentParameters);

			// The finally block restores the parent collection even if creation throws, so sibling
			// tags after this one do not inherit this call's parameters.
			try
			{
				doCreateChildControls();
			}
			finally
			{
				SM.SaveDataToPageCache("CallTemplateParameters", _parentParameters);
			}
		}

		private void InitParameters() {
			// getCurrentParameters never returns null, so after the first call this block is
			// skipped.
			if(_currentParameters == null)
			{
				// The as-cast yields null when the key is absent or holds another type; no
				// parameters are then inherited.
				_parentParameters = SM.LoadDataFromPageCache("CallTemplateParameters") as System.Web.UI.AttributeCollection;

				_currentParameters = getCurrentParameters();
			}
		}

		/// <summary>
		/// The resolved path from doCreateChildControls; while it is null or empty, OnBubbleEvent
		/// and Render skip the timing counter.
		/// </summary>
		private string _usedTemplatePath;

		/// <summary>
		/// Publishes this call's parameters and sets SM.CurrentTemplate to the raw tag value while
		/// the event bubbles, so handlers inside the template see this call's context; the previous
		/// CurrentTemplate is restored in finally.
		/// </summary>
		protected override bool OnBubbleEvent(object source, EventArgs args)
		{
			var sw = Stopwatch.StartNew();

			// Decided before any work, so the counter is fed only when a template path was
			// resolved.
			bool doTimeCounting = !string.IsNullOrEmpty(_usedTemplatePath);

			InitParameters();

			var prevTemplate = SM.CurrentTemplate;
			SM.CurrentTemplate = _templatePath;

			SM.SaveDataToPageCache("CallTemplateParameters", _currentParameters);

			try
			{
				return base.OnBubbleEvent(source, args);
			}
			finally
			{
				SM.SaveDataToPageCache("CallTemplateParameters", _currentParameters);

				SM.CurrentTemplate = prevTemplate;

				sw.Stop();

				if (doTimeCounting)
					SM.IncTimeOfTemplateCounter(_usedTemplatePath, new TemplateTagCounterArgs(false, sw.Elapsed, false));
			}
		}

		/// <summary>
		/// Rendering runs after CreateChildControls has already restored the parent collection, so
		/// the parameters are published again here for tags that read them during rendering.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			var sw = Stopwatch.StartNew();

			bool doTimeCounting = !string.IsNullOrEmpty(_usedTemplatePath);

			InitParameters();

			var prevTemplate = SM.CurrentTemplate;
			SM.CurrentTemplate = _templatePath;

			SM.SaveDataToPageCache("CallTemplateParameters", _currentParameters);

			try
			{
				base.Render(writer);
			}
			finally
			{
				// Restores the parent collection and the previous CurrentTemplate even if
				// rendering throws.
				SM.SaveDataToPageCache("CallTemplateParameters", _parentParameters);

				SM.CurrentTemplate = prevTemplate;

				sw.Stop();

				if (doTimeCounting)
					SM.IncTimeOfTemplateCounter(_usedTemplatePath, new TemplateTagCounterArgs(false, sw.Elapsed, false));
			}
		}

		/// <summary>
		/// Merges three sources in order, with later keys overwriting earlier ones: parent
		/// parameters, then Params pairs, then evaluated attributes. All keys are lower-cased.
		/// Example: parent {title=A}, Params "Title=B;x=1" and attribute y="2" give {title=B, x=1,
		/// y=2}. With no Params and no attributes the result is empty, and nothing is inherited.
		/// </summary>
		private System.Web.UI.AttributeCollection getCurrentParameters() {
			System.Web.UI.AttributeCollection collection = new System.Web.UI.AttributeCollection(new StateBag());

			if (!string.IsNullOrEmpty(Params) || (Attributes != null && Attributes.Count > 0)) {
				if (_parentParameters != null) {
					foreach (object parentParameterObj in _parentParameters.Keys) {
						string parentParameter = (string)parentParameterObj;
						// The parent value is looked up with the lower-cased key, which matches
						// how keys are stored by this method.
						collection.Add(parentParameter.ToLower(),
										_parentParameters[parentParameter.ToLower()]);
					}
				}
				if (!string.IsNullOrEmpty(Params)) {
					// Both ';' and '&' separate pairs, so "a=1;b=2" and "a=1&b=2" parse the same
					// way; a value containing either character is split there, and empty pieces
					// from a trailing separator still reach SplitNameValue.
					string[] parsedArgs = Params.Split(new char[] { ';', '&' });

					foreach (string arg in parsedArgs) {
						string[] val = StaticFunctions.SplitNameValue(arg);
						collection[val[0].ToLower()] = val[1];
					}
				}

				var attrs = Attributes;
				if (attrs != null) {
					foreach (object keyObj in attrs.Keys) {
						string key = (string)keyObj;
						string value = attrs[key.ToLower()];

						// Each attribute name is registered as a Parameter variable with the
						// caching context when one exists, before its value is evaluated.
						if (SM.TagCachingContext != null)
							SM.TagCachingContext.SetVariable(key, EnumVariableTypeForCachingContext.Parameter);

						// Attributes holding shop markup, such as Param1="<shop:getText .../>",
						// are replaced by their parsed result, so the template receives text
						// rather than markup.
						value = evaluateParameter(value);

						collection[key.ToLower()] = value;
					}
				}
			}

			return collection;
		}

		private string evaluateParameter(string value) {
			// The "shop:" test ignores case; null and plain values are returned unchanged. A null
			// parse result gives null, and a non-string result gives its ToString text.
			if (value != null && value.IndexOf("shop:", StringComparison.OrdinalIgnoreCase) > -1) {
				Parser parser = new Parser(SM.Infrastructure);

				object val = parser.Parse(value);
				if (val == null)
					return null;
				if (val is string)
					return (string)val;
				return val.ToString();
			}
			return value;
		}

		// Nadefinovany uzivatelem...
		/// <summary>
		/// 
		/// Posila se kvuli tomu, aby se mohla vlozit do vnitrku templatu.
		/// </summary>
		protected override void ProcessTagResult(object tagResult)
		{
			// tady je to prepsano
		}

		/// <summary>
		/// Vraci cestu k templatu, ktere se ma includnout.
		/// </summary>
		/// <returns></returns>
		protected string getTemplatePath()
		{
			// Reads TemplatePath from SM.GetTagParams rather than from the property and stores it
			// in _templatePath. An empty value returns an empty string; an exception is passed to
			// SM.SetLastError and the method then returns the path resolved so far, possibly
			// empty.
			string templatePath = string.Empty;

			InShopModuleParametersTable tagParams = SM.GetTagParams(this);

			try
			{
				this._templatePath = string.Empty;

				if (tagParams.ContainsKey("TemplatePath"))
					this._templatePath = (string)tagParams["TemplatePath"];

				// Pokud TemplatePath existuje..
				if (this._templatePath.Length > 0)
				{
					// Resolved with the TemplateUserControl position against
					// SM.ActualTemplateSetDirectory.
					templatePath = SM.GetTemplatePath(_templatePath, Quaretix.InShop.Misc.GlobalConstants.TemplatePosition.TemplateUserControl,
						SM.ActualTemplateSetDirectory);
				}
				else
				{
					return string.Empty;
				}
			}
			catch (Exception ex)
			{
				SM.SetLastError(ex);
			}

			return templatePath;
		}

		protected void doCreateChildControls()
		{
			// Sets SM.CurrentTemplate and pushes onto SM.TemplateChain for the time the template
			// is built; the finally block restores CurrentTemplate and pops the chain.
			string prevCurrentTemplate = SM.CurrentTemplate;

			string templatePath = string.Empty;

			try
			{
				var now = DateTime.Now;
				templatePath = getTemplatePath();
				_usedTemplatePath = templatePath;
				SM.CurrentTemplate = templatePath;
				// Pushed even when templatePath is empty, so the Pop in finally has a matching
				// entry.
				SM.TemplateChain.Push(templatePath);

				var sw = Stopwatch.StartNew();
				bool templateNotFound = false;

				if (!string.IsNullOrEmpty(templatePath))
				{
					string actualPath = this.Page.Server.MapPath(templatePath);

					// Example: MaxNestingLevel 0 becomes 3, 500 becomes 100, and 5 stays 5.
					int maxNestingLevel = this._maxNestingLevel > 0 ? this._maxNestingLevel : 3;
					maxNestingLevel = Math.Min(maxNestingLevel, 100);

					bool showMargins = canShowMargins();

					if (showMargins)
					{
						Literal startTemplateMargin = new Literal();
						startTemplateMargin.Text = "<!-- calling template \"" + templatePath + "\" -->";
						this.Controls.Add(startTemplateMargin);
					}

					// A missing file sets templateNotFound, which is reported to
					// SM.IncTemplateCounter after the branches.
					if (File.Exists(actualPath))
					{
						if (!MaxIncludedCountExceeded(templatePath, maxNestingLevel))
						{
							switch (Path.GetExtension(actualPath).ToLower())
							{
								case ".ascx":
									if (!Truncate)
									{
										// Page.LoadTemplate may compile the .ascx; a load slower
										// than 200 ms is logged with the template path.
										var compileWatch = Stopwatch.StartNew();
										ITemplate loadedTemplate = Page.LoadTemplate(templatePath);

										if (compileWatch.ElapsedMilliseconds > 200) {
											SM.LogToDB("Templates compilated, time: " + compileWatch.Elapsed + ", template: " + templatePath);
										}
										if (loadedTemplate != null)
										{ // kdyz nelze template nacist (nesplnene varovani v log)
											// IncludeContainer stamps the resolved path onto the
											// container, which is what MaxIncludedCountExceeded
											// looks for when this template is nested again.
											Container includedTemplate = new Container();
											loadedTemplate.InstantiateIn(includedTemplate);
											IncludeContainer(includedTemplate, templatePath);
										}

									}
									else
									{

										// Truncate path: reads the file as UTF-8, removes CRLF
										// pairs, renders it through SM.RenderFromString, deletes
										// everything matching <...>, and trims. Example:
										// "<b>Hi</b>" becomes "Hi".
										string strText = File.ReadAllText(this.Page.Server.MapPath(templatePath), Encoding.UTF8);

										strText = strText.Replace("\r\n", string.Empty);
										strText = SM.RenderFromString(strText);
										var removeHTMLRegex = new System.Text.RegularExpressions.Regex(@"<[^>]*>", System.Text.RegularExpressions.RegexOptions.Compiled);
										strText = removeHTMLRegex.Replace(strText, string.Empty).Trim();

										LiteralContainer container = new LiteralContainer();

										container.Text = strText;
										IncludeContainer(container, templatePath);
									}

									break;
								case ".html":
								case ".htm":
								case ".txt":

									// HTML and text files are parsed into controls at runtime. A
									// Container result is included with its path stamped on it;
									// any other control is added as it is.
									string includeString = StaticFunctions.GetHtml(this.Page.Server.MapPath(templatePath));
									includeString = includeString.Trim();

									Control cont = this.Page.ParseControl(includeString);

									if (cont is Container)
									{
										IncludeContainer(cont as Container, templatePath);
									}
									else
									{
										this.Controls.Add(cont);
									}

									break;
								case ".gif":
								case ".jpg":
								case ".jpeg":
								case ".bmp":
								case ".tiff":
									// Image files are not read; an Image control points at the
									// virtual path and uses the file name as its alternate text
									// and tooltip.
									Image img = new Image();
									img.ImageUrl = templatePath;
									img.AlternateText = Path.GetFileName(templatePath);
									img.ToolTip = Path.GetFileName(templatePath);
									this.Controls.Add(img);
									break;
								// Any other extension adds nothing, apart from margins.
								default:
									break;
							}

							if (showMargins)
							{
								Literal closeTemplateMargin = new Literal();
								// Measured from the time captured at the start of the try block,
								// so path resolution is included in the duration.
								var timeElapsed = DateTime.Now - now;
								closeTemplateMargin.Text = "<!-- end template \"" + templatePath + "\", duration: " + timeElapsed.ToString() + " -->";
								this.Controls.Add(closeTemplateMargin);
							}
						}
						else
						{
							if (showMargins)
							{
								Literal tooManyIncludedTemplates = new Literal();

								// This message uses the lower-cased TemplatePath tag value, not
								// the resolved path.
								tooManyIncludedTemplates.Text = "<!-- cannot include template \"" + this.TemplatePath + "\", max nesting level=" + maxNestingLevel + " exceeded -->";
								this.Controls.Add(tooManyIncludedTemplates);

							}
						}
					} else
					{
						templateNotFound = true;

						if (showMargins)
						{
							Literal templateNotFoundMargin = new Literal();

							templateNotFoundMargin.Text = "<!-- template not found: \"" + this.TemplatePath + "\" -->";
							this.Controls.Add(templateNotFoundMargin);

						}
					}
				}
				// The counter is updated on every path that does not throw, including an empty
				// templatePath.
				sw.Stop();
				var tagCountArgs = new TemplateTagCounterArgs(false, sw.Elapsed, templateNotFound);
				SM.IncTemplateCounter(_usedTemplatePath, tagCountArgs);
			}
			catch (Exception ex)
			{
				// Errors are shown inline as a literal instead of propagating; the exception
				// message is HTML-encoded.
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("Error in template {0}:<br />", templatePath);
				sb.AppendLine(HttpUtility.HtmlEncode(ex.Message));

				var el = new LiteralControl(sb.ToString());
				Controls.Add(el);

			}
			finally
			{
				SM.CurrentTemplate = prevCurrentTemplate;
				SM.TemplateChain.Pop();
			}
		}

		/// <summary>
		/// Walks up from this control, counting each control that implements IIncludedTemplate and
		/// whose TemplatePath equals strTemplatePath, ignoring case. It returns true once the count
		/// reaches maxCount. Example: with maxCount 3, two matching ancestors give false and a
		/// third gives true.
		/// </summary>
		private bool MaxIncludedCountExceeded(string strTemplatePath, int maxCount)
		{
			Control container = this;
			int hitCount = 0;

			while (true) {
				container = FindParentContainerByTemplatePath(container, strTemplatePath);
				if (container == null) {
					return false;
				}

				hitCount++;
				if (hitCount >= maxCount)
					return true;

				// The search resumes above the last hit, so the same control is never counted
				// twice.
				container = container.Parent;
			}
		}

		/// <summary>
		/// Recursive; it checks the given control itself first and returns null after passing the
		/// root.
		/// </summary>
		public static Control FindParentContainerByTemplatePath(Control control, string templatePath) {
			if (control == null)
				return control;

			var iControlWithTemplate = control as IIncludedTemplate;
			if (iControlWithTemplate != null
				&& iControlWithTemplate.TemplatePath != null
				&& iControlWithTemplate.TemplatePath.Equals(templatePath, StringComparison.OrdinalIgnoreCase)) {
				return control;
			}

			return FindParentContainerByTemplatePath(control.Parent, templatePath);
		}

		private void IncludeContainer(System.Web.UI.Control container, string path) {
			// Relies on every container passed here implementing IIncludedTemplate, because the
			// as-cast result is used without a null check.
			IIncludedTemplate cc = container as IIncludedTemplate;
			cc.TemplatePath = path;
			this.Controls.Add(container);
		}

	}
	#endregion CallTemplate v2

    #region GetTemplateParameter
    /// <summary>
    /// Holds only a Parameter name, with no default value (null).
    /// </summary>
    public class GetTemplateParameter : InShopBaseTagProvider, IPropertyListProvider {
        private string _Parameter;

        public string Parameter
        {
            set
            {
                _Parameter = value;
            }
            get
            {
                return _Parameter;
            }
        }
    }
    #endregion GetTemplateParameter

	#region IncludeHeader
	/// <summary>
	/// The five Include* position classes differ only in the default TemplatePosition they return;
	/// all their margin behaviour comes from IncludeTemplate.
	/// </summary>
	[ToolboxData("<{0}:IncludeHeader runat=server />")]
    public class IncludeHeader : IncludeTemplate
    {
        /// <summary>
        /// The default is TemplateHeader; markup may set another position.
        /// </summary>
        private Quaretix.InShop.Misc.GlobalConstants.TemplatePosition _templatePosition = Quaretix.InShop.Misc.GlobalConstants.TemplatePosition.TemplateHeader;

        [NotParseable(true)]
        [Category("Data")]
        [Bindable(true)]
        public override Quaretix.InShop.Misc.GlobalConstants.TemplatePosition TemplatePosition
        {
            set
            {
                _templatePosition = value;
            }
            get
            {
                return _templatePosition;
            }
        }
    }
    #endregion IncludeHeader

    #region IncludeFooter
    /// <summary>
    /// Same shape as IncludeHeader, with TemplateFooter as the default.
    /// </summary>
    [ToolboxData("<{0}:IncludeFooter runat=server />")]
    public class IncludeFooter : IncludeTemplate
    {
        private Quaretix.InShop.Misc.GlobalConstants.TemplatePosition _templatePosition = Quaretix.InShop.Misc.GlobalConstants.TemplatePosition.TemplateFooter;

        [NotParseable(true)]
        [Category("Data")]
        [Bindable(true)]
        public override Quaretix.InShop.Misc.GlobalConstants.TemplatePosition TemplatePosition
        {
            set
            {
                _templatePosition = value;
            }
            get
            {
                return _templatePosition;
            }
        }
    }
    #endregion IncludeFooter

    #region IncludeLeftBar
    /// <summary>
    /// Same shape, with TemplateMenuLeft as the default.
    /// </summary>
    [ToolboxData("<{0}:IncludeLeftBar runat=server />")]
    public class IncludeLeftBar : IncludeTemplate
    {
        private Quaretix.InShop.Misc.GlobalConstants.TemplatePosition _templatePosition = Quaretix.InShop.Misc.GlobalConstants.TemplatePosition.TemplateMenuLeft;

        [NotParseable(true)]
        [Category("Data")]
        [Bindable(true)]
        public override Quaretix.InShop.Misc.GlobalConstants.TemplatePosition TemplatePosition
        {
            set
            {
                _templatePosition = value;
            }
            get
            {
                return _templatePosition;
            }
        }
    }
    #endregion IncludeLeftBar

    #region IncludeMainBar
    /// <summary>
    /// Same shape, with TemplateMainBar as the default.
    /// </summary>
    [ToolboxData("<{0}:IncludeMainBar runat=server />")]
    public class IncludeMainBar : IncludeTemplate
    {
        private Quaretix.InShop.Misc.GlobalConstants.TemplatePosition _templatePosition = Quaretix.InShop.Misc.GlobalConstants.TemplatePosition.TemplateMainBar;

        [NotParseable(true)]
        [Category("Data")]
        [Bindable(true)]
        public override Quaretix.InShop.Misc.GlobalConstants.TemplatePosition TemplatePosition
        {
            set
            {
                _templatePosition = value;
            }
            get
            {
                return _templatePosition;
            }
        }
    }
    #endregion IncludeMainBar

    #region IncludeRightBar
    /// <summary>
    /// Same shape, with TemplateMenuRight as the default.
    /// </summary>
    [ToolboxData("<{0}:IncludeRightBar runat=server />")]
    public class IncludeRightBar : IncludeTemplate
    {
        private Quaretix.InShop.Misc.GlobalConstants.TemplatePosition _templatePosition = Quaretix.InShop.Misc.GlobalConstants.TemplatePosition.TemplateMenuRight;

        [NotParseable(true)]
        [Category("Data")]
        [Bindable(true)]
        public override Quaretix.InShop.Misc.GlobalConstants.TemplatePosition TemplatePosition
        {
            set
            {
                _templatePosition = value;
            }
            get
            {
                return _templatePosition;
            }
        }
    }
    #endregion IncludeRightBar

    #region Temp HTML...
    // Nadefinovany uzivatelem...

    [ControlBuilder(typeof(HtmlControlBuilder))]
    [ParseChildren(false), DefaultProperty("Text")]
    public class Html : InShopBaseTagProvider
    {
        /// <summary>
        /// Passes straight through to base.Text; the attributes only set how the designer and
        /// persister treat inner content.
        /// </summary>
        [Browsable(false)]
        [Bindable(true)]
        [NotParseable(true)]
        [PersistenceMode(PersistenceMode.EncodedInnerDefaultProperty)]
        [DefaultValue("")]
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

        /// <summary>
        /// Parsed children are not added as controls. Literal text is appended to Text, and any
        /// other child is run through SM.ProcessTag with its result appended. An exception from a
        /// child is swallowed, so that child contributes nothing.
        /// </summary>
        protected override void AddParsedSubObject(object obj)
        {
            string tempText = this.Text;

            if (obj is LiteralControl)
            {
                string literalContent = ((LiteralControl)obj).Text;

                tempText += "" + literalContent;
            }
            else
            {
                try
                {
                    // The cast assumes every non-literal child derives from InShopBaseTagProvider,
                    // which is what HtmlControlBuilder's filter lets through.
                    object res = base.SM.ProcessTag(((InShopBaseTagProvider)obj).Type,
                        SM.GetTagParams(obj));

                    if (res != null)
                    {
                        string strRes = res.ToString();

                        // Uvozovky musim zdvojit, pokud se nejedna o html element
                        if (!SafeHtml.IsHtml(strRes))
                        {
                            // Example: a non-HTML result of 5" screen becomes 5"" screen.
                            strRes = strRes.Replace("\"", "\"\"");
                        }

                        // Jedine pokud nejsou uvozovky jako html code.
                        if (!SafeHtml.IsHtmlTagAttrValue(tempText) && !SafeHtml.IsInHtmlTagAttrValue(tempText))
                            tempText += " " + strRes;
                        else
                            tempText += strRes;
                    }
                }
                catch (Exception)
                {
                }
            }

            this.Text = tempText;
        }
    }
    #endregion Html

    #region Head
    [ToolboxData("<{0}:Head runat=server></{0}:Head>")]
    public class Head : Html
    {
        /// <summary>
        /// The default is the string "false", not a bool.
        /// </summary>
        private string _AtStart = "false";

        public string AtStart
        {
            set
            {
                _AtStart = value;
            }
            get
            {
                return _AtStart;
            }
        }
    }
    #endregion Head

    #region Html control builder

    /// <summary>
    /// Keeps only sub-builders with no control type or with a type strictly derived from
    /// InShopBaseTagProvider; all others are dropped silently. IsSubclassOf excludes
    /// InShopBaseTagProvider itself. Whitespace-only literals are not passed on.
    /// </summary>
    public class HtmlControlBuilder : ControlBuilder {

        public override void AppendSubBuilder(ControlBuilder subBuilder)
        {
            if (subBuilder.ControlType == null || subBuilder.ControlType.IsSubclassOf(typeof(InShopBaseTagProvider)))
            {
                base.AppendSubBuilder(subBuilder);
            }
            else
            {
            }
        }

        public override bool AllowWhitespaceLiterals()
        {
            return false;
        }
    }
    #endregion

    #region Text control builder

    /// <summary>
    /// Uses the same filter as HtmlControlBuilder but keeps whitespace literals, so spacing in the
    /// content is preserved.
    /// </summary>
    public class TextControlBuilder : ControlBuilder
    {
        public override void AppendSubBuilder(ControlBuilder subBuilder)
        {
            if (subBuilder.ControlType == null || subBuilder.ControlType.IsSubclassOf(typeof(InShopBaseTagProvider)))
            {
                base.AppendSubBuilder(subBuilder);
            }
            else
            {
            }
        }

        public override bool AllowWhitespaceLiterals()
        {
            return true;
        }
    }

    /// <summary>
    /// A Literal with nothing added.
    /// </summary>
    public class HtmlContent : Literal
    {
    }

    #endregion


    #region DefineBlock
    /// <summary>
    /// ParseChildren(true, "Block") makes the inner markup fill the Block template property instead
    /// of becoming child controls; Container is declared as its template container.
    /// </summary>
    [ToolboxData("<{0}:DefineBlock runat=server></{0}:DefineBlock>")]
    [ParseChildren(true, "Block")]
    [PersistChildren(false)]
    [DefaultProperty("Block")]
    public class DefineBlock : InShopBaseTagProvider, INamingContainer
    {
        private string _BlockName;

        [NotParseable(true), Category("Data"), Bindable(true)]
        public string BlockName
        {
            set
            {
                _BlockName = value;
            }
            get
            {
                return _BlockName;
            }
        }

        #region Blocks kolekce

        private ITemplate _Block = null;
        [PersistenceMode(PersistenceMode.EncodedInnerDefaultProperty)]
        [DefaultValue(null)]
        [TemplateContainer(typeof(Container))]
        [Browsable(false)]
        public ITemplate Block
        {
            set
            {
                _Block = value;
            }
            get
            {
                return _Block;
            }
        }

        #endregion
    }
    #endregion DefineBlock

    #region InsertBlock
    /// <summary>
    /// Carries only the BlockName to insert.
    /// </summary>
    [ToolboxData("<{0}:InsertBlock runat=server />")]
    public class InsertBlock : InShopBaseTagProvider
    {
        private string _BlockName;

        [NotParseable(true)]
        [Category("Data")]
        [Bindable(true)]
        public string BlockName
        {
            set
            {
                _BlockName = value;
            }
            get
            {
                return _BlockName;
            }
        }
    }
    #endregion InsertBlock

    #region IncludeInBlock
    /// <summary>
    /// Extends DefineBlock with AtStart, which defaults to null here, unlike Head's "false".
    /// </summary>
    [ToolboxData("<{0}:IncludeInBlock runat=server></{0}:IncludeInBlock>")]
    [ParseChildren(true, "Block")]
    [PersistChildren(false)]
    [DefaultProperty("Block")]
    public class IncludeInBlock : DefineBlock, INamingContainer
    {
        private string _AtStart;

        public string AtStart
        {
            set
            {
                _AtStart = value;
            }
            get
            {
                return _AtStart;
            }
        }
    }
    #endregion IncludeInBlock

    #region MailSubject
    /// <summary>
    /// Combines Html's text folding with TextControlBuilder, so whitespace literals in the subject
    /// reach AddParsedSubObject.
    /// </summary>
    [ControlBuilder(typeof(TextControlBuilder))]
    [ToolboxData("<{0}:MailSubject runat=server></{0}:MailSubject>")]
    public class MailSubject : Html
    {
    }
    #endregion MailSubject

    #region SetMailData
     [ToolboxData("<{0}:SetMailData runat=server></{0}:SetMailData>")]
    public class SetMailData : InShopBaseTagProvider
    {
        private string _Value;

        /// <summary>
        /// Value is marked ParsingType ShopTag, whereas many properties in this document carry
        /// NotParseable.
        /// </summary>
        [ParsingType(ParseType.ShopTag), Category("Data"), Bindable(true) ]
        public string Value
        {
            set
            {
                _Value = value;
            }
            get
            {
                return _Value;
            }
        }
    }
    
    #endregion SetMailData

}
