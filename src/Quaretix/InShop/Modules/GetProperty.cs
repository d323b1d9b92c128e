/*
 * Defines the item tag that PropertiesList names as its CollectionItem, so each property row is
 * rendered through it. It carries the settings that select and shape one property: name, ID,
 * unique ID, kind, mode, value ordering, change handler and paragraph option. Render and
 * CreateChildControls only call the base, so all processing happens in the base item provider.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop;
using Quaretix.InShop.BusinessLayer;
using System.Data.Common;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Modules
{
	[ToolboxData("<{0}:GetProperty runat=server />")]
    public class GetProperty : InshopBaseCollectionItemProvider, IPropertyListProvider
    {

        private string _Name;
		/// <summary>
		/// Parsed as an expression, so the name can be computed from other values; null until set.
		/// </summary>
		[Category("Data"), ParsingType(ParseType.Expression), Bindable(true)]
        public string Name
        { 
			get { return _Name; } 
			set { _Name = value;}
		}

        /// <summary>
        /// Null until set, as are propUID and kind; only _Mode starts as an empty string.
        /// </summary>
        private string propID;
		/// <summary>
		/// The ID, unique ID, kind and mode values are parsed as numbers although they are held as
		/// strings.
		/// </summary>
		[ParsingType(ParseType.Number), Bindable(true), Category("Data")]
        public string PropertyID 
        { 
			get { return propID; } 
			set { propID = value;}
		}

        private string propUID;
		[Bindable(true), ParsingType(ParseType.Number), Category("Data")]
        public string PropertyUniqueID 
        { 
			get { return propUID; } 
			set { propUID = value;}
		}

        private string kind;
		[Category("Data"), ParsingType(ParseType.Number), Bindable(true)]
        public string Kind
        {
            get { return kind; }
            set { kind = value; }
        }

        private string _Mode = string.Empty;
		[ParsingType(ParseType.Number), Bindable(true), Category("Data")]
        public string Mode
        { 
			get { return _Mode; } 
			set { _Mode = value;}
		}

        protected override void Render(HtmlTextWriter output)
        {
            base.Render(output);
        }

        /// <summary>
        /// Carries no ParsingType or Bindable attribute, unlike the selection settings above; null
        /// until set.
        /// </summary>
        private string valueOrdering;
        public string ValueOrdering
        {
            get { return valueOrdering; }
            set { valueOrdering = value; }
        }

		protected override void CreateChildControls()
		{
			base.CreateChildControls();
		}

		private string _OnChange = string.Empty;
		/// <summary>
		/// Parsed as an expression, so a change handler can be built from other values.
		/// </summary>
		[Bindable(true), ParsingType(ParseType.Expression)]
		public string OnChange
		{
			get {return _OnChange;}
			set {_OnChange = value;}
		}

		/// <summary>
		/// Null when not set, matching DoHtmlParagraph on GetProduct.
		/// </summary>
		private string doHtmlParagraph;
		[Category("Data"), Bindable(true)]
		public string DoHtmlParagraph
		{
			get { return doHtmlParagraph; }
			set { doHtmlParagraph = value; }
		}
    }
}
