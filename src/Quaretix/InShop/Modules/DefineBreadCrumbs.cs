/*
 * Stores three strings, Titles, Links and Descriptions, set from markup or data binding, and adds
 * no logic beyond keeping them. During load it forces child controls to be created before handing
 * control to the base load handling.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

using Quaretix.InShop;
using Quaretix.InShop.ShopManager;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// Modul pro nastaveni mezivysledkuku drobecku pro jejich dalsi pouziti napriklad pro  pridani na konec cesty.
	/// </summary>
	[ToolboxData("<{0}:DefineBreadCrumbs runat=server />")]
	public class DefineBreadCrumbs: InShopBaseTagProvider
	{
		#region Atributes
		private string _Titles;
		private string _Links;
		private string _Descriptions;
		#endregion
		#region Properties
		/// <summary>
		/// Only Titles carries a ParsingType attribute (Literal); Links and Descriptions have none.
		/// </summary>
		[ParsingType(ParseType.Literal)]
		[Bindable(true)]
		[Category("Data")]
		public string Titles
		{
			get{return _Titles;}
			set{_Titles = value;}
		}
		[Bindable(true)]
		[Category("Data")]
		public string Links
		{
			get {return _Links;}
			set {_Links = value;}
		}
		[Bindable(true)]
		[Category("Data")]
		public string Descriptions
		{
			get{return _Descriptions;}
			set {_Descriptions = value;}
		}
		#endregion
		#region override
		protected override void OnLoad(EventArgs e)
		{
			// Child controls are built before base.OnLoad runs, so base load code already sees
			// them.
			EnsureChildControls();
			base.OnLoad (e);
		}
		protected override void CreateChildControls()
		{
			// Only delegates, so the child controls are whatever the base class creates.
			base.CreateChildControls ();
		}
		#endregion
	}
}
