/*
 * Builds the SELECT field list for one table in a read query from the column mappings of a
 * BusinessObjectConfig. Each column is written as its bracketed name, optionally qualified by the
 * table alias and aliased with the prefix. A personal-data column also gets a decrypted companion
 * column, and one encryption flag column is appended once any such column has been written.
 */
using System;
using System.Text;
namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
	public class SelectedTable
	{
		public SelectedTable()
		{ }


		string _ObjectType;
		public string ObjectType
		{
			get { return _ObjectType; }
			set { _ObjectType = value; }
		}
		public string GenerateFields(BusinessObjectConfig boCfg)
		{
			return GenerateFields(boCfg, false);
		}

		public string GenerateFields(BusinessObjectConfig boCfg, bool onlyShortData)
		{
			StringBuilder sb = new StringBuilder();
			bool IsProtected = false;
			foreach (MappedColumn mc in boCfg.MappedColumns)
			{
                // The empty branch means optional columns never appear in the output, whatever
                // onlyShortData is.
                if (mc.IsOptional)//preskakuji optional fieldy
                {
                }
                else
                {
                    if (onlyShortData && (! mc.Required)) //preskakuji krome short datasetu nepovinne fieldy
                    {
                        continue;
                    }
                    if (sb.Length > 0) sb.Append(",\n");
                    if (TableAlias != null && TableAlias != string.Empty) sb.Append("[" + TableAlias + "].");
                    sb.Append("[" + mc.Name + "] as ");
                    if (Prefix != null && Prefix != string.Empty) sb.Append(Prefix + "_");
                    sb.Append(mc.Name);
                    // For example, alias p, prefix P and column Email give "[p].[Email] as
                    // P_Email" followed by "Convert(nvarchar(4000), DecryptByKey([p].[Email_Enc]))
                    // as P_Email_Decrypted".
                    if (mc.Protection == EnumDataProtection.PERSONALDATA)
                    {
                        IsProtected = true;
                        sb.Append(",\n");
                        sb.Append("Convert(nvarchar(4000), DecryptByKey(");
                        if (TableAlias != null && TableAlias != string.Empty) sb.Append("[" + TableAlias + "].");
                        sb.Append("[" + mc.Name + "_Enc]");
                        sb.Append("))");
                        sb.Append(" as ");
                        if (Prefix != null && Prefix != string.Empty) sb.Append(Prefix + "_");
                        sb.Append(mc.Name + "_Decrypted");
                    }
                }
			}
			if (IsProtected)
			{
				sb.Append(",\n");
                if (TableAlias != null && TableAlias != string.Empty) sb.Append("[" + TableAlias + "].");
				sb.Append("[bitEncrypted]");
				// Without a prefix, the flag column keeps its own name and gets no alias.
				if (Prefix != null && Prefix != string.Empty) 
				{
					sb.Append(" as " + Prefix + "_");
					sb.Append("bitEncrypted");
				}
			}
			return sb.ToString();
		}

		public SelectedTable(System.Xml.XmlNode node)
		{
			// Load errors are only written to debug output, so the object is kept with whatever
			// properties were set before the failure.
			try
			{
				BusinessLayerConfig.LoadFromNode(this, node);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine("SelectedTable ctor - " + ex.Message);
			}
		}


		string _Prefix;
		public string Prefix
		{
			get { return _Prefix; }
			set { _Prefix = value; }
		}

		string _TableAlias=string.Empty;
		public string TableAlias
		{
			get { return _TableAlias; }
			set {_TableAlias = value; }
		}
	}
}
