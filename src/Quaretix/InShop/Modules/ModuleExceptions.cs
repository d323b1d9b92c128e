/*
 * Exception types raised around modules: a module failing to initialize, tag and action parameters
 * that are missing or of the wrong type, an action with no result, and an advanced tag parameter
 * default of a disallowed type. Most build their whole message in the constructor from the names
 * passed in. None checks its arguments, so a null name shows as empty text in the message.
 */
using System;

namespace Quaretix.InShop.Modules
{
	public class EInShopModuleInitError : System.Exception
	{
		public EInShopModuleInitError(string moduleFileName)
			: base(string.Format("Module '{0}' failed to initialize!", moduleFileName))
		{
		}
	}

	/// <summary>
	/// The argument is "tagName;paramName".
	/// </summary>
	public class EInShopModuleTagMissingRequiredParameter : System.Exception
	{
		public EInShopModuleTagMissingRequiredParameter(string tagParam)
			: base(string.Format("Tag parameter '{0}' is required!", tagParam))
		{
		}
	}

	public class EInShopModuleTagParameterDataTypeMismatch : System.Exception
	{
		public EInShopModuleTagParameterDataTypeMismatch(string tagName, string paramName, string expectedType, string actualType)
			: base(string.Format("Tag '{0}', parameter '{1}': type {2} expected, {3} given!", tagName, paramName, expectedType, actualType))
		{
		}
	}

	public class EInShopModuleActionMissingRequiredParameter : System.Exception
	{
		public EInShopModuleActionMissingRequiredParameter(string actionName, string paramName)
			: base(string.Format("Action '{0}': parameter '{1}' is required!", actionName, paramName))
		{
		}
	}

	public class EInShopModuleActionParameterDataTypeMismatch : System.Exception
	{
		public EInShopModuleActionParameterDataTypeMismatch(string actionName, string paramName, string expectedType, string actualType)
			: base(string.Format("Action '{0}', parameter '{1}': type {2} expected, {3} given!", actionName, paramName, expectedType, actualType))
		{
		}
	}

	public class EActionResultIsNull : System.Exception
	{
		/// <summary>
		/// Takes no arguments, so the message cannot name the action that returned nothing.
		/// </summary>
		public EActionResultIsNull()
			: base("Action returned no result!")
		{
		}
	}

	/// <summary>
	/// A default value of an advanced tag parameter has a type other than the allowed ones.
	/// </summary>
	public class EInShopAdvancedTagWrongParamTypeException : System.Exception
	{
		/// <summary>
		/// Leaves Message at the base default and returns its own text instead; StackTrace is null
		/// until the exception is thrown, so before that the text ends after the blank lines.
		/// </summary>
		public override string ToString()
		{
			return "Unsupported parameter type!" + Environment.NewLine + Environment.NewLine + "Only this types are allowed:" + Environment.NewLine + "System.String" + Environment.NewLine + "System.Int16" + Environment.NewLine + "System.Int32" + Environment.NewLine + "System.Int64" + Environment.NewLine + "System.Boolean" + Environment.NewLine + "System.Single" + Environment.NewLine + "System.Double" + Environment.NewLine + "System.DateTime" + Environment.NewLine + Environment.NewLine + this.StackTrace;
		}
	}
}
