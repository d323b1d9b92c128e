/*
 * Declares the contracts a shop module implements and the plain descriptor objects it returns
 * about itself. A tag processor gets the infrastructure through Initialize, lists its tags as
 * InShopModuleTagInfo entries, and answers tag requests with a value from ProcessTag or a cursor
 * collection from GetCollection. An action processor lists its actions and page identifiers and
 * returns an InShopModuleActionProcessorResult from ProcessAction. The enums give the integer
 * codes stored with a registered tag, and the two attributes carry priorities as plain integers.
 * The info classes only hold values: each has an empty constructor and one that fills its scalar
 * fields, while parameter lists start empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// Module identity read when a module assembly is registered (SMA_InShopModule_Insert).
	/// </summary>
	public interface IInShopModule
	{
		string GetModuleName();
		string GetModuleDescription();
		int GetMajorVersion();
		int GetMinorVersion();
		string GetAuthor();
		string GetCompany();
		string GetCopyright();
		string GetActivationKey();
	}

	public interface IInShopModuleTagProcessor
	{
		bool Initialize(InShopModuleInfrastructure infrastructure);
		List<InShopModuleTagInfo> GetSupportedTags();
		object ProcessTag(string tagName, InShopModuleParametersTable parameters);
		object ProcessTag(string parentIdentity, string tagName, InShopModuleParametersTable parameters);
		/// <summary>
		/// A collection built on InShopCollection starts with RecNo at -1, so the caller moves with
		/// First or Next before CurrentItem returns an item; on an empty collection First returns
		/// false and CurrentItem stays null.
		/// </summary>
		IInShopCollection GetCollection(string tagName, InShopModuleParametersTable parameters);
		IInShopCollection GetCollection(string tagName, string Identity, InShopModuleParametersTable parameters);
	}

	public interface IInShopModuleActionProcessor
	{
		bool Initialize(InShopModuleInfrastructure infrastructure);
		bool RegisterActionProcessor();
		List<InShopModuleActionInfo> GetSupportedActions();
		List<InshopModulePageIdentifierInfo> GetSupportedPageIdentifiers();
		/// <summary>
		/// A result made with the empty constructor already has an empty ResultData table and
		/// LayoutIncluded set to true, so a processor only sets what differs.
		/// </summary>
		InShopModuleActionProcessorResult ProcessAction(string actionName, InShopModuleParametersTable parameters);
	}

	/// <summary>
	/// Marker of the event interfaces a module publishes; registration stores every interface
	/// derived from it, and only processors reporting IsEnabled receive events.
	/// </summary>
	public interface IInshopEventProcessor
	{
		bool IsEnabled();
	}

	/// <summary>
	/// Tag type stored with a registered tag. A tag not specified otherwise is processed by
	/// ProcessTag.
	/// </summary>
	public enum InShopModuleTagType
	{
		TagIsProcessor = 0,
		/// <summary>
		/// NotSpecified is the same value 0 as TagIsProcessor, so a tag stored as NotSpecified
		/// reads back as TagIsProcessor; InshopTagManager writes this value as the integer 0 for
		/// every tag it registers.
		/// </summary>
		NotSpecified = TagIsProcessor,
		TagIsCollection = 1,
		/// <summary>
		/// Collection is another name for 1, so either name selects GetCollection instead of
		/// ProcessTag.
		/// </summary>
		Collection = TagIsCollection
	}

	/// <summary>
	/// Precompilable types are 1, 2 and 4; anything else is not precompiled.
	/// </summary>
	public enum InShopModulePrecompilableType
	{
		PreCompilableNone = 0,
		NotPossible = PreCompilableNone,
		TagIsNotPrecompilable = PreCompilableNone,
		PreCompilablePage = 1,
		/// <summary>
		/// Always is another name for 1; tag registration stores 1 for types implementing
		/// IInShopPrecompilableTag and 0 for all others.
		/// </summary>
		Always = PreCompilablePage,
		PreCompilableLevel = 2,
		PreCompilableUnknownLevel = 4,
		/// <summary>
		/// NotCacheable is 8, which lies outside the precompilable values.
		/// </summary>
		NotCacheable = 8
	}

	public class InShopModuleTagInfoParam
	{
		private string paramName;
		private string paramDescription;
		private object defaultValue;
		private bool required;

		/// <summary>
		/// With this constructor the name and description stay null, DefaultValue is null and
		/// Required is false until the setters are used.
		/// </summary>
		public InShopModuleTagInfoParam()
		{
		}

		public InShopModuleTagInfoParam(string paramName, string paramDescription, object defaultValue, bool required)
		{
			this.paramName = paramName;
			this.paramDescription = paramDescription;
			this.defaultValue = defaultValue;
			this.required = required;
		}

		public string ParamName
		{
			get { return paramName; }
			set { paramName = value; }
		}

		public string ParamDescription
		{
			get { return paramDescription; }
			set { paramDescription = value; }
		}

		public object DefaultValue
		{
			get { return defaultValue; }
			set { defaultValue = value; }
		}

		public bool Required
		{
			get { return required; }
			set { required = value; }
		}
	}

	public class InShopModuleTagInfo
	{
		private string tagName;
		private string tagDescription;
		private InShopModuleTagType tagType;
		private InShopModulePrecompilableType precompilableType;
		/// <summary>
		/// Starts as an empty list so parameters can be added at once; the setter replaces the list
		/// object itself and also accepts null.
		/// </summary>
		private List<InShopModuleTagInfoParam> tagParameters = new List<InShopModuleTagInfoParam>();

		public InShopModuleTagInfo()
		{
		}

		/// <summary>
		/// This constructor leaves TagParameters as the empty list set by the field initializer.
		/// </summary>
		public InShopModuleTagInfo(string tagName, string tagDescription, InShopModuleTagType tagType, InShopModulePrecompilableType precompilableType)
		{
			this.tagName = tagName;
			this.tagDescription = tagDescription;
			this.tagType = tagType;
			this.precompilableType = precompilableType;
		}

		public string TagName
		{
			get { return tagName; }
			set { tagName = value; }
		}

		public string TagDescription
		{
			get { return tagDescription; }
			set { tagDescription = value; }
		}

		public InShopModuleTagType TagType
		{
			get { return tagType; }
			set { tagType = value; }
		}

		public InShopModulePrecompilableType PrecompilableType
		{
			get { return precompilableType; }
			set { precompilableType = value; }
		}

		public List<InShopModuleTagInfoParam> TagParameters
		{
			get { return tagParameters; }
			set { tagParameters = value; }
		}
	}

	/// <summary>
	/// Same shape as InShopModuleTagInfoParam but a separate type, so tag and action parameter
	/// lists cannot be mixed.
	/// </summary>
	public class InShopModuleActionInfoParam
	{
		private string paramName;
		private string paramDescription;
		private object defaultValue;
		private bool required;

		public InShopModuleActionInfoParam()
		{
		}

		public InShopModuleActionInfoParam(string paramName, string paramDescription, object defaultValue, bool required)
		{
			this.paramName = paramName;
			this.paramDescription = paramDescription;
			this.defaultValue = defaultValue;
			this.required = required;
		}

		public string ParamName
		{
			get { return paramName; }
			set { paramName = value; }
		}

		public string ParamDescription
		{
			get { return paramDescription; }
			set { paramDescription = value; }
		}

		public object DefaultValue
		{
			get { return defaultValue; }
			set { defaultValue = value; }
		}

		public bool Required
		{
			get { return required; }
			set { required = value; }
		}
	}

	public class InShopModuleActionInfo
	{
		private string actionName;
		private string actionDescription;
		/// <summary>
		/// Starts empty and non-null, as with the tag parameters; neither constructor touches it.
		/// </summary>
		private List<InShopModuleActionInfoParam> actionParameters = new List<InShopModuleActionInfoParam>();

		public InShopModuleActionInfo()
		{
		}

		public InShopModuleActionInfo(string actionName, string actionDescription)
		{
			this.actionName = actionName;
			this.actionDescription = actionDescription;
		}

		public string ActionName
		{
			get { return actionName; }
			set { actionName = value; }
		}

		public string ActionDescription
		{
			get { return actionDescription; }
			set { actionDescription = value; }
		}

		public List<InShopModuleActionInfoParam> ActionParameters
		{
			get { return actionParameters; }
			set { actionParameters = value; }
		}
	}

	/// <summary>
	/// An action result matches a page identifier through HasPageIdentifier, which ignores case, so
	/// names differing only in case are treated there as one identifier.
	/// </summary>
	public class InshopModulePageIdentifierInfo
	{
		private string pageIdentName;
		private string pageIdentDescription;
		private bool isDefault;
		private string keyword;

		public InshopModulePageIdentifierInfo()
		{
		}

		public InshopModulePageIdentifierInfo(string pageIdentName, string pageIdentDescription, bool isDefault, string keyword)
		{
			this.pageIdentName = pageIdentName;
			this.pageIdentDescription = pageIdentDescription;
			this.isDefault = isDefault;
			this.keyword = keyword;
		}

		public string PageIdentName
		{
			get { return pageIdentName; }
			set { pageIdentName = value; }
		}

		public string PageIdentDescription
		{
			get { return pageIdentDescription; }
			set { pageIdentDescription = value; }
		}

		public bool IsDefault
		{
			get { return isDefault; }
			set { isDefault = value; }
		}

		public string Keyword
		{
			get { return keyword; }
			set { keyword = value; }
		}
	}

	/// <summary>
	/// Class-level priority written with the event processor registration.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ModulePriorityAttribute : Attribute
	{
		private int priority;

		/// <summary>
		/// The priority is fixed by the constructor argument and has no setter, so it comes only
		/// from the attribute declaration on the class.
		/// </summary>
		public ModulePriorityAttribute(int priority)
		{
			this.priority = priority;
		}

		public int Priority
		{
			get { return priority; }
		}
	}

	/// <summary>
	/// Priority of an event handler method; higher runs first.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class EventPriorityAttribute : Attribute
	{
		private int priority;

		/// <summary>
		/// Neither priority attribute checks its value, so zero and negative priorities are
		/// accepted as they are.
		/// </summary>
		public EventPriorityAttribute(int priority)
		{
			this.priority = priority;
		}

		public int Priority
		{
			get { return priority; }
		}
	}
}
