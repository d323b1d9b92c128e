/*
 * Holds the auto-grouping configuration: global flags, a list of grouping rules, and the settings
 * for aggregating store state, store amount, availability and extra signs and numbers onto the
 * main product. It can be filled from an XML file by LoadFromXml, or from a GlobalSettSection by
 * Load. In that section an "Options" subsection holds the flags and the indexed aggregation
 * entries, and "Rule_N" subsections hold the rules; Save writes the same layout back. CopyTo and
 * Equals make a deep copy and a member-by-member comparison. The nested AggregableNumber builds
 * T-SQL fragments that aggregate "num"-prefixed columns, applying visibility filtering and null
 * treatment.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using DynSql = Quaretix.InShop.BusinessLayer.DynSql;
using System.Xml;
using System.Web.Configuration;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
    /// <summary>
    /// A new instance always starts with exactly one default GroupingRule. The aggregate sign and
    /// number lists stay null until LoadOptions runs or a caller assigns them.
    /// </summary>
    public class AllGroupingOptions
    {
        /// <summary>
        /// Zda vůbec lze grupovat (),
        /// je dostupná hodnota i v akci LoadByXx()
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
        /// <summary>
        /// LoadOptions and SaveOptions read and write this field directly rather than through
        /// Enabled.
        /// </summary>
        private bool _enabled = false;

        /// <summary>
        /// Pokud je nastaveno na true, rozšíří se do effective settings hodnota Debug gr.nastavení = true
        /// Je dostupná hodnota i v akci LoadByXx()
        /// </summary>
        public bool DebugEnabled
        {
            get { return debugEnabled; }
            set { debugEnabled = value; }
        }
        private bool debugEnabled;

        /// <summary>
        /// Pokud je nastaveno na true, umožňuje manuální grupování
        /// Je dostupná hodnota i v akci LoadByXx()
        /// </summary>
        public bool ManualMode
        {
            get { return manualMode; }
            set { manualMode = value; }
        }
        private bool manualMode;

        /// <summary>
        /// The setter is private. CopyTo swaps in a new list through the backing field, so a target
        /// never shares this list object with its source.
        /// </summary>
        public List<GroupingRule> GroupingRules
        {
            get { return _groupingRules; }
            private set { _groupingRules = value; }
        }
        private List<GroupingRule> _groupingRules;

        public bool CreateMainEnabled
        {
            get { return createMainEnabled; }
            set { createMainEnabled = value; }
        }
        private bool createMainEnabled;

        /// <summary>
        /// Defaults to allvisible in the constructor. Any value other than none makes
        /// GetAllAggregableFields include "NotInStore".
        /// </summary>
        public SignAggregationModeEnum UpdateMainStoreState
        {
            get { return updateMainStoreState; }
            set { updateMainStoreState = value; }
        }
        private SignAggregationModeEnum updateMainStoreState;

        public AggregationModeEnum UpdateMainStoreAmount
        {
            get { return updateMainStoreAmount; }
            set { updateMainStoreAmount = value; }
        }
        private AggregationModeEnum updateMainStoreAmount;

        /// <summary>
        /// Null until LoadOptions or a caller sets it. CopyTo, SaveOptions and
        /// GetAllAggregableFields iterate it without a null check, so it must be set before they
        /// run. IsSignToAggregate does check for null.
        /// </summary>
        public List<AggregableSign> MainStoreAggregateSigns
        {
            get { return mainStoreAggregateSigns; }
            set { mainStoreAggregateSigns = value; }
        }
        private List<AggregableSign> mainStoreAggregateSigns;

        public List<AggregableNumber> MainStoreAggregateNumbers
        {
            get { return mainStoreAggregateNumbers; }
            set { mainStoreAggregateNumbers = value; }
        }
        private List<AggregableNumber> mainStoreAggregateNumbers;

        public AggregationModeEnum UpdateMainAvailability
        {
            get { return updateMainAvailability; }
            set { updateMainAvailability = value; }
        }
        private AggregationModeEnum updateMainAvailability;

        /// <summary>
        /// Určuje zda se bude dostupnost bráz v rámci skupinového produktu zobrazovat jako minimální přes jeho animabilní produkty 
        /// nebo jako maximální
        /// </summary>
        public bool UseMinItemsAvailability
        {
            get { return useMinItemsAvailability; }
            set { useMinItemsAvailability = value; }
        }
        private bool useMinItemsAvailability = false;

        public bool BindProperties
        {
            get { return bindProperties; }
            set { bindProperties = value; }
        }
        private bool bindProperties;

        /// <summary>
        /// Has no backing field and is recomputed on each read by scanning every rule's property
        /// bindings.
        /// </summary>
        public bool CreateMissingPropertiesEnabled
        {
            get
            {
                return canCreateMissingProperties();
            }
        }

        public bool MarkItemWithFirstPropertyValue
        {
            get { return markItemWithFirstPropertyValue; }
            set { markItemWithFirstPropertyValue = value; }
        }
        private bool markItemWithFirstPropertyValue;

        /// <summary>
        /// Only MarkItemWithFirstPropertyValue comes from application configuration. All other
        /// members get fixed defaults, and Enabled stays false from its field initializer.
        /// </summary>
        public AllGroupingOptions()
        {
            _groupingRules = new List<GroupingRule>();
            _groupingRules.Add(new GroupingRule());
            UpdateMainStoreState = SignAggregationModeEnum.allvisible;
            UpdateMainStoreAmount = AggregationModeEnum.onlyvisible;
            UpdateMainAvailability = AggregationModeEnum.onlyvisible;
            UseMinItemsAvailability = false;
            CreateMainEnabled = false;
            BindProperties = false;
            MarkItemWithFirstPropertyValue = getDefCfgMarkItemWithFirstPropertyValue();
            ManualMode = false;
            DebugEnabled = false;
        }

        private bool getDefCfgMarkItemWithFirstPropertyValue()
        {
            return getDefCfgBool("MarkItemWithFirstPropertyValue");
        }

        /// <summary>
        /// Reads the appSettings key "AutoGrouping." + name. The result is true only for "1" or a
        /// case-insensitive "true". For example, "True" gives true, while "yes", an empty value or
        /// a missing key give false.
        /// </summary>
        private bool getDefCfgBool(string name)
        {
            if (WebConfigurationManager.AppSettings != null)
            {
                string val = WebConfigurationManager.AppSettings["AutoGrouping." + name];
                if (!string.IsNullOrEmpty(val))
                {
                    if (val == "1" || val.ToLower() == "true") return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads root attributes, then the rules, then the optional options element. Each value
        /// passes its current value as the last argument of the Functions helpers. Any exception
        /// makes the method return false, but properties assigned before the failure keep their new
        /// values; for example, rules may already have been cleared.
        /// </summary>
        public bool LoadFromXml(string fileName)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(fileName);

                Enabled = Functions.asBoolXmlNode(doc, "/*/@enabled", Enabled);
                ManualMode = Functions.asBoolXmlNode(doc, "/*/@manualmode", ManualMode);
                DebugEnabled = Functions.asBoolXmlNode(doc, "/*/@debug", DebugEnabled);

                XmlNodeList nl = doc.SelectNodes("/*/rules/rule");
                // Existing rules are discarded first. A rule whose LoadFromXml returns false is
                // skipped and not added.
                _groupingRules.Clear();
                for (int i = 0; i < nl.Count; i++)
                {
                    XmlNode node = nl[i];
                    GroupingRule rule = new GroupingRule();
                    if (rule.LoadFromXml(node)){
                        _groupingRules.Add(rule);
                        // The ID is the node's position among all rule nodes, not its index in the
                        // resulting list. If node 0 is rejected and node 1 is accepted, the first
                        // kept rule gets ID 1.
                        rule.IDGroupingRule = i; 
                    }
                }


                // When the options element is absent, the store, availability and property
                // settings keep their current values.
                XmlNode optionsNode = doc.SelectSingleNode("/*/options");
                if (optionsNode != null)
                {
                    //nelze definovat třeba ze SectionOptions
                    UpdateMainStoreState = Functions.asEnum<SignAggregationModeEnum>(Functions.getNodeValue(optionsNode, "UpdateMainStoreState"), UpdateMainStoreState);
                    UpdateMainStoreAmount = Functions.asEnum<AggregationModeEnum>(Functions.getNodeValue(optionsNode, "UpdateMainStoreAmount"), UpdateMainStoreAmount);
                    UpdateMainAvailability = Functions.asEnum<AggregationModeEnum>(Functions.getNodeValue(optionsNode, "UpdateMainAvailability"), UpdateMainAvailability);
                    UseMinItemsAvailability = Functions.asBoolXmlNode(optionsNode, "UseMinItemsAvailability", UseMinItemsAvailability);

                    //tohle je málo použitelné
                    CreateMainEnabled = Functions.asBoolXmlNode(optionsNode, "CreateMainEnabled", CreateMainEnabled);
                    BindProperties = Functions.asBoolXmlNode(optionsNode, "BindProperties", BindProperties);
                    MarkItemWithFirstPropertyValue = Functions.asBoolXmlNode(optionsNode, "MarkItemWithFirstPropertyValue", MarkItemWithFirstPropertyValue);
                }


                // Keeps the constructor's invariant of at least one rule when the file defines
                // none or rejects them all.
                if (_groupingRules.Count == 0) _groupingRules.Add(new GroupingRule());

                return true;
            }
            catch (System.IO.IOException)
            {
                //neexistuje soubor konf
                return false;
            }
            catch (Exception )
            {
                return false;
            }
        }

        /// <summary>
        /// Příznak zda je nastaveno (AggregateSigns) že je třeba načítat produkty pro agregaci příznaku Visible
        /// </summary>
        /// <returns></returns>
        internal bool IsSignToAggregate()
        {
            if (MainStoreAggregateSigns != null)
            {
                foreach (AggregableSign sign in MainStoreAggregateSigns)
                {
                    if (sign.Mode != SignAggregationModeEnum.none) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Works the same way as IsSignToAggregate, over the numeric aggregations: any Mode other
        /// than none gives true.
        /// </summary>
        internal bool IsNumberToAggregate()
        {
            if (MainStoreAggregateNumbers != null)
            {
                foreach (AggregableNumber numAgg in MainStoreAggregateNumbers)
                {
                    if (numAgg.Mode != AggregationModeEnum.none) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike isRuleWithMainCreation, this scans every rule whether or not it is Active. It
        /// returns true on the first binding whose PropertyDefinition has CreateMissingEnabled set,
        /// and false otherwise.
        /// </summary>
        private bool canCreateMissingProperties()
        {

            bool canCreate = false;
            foreach (GroupingRule rule in GroupingRules)
            {
                if (rule.PropertyBindings != null)
                {
                    foreach (PropertyValueBinding propBindng in rule.PropertyBindings)
                    {
                        if (propBindng.PropertyDefinition != null)
                        {
                            if (propBindng.PropertyDefinition.CreateMissingEnabled) return true;
                            
                        }
                    }
                }
            }
            return canCreate;
        }

        public bool Missing
        {
            get { return missing; }
            set { missing = value; }
        }
        private bool missing;

        /// <summary>
        /// Options load first, then rules. LoadRules clears the rule list, so a loaded section
        /// replaces the constructor's default rule rather than adding to it.
        /// </summary>
        public void Load(GlobalSettSection section)
        {
            LoadOptions(section);
            LoadRules(section);
        }

        /// <summary>
        /// First clears every subsection and persists that, so subsections for rules that no longer
        /// exist are removed. PrepareForUpdate is called again before options and rules are written
        /// and saved in a second round.
        /// </summary>
        public void Save(GlobalSettSection section)
        {
            section.PrepareForUpdate();

            section.GlobalSettSubSectionCollection.ClearItems();
            section.Save();
            section.PrepareForUpdate();

            SaveOptions(section);
            SaveRules(section);

            section.Save();
        }

        /// <summary>
        /// Rules are duplicated with the GroupingRule copy constructor, and signs and numbers are
        /// copied into new instances, so the target shares no list with the source. Missing and
        /// LastChanged are not copied. A null target throws ArgumentNullException.
        /// </summary>
        public void CopyTo(AllGroupingOptions target)
        {
            if (target == null) throw new ArgumentNullException();
            target.BindProperties = BindProperties;
            target.CreateMainEnabled = CreateMainEnabled;
            
            target._groupingRules = new List<GroupingRule>();
            foreach (GroupingRule rule in GroupingRules)
            {
                GroupingRule targetRule = new GroupingRule(rule);
                target.GroupingRules.Add(targetRule);
            }

            target.MainStoreAggregateSigns = new List<AggregableSign>();
            foreach (AggregableSign sign in MainStoreAggregateSigns)
            {
                AggregableSign targetSign = new AggregableSign();
                sign.CopyTo(targetSign);
                target.MainStoreAggregateSigns.Add(targetSign);
            }

            target.MainStoreAggregateNumbers = new List<AggregableNumber>();
            foreach (AggregableNumber num in MainStoreAggregateNumbers)
            {
                AggregableNumber targetNum = new AggregableNumber();
                num.CopyTo(targetNum);
                target.MainStoreAggregateNumbers.Add(targetNum);
            }

            target.ManualMode = ManualMode;
            target.DebugEnabled = DebugEnabled;
            target.Enabled = Enabled;
            target.UpdateMainAvailability = UpdateMainAvailability;
            target.UpdateMainStoreAmount = UpdateMainStoreAmount;
            target.UpdateMainStoreState = UpdateMainStoreState;
            target.UseMinItemsAvailability = UseMinItemsAvailability;
            target.MarkItemWithFirstPropertyValue = MarkItemWithFirstPropertyValue;
        }

        /// <summary>
        /// This is an overload, not an override of object.Equals. Rules are compared pairwise by
        /// index, so the same rules in a different order are unequal. Missing and LastChanged are
        /// not compared. A null target throws.
        /// </summary>
        public bool Equals(AllGroupingOptions target)
        {
            if (target == null) throw new ArgumentNullException();
            bool areEqual = target.BindProperties == BindProperties;
            areEqual = areEqual && target.CreateMainEnabled == CreateMainEnabled;
            // When both rule lists are null, the rule comparison is skipped and areEqual carries
            // on unchanged.
            if (target.GroupingRules != null && GroupingRules != null)
            {
                areEqual = areEqual && target._groupingRules.Count == GroupingRules.Count;
                if (areEqual)
                {
                    for (int i = 0; i < GroupingRules.Count; i++)
                    {
                        GroupingRule rule1 = GroupingRules[i];
                        GroupingRule rule2 = target.GroupingRules[i];
                        areEqual = areEqual && rule1.Equals(rule2);
                    }
                }
            }
            else 
            {
                if (target.GroupingRules == null && GroupingRules != null) return false;
                if (target.GroupingRules != null && GroupingRules == null) return false;
            }

            areEqual = areEqual && EqualsAggregableSigns(MainStoreAggregateSigns, target.MainStoreAggregateSigns);
            areEqual = areEqual && EqualsAggregableNumbers(MainStoreAggregateNumbers, target.MainStoreAggregateNumbers);

            areEqual = areEqual && target.ManualMode == ManualMode;
            areEqual = areEqual && target.DebugEnabled == DebugEnabled;
            areEqual = areEqual && target.Enabled == Enabled;
            areEqual = areEqual && target.UpdateMainAvailability == UpdateMainAvailability;
            areEqual = areEqual && target.UpdateMainStoreAmount == UpdateMainStoreAmount;
            areEqual = areEqual && target.UpdateMainStoreState == UpdateMainStoreState;
            areEqual = areEqual && target.UseMinItemsAvailability == UseMinItemsAvailability;
            areEqual = areEqual && target.MarkItemWithFirstPropertyValue == MarkItemWithFirstPropertyValue;
            return areEqual;
        }

        /// <summary>
        /// Two null lists count as equal and one null list as unequal. Otherwise items are compared
        /// in order with the static AggregableSign.Equals, which also tolerates null items.
        /// </summary>
        private static bool EqualsAggregableSigns(List<AggregableSign> list1, List<AggregableSign> list2)
        {
            if (list1 == null && list2 == null) return true;
            if (list1 == null || list2 == null) return false;
            if (list1.Count != list2.Count) return false;
            bool areEq = true;
            for (int i = 0; i < list1.Count; i++)
            {
                AggregableSign item1 = list1[i];
                AggregableSign item2 = list2[i];
                areEq = areEq && AllGroupingOptions.AggregableSign.Equals(item1, item2);
            }
            return areEq;

        }

        private static bool EqualsAggregableNumbers(List<AggregableNumber> list1, List<AggregableNumber> list2)
        {
            if (list1 == null && list2 == null) return true;
            if (list1 == null || list2 == null) return false;
            if (list1.Count != list2.Count) return false;
            bool areEq = true;
            for (int i = 0; i < list1.Count; i++)
            {
                AggregableNumber item1 = list1[i];
                AggregableNumber item2 = list2[i];
                areEq = areEq && AllGroupingOptions.AggregableNumber.Equals(item1, item2);
            }
            return areEq;

        }

        /// <summary>
        /// If the "Options" subsection is missing, an empty one is added to the section and all
        /// values fall back to their defaults. Enabled, the enum settings and
        /// UseMinItemsAvailability fall back to their current values, but CreateMainEnabled and
        /// BindProperties always fall back to false.
        /// </summary>
        private void LoadOptions(GlobalSettSection section)
        {
            string optSubSectionCode = "Options";
            GlobalSettSubSection subSection = section.FindSubSection(optSubSectionCode);
            if (subSection == null)
            {
                subSection = section.AddNewSubSection();
                subSection.SubSectionCode = optSubSectionCode;
            }
            _enabled = Functions.asBool(subSection.GetSettValue("Enabled"), _enabled);
            // LastChanged becomes the later of the section's ChangedOn and its object's CreatedOn.
            LastChanged = section.ChangedOn;
            if (section.ISObject.CreatedOn > LastChanged) LastChanged = section.ISObject.CreatedOn;

            CreateMainEnabled = Functions.asBool(subSection.GetSettValue("CreateMainEnabled"), false);
            BindProperties = Functions.asBool(subSection.GetSettValue("BindProperties"), false);
            UpdateMainAvailability = Functions.asEnum<AggregationModeEnum>(subSection.GetSettValue("UpdateMainAvailability", string.Empty) as string, UpdateMainAvailability);
            UpdateMainStoreAmount = Functions.asEnum<AggregationModeEnum>(subSection.GetSettValue("UpdateMainStoreAmount", string.Empty) as string, UpdateMainStoreAmount);
            UpdateMainStoreState = Functions.asEnum<SignAggregationModeEnum>(subSection.GetSettValue("UpdateMainStoreState", string.Empty) as string, UpdateMainStoreState);
            UseMinItemsAvailability = Functions.asBool(subSection.GetSettValue("UseMinItemsAvailability"), UseMinItemsAvailability);
            // Both lists are replaced, not merged, so entries from an earlier load do not survive.
            MainStoreAggregateSigns = new List<AggregableSign>();
            MainStoreAggregateNumbers = new List<AggregableNumber>();
            int i = 0;
            string ident;
            // Reads AggregateSigns.1, AggregateSigns.2, and so on until the first Load that
            // returns false. A gap therefore ends the list: with entries 1 and 3 but no 2, only
            // entry 1 is loaded. An entry whose name is empty also stops the loop.
            while (true)
            {
                i++;
                ident = "AggregateSigns." + i.ToString();
                AggregableSign sign = new AggregableSign();
                if (sign.Load(subSection, ident))
                {
                    MainStoreAggregateSigns.Add(sign);
                }
                else
                {
                    break;
                }
            }

            i = 0;
            while (true)
            {
                i++;
                ident = "AggregateNumbers." + i.ToString();
                AggregableNumber num = new AggregableNumber();
                if (num.Load(subSection, ident))
                {
                    MainStoreAggregateNumbers.Add(num);
                }
                else
                    break;
            }
        }

        /// <summary>
        /// Accepts subsections whose code starts with "rule_" in any letter case, unless the code
        /// contains "propertybinding". For example, "Rule_2" is loaded and
        /// "Rule_2_PropertyBinding_1" is skipped. Rules follow the collection's order, and an empty
        /// result is not replaced with a default rule.
        /// </summary>
        private void LoadRules(GlobalSettSection section){
            _groupingRules.Clear();
            foreach (GlobalSettSubSection subSection in section.GlobalSettSubSectionCollection)
            {
                if (subSection.SubSectionCode.ToLower().StartsWith("rule_") && !subSection.SubSectionCode.ToLower().Contains("propertybinding"))
                {
                    GroupingRule rule = new GroupingRule();
                    rule.Load(subSection);
                    _groupingRules.Add(rule);
                }
            }
        }

        /// <summary>
        /// Writes the same keys that LoadOptions reads. ManualMode, DebugEnabled and
        /// MarkItemWithFirstPropertyValue are neither written here nor read by LoadOptions.
        /// </summary>
        private void SaveOptions(GlobalSettSection section)
        {
            string optSubSectionCode = "Options";
            GlobalSettSubSection subSection = section.FindSubSection(optSubSectionCode);
            if (subSection == null)
            {
                subSection = section.AddNewSubSection();
                subSection.SubSectionCode = optSubSectionCode;
            }

            subSection.SettGlobalValue("Enabled", _enabled, true);

            //option
            subSection.SettGlobalValue("CreateMainEnabled", CreateMainEnabled, true);
            subSection.SettGlobalValue("BindProperties", BindProperties, true);
            subSection.SettGlobalValue("UpdateMainAvailability", UpdateMainAvailability.ToString(), true);
            subSection.SettGlobalValue("UpdateMainStoreAmount", UpdateMainStoreAmount.ToString(), true);
            subSection.SettGlobalValue("UpdateMainStoreState", UpdateMainStoreState.ToString(), true);
            subSection.SettGlobalValue("UseMinItemsAvailability", UseMinItemsAvailability.ToString(), true);

            // Indices are written 1-based to match the loop in LoadOptions. Because that loop
            // stops at the first gap, a contiguous run from 1 keeps every entry readable.
            int i = 0;
            int i1;
            string ident;
            for ( ; i < MainStoreAggregateSigns.Count; i++)
            {
                i1 = i + 1;
                ident = "AggregateSigns." + i1.ToString();
                AggregableSign sign = MainStoreAggregateSigns[i];
                sign.Save(subSection, ident);
            }
            
            i = 0;
            for (; i < MainStoreAggregateNumbers.Count; i++)
            {
                i1 = i + 1;
                ident = "AggregateNumbers." + i1.ToString();
                AggregableNumber num = MainStoreAggregateNumbers[i];
                num.Save(subSection, ident);
            }
        }

        /// <summary>
        /// Each rule's subsection code comes from its list position, giving "Rule_1", "Rule_2" and
        /// so on. This matches the "rule_" prefix filter in LoadRules.
        /// </summary>
        private void SaveRules(GlobalSettSection section)
        {
            for (int i = 0; i < GroupingRules.Count; i++)
            {
                string code = "Rule_" + (i + 1);
                GlobalSettSubSection subSection = section.FindSubSection(code);
                if (subSection == null)
                {
                    subSection = section.AddNewSubSection();
                    subSection.SubSectionCode = code;
                }
                GroupingRule rule = GroupingRules[i];
                rule.Save(subSection);
            }
        }

        /// <summary>
        /// Only Active rules count; the first Active rule with CreateMainProductEnabled gives true.
        /// </summary>
        private bool isRuleWithMainCreation()
        {
            foreach (GroupingRule rule in GroupingRules)
            {
                if (rule.Active){
                    if (rule.CreateMainProductEnabled)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true for the first Active rule that has a non-null, non-empty PropertyBindings
        /// list.
        /// </summary>
        private bool isRuleWithPropertiesBinding()
        {
            foreach (GroupingRule rule in GroupingRules)
            {
                if (rule.Active){
                    if (rule.PropertyBindings != null && rule.PropertyBindings.Count > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Pokud nefunguje ruční režim, pak akceptuj nastavení zadané v pravidlech
        /// </summary>
        public void EnsureGlobalOptions()
        {
            // Each flag can only be switched on here, never off. A flag that is already true stays
            // true even if no active rule needs it.
            if (!CreateMainEnabled) CreateMainEnabled = isRuleWithMainCreation();
            if (!BindProperties)
            {
                BindProperties = isRuleWithPropertiesBinding();
            }
        }

        /// <summary>
        /// Vrátí počet aktivních pravidel
        /// </summary>
        /// <returns></returns>
        internal int GetActiveRulesCount()
        {
            int ret = 0;
            for (int i = 0; i < _groupingRules.Count; i++)
            {
                if (_groupingRules[i].Active) ret++;
            }
            return ret;
        }

        public DateTime LastChanged
        {
            get { return lastChanged; }
            set { lastChanged = value; }
        }
        private DateTime lastChanged;

        /// <summary>
        /// Returns the fixed field names first, in the order NotInStore, AmountInStore,
        /// DeliveryTime, each included only when its mode is not none. Then it adds sign names and
        /// number property names whose Mode is not none. Both lists are iterated through their
        /// fields without a null check.
        /// </summary>
        internal List<string> GetAllAggregableFields()
        {
            List<string> ret = new List<string>();
            if (UpdateMainStoreState != SignAggregationModeEnum.none)
            {
                ret.Add("NotInStore");
            }
            if (UpdateMainStoreAmount != AggregationModeEnum.none) ret.Add("AmountInStore");
            if (UpdateMainAvailability != AggregationModeEnum.none) ret.Add("DeliveryTime");

            foreach (AggregableSign sign in mainStoreAggregateSigns)
            {
                if (sign.Mode != SignAggregationModeEnum.none)
                {
                    ret.Add(sign.SignName);
                }
            }
            foreach (AggregableNumber num in mainStoreAggregateNumbers)
            {
                if (num.Mode != AggregationModeEnum.none)
                {
                    ret.Add(num.PropertyName);
                }
            }
            return ret;
        }

        /// <summary>
        /// Vznikající hlavní produkt je ve skladu
        /// </summary>
        public enum SignAggregationModeEnum
        {
            none
            , atleastone
            , atleastonevisible
            , allvisible
            , all
        }

        public enum AggregationModeEnum
        {
            none
            , onlyvisible
            , all
        }

        /// <summary>
        /// The member name is written verbatim as the SQL aggregate function in
        /// getNullTreatedAggregatedFieldSQL; for example, SUM produces "SUM(...)".
        /// </summary>
        public enum AggregationFunctionEnum
        {
            SUM
            , MIN
            , MAX
            , AVG
            , COUNT
        }

        public enum AggregationNullTreatmentEnum
        {
            /// <summary>
            /// Platí pro AggregationMode 'all' předpokládá že není možná NULL hodnota na DB hodnotě, pak se berou pouze visible pro agregaci
            /// Pokud je 'ignore' Null hodnoty se ignorují a pokud se nenajdou žádné hodnoty pro agregaci vrací se také Null
            /// </summary>
            IGNORE
            /// <summary>
            /// Platí pro AggregationMode 'all' předpokládá že není možná NULL hodnota na DB hodnotě, pak se berou pouze visible pro agregaci
            /// Pokud je 'aszero' Null hodnoty ze nastavují na 0, pak se tedy na skladě zobrazí hodnota 0
            /// Pokud se nenajdou žádné hodnoty pro agregaci vrací se také Null
            /// </summary>
            , ASZERO
            /// <summary>
            /// Platí pro AggregationMode 'all', pokud je alespoň jedna položka s Null hodnotou (IGNORE/ASZERO), pak vrať Null
            /// </summary>
            , NULLWHENONE
            /// <summary>
            /// DEPRECATED, place for extension if needed
            /// Platí pro AggregationMode 'none', pokud žádná položka nemá Null hodnotou, pak vrať Null, jinak  se Null ignorují (IGNORE)
            /// </summary>
            , NULLWHENALL_IGNORE
            /// <summary>
            /// Platí pro AggregationMode 'none'(DEPRECATED, place for extension if needed), pokud žádná položka nemá Null hodnotou, pak vrať Null, 
            /// jinak se Null počítají jako 0 (ASZERO)
            /// </summary>
            , NULLWHENALL_ASZERO
        }

        /// <summary>
        /// Pairs a sign name with its aggregation mode, and is stored under "&lt;ident&gt;.Name"
        /// and "&lt;ident&gt;.Mode".
        /// </summary>
        public class AggregableSign
        {

            public string SignName;
            public SignAggregationModeEnum Mode;

            /// <summary>
            /// Returns false when no "&lt;ident&gt;.Name" value object exists, or when the name is
            /// empty; LoadOptions treats either result as the end of the list. A missing or
            /// unparsable Mode keeps the current value, which for a new instance is none, the
            /// enum's first member.
            /// </summary>
            internal bool Load(GlobalSettSubSection subSection, string ident)
            {
                GlobalSettValue val = subSection.GetSettValueObject(ident + ".Name");
                if (val != null)
                {
                    this.SignName = subSection.GetSettValue(ident + ".Name", string.Empty) as string;
                    Mode = Functions.asEnum<SignAggregationModeEnum>(subSection.GetSettValue(ident + ".Mode", string.Empty) as string, Mode);
                    return !string.IsNullOrEmpty(SignName);
                }
                else
                    return false;
            }

            internal void Save(GlobalSettSubSection subSection, string ident)
            {
                subSection.SettGlobalValue(ident + ".Name", this.SignName, true);
                subSection.SettGlobalValue(ident + ".Mode", this.Mode.ToString(), true);
            }

            internal void CopyTo(AggregableSign targetSign)
            {
                targetSign.Mode = Mode;
                targetSign.SignName = SignName;
            }

            internal bool Equals(AggregableSign target)
            {
                return target.Mode == Mode && target.SignName == SignName;
            }

            /// <summary>
            /// Two nulls count as equal and one null as unequal. Otherwise the Mode and the ordinal
            /// SignName must both match.
            /// </summary>
            public static bool Equals(AggregableSign source, AggregableSign target)
            {
                if (source == null && target == null) return true;
                if (source == null || target == null) return false;
                return source.Mode == target.Mode && source.SignName == target.SignName;
            }

        }

        //Agregace vizuální a numerických vlastností 
        public class AggregableNumber{
            /// <summary>
            /// Used as the column suffix: the SQL builders read the column "num" + PropertyName.
            /// </summary>
            public string PropertyName;
            public AggregationModeEnum Mode = AggregationModeEnum.none;
            public AggregationFunctionEnum Function = AggregationFunctionEnum.SUM;
            public AggregationNullTreatmentEnum NullTreatment = AggregationNullTreatmentEnum.IGNORE;
            
            /// <summary>
            /// Uses the same presence rule as AggregableSign.Load, and adds ".Function" and ".Null"
            /// keys. Each value keeps its field default (none, SUM, IGNORE) when absent or
            /// unparsable.
            /// </summary>
            internal bool Load(GlobalSettSubSection subSection, string ident)
            {
                GlobalSettValue val = subSection.GetSettValueObject(ident + ".Name");
                if (val != null)
                {
                    PropertyName = subSection.GetSettValue(ident + ".Name", string.Empty) as string;
                    Mode = Functions.asEnum<AggregationModeEnum>(subSection.GetSettValue(ident + ".Mode", string.Empty) as string, Mode);
                    Function = Functions.asEnum<AggregationFunctionEnum>(subSection.GetSettValue(ident + ".Function", string.Empty) as string, Function);
                    NullTreatment = Functions.asEnum<AggregationNullTreatmentEnum>(subSection.GetSettValue(ident + ".Null", string.Empty) as string, NullTreatment);
                    return !string.IsNullOrEmpty(PropertyName);
                }
                else
                    return false;
            }

            internal void Save(GlobalSettSubSection subSection, string ident)
            {
                subSection.SettGlobalValue(ident + ".Name", PropertyName, true);
                subSection.SettGlobalValue(ident + ".Mode", Mode.ToString(), true);
                subSection.SettGlobalValue(ident + ".Function", Function.ToString(), true);
                subSection.SettGlobalValue(ident + ".Null", NullTreatment.ToString(), true);
            }

            internal void CopyTo(AggregableNumber targetSign)
            {
                targetSign.Mode = Mode;
                targetSign.Function = Function;
                targetSign.NullTreatment = NullTreatment;
                targetSign.PropertyName = PropertyName;
            }

            internal bool Equals(AggregableNumber target)
            {
                return target.Mode == Mode && target.PropertyName == PropertyName 
                    && target.NullTreatment == NullTreatment && target.Function == Function;
            }

            public static bool Equals(AggregableNumber source, AggregableNumber target)
            {
                if (source == null && target == null) return true;
                if (source == null || target == null) return false;
                return source.Mode == target.Mode && source.PropertyName == target.PropertyName && source.Function == target.Function && source.NullTreatment == target.NullTreatment;
            }

            /// <summary>
            /// Example: PropertyName "Weight", alias "p", SUM, NULLWHENONE, onlyVisible false. The
            /// inner expression becomes "SUM(p.numWeight)", and the result is "CASE WHEN
            /// Count(p.numWeight) != Count(IsNull(p.numWeight,0)) THEN Null ELSE SUM(p.numWeight)
            /// END ". Count skips nulls but Count of IsNull does not, so any null row yields Null.
            /// </summary>
            public string getNullTreatedAggregatedFieldSQL(string tableAlias, bool onlyVisible)
            {
                string visibleStart = string.Empty;
                string visibleEnd = string.Empty;
                if (onlyVisible)
                {
                    // The visibility filter always refers to BandedProduct.bitHidden, whatever
                    // tableAlias is. Hidden rows become null, and SQL aggregates skip nulls.
                    visibleStart = "case when IsNull(BandedProduct.bitHidden,0) = 0 then ";
                    visibleEnd = " else null end";
                }
                AggregationNullTreatmentEnum transformedTreatment = NullTreatment;
                // The NULLWHEN values are mapped to their base treatment for the inner expression.
                // Their null behaviour is added afterwards as an outer CASE in the switch below.
                if (transformedTreatment == AggregationNullTreatmentEnum.NULLWHENALL_ASZERO) transformedTreatment = AggregationNullTreatmentEnum.ASZERO;
                else if (transformedTreatment == AggregationNullTreatmentEnum.NULLWHENALL_IGNORE) transformedTreatment = AggregationNullTreatmentEnum.IGNORE;
                else if (transformedTreatment == AggregationNullTreatmentEnum.NULLWHENONE) transformedTreatment = AggregationNullTreatmentEnum.IGNORE;
                string baseFieldCall = getNullTreatedFieldSQL(tableAlias, transformedTreatment);
                
                string aggFunCall = Function.ToString() + "(" + visibleStart + baseFieldCall + visibleEnd + ")";

                string checkFieldCall = tableAlias + ".num" + PropertyName;
                string ckecksFieldCallFilter = checkFieldCall;
                if (onlyVisible)
                {
                    ckecksFieldCallFilter = visibleStart + checkFieldCall + visibleEnd;
                    //čekingy nejsou potřeba pro faliry v onlyVisible ptotože pak aggregate values = NULL
                }


                switch (NullTreatment)
                {
                    // Count of a column counts only non-null values, so a count of zero means
                    // every value was null (or hidden) and the result is Null.
                    case AggregationNullTreatmentEnum.NULLWHENALL_IGNORE:
                    case AggregationNullTreatmentEnum.NULLWHENALL_ASZERO:
                        //CASE WHEN Count(X) = 0 THEN Null ELSE %FUNC% END
                        aggFunCall = "CASE WHEN Count(" + ckecksFieldCallFilter +") = 0 THEN Null ELSE " + aggFunCall + " END ";
                        break;
                    case AggregationNullTreatmentEnum.NULLWHENONE:
                        //CASE WHEN Count(X) = Count(IsNull(X,0)) THEN %FUNC% ELSE Null END
                        aggFunCall = "CASE WHEN Count(" + ckecksFieldCallFilter + ") != Count(" + visibleStart + "IsNull(" + checkFieldCall + ",0)" + visibleEnd + ") THEN Null ELSE " + aggFunCall + " END ";
                        break;
                    default:
                        break;
                }

                return aggFunCall;
            }

            /// <summary>
            /// IGNORE returns the raw column so aggregates skip nulls. ASZERO and every other value
            /// wrap the column in IsNull(...,0), so nulls count as 0; for example, AVG over 4 and
            /// null gives 2 instead of 4.
            /// </summary>
            public string getNullTreatedFieldSQL(string tableAlias, AggregationNullTreatmentEnum nullTreatment)
            {
                string baseCall = tableAlias + ".num" + PropertyName;
                string defCall = "IsNull(" + baseCall + ",0)";
                switch (nullTreatment)
                {
                    case AggregationNullTreatmentEnum.IGNORE:
                        // Null jsou z agregace vyndány
                        return  baseCall;
                    case AggregationNullTreatmentEnum.ASZERO:
                        // Null je počítán jako 0
                        return defCall;
                    default:
                        return defCall;
                }
            }

            /// <summary>
            /// Builds an assignment-style equality without null masking. For example, PropertyName
            /// "Weight" with Mode all gives "numWeight = WeightSumAll", and with Mode none gives
            /// "numWeight = WeightSum".
            /// </summary>
            internal string getAggregatedNumFieldAssign()
            {
                return getAggregatedNumFieldCompare(PropertyName + "Sum", DynSql.EnumCompareOperator.ISEQUAL, true);
            }

            /// <summary>
            /// The comparison form masks nulls on both sides. NONEQUAL yields "&lt;&gt;", and any
            /// other operator yields "=".
            /// </summary>
            internal string getAggregatedNumFieldCompare(DynSql.EnumCompareOperator compareOperator)
            {
                return getAggregatedNumFieldCompare(PropertyName + "Sum", compareOperator, false);
            }

            //NOTE: v DataReaderManual.fillAggregatedFields() se předpokládá že se vrací první aggregate field
            private string getAggregatedNumFieldCompare(string aggregatedFieldName, DynSql.EnumCompareOperator compareOperator, bool assign)
            {

                string compareString = "=";
                string baseField = "num" + PropertyName;
                // Only NONEQUAL is recognised; every other operator value falls through to "=".
                if (compareOperator == DynSql.EnumCompareOperator.NONEQUAL)
                {
                    compareString = "<>";
                }

                string aggregatedField = aggregatedFieldName;

                // The suffix follows Mode: all adds "All", onlyvisible adds "Visible", and none
                // leaves the field name unchanged.
                switch (Mode)
                {
                    case AggregationModeEnum.all:
                        aggregatedField = aggregatedFieldName + "All";
                        break;
                    case AggregationModeEnum.onlyvisible:
                        aggregatedField = aggregatedFieldName + "Visible";
                        break;
                    default:
                        break;
                }

                string baseTargetField = baseField;
                string aggregationTargetField = aggregatedField;

                // Both sides are wrapped in IsNull with the same constant, so two nulls compare as
                // equal instead of producing an unknown result. A null against a real value
                // compares as the constant against that value.
                if (!assign)
                {
                    //N/A hodnoty nemají smysl, takže se vyřazují, null v poli se maskuje na N/A
                    baseTargetField = "IsNull(" + baseField + ", -99999999)";
                    aggregationTargetField = "IsNull(" + aggregatedField + ", -99999999)";
                }

                string sql = baseTargetField + " " + compareString + " " + aggregationTargetField;

                return sql;
            }

        }

    }
}
