namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Definuje stav dat objektu v ramci OMu.<br />
	/// Objekt poznamenava svuj stav pokud je menen nebo slouzi jako vystup o labi ulozenych dat.
	/// </summary>
	public enum EnumSaveState
	{
		/// <summary>Objekt nacten z datbaze</summary>
		UNREAD = 0,
		/// <summary>Objekt vlozen do databaze</summary>
		INSERTED = 1,
		/// <summary>Objekt byl v databazi zaznamenan jako zmenen</summary>
		UPDATED = 2,
		/// <summary>Objekt je označen k vymazání, je však nutné jej bezpečně uložit</summary>
		DELETED = 3,
		/// <summary>Objekt je vymazán </summary>
		FORCEDELETED = 4,
		/// <summary>
		/// Marks an object with no pending change.
		/// </summary>
		UNCHANGED = 5,
		/// <summary>
		/// Names the callers use for a change in the object's properties or inner objects; the
		/// same state as UPDATED.
		/// </summary>
		CHANGED = UPDATED,
		PROPERTIES = UPDATED,
		MODIFIED = UPDATED,
		DIRTY = UPDATED,
		/// <summary>Same state as INSERTED.</summary>
		INSERT = INSERTED, New = INSERTED,
		Add = INSERTED, EsNewCreated = INSERTED,
		Edit = UPDATED, ModifiedVisibility = UPDATED,
		Delete = DELETED,
		NoChanges = UNCHANGED, NoChange = UNCHANGED, NotDirty = UNCHANGED,
		/// <summary>EET infrastructure changed and not yet sent.</summary>
		InfrastructureNotSent = 6
	}
}
