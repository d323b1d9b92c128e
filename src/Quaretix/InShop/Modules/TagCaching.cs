using System;

namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// Output caching of a collection tag. The tcm* names are the same modes under their older
	/// names.
	/// </summary>
	public enum EnumTagCachingMode
	{
		None = 0,
		tcmNeverCache = None,
		Auto = 1,
		tcmAuto = Auto,
		AllTime = 2,
		tcmCache = AllTime,
		All_actions = 3
	}

	/// <summary>
	/// Options tags report to the caching context; they are OR-combined.
	/// </summary>
	[Flags]
	public enum EnumTagCachingOption
	{
		Default = 0,
		Disabled = 1
	}

	public enum EnumVariableTypeForCachingContext
	{
		Parameter,
		InlineTemplateParameter
	}

	public interface ITagCachingOption
	{
		EnumTagCachingOption Option { get; }
	}

	/// <summary>
	/// A default option leaves the decision to the context's list of tags.
	/// </summary>
	public class TagCachingOption : ITagCachingOption
	{
		private EnumTagCachingOption option;

		public TagCachingOption()
		{
		}

		public TagCachingOption(EnumTagCachingOption option)
		{
			this.option = option;
		}

		public EnumTagCachingOption Option
		{
			get { return option; }
		}
	}

	public interface ITagCachingContext
	{
		void SetTagCachingOption(string tagName, ITagCachingOption value);
		void AddTemplatePath(string templatePath);
		void SetVariable(string varName, EnumVariableTypeForCachingContext varType);
		void ReadVariable(string varName, object varValue, EnumVariableTypeForCachingContext varType);
		bool PostProcessingRequired { get; }
	}
}
