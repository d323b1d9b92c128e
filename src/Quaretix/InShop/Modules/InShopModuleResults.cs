using System;
using System.Collections;
using System.Collections.Generic;

namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// Result of a module action: the page identifier and templates to show, messages for the
	/// page and data for the templates.
	/// </summary>
	[Serializable]
	public class InShopModuleActionProcessorResult
	{
		private bool result;
		private string pageIdentifier;
		private Hashtable templatesPath;
		private Hashtable resultData = new Hashtable();
		private bool layoutIncluded = true;

		public InShopModuleActionProcessorResult()
		{
		}

		public InShopModuleActionProcessorResult(bool result, string pageIdentifier)
		{
			this.result = result;
			this.pageIdentifier = pageIdentifier;
		}

		public InShopModuleActionProcessorResult(bool result, string pageIdentifier, Hashtable templatesPath)
			: this(result, pageIdentifier)
		{
			this.templatesPath = templatesPath;
		}

		public bool Result
		{
			get { return result; }
			set { result = value; }
		}

		public string PageIdentifier
		{
			get { return pageIdentifier; }
			set { pageIdentifier = value; }
		}

		public string PageIdentifierSubType { get; set; }

		/// <summary>
		/// Template position (or position name) -> template path.
		/// </summary>
		public Hashtable TemplatesPath
		{
			get { return templatesPath; }
			set { templatesPath = value; }
		}

		public Hashtable ResultData
		{
			get { return resultData; }
			set { resultData = value; }
		}

		public bool LayoutIncluded
		{
			get { return layoutIncluded; }
			set { layoutIncluded = value; }
		}

		public string SystemMessage { get; set; }
		public string SystemMessageCode { get; set; }
		public string Error { get; set; }
		public Error ActionError { get; set; }
		public bool ActionFailed { get; set; }
		public bool LayoutDisabledByParameter { get; set; }
		public bool ReturnJSON { get; set; }
		public bool ReturnNotChanged { get; set; }
		public bool Redirected { get; set; }
		public string RedirectUrl { get; set; }
		public string RedirectReason { get; set; }
		public InShopNextAction NextAction { get; set; }

		/// <summary>
		/// Page identifiers compare without regard to case.
		/// </summary>
		public bool HasPageIdentifier(string identifier)
		{
			return string.Compare(pageIdentifier, identifier, StringComparison.OrdinalIgnoreCase) == 0;
		}

		/// <summary>
		/// Only a plain successful result may be cached; a failed or redirected one, or one
		/// carrying a message, is rebuilt for every request.
		/// </summary>
		public bool canCache()
		{
			return result && !Redirected && ActionError == null
				&& string.IsNullOrEmpty(SystemMessage) && string.IsNullOrEmpty(SystemMessageCode);
		}

		/// <summary>
		/// Result data entries named "google.&lt;param&gt;" are the parameters passed to the
		/// statistics script; null when there are none.
		/// </summary>
		public Dictionary<string, string> GetGoogleData()
		{
			Dictionary<string, string> data = null;
			foreach (DictionaryEntry entry in resultData)
			{
				string key = Convert.ToString(entry.Key);
				if (key.StartsWith("google.", StringComparison.OrdinalIgnoreCase) && key.Length > 7)
				{
					if (data == null)
						data = new Dictionary<string, string>();
					data[key.Substring(7)] = Convert.ToString(entry.Value);
				}
			}
			return data;
		}
	}

	/// <summary>
	/// Result of an action run as a system check.
	/// </summary>
	[Serializable]
	public class InShopModuleCheckActionProcessorResult : InShopModuleActionProcessorResult
	{
	}

	/// <summary>
	/// Action to run on the next request, kept in the session.
	/// </summary>
	[Serializable]
	public class InShopNextAction
	{
	}

	/// <summary>
	/// The part of an action result kept with a layout info: result, messages and data.
	/// </summary>
	[Serializable]
	public class BriefActionResult
	{
		public BriefActionResult(InShopModuleActionProcessorResult actionResult)
		{
			Result = actionResult.Result;
			SystemMessage = actionResult.SystemMessage;
			SystemMessageCode = actionResult.SystemMessageCode;
			Error = actionResult.Error;
			ResultData = actionResult.ResultData;
		}

		public bool Result { get; set; }
		public string SystemMessage { get; set; }
		public string SystemMessageCode { get; set; }
		public string Error { get; set; }
		public Hashtable ResultData { get; set; }
	}

	/// <summary>
	/// Result of one event handler. Continue tells whether the handled action and the other
	/// handlers go on.
	/// </summary>
	public class InShopModuleEventProcessorResult : InShopModuleActionProcessorResult
	{
		public enum EnumContinue
		{
			CONTINUE_REGULAR = 0,
			SkipActiveContinueOthers = 1,
			ContinueInactiveSkipOthers = 2,
			ContinueInactiveContinueOthers = 3
		}

		private string processorName;

		public InShopModuleEventProcessorResult(string processorName)
		{
			this.processorName = processorName;
			Result = true;
		}

		public string ProcessorName
		{
			get { return processorName; }
		}

		public EnumContinue Continue { get; set; }
		public bool UseEventTemplates { get; set; }
	}

	/// <summary>
	/// Merged result of all handlers of one event.
	/// </summary>
	public class InShopModuleTotalEventProcessorResult : InShopModuleEventProcessorResult
	{
		private List<InShopModuleEventProcessorResult> eventsResults = new List<InShopModuleEventProcessorResult>();

		public InShopModuleTotalEventProcessorResult(string interfaceName)
			: base(interfaceName)
		{
		}

		public List<InShopModuleEventProcessorResult> EventsResults
		{
			get { return eventsResults; }
		}
	}

	/// <summary>
	/// Arguments passed to module event handlers.
	/// </summary>
	public class InshopEventArgs : EventArgs
	{
	}
}
