/*
 * Holds one named configuration parameter as a name/value pair, plus a precomputed form built for
 * a given micromodule type.
 */
using System;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline.Configuration {
	[Serializable]
	public class ConfigurationParameterConfig {
		public string Name;
		public string Value;

		/// <summary>
		/// Not serialized, so a deserialized copy has this null until Precompute runs again.
		/// </summary>
		[NonSerialized]
		public PrecomputedConfigurationParameterConfig Precomputed;

		internal ConfigurationParameterConfig(string Name, string Value) {
			this.Name = Name;
			this.Value = Value;
		}

		internal void Precompute(System.Type MicromoduleType) {
			this.Precomputed = PrecomputedConfigurationParameterConfig.Create(MicromoduleType, Name, Value);
		}
	}
}
