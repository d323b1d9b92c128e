using System;

using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.FriendlyURL {
	/// <summary>
	/// Generická reference na cílový objekt, na který ukazuje Friendly URL.
	/// Reference je obousměrná, odkazuje se přes ni na cíl, ale také z cíle zpět na sebe sama (v případě, že se Friendly URL odkazuje na podřízený zdroj).
	/// </summary>
	internal sealed class TargetObjectReference {
		/// <summary>
		/// Instance cílového objektu.
		/// </summary>
		public readonly object Reference;
		/// <summary>
		/// Typ cílového objektu.
		/// </summary>
		public readonly TargetTypeCodeEnum ReferenceTypeCode;
		/// <summary>
		/// Primární klíč instance cílového objektu (např. ID produktu).
		/// </summary>
		public readonly UrlTargetPrimaryKey PrimaryKey;

		/// <summary>
		/// Vrátí referenci na instanci cílového objektu.
		/// Jednotlivé informace z instance objektu jsou nejprve cachovány, následně je vytvořená instance třídy vrácena.
		/// </summary>
		/// <param name="Reference">Instance cílového objektu, pro který je vytvářena reference.</param>
		public TargetObjectReference(object Reference) {
			this.Reference = Reference;
			// The type code is worked out first, because the key derivation switches on it.
			this.ReferenceTypeCode = GetReferenceTypeCode(Reference);
			this.PrimaryKey = GetUrlTargetPrimaryKey(Reference, ReferenceTypeCode);
		}

		/// <summary>
		/// Vrátí typ cílového objektu, na který ukazuje instance třídy.
		/// </summary>
		public static TargetTypeCodeEnum GetReferenceTypeCode(object Reference) {
			// Anything other than a Product, Level or Language, including null, falls through to
			// FriendlyProduct. GetUrlTargetPrimaryKey then throws ArgumentNullException for null
			// and NotImplementedException for any other type.
			if (Reference is Product)
				return TargetTypeCodeEnum.Product;
			else if (Reference is Level)
				return TargetTypeCodeEnum.Level;
			else if (Reference is Language)
				return TargetTypeCodeEnum.Language;
			else
				return TargetTypeCodeEnum.FriendlyProduct;
		}

		/// <summary>
		/// Vrátí primární klíč cílového objektu, na který ukazuje instance třídy.
		/// </summary>
		public static UrlTargetPrimaryKey GetUrlTargetPrimaryKey(object Reference, TargetTypeCodeEnum ReferenceType) {
			if (Reference == null)
				throw new ArgumentNullException("Nelze vytvořit referenci na cílový objekt, pokud je NULL.");

			// Each case checks the runtime type again, because callers can pass a type code that
			// does not match the object.
			switch (ReferenceType) {
				case TargetTypeCodeEnum.Product:
					if (Reference is Product)
						//Konkrétní příklad: odkazovaný produkt
						return new UrlTargetPrimaryKey(((Product)Reference).IDProduct, GetUrlTargetKind(ReferenceType));
					break;
				case TargetTypeCodeEnum.Level:
					if (Reference is Level)
						//Konkrétní příklad: odkazovaný level
						return new UrlTargetPrimaryKey(((Level)Reference).IDLevel, GetUrlTargetKind(ReferenceType));
					break;
				case TargetTypeCodeEnum.Language:
					if (Reference is Language)
						//Konkrétní příklad: odkazovaný jazyk
						return new UrlTargetPrimaryKey(((Language)Reference).IDLanguage, GetUrlTargetKind(ReferenceType));
					break;
				default:
					throw new NotImplementedException("Tento typ cílového objektu není implementován: " + ReferenceType.ToString());
			}

			//Zde bychom neměli nikdy dojít, pokud nedojde k chybě kódu.
			return new UrlTargetPrimaryKey(-1, UrlTargetKindEnum.Product);
		}

		/// <summary>
		/// Vrátí typ cíle Friendly URL, na který ukazuje tato referenční instance.
		/// Primárně se používá pro zjištění, na který typ/instanci BL objektu ukazuje provedený dotaz.
		/// </summary>
		internal static UrlTargetKindEnum GetUrlTargetKind(TargetTypeCodeEnum ReferenceTypeCode) {
			// Plain and friendly codes map to the same kind, so a product and a friendly product
			// share one key space.
			switch (ReferenceTypeCode) {
				case TargetTypeCodeEnum.Product:
				case TargetTypeCodeEnum.FriendlyProduct:
					return UrlTargetKindEnum.Product;
				case TargetTypeCodeEnum.Level:
				case TargetTypeCodeEnum.FriendlyLevel:
					return UrlTargetKindEnum.Level;
				case TargetTypeCodeEnum.Language:
					return UrlTargetKindEnum.Language;
				case TargetTypeCodeEnum.FriendlyLanguage:
					//Jazyk se nemůže vyskytnout na pozici odkazovaného zdroje, protože nikdy nemá ID
				default:
					throw new NotImplementedException("Tento typ cílového objektu není implementován: " + ReferenceTypeCode.ToString());
			}
		}
	}
}
