using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using Quaretix.InShop.Misc;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Modules;
using System.Web.Caching;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.Cache;
using System.Text.RegularExpressions;
using System.Collections.Specialized;
using System.Threading;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.Configuration;

namespace Quaretix.InShop.ShopManager
{
	public partial class ShopManager : IBaseShopManager, IDisposable
	{
		#region Události
		private ActionDefinedHandler actionDefinedHandler;
		/// <summary>
		/// Událost pro handler, který chceme zpracovat hodnoty akci z jiného zdroje než je URL
		/// </summary>
		public event ActionDefinedHandler OnActionDefined
		{
			add
			{
				ActionDefinedHandler handler = actionDefinedHandler;
				ActionDefinedHandler original;
				do
				{
					original = handler;
					ActionDefinedHandler value2 = (ActionDefinedHandler)Delegate.Combine(original, value);
					handler = System.Threading.Interlocked.CompareExchange<ActionDefinedHandler>(ref actionDefinedHandler, value2, original);
				}
				while ((object)handler != (object)original);
			}
			remove
			{
				ActionDefinedHandler handler = actionDefinedHandler;
				ActionDefinedHandler original;
				do
				{
					original = handler;
					ActionDefinedHandler value2 = (ActionDefinedHandler)Delegate.Remove(original, value);
					handler = System.Threading.Interlocked.CompareExchange<ActionDefinedHandler>(ref actionDefinedHandler, value2, original);
				}
				while ((object)handler != (object)original);
			}
		}

		private ParamsDefinedHandler paramsDefinedHandler;
		/// <summary>
		/// Událost pro handler, který chceme zpracovat hodnoty parametrů z jiného zdroje než je URL
		/// </summary>
		public event ParamsDefinedHandler OnParamsDefined
		{
			add
			{
				ParamsDefinedHandler handler = paramsDefinedHandler;
				ParamsDefinedHandler original;
				do
				{
					original = handler;
					ParamsDefinedHandler value2 = (ParamsDefinedHandler)Delegate.Combine(original, value);
					handler = System.Threading.Interlocked.CompareExchange<ParamsDefinedHandler>(ref paramsDefinedHandler, value2, original);
				}
				while ((object)handler != (object)original);
			}
			remove
			{
				ParamsDefinedHandler handler = paramsDefinedHandler;
				ParamsDefinedHandler original;
				do
				{
					original = handler;
					ParamsDefinedHandler value2 = (ParamsDefinedHandler)Delegate.Remove(original, value);
					handler = System.Threading.Interlocked.CompareExchange<ParamsDefinedHandler>(ref paramsDefinedHandler, value2, original);
				}
				while ((object)handler != (object)original);
			}
		}

		#endregion

