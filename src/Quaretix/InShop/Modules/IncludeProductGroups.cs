/*
 * Chooses the template for an included component selection. Either an explicit ChoosingMethod, or
 * else the value the GetComponentGroup tag returns for that property, selects one of three
 * template paths before the base builds its children.
 */
using System;
using System.ComponentModel;

namespace Quaretix.InShop.Modules
{
    public class IncludeProductGroups : IncludeTemplate
    {
        [NotParseable(true)]
        [Category("Data")]
        [Bindable(false)]
        public int ChoosingMethod {
            get { return _ChoosingMethod; }
            set { _ChoosingMethod = value; }
        }

        protected override void CreateChildControls()
        {
            int ch = 0;
            // Int32.MinValue means the property was not set. Only in that case is the shop manager
            // asked, and its answer goes through Convert.ToInt32.
            if (_ChoosingMethod == Int32.MinValue)
            {
                InShopModuleParametersTable proms = new InShopModuleParametersTable();
                proms.Add("Property", "ChoosingMethod");
                object o = base.SM.ProcessTag("GetComponentGroup", proms);
                ch = Convert.ToInt32(o);
            }
            else
                ch = _ChoosingMethod;

            // 1 gives the horizontal template, 2 the vertical one, and any other number, including
            // 0, the plain ComponentSelect.
            switch (ch)
            {
                case 1:
                    TemplatePath = "HorizontalComponentSelect";
                    break;
                case 2:
                    TemplatePath = "VerticalComponentSelect";
                    break;
                default:
                    TemplatePath = "ComponentSelect";
                    break;
            }
            // TemplatePath is set first so that the base builds its children from the chosen
            // template.
            base.CreateChildControls();
        }

        private int _ChoosingMethod = Int32.MinValue;
        
    }

}
