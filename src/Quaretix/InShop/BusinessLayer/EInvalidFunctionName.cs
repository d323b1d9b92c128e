/*
 * Exception for an undefined function name, with either a default message or a caller-supplied
 * one.
 */
namespace Quaretix.InShop.BusinessLayer
{
	using System;

	/// <summary>
	/// Summary description for EInvalidFunctionName.
	/// </summary>
	public class EInvalidFunctionName:Exception
	{
		/// <summary>
		/// The message is used as a format string, so a {0} in it receives functionName, and stray
		/// braces make string.Format throw.
		/// </summary>
		public EInvalidFunctionName(string message, string functionName) : base(string.Format(message, functionName)) {}
		public EInvalidFunctionName(string functionName) : base(string.Format("Function {0} is not defined.", functionName)) {}
	}
}
