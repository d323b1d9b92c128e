/*
 * Declares the markup settings for a single product item tag: product ID, catalogue number, URL
 * parameters, canonical URL, price list, level, language and formatting switches. Each setting is
 * a plain string stored as given. No logic lives here; the InshopBaseCollectionItemProvider base
 * and the IPropertyListProvider contract decide how the values are consumed.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop;
using Quaretix.InShop.BusinessLayer;
using System.Data.Common;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Modules
{
	[ToolboxData("<{0}:c runat=server />")]
	public class GetProduct : InshopBaseCollectionItemProvider, IPropertyListProvider
    {
        /// <summary>
        /// Defaults to the literal text "empty", not an empty string, so an unset value is neither
        /// null nor blank.
        /// </summary>
        private string _IncludeGeneral = "empty";
		[Category("Data"), Bindable(true)]
        public string IncludeGeneral
        {
            get { return _IncludeGeneral; }
            set { _IncludeGeneral = value; }
        }
		private string _UrlParams = string.Empty;
		[Category("Data"), Bindable(true)]
        public string UrlParams
        {
            get { return _UrlParams; }
            set { _UrlParams = value; }
        }
		private string _UrlCanonical = String.Empty;
		[Bindable(true), Category("Data")]
		public string UrlCanonical {
			get { return _UrlCanonical; }
			set { _UrlCanonical = value; }
		}
		/// <summary>
		/// Only forwards to the base property and adds no behaviour.
		/// </summary>
		public override string ParentCollectionType {
			get { return base.ParentCollectionType; } 
			set { base.ParentCollectionType = value; }
		}

        /// <summary>
        /// The backing field is named _IDProduct while the public property is ProductID; both
        /// default to an empty string.
        /// </summary>
        private string _IDProduct = string.Empty;
		[Category("Data"), Bindable(true)]
        public string ProductID 
        {
			get { return _IDProduct; } 
			set { _IDProduct = value; }
		}

        private string _CatalogueNumber = String.Empty;
		[Bindable(true), Category("Data")]
        public string CatalogueNumber
        {
			get { return _CatalogueNumber; } 
			set { _CatalogueNumber = value; }
		}

		/// <summary>
		/// Unlike the URL, ID and catalogue settings, this field and FormatEnabled and LangCode
		/// below start as null when markup does not set them.
		/// </summary>
		private string doHtmlParagraph;
		[Category("Data"), Bindable(true)]
		public string DoHtmlParagraph {
			get { return doHtmlParagraph; }
			set { doHtmlParagraph = value; }
		}
		private string _PriceList = String.Empty;
        /// <summary>
        /// PriceList and IDLevel carry ParsingType(ParseType.Expression) instead of the Bindable
        /// Data attributes used by the settings above.
        /// </summary>
        [ParsingType(ParseType.Expression)]
        public string PriceList
        {
			get { return _PriceList; } 
			set { _PriceList = value; }
		}

		private string _IDLevel = String.Empty;
        [ParsingType(ParseType.Expression)]
        public string IDLevel
        {
			get { return _IDLevel; } 
			set { _IDLevel = value; }
		}

        private string formatEnabled;
        public string FormatEnabled
        {
            get { return formatEnabled; }
            set { formatEnabled = value; }
        }

        private string langCode;
        public string LangCode
        {
            get { return langCode; }
            set { langCode = value; }
        }
	}
}
