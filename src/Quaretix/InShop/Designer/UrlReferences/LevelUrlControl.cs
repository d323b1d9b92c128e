/*
 * Adapts the base URL reference control to a catalogue level: standard-page mode creates a
 * language-independent catalogue start page reference, and both settings actions open another
 * module's tag control form.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.UrlReferences
{
	public class LevelUrlControl : UrlReferenceControl
	{
		public LevelUrlControl(DesignerInfrastructure infrastructure, BusinessLayer.ISObjectBase isObjectBase)
			: base(infrastructure, isObjectBase)
		{

		}

		protected override void SetStandardPageMode()
		{
			URLReference urlReference = ISObjectBase.ISObject.AddNewUrlReference();
			urlReference.LangInDependent = true;
			urlReference.ReferenceType = (short)ISDefs.URL_TYPE.STANDARD_PAGE;
			// The address is set before SetPageMode reads it, and GetData then loads this
			// reference's file list.
			urlReference.URLAddress = URLReference.CATALOGUESTARTPAGE;
			SetPageMode(urlReference.URLAddress);
			SetPageRange(true);
			GetData(urlReference.FileList, CreateIndentityRoot(urlReference), false);
		}

		protected override void UpdateVisibleComponents()
		{
			btnOwnPageSettingVisible = true;
			PagePositionVisible = false;
		}

		protected override void OnOwnPageSettingClick()
		{
			// Calls the other module by method name through the invoker, passing section, tag and
			// a localized title.
			infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{44F601FF-0086-4025-BF10-96305F1D8D6F}"), "ShowTagControlForm", new object[] { "Catalogue", "LevelStartPage", infrastructure.LanguageManager.GetString(2611) });
		}

		protected override void ShowSettingWelcomePage()
		{
			// Same target and title as OnOwnPageSettingClick, but it starts on the standard tag
			// and also passes both tag names with matching labels, paired by array position.
			infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{44F601FF-0086-4025-BF10-96305F1D8D6F}"), "ShowTagControlForm", new object[] { "Catalogue", "LevelStandardStartPage", infrastructure.LanguageManager.GetString(2611), new[] { "LevelStandardStartPage", "LevelStartPage" }, new[] { infrastructure.LanguageManager.GetString(2619), infrastructure.LanguageManager.GetString(2620) } });
		}
	}
}
