namespace Quaretix.InShop.MicroCore
{
    /// <summary>
    /// Procedure types of a business object (SimpleProcedure.Type in businessobject_cfg.xml,
    /// compared without case).
    /// </summary>
    public enum EnumProcedureTypes
    {
        READOBJECT,
        READOBJECTWITHLANG,
        READOBJECTBYFOREIGNKEYS,
        READOBJECTBYGUID,
        READOBJECTBYEXTERNALID,
        INSERTOBJECT,
        UPDATEOBJECT,
        DELETEOBJECT,
        LOADPRIMARYIDSFROMEXTID,
        GETEXTERNALIDS,
        GETEXTIDS,
        READIDS,
        UPDATE,
        Read
    }
}
