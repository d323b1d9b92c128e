using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Users.Rights
{
    /// <summary>
    /// Attributes of a function class (rights); the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class FunctionClassAttributtes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDFunctionClass;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDFunctionClass = Value;
        }

        public int IDFunctionClass = int.MinValue;
        public string Description = string.Empty;
        public string ShortName = string.Empty;
        public bool DefaultRight = false;
        public bool Removable = false;
        public bool Interface = false;
    }
}
