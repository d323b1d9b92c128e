namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// Node of a stored procedure filter tree (BindOperator or WhereConstraint).
    /// </summary>
    public interface ITreeNode
    {
        string GetLabel();
        string ToStoreProcSql();
    }
}
