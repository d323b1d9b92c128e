using System.Xml;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// Named constraint from constraint_cfg.xml with its SQL type.
    /// </summary>
    public class ConstraintDef
    {
        protected BusinessLayerConfig _Config;

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private string _ConstraintType = string.Empty;
        public string ConstraintType
        {
            get { return _ConstraintType; }
            set { _ConstraintType = value; }
        }

        private bool _IsLangText = false;
        public bool IsLangText
        {
            get { return _IsLangText; }
            set { _IsLangText = value; }
        }

        public ConstraintDef(BusinessLayerConfig Config)
        {
            _Config = Config;
        }

        public ConstraintDef(BusinessLayerConfig Config, XmlNode Node)
        {
            _Config = Config;
            BusinessLayerConfig.LoadAttributesFromNode(this, Node);
        }

        /// <summary>
        /// Textovy typ (varchar, nvarchar, char, nchar, ntext, text).
        /// </summary>
        public bool IsTextConstraint()
        {
            string t = (_ConstraintType ?? string.Empty).ToLower();
            return t.Contains("char") || t.Contains("text");
        }

        /// <summary>
        /// Text ulozeny jazykove zavisle (v tabulce LangAttrs).
        /// </summary>
        public bool IsLangTextConstraint()
        {
            return IsLangText && IsTextConstraint();
        }
    }

    /// <summary>
    /// Copy of a constraint whose field SQL is supplied at run time.
    /// </summary>
    public class ConstraintDefEx : ConstraintDef
    {
        private string _FieldSQL;
        public string FieldSQL
        {
            get { return _FieldSQL; }
            set { _FieldSQL = value; }
        }

        public ConstraintDefEx(ConstraintDef source, BusinessLayerConfig Config)
            : base(Config)
        {
            Name = source.Name;
            ConstraintType = source.ConstraintType;
            IsLangText = source.IsLangText;
        }
    }
}