        /// <summary>
        /// Převod hodnoy typu object na System.Type.
        /// </summary>
        /// <param name="propertyValue"></param>
        /// <param name="propertyType"></param>
        /// <returns></returns>
        public object ConvertToSystemType(object propertyValue, Type propertyType)
        {
            object ret = propertyValue;
            if (propertyType.IsEnum)
            {
                ret = Enum.ToObject(propertyType, propertyValue);
            }
            else
            {
                if (propertyType == typeof(string))
                {
                    if (propertyValue != null && propertyValue is string)
                        return (string)propertyValue;
                }
                else if (propertyType == typeof(string[]))
                {
                    if (propertyValue != null)
                    {
                        if (propertyValue is string[])
                            return (string[])propertyValue;
                        else if (propertyValue is string)
                        {
                            string s = (string)propertyValue;
                            return s.Split(';');
                        }
                    }
                }
                switch (Type.GetTypeCode(propertyType))
                {
                    case TypeCode.Boolean:
                        try
                        {
                            if (propertyValue != null && propertyValue is bool)
                                return (bool)propertyValue;
                            if (propertyValue == DBNull.Value || propertyValue.ToString() == string.Empty)
                                //Vracím false, v tabulce jsou kvůli not null záznamy s nullama, aby alter table nehlásil chybu.
                                //Další alterem nastavím vše na not null s defaultní false(je rozdíl not null verze 3266). 
                                //Defaultní nula v tabulce nebude.
                                ret = false;
                            else
                            {
                                string s = propertyValue.ToString().ToLower();
                                ret = ((s.CompareTo("true") == 0) || (s.CompareTo("1") == 0) || (s.CompareTo("on") == 0));
                            }
                        }
                        catch
                        {
                        }
                        break;
                    case TypeCode.Byte:
                        try
                        {
                            if (propertyValue == DBNull.Value || propertyValue.ToString() == string.Empty)
                                //Vracím 0, v tabulce jsou kvůli not null záznamy s nullama, aby alter table nehlásil chybu.
                                //Další alterem nastavím vše na not null s defaultní 0(je rozdíl not null verze 3266). 
                                //Defaultní nula v tabulce nebude.
                                ret = (byte)0;
                            else
                                ret = Convert.ToByte(propertyValue);
                        }
                        catch
                        {
                        }
                        break;
                    case TypeCode.DateTime:
                        try
                        {
                            if (propertyValue == DBNull.Value || propertyValue.ToString() == string.Empty)
                                //Vracím DateTime.MinValue, v tabulce jsou kvůli not null záznamy s nullama, aby alter table nehlásil chybu.
                                //Další alterem nastavím vše na not null s defaultní DateTime.MinValue ???(je rozdíl not null verze 3266)???. 
                                //Defaultní nula v tabulce nebude.
                                ret = DateTime.MinValue;
                            else
                                ret = Convert.ToDateTime(propertyValue);
                        }
                        catch
                        {
                        }
                        break;
                    case TypeCode.Double:
                        try
                        {
                            if (propertyValue != null && propertyValue is double)
                                return (double)propertyValue;
                            if (propertyValue == DBNull.Value || propertyValue.ToString() == string.Empty)
                                //Vracím 0, v tabulce jsou kvůli not null záznamy s nullama, aby alter table nehlásil chybu.
                                //Další alterem nastavím vše na not null s defaultní 0(je rozdíl not null verze 3266). 
                                //Defaultní nula v tabulce nebude.
                                ret = (double)0;
                            else
                                ret = Convert.ToDouble(propertyValue);
                        }
                        catch
                        {
                        }
                        break;
                    case TypeCode.Int32:
                        try
                        {
                            if (propertyValue != null && propertyValue is int)
                                return (int)propertyValue;
                            if (propertyValue == DBNull.Value || propertyValue.ToString() == string.Empty)
                                //Vracím 0, v tabulce jsou kvůli not null záznamy s nullama, aby alter table nehlásil chybu.
                                //Další alterem nastavím vše na not null s defaultní 0(je rozdíl not null verze 3266). 
                                //Defaultní nula v tabulce nebude.
                                ret = 0;
                            else
                                ret = Convert.ToInt32(propertyValue);
                        }
                        catch
                        {
                        }
                        break;
                    case TypeCode.String:
                        try
                        {
                            if (propertyValue != null && propertyValue is string)
                                return (string)propertyValue;
                            if (propertyValue == DBNull.Value)
                                //Vracím prázdný řetězec, v tabulce jsou kvůli not null záznamy s nullama, aby alter table nehlásil chybu.
                                //Další alterem nastavím vše na not null bez defaultní hodnoty (je rozdíl not null verze 3266). 
                                //Defaultní nula v tabulce nebude.
                                ret = string.Empty;
                            else
                                ret = Convert.ToString(propertyValue);
                        }
                        catch
                        {
                        }
                        break;
                    case TypeCode.UInt32:
                        try
                        {
                            if (propertyValue == DBNull.Value || propertyValue.ToString() == string.Empty)
                                //Vracím 0, v tabulce jsou kvůli not null záznamy s nullama, aby alter table nehlásil chybu.
                                //Další alterem nastavím vše na not null s defaultní 0(je rozdíl not null verze 3266). 
                                //Defaultní nula v tabulce nebude.
                                ret = (uint)0;
                            else
                                ret = Convert.ToUInt32(propertyValue);
                        }
                        catch
                        {
                        }
                        break;
                    default:
                        break;
                }
            }
            return ret;
        }

		/// <summary>
		/// Tvorba user-friendly URL
		/// </summary>
		/// <param name="SM"></param>
		/// <param name="product"></param>
		/// <param name="action"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		public static string CreateFriendlyUrl(ShopManager SM, Quaretix.InShop.BusinessLayer.SelectedProduct product, string action, System.Collections.Hashtable parameters)
		{
			string createUrlForProductResult = string.Empty;
			Modules.IFriendlyURLManager friendlyURLManager = Modules.FriendlyURLManagerAccessor.Current;
			if (friendlyURLManager != null)
			{
				if (product != null && SM != null)
				{
					if (!friendlyURLManager.CreateFriendlyURLForObject(product.Product, true, parameters, null, SM.Infrastructure, true, out createUrlForProductResult))
						createUrlForProductResult = null;
				}
			}
			if (string.IsNullOrEmpty(createUrlForProductResult))
			{
				UrlBuilder ub = new UrlBuilder(action, parameters, true);
				createUrlForProductResult = ub.EncodedUrl;
			}
			return createUrlForProductResult;
		}

		public static string CreateFriendlyUrl(ShopManager SM, Quaretix.InShop.BusinessLayer.Level level, string action, System.Collections.Hashtable parameters)
		{
			string createUrlForProductResult = string.Empty;
			Modules.IFriendlyURLManager friendlyURLManager = Modules.FriendlyURLManagerAccessor.Current;
			if (friendlyURLManager != null)
			{
				if (!friendlyURLManager.CreateFriendlyURLForObject(level, true, parameters, null, SM.Infrastructure, true, out createUrlForProductResult))
					createUrlForProductResult = null;
			}
			if (string.IsNullOrEmpty(createUrlForProductResult))
			{
				UrlBuilder ub = new UrlBuilder(action, parameters, true);
				createUrlForProductResult = ub.EncodedUrl;
			}
			return createUrlForProductResult;
		}

