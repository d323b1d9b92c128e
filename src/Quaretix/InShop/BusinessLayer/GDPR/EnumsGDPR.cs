namespace Quaretix.InShop.BusinessLayer.GDPR
{
	/// <summary>
	/// Members after UNKNOWN are numbered implicitly, so adding a member in the middle shifts every
	/// stored value after it.
	/// </summary>
	public enum EnumFinishingMode
	{
		UNKNOWN = 0,
		NONE, // pouze prerusit nebo uceline ukoncit, bez explicitniho davani informovaneho souhlasu
		/// <summary>
		/// OWNER needs the owner's confirmation, and that confirmation decides which branch the
		/// activity takes.
		/// </summary>
		OWNER // nutne potvrzeni vlastnickeho suhlasu, toto tvori BRANCH rizeni aktivity
	}

	public enum EnumProcessingExpirationBorder
	{
		UNKNOWN = 0,
		/// <summary>
		/// DIRECTLY invalidates a record only when its DURATION has really run out; otherwise the
		/// end is set by earlier records.
		/// </summary>
		DIRECTLY, // podle uceleneho duvodu pro vsechny PersonalDataHolder-y zneprijemnit zaznam pouze pokud skutecne 
		          // doslo k trvanici doby jeho platnosti DURATION, pokud nikoli, doba zneplatneni je ovlivnena predesly
		GUARANTY // musi byt zachovana e-verifikace u celeho retezce predesplych zaznamu, tedy vcetne ostatnich druhu
				  // dokladu o jednotlivych udelenich informovanych souhlasu
	}

	public enum EnumProcessingReasonRule
	{
		UNKNOWN = 0,
		STARTING, 
		ENDING,
		RESTORING
	}

	/// <summary>
	/// PARENTREASON_ values repeat the plain reason states but describe the parent reason in a
	/// chain; keep the two groups aligned when adding a state.
	/// </summary>
	public enum EnumProcessingReasonValidity
	{
		UNKNOWN = 0,
		OK_VALID,
		UNASSIGNED,
		NOT_VALID,
		EXPIRED,
		CONSENT_MISSING,
		CONSENT_NOTGIVEN,
		CONSENT_NOTVERIFIED,
		PARENTREASON_DISALLOWED_CHAIN,
		PARENTREASON_NOT_VALID,
		PARENTREASON_EXPIRED,
		PARENTREASON_CONSENT_MISSING,
		PARENTREASON_CONSENT_NOTGIVEN,
		PARENTREASON_CONSENT_NOTVERIFIED
	}

	/// <summary>
	/// UNKNOWN is 0, so a duration unit that was never set is kept apart from HOUR.
	/// </summary>
	public enum EnumExpirationUnit
	{
		UNKNOWN = 0,
		HOUR,
		DAY,
		MONTH,
		YEAR
	}

	/// <summary>
	/// The INIT_ variants are used only once, while LEGACY and LEGACY_MAIN apply each time.
	/// </summary>
	public enum EnumAutoAssignment
	{
		UNKNOWN = 0,
		NONE, // nebude se prirazovat automaticky, pokud nastane uceleny duvod obsahujici UserAction tak nastane vyvolani udalosti DataInputEvent
		NORMAL, // prirazuje se pokazde vsem spadajicim
		MAIN, // prirazuje se pokazde pouze hlavnimu
		LEGACY, // suhlas se uz udelil, ale nyni je pro nove spadajici (typicky pri migraci na novou verzi aplikace, nebo duvody pro novou aktivitu/smluvniProjekt)
		LEGACY_MAIN, // suhlas se uz udelil, ale nyni je pro nove spadajici (typicky pri migraci na novou verzi aplikace, nebo duvody pro novou aktivitu/smluvniProjekt)
		INIT_LEGACY, // jen jednou, suhlas se uz udelil, ale je pro nove spadajici (typicky pri migraci na novou verzi aplikace)
		INIT_LEGACY_MAIN // jen jednou, suhlas se uz udelil, ale je pro nove spadajici (typicky pri migraci na novou verzi aplikace)
	}
	public enum EnumAssignMean
	{
		UNKNOWN = 0,
		MANUAL, // rucne primym prirazenim
		/// <summary>
		/// ONEVENT acts only on reasons whose AutoAssignment is NONE.
		/// </summary>
		ONEVENT, // realizuji se pouze duvody s automatickym prirazovanim AutoAssignment = AUTO_NONE pro pripad naplneni podminek pro provedeni odpovidajicich aktivit
		AUTO_INIT_LEGACY, // dedictvim z nadrizeneho PersonalDataHolder-u (muze byt predano pro vsechy spadajici, pouze konkretnimu, nebo konkretnimu hlavnimu, podle AutoAssignment)
		AUTO_LEGACY, // dedictvim z nadrizeneho PersonalDataHolder-u (muze byt predano pro vsechy spadajici, pouze konkretnimu, nebo konkretnimu hlavnimu, podle AutoAssignment)
		AUTO_NORMAL // dedictvim z nadrizeneho PersonalDataHolder-u (muze byt predano pro vsechy spadajici, pouze konkretnimu, nebo konkretnimu hlavnimu, podle AutoAssignment)
	}
	/// <summary>
	/// START_END watches both ends of a dependency; START and END each watch only one.
	/// </summary>
	public enum EnumDependencyMode
	{
		UNKNOWN = 0,
		START_END, // zavislost hlida start i end
		START, // zavislost hlida pouze start
		END // zavislost hlida pouze end
	}
}

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// Which personal data holder of an owner (PersonalDataHolder.Group): the main one (0) or the
    /// auxiliary one (1), as accounts create them.
    /// </summary>
    public enum EnumContainerType
    {
        MAIN = 0,
        AUX = 1
    }
}
