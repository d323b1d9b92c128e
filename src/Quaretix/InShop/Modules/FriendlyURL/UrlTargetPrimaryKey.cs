using System;

namespace Quaretix.InShop.Modules.FriendlyURL {
	/// <summary>
	/// Primární klíč cílového objektu, na který odkazují Friendly URL.
	/// Jedná se v podstatě o provázání unikátního ID cílového objektu s jeho typem.
	/// S touto strukturou se manipuluje při operacích s různými typy cílových objektů v odkazu (produkt x odkaz).
	/// </summary>
	internal struct UrlTargetPrimaryKey {
		/// <summary>
		/// Unikátní ID cílového objektu.
		/// </summary>
		public readonly int UrlTargetID;
		/// <summary>
		/// Typ cílového objektu.
		/// </summary>
		public readonly UrlTargetKindEnum UrlTargetKind;

		/// <summary>
		/// Při vytváření nové instance je ihned provedena validace, která ověří, zda je vytvářen platný primární klíč.
		/// Validace probíhá vyvoláním metody <see cref="IsValid" />.
		/// Pokud není primární klíč platný, je vyhozena výjimka.
		/// </summary>
		public UrlTargetPrimaryKey(int UrlTargetID, UrlTargetKindEnum UrlTargetKind) {
			// Both fields are assigned before the check, because IsValid reads them from the
			// instance.
			this.UrlTargetID = UrlTargetID;
			this.UrlTargetKind = UrlTargetKind;
			if (!IsValid())
				throw new ArgumentException();
		}

		/// <summary>
		/// Vrátí <paramref name="true" />, pokud instance primárního klíče má korektní hodnoty.
		/// </summary>
		public bool IsValid() {
			// A key is valid only when the ID is non-zero. For
			// example, (5, Level) passes, while (0, Level) makes the constructor throw
			// ArgumentException.
			return UrlTargetID != 0;
		}
	}
}