		public InShopModuleParametersTable GetParameters(HttpRequest Request)
		{
			InShopModuleParametersTable parameters = new InShopModuleParametersTable();
			GetActionParameters(Request, parameters);
			return parameters;
		}

		private bool? _showProductsFromSubLevels;
		public bool? ShowProductsFromSubLevels
		{
			get
			{
				return this._showProductsFromSubLevels;
			}
			set
			{
				this._showProductsFromSubLevels = value;
			}
		}

		public Dictionary<string, string> GetStatsParams()
		{
			return statsParams;
		}

		public string GetStatsParamsAsString()
		{
			if (statsParams == null)
				return null;

			string qs = string.Empty;
			foreach (string key in statsParams.Keys)
			{
				if (qs != string.Empty)
					qs += "&";
				qs += string.Format("{0}={1}", key, statsParams[key]);
			}
			return qs;
		}
        
		private InShopModuleActionProcessorResult GetActionResult(System.Web.HttpRequest request)
		{
			InShopModuleActionProcessorResult res = null;
			try
			{
				string actionName;
				InShopModuleParametersTable parameters = new InShopModuleParametersTable();
				actionName = GetActionParameters(request, parameters);

				bool jsonResult = (bool)parameters.GetValue("jsonresult", typeof(bool), false);

				//Pokud je akce prazdna, pak se jedna o Session skript ($home) nebo o novou session -> voláme skript z akce Session
				if (string.IsNullOrEmpty(actionName) || Infrastructure.FrontEndSession.IsNewSession)
					res = ProcessPreAction();

				//Pokud je v URL uveden referrer (z vyhledavace, partnerktereho webu), ulozime nekam

				SaveUrlReferrer();

				
				
				res = ProcessAction(actionName, parameters, res);
				
				if (res != null)// aby sme sa predisli zhaveniu, lebo v php vlastnej akcii niekedy nastane exception a neprida sa parameter
				{
					//Ulož parametry pro Google analytics do kontextu.
					statsParams = res.GetGoogleData();

					SaveDataToPageCache("LayoutIncluded", res.LayoutIncluded);
					res.ReturnJSON = jsonResult;

					if (res.canCache())
					{
						bool updateActions = isActionRequestCacheable();
						if (updateActions)
						{
							if (FrontEndSession["LastPageIdentifier"] == null)
							{
								FrontEndSession.Add("LastPageIdentifier", res.PageIdentifier);
								FrontEndSession.Add("ActualPageIdentifier", res.PageIdentifier);
							}
							else
							{
								FrontEndSession["LastPageIdentifier"] = FrontEndSession["ActualPageIdentifier"];
								FrontEndSession["ActualPageIdentifier"] = res.PageIdentifier;
							}


							//Uloz aktualni statickou stranku
							if (res.PageIdentifier == "staticpage")
							{
								string tmptemplate =
								res.TemplatesPath["MAINBAR_ORIG"] as string
								?? res.TemplatesPath["mainbar"] as string
								?? res.TemplatesPath["MAINBAR"] as string
								?? res.TemplatesPath[Quaretix.InShop.Misc.GlobalConstants.TemplatePosition.MAINBAR] as string;

								FrontEndSession["ActualStaticPage"] = tmptemplate;
							}

						}
					}
					NextAction = res.NextAction;

					SystemMessage = res.SystemMessage;
					foreach (string key in res.ResultData.Keys)
					{
						if (key.ToLower() == "msgconst" || key.ToLower().StartsWith("msgconst."))
							SystemMessageConsts.Add(key.ToLower(), res.ResultData[key]);
					}

					if (res.Result == false &&
						SystemMessage == null &&
						(ErrorList == null || ErrorList.Count == 0) &&
						res.ActionError != null)
					{
						if (!string.IsNullOrEmpty(res.ActionError.UserMessage))
							SystemMessage = res.ActionError.UserMessage;
						else
							SystemMessage = res.ActionError.LastException;
					}
				}
				else
					throw new EActionResultIsNull();
			}
			catch (Exception ex)
			{
				FrontEndSession.Add("ExceptionType", ex.GetType().Name);

				SetLastError(ex);
				//Nastavení PageIdentifier pro chybovou stránku
				res = new InShopModuleActionProcessorResult();
				res.PageIdentifier = DEFAULT_ERROR_PAGEIDENTIFIER;
				res.Result = false;
			}
			return res;
		}

		private bool isActionRequestCacheable()
		{
			return (!isAjaxRequest() &&
				!isImageRequest());
		}

		private bool isAjaxRequest()
		{
			bool result = false;
			if (Page != null && Page.Request != null)
			{
				string forceAjax = Page.Request.QueryString["ajax"];
				if (!string.IsNullOrEmpty(forceAjax) && forceAjax == "1")
					return true;
				if (Page.Request.AcceptTypes != null)
				{
					foreach (string item in Page.Request.AcceptTypes)
					{
						if (item == "html" || item == "text/html" || item == "application/xhtml" )
							return false;
						if (item == "application/json")
						{
							return true;
						}
					}
				}
			}
			return result;
		}

