/*
 * Turns the micromodule elements of a configuration section into a keyed collection. The generic
 * base creates new elements and sends key lookup to a typed override, and the derived collection
 * keys each element by its name.
 */
using System.Configuration;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline.Configuration {
	public abstract class GenericConfigurationElementCollection<T> : ConfigurationElementCollection where T : ConfigurationElement, new() {
		protected override ConfigurationElement CreateNewElement() {
			return new T();
		}

		protected abstract string GetElementKey(T element);

		protected override object GetElementKey(ConfigurationElement element) {
			return GetElementKey((T) element);
		}

		public MicromoduleConfigurationElement this[int index] {
			get {
				return (MicromoduleConfigurationElement) BaseGet(index);
			}
		}

		public MicromoduleConfigurationElement this[string Name] {
			get {
				return (MicromoduleConfigurationElement) BaseGet(Name);
			}
		}
	}

	public class MicromodulesCollection : GenericConfigurationElementCollection<MicromoduleConfigurationElement> {
		public override ConfigurationElementCollectionType CollectionType {
			get {
				// AddRemoveClearMap lets configuration use add, remove and clear entries, and
				// remove finds its target by the key from GetElementKey.
				return ConfigurationElementCollectionType.AddRemoveClearMap;
			}
		}

		/// <summary>
		/// Name is the key, so the string indexer's BaseGet(Name) finds elements by this value.
		/// </summary>
		protected override string GetElementKey(MicromoduleConfigurationElement element) {
			return element.Name;
		}
	}
}
