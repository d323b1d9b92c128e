/*
 * Defines the stored fields of a TaskBase row and the business object around them.
 * TaskBaseAttributes holds IDTaskBase as the primary key, the TaskIdent text and five generic
 * parameters; strings start empty and numbers start at Int32.MinValue. TaskBase exposes each field
 * through a property whose getter calls CheckAttributes with its name and whose setter goes
 * through SetAttrribute. SplitNameValue is a separate static helper for parameter text.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Scheduler
{
    public class TaskBaseAttributes : BaseAttributes
    {
        public override int GetPrimaryKey() { return IDTaskBase; }
        public override void SetPrimaryKey(int Value) { IDTaskBase = Value; }

        public int IDTaskBase = Int32.MinValue;
        public String TaskIdent = String.Empty;
        public String Str1 = String.Empty;
        public String Str2 = String.Empty;
        public String Str3 = String.Empty;
        public int Num1 = Int32.MinValue;
        public int Num2 = Int32.MinValue;
    }

    /// <summary>
    /// Reprezentuje jeden řádek TaskBase v databázi: identifikátor úlohy (TaskIdent) a její
    /// obecné parametry Str1–Str3, Num1–Num2, které si úloha vykládá sama.
    /// </summary>
    [Serializable]
    public class TaskBase : BaseBusinessObject
    {
        #region Atributty definice
        private TaskBaseAttributes _Attributes = new TaskBaseAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            // Only replaces a missing instance, so values already held are kept.
            if (_Attributes == null) _Attributes = new TaskBaseAttributes();
        }
        #endregion

        public int IDTaskBase
        {
            get { CheckAttributes("IDTaskBase"); return _Attributes.IDTaskBase; }
            set { _Attributes.IDTaskBase = SetAttrribute(ref _Attributes.IDTaskBase, value); }
        }
        public string TaskIdent
        {
            get { CheckAttributes("TaskIdent"); return _Attributes.TaskIdent; }
            set { _Attributes.TaskIdent = SetAttrribute(ref _Attributes.TaskIdent, value); }
        }
        public string Str1
        {
            get { CheckAttributes("Str1"); return _Attributes.Str1; }
            set { _Attributes.Str1 = SetAttrribute(ref _Attributes.Str1, value); }
        }
        public string Str2
        {
            get { CheckAttributes("Str2"); return _Attributes.Str2; }
            set { _Attributes.Str2 = SetAttrribute(ref _Attributes.Str2, value); }
        }
        public string Str3
        {
            get { CheckAttributes("Str3"); return _Attributes.Str3; }
            set { _Attributes.Str3 = SetAttrribute(ref _Attributes.Str3, value); }
        }
        public int Num1
        {
            get { CheckAttributes("Num1"); return _Attributes.Num1; }
            set { _Attributes.Num1 = SetAttrribute(ref _Attributes.Num1, value); }
        }
        public int Num2
        {
            get { CheckAttributes("Num2"); return _Attributes.Num2; }
            set { _Attributes.Num2 = SetAttrribute(ref _Attributes.Num2, value); }
        }

        /// <summary>
        /// Rozdělí "jméno=hodnota" na dvojici; bez '=' je celý text jménem a hodnota prázdná.
        /// </summary>
        public static KeyValuePair<string, string> SplitNameValue(string nameValue)
        {
            // Splits at the first '=' only: "mode = a=b" gives ("mode", "a=b"), "=x" gives ("",
            // "x"), and "" gives ("", ""). A null argument throws here.
            int pos = nameValue.IndexOf('=');
            if (pos < 0)
                return new KeyValuePair<string, string>(nameValue.Trim(), String.Empty);
            // When '=' is the last character, Substring(pos + 1) returns an empty value.
            return new KeyValuePair<string, string>(nameValue.Substring(0, pos).Trim(), nameValue.Substring(pos + 1).Trim());
        }

        #region Konstruktory
        public TaskBase(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public TaskBase(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }
        public TaskBase(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        #endregion
    }
}