		private bool isImageRequest()
		{
			bool result = false;
			if (Page != null && Page.Request != null)
			{
				if (Page.Request.AcceptTypes != null)
				{
					foreach (string item in Page.Request.AcceptTypes)
					{
						if (item == "html" || item == "text/html" || item == "application/xhtml" )
							return false;
						if (item == "image" || item.StartsWith("image/"))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		private string GetActionParameters(System.Web.HttpRequest request, InShopModuleParametersTable parameters)
		{
			string result = string.Empty;
			Regex regParamPrefix = (Regex)LoadDataFromCache(typeof(Regex), "regParamPrefix".GetHashCode());
			if (regParamPrefix == null)
			{
				regParamPrefix = new System.Text.RegularExpressions.Regex(@"(?<=\$)(?!.*\$).*", System.Text.RegularExpressions.RegexOptions.Compiled);
				SaveDataToCache("regParamPrefix".GetHashCode(), regParamPrefix);
			}

			System.Collections.Specialized.NameValueCollection APRrequestForm = new System.Collections.Specialized.NameValueCollection();
			APRrequestForm.Add(request.QueryString);
			APRrequestForm.Add(request.Form);

			//Vypracování kolekce parametrů
			for (int i = 0; i <= APRrequestForm.Count - 1; i++)
			{
				var key = APRrequestForm.GetKey(i);
				if (key == null)
					continue;

				int count = 1;
				if (APRrequestForm.GetValues(i).Length > 1 && key.ToLower() != URL_ACTION_PARAM_NAME)
					count = APRrequestForm.GetValues(i).Length;

				for (int j = 0; j < count; j++)
				{
					object value = APRrequestForm.GetValues(i).GetValue(j);
					string keyName = key;
					if (j > 0)
						keyName += string.Format("_{0}", Convert.ToString(j));

					AddValueToParameters(parameters, regParamPrefix, keyName, value);
				}
			}

			//Pokud máme v parametrech definován ActionButton, pak se parsování zastavě,
			//klíč je definován
			if (!parameters.IsDefined("ActionButton", string.Empty))
			{
				//Odchycení klíče v kolekci slovníků
				string ActionButton = null;
				foreach (object key in parameters.Keys)
				{
					if (key.ToString().Length > 2)
					{
						if (key.ToString().Substring(key.ToString().Length - 2) == ".x")
						{
							ActionButton = key.ToString().Substring(0, key.ToString().Length - 2);
							break;
						}
					}
				}

				if (ActionButton != null)
					parameters.Add("ActionButton", ActionButton);
			}

			//Událost pro vypracování kolekce parametrů
			if (paramsDefinedHandler != null)
				paramsDefinedHandler(parameters);

			//Uložení hodnoty parametrů do kontextu
			SaveDataToPageCache("parameters", parameters);

			//Zpracování hodnoty pro akci z vlastního zdroje
			ActionDefinedArgs args = new ActionDefinedArgs();
			if (actionDefinedHandler != null)
				actionDefinedHandler(args);

			if (args.IsDefined)
				result = args.ActionName;
			else if (parameters.ContainsKey(URL_ACTION_PARAM_NAME))
				result = Convert.ToString(parameters[URL_ACTION_PARAM_NAME]);

			this.CurrectAction = result;
			return result;
		}
	
		private void SaveUrlReferrer()
		{
			object urlReferrerSessionObject = this.Infrastructure.BaseShopManager.LoadDataFromSession(URLREFERRER_SESSION_LABEL);
			if (this.Infrastructure.FrontEndSession.IsNewSession || urlReferrerSessionObject == null)
			{
				this.Infrastructure.BaseShopManager.SaveDataToSession(URLREFERRER_SESSION_LABEL, this.Infrastructure.BaseShopManager.Page.Request.UrlReferrer);
			}
			string actualCampaign = this.Infrastructure.BaseShopManager.ActualCampaign;
			if (this.Infrastructure.FrontEndSession.IsNewSession || string.IsNullOrEmpty(actualCampaign))
			{
				actualCampaign = this.Infrastructure.BaseShopManager.Page.Request.QueryString["campaign"];
				if (!string.IsNullOrEmpty(actualCampaign))
				{
					this.Infrastructure.BaseShopManager.ActualCampaign = actualCampaign;
					string mid = this.Infrastructure.BaseShopManager.Page.Request.QueryString["mid"];
					if (!string.IsNullOrEmpty(mid))
					{
						int idMailAddress = 0;
						if (int.TryParse(mid, out idMailAddress))
						{
							this.Infrastructure.BaseShopManager.IDMailAddress = idMailAddress;
						}
					}
				}
			}
		}

		private void AddValueToParameters(InShopModuleParametersTable parameters, Regex regParamPrefix, string key, object value)
		{
			string[] splitedValueByDot;
			char[] splitCharSemicolon = { ';' };
			char[] splitCharEqual = { '=' };
			string[] pairs;

			if (key.Equals("__EVENTTARGET"))   //Proměnná pro zachycení zdroje události
			{
				splitedValueByDot = value.ToString().Split('$');
				if (splitedValueByDot.Length == 1 && !splitedValueByDot[0].StartsWith("ctl") && splitedValueByDot[0] != string.Empty)
					parameters.Add("ActionButton", splitedValueByDot[0]);
				else if (splitedValueByDot.Length > 1)
					parameters.Add("ActionButton", splitedValueByDot[splitedValueByDot.Length - 1]);
			}
			else if (key.Equals("__EVENTARGUMENT") && (value as string) != null && !string.IsNullOrEmpty((value as string)))  //Proměnná pro zachycení předávaných hodnot
			{
				pairs = Convert.ToString(value).Split(splitCharSemicolon);
				foreach (var pair in pairs)
				{
					string[] values = pair.Split(splitCharEqual);
					if (values.Length == 1)
						parameters.Update("ActionArgument", values[0]);
					else if (values.Length == 2)
						parameters.Update(values[0], values[1]);
				}
			}
			else if (!key.StartsWith("__")
				&& !key.StartsWith("btn")
				&& !key.Equals("shop.form", StringComparison.OrdinalIgnoreCase))
			{
				//Hranaté závorky jsou pužiti pr rozlišení buy$arrival[0] - hodnota se stejným klíčem
				if (regParamPrefix.IsMatch(key))
					key = regParamPrefix.Match(key).Value.ToString();

				parameters.AddDistinct(key, value);
			}


		}

		private string GetActionName(System.Web.HttpRequest request)
		{
			string result = string.Empty;

			// Zjistíme, zda nam akci nepredavaji jiny modul
			ActionDefinedArgs actionDefinedArgs = new ActionDefinedArgs();
			if (actionDefinedHandler != null)
				actionDefinedHandler(actionDefinedArgs);

			if (!actionDefinedArgs.IsDefined)
			{
				//Na vstupu scriptu máme action v Url http://~/default.aspx?action=ACTION&..
				//tento název má ovšem prioritu nad append request parametrem (URL už je nastavena)

				string actionNameFromAppend = GetActionNameFromEventArgument(request.Form);
				if (actionNameFromAppend == null)
					actionNameFromAppend = GetActionNameFromEventTarget(request.Form);

				if (actionNameFromAppend != null)
				{
					result = actionNameFromAppend;
				}
				else
				{
					// Zjistíme, zda metoda je ve Form nebo v QueryStringu, 
					// pokud je ve Form a v QueryString zjistíme, zda jeden z nich nemá poslán
					// více než jednu hodnotu. Pokud jeden z nich ano, tak bereme ten druhý.
					bool actionInForm = false;
					bool actionInQueryString = false;
					NameValueCollection nameValueCollection = null;
					if (request.Form[URL_ACTION_PARAM_NAME] != null)
					{
						if (nameValueCollection == null)
							nameValueCollection = new NameValueCollection();
						nameValueCollection.Add(URL_ACTION_PARAM_NAME, request.Form[URL_ACTION_PARAM_NAME]);
						actionInForm = true;
					}

					if (request.QueryString[URL_ACTION_PARAM_NAME] != null)
					{
						if (nameValueCollection == null)
							nameValueCollection = new NameValueCollection();
						nameValueCollection.Add(URL_ACTION_PARAM_NAME, request.QueryString[URL_ACTION_PARAM_NAME]);
						actionInQueryString = true;
					}

					#region Get action name from Form
					if (nameValueCollection != null)
						{
						string[] vals = nameValueCollection.GetValues(0);
						string[] splitedactions = vals[0].Split(',');
						switch (splitedactions.Length)
						{
							case 0:
								result = string.Empty;
								break;
							case 1:
								result = nameValueCollection.GetValues(0).GetValue(0).ToString();
								break;
							default:

								if (actionInForm && actionInQueryString)
								{
									string tmp = nameValueCollection.GetValues(0).GetValue(0).ToString();
									result = tmp.Contains(",") ? GetActionNameFromEventTarget(request.Form) : tmp;
								}
								else
									result = GetActionNameFromEventTarget(request.Form);

								break;
						}
					}
					#endregion
				}
			}
			else
				result = actionDefinedArgs.ActionName;

			this.CurrectAction = result;
			return result;
		}

		private InShopModuleParametersTable GetActionParams(HttpRequest request)
		{
			InShopModuleParametersTable parameters = new InShopModuleParametersTable();
			Regex regParamPrefix = (Regex)LoadDataFromCache(typeof(Regex), "regParamPrefix".GetHashCode());
			if (regParamPrefix == null)
			{
				regParamPrefix = new System.Text.RegularExpressions.Regex(@"(?<=\$)(?!.*\$).*", System.Text.RegularExpressions.RegexOptions.Compiled);
				SaveDataToCache("regParamPrefix".GetHashCode(), regParamPrefix);
			}

			System.Collections.Specialized.NameValueCollection requestForm = new System.Collections.Specialized.NameValueCollection();
			requestForm.Add(request.Form);
			requestForm.Add(request.QueryString);

			for (int i = 0; i <= requestForm.Count - 1; i++)
			{
				string key = requestForm.GetKey(i);
				if (key == null)
					continue;
				object value = requestForm.GetValues(i).GetValue(0);

				if (key.Equals("__EVENTTARGET"))   //Proměnná pro zachycení zdroje události
				{
					string[] splitedValueByDot = value.ToString().Split('$');
					if (splitedValueByDot.Length == 1 && !splitedValueByDot[0].StartsWith("ctl") && splitedValueByDot[0] != string.Empty)
						parameters.Add("ActionButton", splitedValueByDot[0]);
					else if (splitedValueByDot.Length > 1)
						parameters.Add("ActionButton", splitedValueByDot[splitedValueByDot.Length - 1]);
				}
				if (key.Equals("__EVENTARGUMENT") && (value as string) != null && !string.IsNullOrEmpty((value as string)))  //Proměnná pro zachycení předávaných hodnot
				{
					char[] splitCharsemicolon = { ';' };
					char[] splitCharequal = { '=' };
					string[] pairs = Convert.ToString(value).Split(splitCharsemicolon);
					foreach (string pair in pairs)
					{
						string[] values = pair.Split(splitCharequal);
						if (values.Length == 1)
							parameters.Update("ActionArgument", values[0]);
						else if (values.Length == 2)
							parameters.Update(values[0], values[1]);
					}
				}
				if (!key.StartsWith("__") && !key.StartsWith("btn") && !key.Equals("shop.form", StringComparison.OrdinalIgnoreCase))
				{
					//Hranaté závorky jsou pužiti pr rozlišení buy$arrival[0] - hodnota se stejným klíčem
					if (regParamPrefix.IsMatch(key))
						key = regParamPrefix.Match(requestForm.GetKey(i)).Value.ToString();

					parameters.AddDistinct(key, value);

				}
			}

			//Pokud máme v parametrech definován ActionButton, pak se parsování zastavě,
			//klíč je definován
			if (!parameters.IsDefined("ActionButton", string.Empty))
			{
				//Odchycení klíče v kolekci slovníků
				string ActionButton = null;
				foreach (object key in parameters.Keys)
				{
					if (key.ToString().Length > 2)
					{
						if (key.ToString().Substring(key.ToString().Length - 2) == ".x")
						{
							ActionButton = key.ToString().Substring(0, key.ToString().Length - 2);
							break;
						}
					}
				}

				if (ActionButton != null)
					parameters.Add("ActionButton", ActionButton);
			}

			//Události pro vypracování kolekce parametrů
			if (paramsDefinedHandler != null)
				paramsDefinedHandler(parameters);

			//Uložení hodnoty parametrů do kontextu
			SaveDataToPageCache("parameters", parameters);
			return parameters;
		}

		private string GetActionNameFromEventTarget(System.Collections.Specialized.NameValueCollection RequestForm)
		{
			string resultActionName = null;
			string eventTarget = RequestForm["__EVENTTARGET"];
			if (eventTarget == null)
				return resultActionName;
			if (eventTarget == string.Empty || eventTarget == ",")
			{
				int i = 0;
				while (i < RequestForm.Count)
				{
					eventTarget = GetParamName(RequestForm.GetKey(i));

					if (eventTarget.StartsWith("btn"))
					{
						resultActionName = eventTarget.Substring("btn".Length);
						break;
					}
					i++;
				}
			}
			else
			{
				eventTarget = GetParamName(eventTarget);
				resultActionName = eventTarget.StartsWith("btn") ? eventTarget.Substring("btn".Length) : eventTarget;
			}


			// V případě, že je action definována pomocí queryStringu
			if (resultActionName == null && RequestForm[URL_ACTION_PARAM_NAME] != null)
			{
				eventTarget = RequestForm[URL_ACTION_PARAM_NAME];
				string[] split = eventTarget.Split(',');
				resultActionName = split[0];
			}

			return resultActionName;
		}

		private string GetActionNameFromEventArgument(System.Collections.Specialized.NameValueCollection nameValueCollection)
		{
			string resultActionName = null;

			return resultActionName;
		}

		/// <summary>
		/// Převod inputu do yadaného formátu
		/// </summary>
		/// <param name="value">Vstupní hodnota</param>
		/// <param name="type">Datový typ, do kterého se bude hodnota převádět</param>
		/// <param name="defaultvalue">Defaultní hodnota</param>
		/// <returns>Vrací hodnotu o požadovaném datovém typu</returns>
		public static object ConvertValue(object value, Type type, object defaultvalue)
		{
			//Pokud je vstup pro převod null, pak se jedná o nepovinný parametr.
			//Pak se vrací defaultní hodnota.
			object result = defaultvalue;
			string strvalue = value == null ? string.Empty : value.ToString();
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean:
					try
					{
						if (strvalue == string.Empty)
							return defaultvalue;
						else
							result = ((strvalue.ToLower().CompareTo("true") == 0) || (strvalue.CompareTo("1") == 0));
					}
					catch
					{
						result = defaultvalue;
					}
					break;
				case TypeCode.Byte:
					try
					{
						result = Convert.ToByte(strvalue);
					}
					catch
					{
						result = defaultvalue;
					}
					break;
				case TypeCode.DateTime:
					try
					{
						result = Convert.ToDateTime(strvalue);
					}
					catch
					{
						result = defaultvalue;
					}
					break;
				case TypeCode.Double:
					try
					{
						result = Convert.ToDouble(strvalue);
					}
					catch
					{
						result = defaultvalue;
					}
					break;
				case TypeCode.Int32:
					try
					{
						result = Convert.ToInt32(strvalue);
					}
					catch
					{
						result = (int)defaultvalue;
					}
					break;
				case TypeCode.String:
					try
					{
						result = Convert.ToString(strvalue);
					}
					catch
					{
						result = defaultvalue.ToString();
					}
					break;
				case TypeCode.UInt32:
					try
					{
						result = Convert.ToUInt32(strvalue);
					}
					catch
					{
						result = defaultvalue;
					}
					break;
				default:
					if (type == typeof(string[]))
					{
						if (value is string[])
							result = (string[])value;
						else
						{
							if (strvalue == string.Empty)
								return defaultvalue;
							else
								result = strvalue.Split(';');
						}
					}
					break;
			}

			return result;
		}

		/// <summary>
		/// Get name of parameter from full name e.g: ctl00$ctl00$ctl00$Main$ctlPreamble$ctl01 will retrun ctl01 
		/// </summary>
		/// <param name="fullName">full parameter name</param>
		/// <returns></returns>
		private string GetParamName(string fullName)
		{
			int start = fullName.LastIndexOf('$') != -1 ? fullName.LastIndexOf('$') + 1 : 0;
			int end = (fullName.LastIndexOf('.') != -1 && fullName.LastIndexOf('.') > start) ? fullName.LastIndexOf('.') : fullName.Length;
			return fullName.Substring(start, end - start);
		}

		public string CurrentTemplate {
			get
			{
				return _currentTemplate;
			}
			set
			{
				if (_currentTemplate != value)
				{
					_currentTemplate = value;
					object forcedtemplate = LoadDataFromPageCache("forceincludetemplate");
					if (forcedtemplate != null && forcedtemplate is string)
					{
						string expandTemplatePath = forcedtemplate.ToString();
						if (string.Compare(expandTemplatePath, value, true) == 0) {
							_forcedTemplateIncluded = true;
						}
					}

					if (TagCachingContext != null)
						TagCachingContext.AddTemplatePath(value);
				}
			}
		}

		public Stack<string> TemplateChain
		{
			get
			{
				return _templateChain;
			}
		}

		/// <summary>
		/// Information about actual chain of CollTag controls processing.
		/// </summary>
		public Stack<System.Web.UI.Control> CollTagChain { get { return _collTagChain; } }
		
		/// <summary>
		/// Kontext pro práci s cachováním tagů.
		/// </summary>
		public ITagCachingContext TagCachingContext
		{
			get
			{
				return _TagCachingContext;
			}
			set
			{
				_TagCachingContext = value;
			}
		}

		/// <summary>
		/// Určuje, zda se mají zobrazovat časy v místech, kde je podporováno.
		/// Čerpající hodnotu z Querystringu i ze Session, přičemž Querystring má 
		/// prioritu. Hodnota se nasazuje do Session, takže ji lze měnit pomocí requestu.
		/// Stále stejný request vrací vždy stejnou hodnotu.
		/// </summary>
		public bool IsTimeDebug
		{
			get
			{
				//-2718844, nebudme zdržovat měření časů v development módu.
				if (IsDevelopMode)
				{
					if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request["ajax"] == "1")
					{
						return false;
					}
					else
						return true;
				}

				// Jakmile jednou dojde k zjištění hodnoty, vrací se pokaždé ta samá.
				if (_IsTimeDebug.HasValue)
					return _IsTimeDebug.Value;

				object is_debug = LoadDataFromSession("IsTimeDebug");
				string querystring_value;

				if (System.Web.HttpContext.Current != null)
				{
					querystring_value = System.Web.HttpContext.Current.Request.QueryString["ShowTimes"];
					if (!string.IsNullOrEmpty(querystring_value))
					{
						if (querystring_value == "1" || querystring_value.ToLower() == "true")
						{
							SaveDataToSession("IsTimeDebug", true);
							is_debug = true;
						}
						else if (querystring_value == "0" || querystring_value.ToLower() == "false")
						{
							SaveDataToSession("IsTimeDebug", false);
							is_debug = false;
						}
					}
				}

				bool result = false;
				if (is_debug != null && is_debug is bool)
					result = (bool)is_debug;

				_IsTimeDebug = result;
				return result;
			}
		}

		/// <summary>
		/// Určuje, zda jsme ve vývojářském módu, tj. zda máme zobrazit nejrůznější
		/// ladicí informace apod. Hodnota se čerpá stejným způsobem jako IsTimeDebug.
		/// </summary>
		public bool IsDevelopMode
		{
			get
			{
				// Jakmile jednou dojde k zjištění hodnoty, vrací se pokaždé ta samá.
				if (_IsDevelopMode.HasValue)
					return _IsDevelopMode.Value;

				object is_devel = LoadDataFromSession("IsDevelopMode");
				string querystring_value;

				if (System.Web.HttpContext.Current != null)
				{
					querystring_value = System.Web.HttpContext.Current.Request.QueryString["DevelopMode"];
					if (!string.IsNullOrEmpty(querystring_value))
					{
						if (querystring_value == "1" || querystring_value.ToLower() == "true")
						{
							SaveDataToSession("IsDevelopMode", true);
							is_devel = true;
						}
						else if (querystring_value == "0" || querystring_value.ToLower() == "false")
						{
							SaveDataToSession("IsDevelopMode", false);
							is_devel = false;
						}
					}
				}

				bool result = false;
				if (is_devel != null && is_devel is bool)
					result = (bool)is_devel;

				_IsDevelopMode = result;
				return result;
			}
			set
			{
				SaveDataToSession("IsDevelopMode", value);
				_IsDevelopMode = value;
			}
		}

		/// <summary>
		/// Zvýší hodnotu čítače prováděné aktivity.
		/// </summary>
		/// <param name="type">Typ aktivity</param>
		/// <param name="args">Údaje o průběhu aktivity</param>
		public void IncCollectionCounter(Type type, CollectionTagCounterArgs args)
		{
			if (IsTimeDebug)
			{
				if (_CollectionTagCounters == null)
				{
					_CollectionTagCounters = new CollectionTagCounters();
				}
				_CollectionTagCounters.Add(type, args);
			}
		}

		/// <summary>
		/// Zvýší hodnotu čítače prováděné aktivity.
		/// </summary>
		/// <param name="templateName">Jméno šablony</param>
		/// <param name="args">Údaje o průběhu aktivity</param>
		public void IncTemplateCounter(string templateName, TemplateTagCounterArgs args)
		{
			if (IsTimeDebug)
			{
				if (_TemplateTagCounters == null)
				{
					_TemplateTagCounters = new TemplateTagCounters();
				}
				_TemplateTagCounters.Add(templateName, args);
			}
		}

		/// <summary>
		/// Incrementuje dobu trvání času pro šablonu.
		/// </summary>
		/// <param name="templateName">Jméno šablony</param>
		/// <param name="args">Údaje o průběhu aktivity</param>
		public void IncTimeOfTemplateCounter(string templateName, TemplateTagCounterArgs args)
		{
			if (IsTimeDebug)
			{
				if (_TemplateTagCounters == null)
				{
					_TemplateTagCounters = new TemplateTagCounters();
				}
				_TemplateTagCounters.AddTime(templateName, args);
			}
		}


		public List<CollectionTagCounter> GetTopCollectionTagCounters(int maxCount)
		{
			List<CollectionTagCounter> resultList = new List<CollectionTagCounter>();
			if (_CollectionTagCounters != null)
			{
				List<CollectionTagCounter> sortableList = new List<CollectionTagCounter>();
				sortableList.AddRange(_CollectionTagCounters.Values);
				sortableList.Sort(compareTagCountersByFullDuration);
				if (sortableList.Count <= maxCount)
					return sortableList;
				else
				{
					//vytvori novy list se strovanymi prvky o maxcount_od_zacatku.
					for (int i = 0; i < maxCount; i++)
						resultList.Add(sortableList[i]);
					return resultList;
				}
			}
			else
				return resultList;
		}

		private int compareTagCountersByFullDuration(CollectionTagCounter item1, CollectionTagCounter item2)
		{
			//zmenši desce minus.
			return -item1.FullDuration.CompareTo(item2.FullDuration);
		}

		private int compareTemplateCountersByDuration(TemplateTagCounter item1, TemplateTagCounter item2)
		{
			//zmenši desce minus.
			return -item1.Duration.CompareTo(item2.Duration);
		}

		public List<TemplateTagCounter> GetTopTemplateTagCounters(int maxCount)
		{
			List<TemplateTagCounter> resultList = new List<TemplateTagCounter>();
			if (_TemplateTagCounters != null)
			{
				List<TemplateTagCounter> sortableList = new List<TemplateTagCounter>();
				sortableList.AddRange(_TemplateTagCounters.Values);
				sortableList.Sort(compareTemplateCountersByDuration);
				if (sortableList.Count <= maxCount)
					return sortableList;
				else
				{
					//vytvori novy list se strovanymi prvky o maxcount_od_zacatku.
					for (int i = 0; i < maxCount; i++)
						resultList.Add(sortableList[i]);
					return resultList;
				}
			}
			else
				return resultList;
		}

		/// <summary>
		/// Method that switches actual templatechain and returns old one.
		/// </summary>
		/// <param name="parentTemplates"></param>
		/// <returns></returns>
		public string[] SwitchTemplateChain(string[] parentTemplates)
		{
			string[] result = _templateChain.ToArray();
			_templateChain.Clear();
			for (int i = parentTemplates.Length - 1; i >= 0; i--)
				_templateChain.Push(parentTemplates[i]);
			return result;
		}
	}
}
