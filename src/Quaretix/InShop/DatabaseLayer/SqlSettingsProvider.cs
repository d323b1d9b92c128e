/*
 * Lets the .NET settings framework store its settings through the static SQLConfig, with one
 * section for each settings group. GetPropertyValues reads each property under its key. Properties
 * marked with SqlSettingAttribute get an object built by their serializer, and the others get the
 * raw text for the framework to deserialize. SetPropertyValues writes only dirty values the same
 * two ways and then stores everything pending with one ApplyChanges.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;

namespace Quaretix.InShop.DatabaseLayer
{
    public partial class DBEngine
    {
        /// <summary>
        /// Keeps application settings in SQLConfig: each settings group is a section (see
        /// GetSectionName), each setting a key holding its serialized value. SqlConfig must be set
        /// before settings are loaded or saved.
        /// </summary>
        public class SqlSettingsProvider : SettingsProvider
        {
            /// <summary>
            /// Shared by every instance of the provider. If it is not set, the first load or save
            /// throws a NullReferenceException.
            /// </summary>
            public static SQLConfig SqlConfig;

            private string applicationName;

            public override string ApplicationName
            {
                get { return applicationName; }
                set { applicationName = value; }
            }

            public override void Initialize(string name, NameValueCollection config)
            {
                // A missing name falls back to a fixed provider name, because the base Initialize
                // needs one.
                base.Initialize(string.IsNullOrEmpty(name) ? "SqlSettingsProvider" : name, config);
            }

            /// <summary>The SQLConfig section of the settings; by default their group name.</summary>
            public virtual string GetSectionName(SettingsContext context)
            {
                // The settings framework puts the settings class's group into the context under
                // "GroupName". An override moves every setting of that group to another section.
                return context["GroupName"].ToString();
            }

            public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
            {
                string section = GetSectionName(context);
                SettingsPropertyValueCollection result = new SettingsPropertyValueCollection();
                foreach (SettingsProperty property in collection)
                {
                    SettingsPropertyValue value = new SettingsPropertyValue(property);
                    SqlSettingAttribute sqlSetting = property.Attributes[typeof(SqlSettingAttribute)] as SqlSettingAttribute;
                    // The attribute's Name replaces the property name as the stored key.
                    string key = sqlSetting != null ? sqlSetting.Name : property.Name;
                    // A missing key leaves the value untouched, so the framework falls back to the
                    // property's default.
                    if (SqlConfig.ValueExists(section, key))
                    {
                        // A new serializer is created for each property. SerializerType needs a
                        // parameterless constructor and must implement ISqlSettingSerializer, or
                        // the call or the cast throws.
                        if (sqlSetting != null)
                            value.PropertyValue = ((ISqlSettingSerializer)Activator.CreateInstance(sqlSetting.SerializerType)).Deserialize(SqlConfig.ReadString(section, key));
                        else
                            value.SerializedValue = SqlConfig.ReadString(section, key);
                        // Values just loaded are marked clean, so a save does not write them back.
                        value.IsDirty = false;
                    }
                    result.Add(value);
                }
                return result;
            }

            public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
            {
                string section = GetSectionName(context);
                foreach (SettingsPropertyValue value in collection)
                {
                    // Values the caller never changed are skipped and cost no database statement.
                    if (!value.IsDirty) continue;
                    SqlSettingAttribute sqlSetting = value.Property.Attributes[typeof(SqlSettingAttribute)] as SqlSettingAttribute;
                    if (sqlSetting != null)
                        SqlConfig.WriteValue(section, sqlSetting.Name, ((ISqlSettingSerializer)Activator.CreateInstance(sqlSetting.SerializerType)).Serialize(value.PropertyValue));
                    else
                        SqlConfig.WriteValue(section, value.Name, value.SerializedValue);
                    value.IsDirty = false;
                }
                // ApplyChanges stores every pending write of SqlConfig, including writes made by
                // other code through the same instance.
                SqlConfig.ApplyChanges();
            }
        }
    }
}
