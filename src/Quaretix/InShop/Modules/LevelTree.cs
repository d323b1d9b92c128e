using System.Data;
using System.Web;
using System.ComponentModel;
using System.Web.UI;

using Quaretix.InShop;
using Quaretix.InShop.ShopManager;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules
{
	/// <summary>
	///  Kontrola strom pro panel s kategoriemi. Tuto kontrolu predavat v parametru cajk InLevelTreePath. Kazda
	///  uroven odpovida jedi uzlu stromu od korene.
	/// </summary>
	[ToolboxData("<{0}:LevelTree runat=server></{0}:LevelTree>")]
	public class LevelTree: InshopBaseTree , INamingContainer
	{
		/// <summary>
		/// Identifikator korenove urovne menu.
		/// </summary>
		private int _IDRootLevel ;
		/// <summary>
		/// Hloubka zanoreni kategorii.
		/// </summary>
		private int _DepthLevel ;
		/// <summary>
		/// Priznak pro prikazovani poctu prvku v urovni
		/// </summary>
		private bool _ItemsCount ;

		/// <summary>
		/// Jmeno stromu pro filtr.
		/// </summary>
		public override string TreeName
		{
			// Must match the name the filter expects for this tree, and matches
			// LevelMenu.MenuName.
			get{return "LevelTree";}
		}
		#region Properties
		/// <summary>
		/// Unlike LevelMenu, these fields have no "not set" marker, so an unset level or depth
		/// reads as 0.
		/// </summary>
		[NotParseable(true)]
		[Category("Data")]
		[DisplayName("IDRootLevel")]
		[Bindable(true)]
		public int IDRootLevel
		{
			get {return _IDRootLevel;}
			set {_IDRootLevel = value;}
		}
		[NotParseable(true)]
		[Category("Data")]
		[DisplayName("DepthLevel")]
		[Bindable(true)]
		public int DepthLevel
		{
			get {return _DepthLevel;}
			set {_DepthLevel = value;}
		}
		/// <summary>
		/// Plain bool here, so there is no "not set" state as there is in LevelMenu.
		/// </summary>
		[NotParseable(true)]
		[Category("Data")]
		[DisplayName("ItemsCount")]
		[Bindable(true)]
		public bool ItemsCount
		{
			get {return _ItemsCount;}
			set {_ItemsCount = value;}
		}
		private bool _ItemsCountSubLevelsInclude = false;
		[NotParseable(true)]
		[Category("Data")]
		[DisplayName("ItemsCountSubLevelsInclude")]
		[Bindable(true)]
		public bool ItemsCountSubLevelsInclude
		{
			get {return _ItemsCountSubLevelsInclude;}
			set {_ItemsCountSubLevelsInclude = value;}
		}
		#endregion
		protected override string GetTreeNodeName(TreeItem treeItem) 
		{
			return (string) treeItem.Dataobject.GetValue("Name");
		}

		/// <summary>
		/// Building the children before any access means callers never see an empty collection just
		/// because CreateChildControls has not run yet.
		/// </summary>
		public override ControlCollection Controls
		{
			get
			{
				EnsureChildControls();
				return base.Controls;
			}
		}
		#region override
		protected override void Render(HtmlTextWriter output)
		{
			base.Render (output);
		}
		#endregion
	}
}
