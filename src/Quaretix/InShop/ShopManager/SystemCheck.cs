using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Modules;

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

	/// <summary>
	/// Frequency group of a system check (intFreqType); unknown values read as stNone.
	/// </summary>
	public enum EnumSystemCheckFrequencyType : int
	{
		stNone = 0
	}

	/// <summary>
	/// One row of dbo.SystemCheck: a check run as a module action (Action) or as a class
	/// implementing ISystemChecker (ClassName "Type, Assembly"); Params are "name=value" pairs
	/// separated by ';' or '&amp;'.
	/// </summary>
	public class SystemCheck
	{
		public int IDSystemCheck;
		public string CheckIdent;
		public string Description;
		public bool Enabled;
		public DateTime Inserted;
		public DateTime ChangedOn;
		public EnumSystemCheckFrequencyType FrequencyType;
		public int MinHours;
		public string Action;
		public string ClassName;
		public string Params;

		/// <summary>
		/// Start of the last logged run; DateTime.MinValue when the check never ran.
		/// </summary>
		public DateTime GetLastRun(DBEngine dbEngine)
		{
			object o = dbEngine.ExecuteScalar(CommandType.Text,
				"select max(datStartDate) from dbo.SystemCheckLog where intIDSystemCheck=@intIDSystemCheck",
				new SqlParameter("@intIDSystemCheck", IDSystemCheck));
			if (o == null || o == DBNull.Value)
				return DateTime.MinValue;
			return Convert.ToDateTime(o);
		}

		/// <summary>
		/// Copy of the given parameters with the check's own Params added; Params win on equal keys.
		/// </summary>
		public InShopModuleParametersTable GetParametersTable(InShopModuleParametersTable parameters)
		{
			InShopModuleParametersTable result = parameters != null ? (InShopModuleParametersTable)parameters.Clone() : new InShopModuleParametersTable();
			if (!string.IsNullOrEmpty(Params))
			{
				foreach (string arg in Params.Split(new char[] { ';', '&' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] val = StaticFunctions.SplitNameValue(arg);
					result[val[0]] = val.Length > 1 ? val[1] : string.Empty;
				}
			}
			return result;
		}

		/// <summary>
		/// Type name: the part of ClassName before the first comma.
		/// </summary>
		public string GetTypeName()
		{
			if (string.IsNullOrEmpty(ClassName)) return string.Empty;
			int i = ClassName.IndexOf(',');
			return (i < 0 ? ClassName : ClassName.Substring(0, i)).Trim();
		}

		/// <summary>
		/// Assembly name: the part of ClassName after the first comma, empty when there is none.
		/// </summary>
		public string GetAssembly()
		{
			if (string.IsNullOrEmpty(ClassName)) return string.Empty;
			int i = ClassName.IndexOf(',');
			return i < 0 ? string.Empty : ClassName.Substring(i + 1).Trim();
		}
	}
}
