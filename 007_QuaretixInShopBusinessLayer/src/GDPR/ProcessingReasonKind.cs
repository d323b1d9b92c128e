using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// Kind of personal data processing (a code with language texts); the processing reasons of a
    /// data holder are assigned per kind.
    /// </summary>
    public class ProcessingReasonKind : LangISObjectBase
    {
        protected override void CreateAttributes()
        {
            _Attributes = new ProcessingReasonKindAttributes();
        }
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
        private ProcessingReasonKindAttributes MyAttributes
        {
            get { return (ProcessingReasonKindAttributes)_Attributes; }
        }

        #region ObjectAttributes
        private class ProcessingReasonKindAttributes : LangISObjectBaseAttributes
        {
            public override int GetPrimaryKey()
            {
                return IDProcessingReasonKind;
            }
            public override void SetPrimaryKey(int Value)
            {
                IDProcessingReasonKind = Value;
            }

            public int IDProcessingReasonKind = System.Int32.MinValue;
        }
        #endregion

        public ProcessingReasonKind(BusinessCore core)
            : base((int)ISObjectTypeEnum.GDPR_PROCESSINGREASONKIND, core)
        {
        }

        public ProcessingReasonKind(BusinessCore core, string code)
            : base((int)ISObjectTypeEnum.GDPR_PROCESSINGREASONKIND, core, code)
        {
        }

        public ProcessingReasonKind(BusinessCore core, int PrimaryKey)
            : base(core, PrimaryKey)
        {
        }

        public ProcessingReasonKind(BusinessCore core, ObjectData data, string Property)
            : base(core, data, Property)
        {
        }

        public ProcessingReasonKind(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.GDPR_PROCESSINGREASONKIND, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        public int IDProcessingReasonKind
        {
            get { return _Attributes.GetPrimaryKey(); }
        }
    }
}
