using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
	/// <summary>
	/// Pravidla a vlastnosti pro import a export parametrických hodnot atd... 
	/// Je vhodne pro distinktivni strom pro specifikaci konektorů pro vlastnosti
	/// </summary>
	public class TransferPropertyRule
	{
		/// <summary>
		/// Separates rule names in AvailableRules, for example "Always;Never"; names must match the
		/// enum spelling exactly, with no spaces around them.
		/// </summary>
		public const char AvailableRulesSeparator = ';';

		private string _propertyID;
		private string _name;
		private UseableRules _rule;
		private System.Collections.Generic.List<TransferPropertyRule> _properties;
		private string _availableRules;

		/// <summary>
		/// konstruktor
		/// </summary>
		public TransferPropertyRule()
		{
			// Setting Rule runs its check against AvailableRules, which is still null here, so
			// every enum value is allowed.
			Rule = UseableRules.Always;
			Properties = new List<TransferPropertyRule>();
		}

		/// <summary>
		/// Unikatní identifikace skupiny
		/// </summary>
		[XmlAttribute]
		public string PropertyID
		{
			get { return _propertyID; }
			set { _propertyID = value; }
		}

		/// <summary>
		/// lidsky čitelný název
		/// </summary>
		[XmlAttribute]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// aktualni pravidlo
		/// </summary>
		[XmlAttribute]
		public UseableRules Rule
		{
			get { return _rule; }
			set
			{
				// An empty list allows every rule; an unknown name in the list throws from
				// Enum.Parse, not from this check.
				if (!GetAvailableRules(AvailableRules).Contains(value))
					throw new ArgumentException(String.Format("Value {0} is not in available rules.", value));
				_rule = value;
			}
		}

        [XmlAttribute]
        public string AvailableRules
        {
            get { return _availableRules; }
            set { _availableRules = value; }
        }

		/// <summary>
		/// Podvazane vlastosti... (homogenita v ramci distinktniho rizeni, vse je objekt)
		/// </summary>
		[XmlArray]
		public List<TransferPropertyRule> Properties
		{
			get { return _properties; }
			set { _properties = value; }
		}

        /// <summary>
        /// Depth-first search that returns this node or the first matching child; it gives null
        /// when nothing matches and throws if Properties is null.
        /// </summary>
        public TransferPropertyRule GetByID(string propertyId)
        {
            if (PropertyID == propertyId) return this;
            else
            {
                TransferPropertyRule res = null;
                foreach (TransferPropertyRule rule in Properties)
                {
                    if ((res = rule.GetByID(propertyId)) != null) return res;
                }
                return res;
            }
        }

		/// <summary>
		/// Vrati string s pouzitelnymi pravidly (serializace)
		/// </summary>
		/// <param name="availableRules">[in] pouzitelna pravidla</param>
		/// <returns>string s pouzitelnymi pravidly</returns>
		public static string GetAvailableRules(IEnumerable<UseableRules> availableRules)
		{
			var sb = new StringBuilder();
			foreach (UseableRules rule in availableRules)
			{
				if (sb.Length > 0) sb.Append(AvailableRulesSeparator.ToString());
				sb.Append(rule.ToString());
			}
			return sb.ToString();
		}

		/// <summary>
		/// Vrati pouzitelna pravidla
		/// </summary>
		/// <param name="availableRules">[in] string s pouzitelnymi pravidli (deserializace)</param>
		/// <returns>seznam pouzitelnych pravidel</returns>
		public static List<UseableRules> GetAvailableRules(string availableRules)
		{
			var result = new List<UseableRules>();
			if (string.IsNullOrEmpty(availableRules))
			{
				foreach (UseableRules rule in Enum.GetValues(typeof(UseableRules)))
				{
					result.Add(rule);
				}
			}
			else
			{
				// Empty parts, such as from a trailing ';', make Enum.Parse throw.
				foreach (string s in availableRules.Split(AvailableRulesSeparator))
				{
					result.Add((UseableRules)Enum.Parse(typeof(UseableRules), s));
				}
			}
			return result;
		}
	}
}
