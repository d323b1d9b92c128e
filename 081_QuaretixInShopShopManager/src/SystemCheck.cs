using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.ShopManager
{
	/// <summary>
	/// Controls how far view state is shared, from per-user session to each open tab. EachInstance
	/// needs the view instance request parameter so tabs do not share one state.
	/// </summary>
	public enum ViewStateEnum
	{
		/// <summary>
		/// jen v session daného uživatele
		/// </summary>
		SessionOnly = 0,

		/// <summary>
		/// rozlišení jednotlivých instancí - pro více tabů otevřených - aby sound dohromady, musí pouzivat pro state taky parametr 
		/// Request[Constants.ParamNames.ViewInstance]";
		/// </summary>
		EachInstance = 1,

		/// <summary>
		/// uloží si to do session navrch (=> na vyšší úroveň) - užitečné pro rozšiřitelnost podstránek učtu
		/// </summary>
		UpLevelSingle = 2
	}

	/// <summary>
	/// výsledky jak nám skončilo  provádění "systémové check akce"
	/// </summary>
	public enum EnumSystemCheckRunResult : int
	{
		/// <summary>
		/// check v Db Enum_SystemCheck nenalezen
		/// </summary>
		CHECKNOTFOUND = -200,

		/// <summary>
		/// check je v Db Enum_SystemCheck deaktivován - nebude se spouštět
		/// </summary>
		CHECKDEACTIVATED = -100,

		/// <summary>
		/// špatná kombinace intervalu cachování a příznaku "spustit jen jednou"
		/// </summary>
		SKIPPED = -10,

		/// <summary>
		/// akce není zpracována
		/// </summary>
		ACTIONMISSING = -2,

		/// <summary>
		/// akce je zasažena, ale výsledkem je selhání
		/// </summary>
		FAILED = -1,

		/// <summary>
		/// akce je zasažena a je provedena bez chyby
		/// </summary>
		SUCCESS = 1
	}

	/// <summary>
	/// Rozhraní pro shop host stránku, která je bud sama při sobě nebo Master host page (shopBlank.aspx )- kterých by mohlo být více
	/// </summary>
	public interface IInShopBasePage
	{
		/// <summary>
		/// Statický objekt v provozu pro instanci aktuálně hostovaného aktuálního plánu allshopu
		/// </summary>
		ShopManager ShopManager { get; set; }
	}

	/// <summary>
	/// přístup do ShopManageru objektu
	/// </summary>
	public interface IIGetShopManager
	{
		/// <summary>
		/// Statický objekt v provozu pro instanci aktuálně hostovaného aktuálního plánu allshopu
		/// </summary>
		ShopManager ShopManager { get; }
	}
}
