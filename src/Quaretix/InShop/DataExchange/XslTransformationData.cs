using System;
using System.Collections.Generic;
using System.Reflection;

namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// One XSL transformation: input file, template, output file, template parameters and extension objects.
	/// </summary>
	public class XslTransformationData
	{
		public string Name;
		public string Description;
		public string InputFile;
		public string TransformationTemplate;
		public string OutputFile;
		public XsltParamsList TemplateParams;
		public XsltExtensionObjectsList ExtensionObjects;

		public XslTransformationData(string name, string description, string inputFile, string transformationTemplate, string outputFile,
			XsltParamsList templateParams, XsltExtensionObjectsList extensionObjects)
		{
			Name = name;
			Description = description;
			InputFile = inputFile;
			TransformationTemplate = transformationTemplate;
			OutputFile = outputFile;
			TemplateParams = templateParams;
			ExtensionObjects = extensionObjects;
		}
	}

	public class XslTransformationList : List<XslTransformationData>
	{
	}

	public class XsltParam
	{
		public string Name;
		public string Namespace;
		public object Value;

		public XsltParam(string name, string nameSpace, object value)
		{
			Name = name;
			Namespace = nameSpace ?? String.Empty;
			Value = value;
		}
	}

	public class XsltParamsList : List<XsltParam>
	{
		/// <summary>
		/// Parameters from lists of names, namespaces, values and value types (type names of .NET,
		/// empty = string), separated by one of the split characters.
		/// </summary>
		public static XsltParamsList Create(string names, string namespaces, string values, string types, char[] split)
		{
			string[] n = (names ?? String.Empty).Split(split);
			string[] ns = (namespaces ?? String.Empty).Split(split);
			string[] v = (values ?? String.Empty).Split(split);
			string[] t = (types ?? String.Empty).Split(split);
			XsltParamsList result = new XsltParamsList();
			for (int i = 0; i < n.Length; i++)
			{
				string value = i < v.Length ? v[i] : String.Empty;
				string typeName = i < t.Length ? t[i].Trim() : String.Empty;
				object typed = value;
				if (typeName != String.Empty)
					typed = Convert.ChangeType(value, Type.GetType(typeName, true, true), System.Globalization.CultureInfo.InvariantCulture);
				result.Add(new XsltParam(n[i].Trim(), i < ns.Length ? ns[i].Trim() : String.Empty, typed));
			}
			return result;
		}
	}

	public class XsltExtensionObject
	{
		public string Namespace;
		public object ExtensionObject;

		public XsltExtensionObject(string nameSpace, object extensionObject)
		{
			Namespace = nameSpace;
			ExtensionObject = extensionObject;
		}
	}

	public class XsltExtensionObjectsList : List<XsltExtensionObject>
	{
		/// <summary>
		/// Creates an instance of every listed type (from the given assembly, else from this one)
		/// and binds it to the namespace at the same position.
		/// </summary>
		public static XsltExtensionObjectsList Create(string assemblyName, string types, string namespaces, char[] split)
		{
			Assembly assembly = String.IsNullOrEmpty(assemblyName) ? Assembly.GetExecutingAssembly() : Assembly.Load(assemblyName);
			string[] t = (types ?? String.Empty).Split(split);
			string[] ns = (namespaces ?? String.Empty).Split(split);
			XsltExtensionObjectsList result = new XsltExtensionObjectsList();
			for (int i = 0; i < t.Length; i++)
			{
				Type type = assembly.GetType(t[i].Trim(), true);
				result.Add(new XsltExtensionObject(i < ns.Length ? ns[i].Trim() : String.Empty, Activator.CreateInstance(type)));
			}
			return result;
		}
	}
}
