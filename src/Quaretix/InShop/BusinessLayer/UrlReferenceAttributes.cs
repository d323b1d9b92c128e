/*
 * Raw column values of a URL reference, serializable, with IDURLReference as the primary key
 * returned by GetPrimaryKey and set by SetPrimaryKey. ID, ordering and access-days fields use
 * int.MinValue for unset.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    [Serializable()]
    public class UrlReferenceAttributes : BaseAttributes
    {
        public int IDURLReference = int.MinValue;
        public string Icon = string.Empty;
        public short ReferenceType = 0;
        public short DisplayText = 0;
        public int IDISObject = int.MinValue;
        public string Guid = string.Empty;
        public bool LangInDependent = false;
        public string URLAddress = string.Empty;
        public string Description = string.Empty;
        public int Ordering = int.MinValue;
        public string IconGuid = string.Empty;
        /// <summary>
        /// WindowType and Protected have no initializer and start at 0 and false.
        /// </summary>
        public short WindowType;
		public string FileList = string.Empty;
		public short Usage = 0;
		public bool Protected;
		public int LimitAccessDays = int.MinValue;

        #region BaseAttributes Members

        public override int GetPrimaryKey()
        {
            return IDURLReference;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDURLReference = Value;
        }

        #endregion
    }
}
