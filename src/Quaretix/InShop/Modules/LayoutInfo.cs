using System;
using System.Collections;


namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// Layout of one page: the schema and the template for each position, plus what the action
	/// result asks of the page (redirect, JSON output). Position names compare without regard to
	/// case.
	/// </summary>
	[Serializable]
	public class LayoutInfo
	{
		private Hashtable templatesPath = new Hashtable(StringComparer.OrdinalIgnoreCase);
		private bool layoutIncluded = true;

		public Hashtable TemplatesPath
		{
			get { return templatesPath; }
			set { templatesPath = value; }
		}

		public string SchemaPath { get; set; }
		public string OriginalSchemaPath { get; set; }
		public BriefActionResult ActionResult { get; set; }
		public bool Redirected { get; set; }
		public string RedirectUrl { get; set; }
		public string RedirectStatus { get; set; }
		public string RedirectReason { get; set; }
		public bool ReturnJSON { get; set; }
		public bool ReturnNotChanged { get; set; }

		public bool LayoutIncluded
		{
			get { return layoutIncluded; }
			set { layoutIncluded = value; }
		}

		public void UpdateTemplateByUsageType(string usageType, string path)
		{
			templatesPath[usageType] = path;
		}

		public void UpdateTemplateByUsageType(Quaretix.InShop.Misc.GlobalConstants.TemplatePosition position, string path)
		{
			UpdateTemplateByUsageType(position.ToString(), path);
		}

		public string GetTemplatePathByPosition(Quaretix.InShop.Misc.GlobalConstants.TemplatePosition position)
		{
			return templatesPath[position.ToString()] as string;
		}

		/// <summary>
		/// The first position that has a template; used when the layout position has none.
		/// </summary>
		public string GetFirstTemplatePath()
		{
			foreach (DictionaryEntry entry in templatesPath)
			{
				string path = entry.Value as string;
				if (!string.IsNullOrEmpty(path))
					return path;
			}
			return null;
		}

		public bool ContainsTemplate(string usageType)
		{
			return templatesPath.ContainsKey(usageType);
		}
	}
}
