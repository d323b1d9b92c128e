using System;
using System.Configuration;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline.Configuration
{
    /// <summary>
    /// Class representing configuration element of micromodule.
    /// </summary>
    [Serializable]
    public class MicromoduleConfigurationElement : ConfigurationElement
    {
        /// <summary>
        /// Name of config element attribute for micromodule name.
        /// </summary>
        private const string NAME = "name";

        /// <summary>
        /// Name of config element attribute for micromodule assembly name.
        /// </summary>
        private const string ASSEMBLY = "assembly";

        /// <summary>
        /// Name of config element attribute for micromodule type.
        /// </summary>
        private const string TYPE = "type";

        /// <summary>
        /// Name of config element attribute for micromodule preconditions.
        /// </summary>
        private const string PRECONDITION = "preCondition";

        /// <summary>
        /// Name of config element attribute for micromodule status (enabled/disabled).
        /// </summary>
        private const string ENABLED = "enabled";

        /// <summary>
        /// Name of config element attribute for micromodule application (global/specifc application).
        /// </summary>
        private const string APPLICATION = "application";

        /// <summary>
        /// Gets the configuration parameters collected in this element.
        /// </summary>
        public readonly ConfigurationParametersConfig ConfigurationProperties = new ConfigurationParametersConfig();

        /// <summary>
        /// Gets the name of micromodule.
        /// </summary>
        [ConfigurationProperty(NAME, IsRequired = true, IsKey = true)]
        public string Name { get { return (string)this[NAME]; } }

        /// <summary>
        /// Gets a value indicating whether micromodule is enabled.
        /// </summary>
        [ConfigurationProperty(ENABLED, DefaultValue = true, IsRequired = false, IsKey = false)]
        public bool Enabled { get { return (bool)this[ENABLED]; } }

        /// <summary>
        /// Gets the the name of micromodule assembly.
        /// </summary>
        [ConfigurationProperty(ASSEMBLY, IsRequired = false)]
        public string Assembly { get { return (string)this[ASSEMBLY]; } }

        /// <summary>
        /// Gets the the name of micromodule type.
        /// </summary>
        [ConfigurationProperty(TYPE, IsRequired = true)]
        public string Type { get { return (string)this[TYPE]; } }

        /// <summary>
        /// Gets the micromodule preconditions.
        /// </summary>
        [ConfigurationProperty(PRECONDITION, IsRequired = false, IsKey = false)]
        public string PreConditions { get { return (string)this[PRECONDITION]; } }

        /// <summary>
        /// Gets the micromodule application.
        /// </summary>
        [ConfigurationProperty(APPLICATION, IsRequired = false, IsKey = false)]
        public string Application { get { return (string)this[APPLICATION]; } }

        /// <summary>
        /// Every attribute not declared as a configuration property above becomes a micromodule
        /// parameter. That includes misspelled ones, so configuration never rejects them.
        /// </summary>
        protected override bool OnDeserializeUnrecognizedAttribute(string name, string value)
        {
            // Stored as name/value text. Precompute later matches each name against the
            // micromodule type and converts the value.
            this.ConfigurationProperties.Add(new ConfigurationParameterConfig(name, value));
            // Returning true stops System.Configuration from throwing for the unknown attribute.
            return true;
        }
    }
}
