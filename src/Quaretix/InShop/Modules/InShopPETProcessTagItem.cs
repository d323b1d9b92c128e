/*
 * Carries one tag waiting to be processed: its name, its parameter table and an untyped expression
 * object. The constructor sets all three, and each can be replaced later through its setter.
 */
namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// Summary description for PETProcessTagItem.
	/// </summary>
	public class InShopPETProcessTagItem
	{
		private string tagName;
		private InShopModuleParametersTable parameters;
		private object nonShopExpression;
		
		public string TagName
		{
			get {return tagName;}
			set{tagName = value;}
		}

		public InShopModuleParametersTable Parameters
		{
			get {return parameters ;}
			set{parameters = value;}
		}

		public object NonShopExpression
		{
			get {return nonShopExpression ;}
			set{nonShopExpression = value;}
		}

		public InShopPETProcessTagItem(string tgName, InShopModuleParametersTable paramTab, object NSExpr)
		{
			tagName = tgName;
			parameters = paramTab;
			nonShopExpression = NSExpr;
		}

	}
}
