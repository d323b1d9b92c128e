/*
 * Builds a product-level menu on InshopBaseMenu under the menu name "LevelTree". Each node's
 * caption is the data object's "Name" value, and its link is a "DoChangeLevel" URL that carries
 * the node's primary key as LevelID. Four configuration properties hold the root level, the depth
 * and two item-count flags. They start at int.MinValue or InShopBoolean.None until markup or
 * binding assigns them. GetAdvancedTagInfo describes the tag and those four parameters, with
 * sample values, for code that reads tag metadata.
 */
using System.Web;
using System.ComponentModel;
using Quaretix.InShop;
using Quaretix.InShop.Modules;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.ShopManager;
using System.Web.UI;
using System.Data;
using System.Collections;
namespace Quaretix.InShop.Modules
{
	[ToolboxData("<{0}:LevelMenu runat=server></{0}:LevelMenu>")]
	public class LevelMenu : InshopBaseMenu, IInShopAdvancedTag
	{
		#region Properties
		public override string MenuName{get{return  "LevelTree"; }}

		/// <summary>
		/// Starts at int.MinValue until markup or binding assigns a level.
		/// </summary>
		private int _IDRootLevel = int.MinValue;
		[NotParseable(true)]
		[Category("Data")]
		[DisplayName("IDRootLevel")]
		[Bindable(true)]
		public int IDRootLevel
		{
			get 
			{
				return _IDRootLevel;
			}
			set 
			{
				_IDRootLevel = value;
			}
		}
		/// <summary>
		/// Also starts at int.MinValue until it is set.
		/// </summary>
		private int _DepthLevel = int.MinValue;
		[NotParseable(true)]
		[Category("Data")]
		[DisplayName("DepthLevel")]
		[Bindable(true)]
		public int DepthLevel
		{
			get 
			{
				return _DepthLevel;
			}
			set 
			{
				_DepthLevel = value;
			}
		}
		/// <summary>
		/// Starts at InShopBoolean.None rather than an explicit true or false.
		/// </summary>
		private InShopBoolean _ItemsCount = InShopBoolean.None;
		[NotParseable(true)]
		[Category("Data")]
		[DisplayName("ItemsCount")]
		[Bindable(true)]
		public InShopBoolean ItemsCount
		{
			get 
			{
				return _ItemsCount;
			}
			set 
			{
				_ItemsCount = value;
			}
		}
		private InShopBoolean _ItemsCountSubLevelsInclude = InShopBoolean.None;
		[NotParseable(true)]
		[Category("Data")]
		[DisplayName("ItemsCountSubLevelsInclude")]
		[Bindable(true)]
		public InShopBoolean ItemsCountSubLevelsInclude
		{
			get 
			{
				return _ItemsCountSubLevelsInclude;
			}
			set 
			{
				_ItemsCountSubLevelsInclude = value;
			}
		}
		#endregion
		protected override string GetTreeNodeName(TreeItem treeItem) 
		{
			// Direct cast: a null value gives null, and a value that is not a string throws
			// InvalidCastException.
			return (string) treeItem.Dataobject.GetValue("Name");
		}
		
		/// <summary>
		/// Example: a node whose primary key is 42 gets the URL that UrlBuilder makes for
		/// "DoChangeLevel" with LevelID=42.
		/// </summary>
		public override string SetUrl(TreeItem item)
		{
			Hashtable additionalParams= new Hashtable() ;
			// The table is new on each call, so Add never meets a duplicate key.
			additionalParams.Add("LevelID" , item.Dataobject.PrimaryKey);	
			UrlBuilder mb = new UrlBuilder("DoChangeLevel" , additionalParams) ;
			return mb.Url;
		}

		#region IInShopAdvancedTag Members

		/// <summary>
		/// A new info object is built on every call, so callers never share or change a cached
		/// instance.
		/// </summary>
		public InShopAdvancedTagInfo GetAdvancedTagInfo()
		{
			InShopAdvancedTagInfo ti = new InShopAdvancedTagInfo("LevelMenu", "Menu zobrazující kategorie zboží", 1);
			
			// Each parameter gets one sample value, here true; the sample values for the others
			// follow: false, 3 and 500.
			InShopAdvancedTagParamInfo tpi = new InShopAdvancedTagParamInfo("ItemsCount", "Příznak pro zobrazování počtu výrobků v kategorii");
			tpi.ParamValues.Add(new InShopAdvancedTagParamValueInfo(true,1));
			ti.TagParams.Add(tpi);

			tpi = new InShopAdvancedTagParamInfo("ItemsCountSubLevelsInclude", "Příznak pro zobrazování počtu vyrobku včetně subkategorií");
			tpi.ParamValues.Add(new InShopAdvancedTagParamValueInfo(false,1));
			ti.TagParams.Add(tpi);

			tpi = new InShopAdvancedTagParamInfo("DepthLevel", "Počet zobrazovaných úrovní");
			tpi.ParamValues.Add(new InShopAdvancedTagParamValueInfo(3,1));
			ti.TagParams.Add(tpi);
			
			tpi = new InShopAdvancedTagParamInfo("IDRootLevel", "Korenova uroven menu");
			tpi.ParamValues.Add(new InShopAdvancedTagParamValueInfo(500,1));
			ti.TagParams.Add(tpi);
			
			
			return ti;
		}

		#endregion
	}
}
