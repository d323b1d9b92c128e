/*
 * Turns a configuration parameter given as a name and a string into a field of the micromodule
 * type plus a typed value, ready to be assigned to a micromodule later. Create finds the instance
 * field by reflection, public or non-public, and requires it to carry the configuration-parameter
 * attribute. It then parses the string according to the field's type and rejects any type it does
 * not handle. Every failure leaves Create as a MicropipelineMisconfigurationException.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline.Configuration
{
    /// <summary>
    /// Pre-computed micromodule configuration parameter config: micromodule's field and a computed value.
    /// </summary>
    public class PrecomputedConfigurationParameterConfig
    {
        #region Constants
        /// <summary>
        /// Separator for List&lt;string&gt; parameters; Split keeps empty entries, so "a;;b" gives
        /// three items, one of them empty.
        /// </summary>
        internal static char[] ListSeparators = new char[] { ';' };
        #endregion Constants

        #region Public
        /// <summary>
        /// Micromodule's field to receive this configuration parameter.
        /// </summary>
        public FieldInfo    Field;
        /// <summary>
        /// Value of this configuration parameter.
        /// </summary>
        public object       Value;
        #endregion Public

        /// <summary>
        /// Creates and initializes the parameter computation for a configuration parameter with string name (and value).
        /// </summary>
        /// <returns>Structure containing a configuration parameter information.</returns>
        internal static PrecomputedConfigurationParameterConfig Create( Type MicromoduleType, string Name, string Value )
        {
            // Exceptions from lookup or parsing, such as a FormatException from bool.Parse, are
            // wrapped with the parameter name, while misconfiguration exceptions pass through
            // unchanged.
            try
            {
                // These ArgumentNullExceptions do not escape as such; the general catch below
                // wraps them.
                if ( MicromoduleType == null )
                    throw new ArgumentNullException( "MicromoduleType" );
                if ( string.IsNullOrEmpty( Name ) )
                    throw new ArgumentNullException( "Name" );

                // Try to get the configuration field
                FieldInfo fldc = MicromoduleType.GetField( Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.FlattenHierarchy );
                #region Checks
                if ( fldc == null )
                    throw new MicropipelineMisconfigurationException( "Invalid configuration parameter \"" + Name + "\". Micromodule \"" + MicromoduleType + "\" does not contain field with this name!" );
                // An existing field without the attribute is refused, so only marked fields can be
                // set from configuration.
                if ( !MicromoduleConfigurationParameterAttribute.FieldHasMCPAttribute( fldc ) )
                    throw new MicropipelineMisconfigurationException( "Invalid configuration parameter \"" + Name + "\". Appropriate field of micromodule \"" + MicromoduleType + "\" is not marked as configuration parameter!" );
                #endregion Checks

                object NewValue = null;

                // parse
                #region Parse
                        if ( fldc.FieldType == typeof( bool ) )
                    NewValue = bool.Parse( Value );
                else if ( fldc.FieldType == typeof( int ) )
                    NewValue = int.Parse( Value );
                else if ( fldc.FieldType == typeof( string ) )
                    NewValue = Value;
                else if ( fldc.FieldType.IsEnum )
                    NewValue = Enum.Parse( fldc.FieldType, Value );
                else if ( fldc.FieldType.IsGenericType && fldc.FieldType.BaseType == typeof( ValueType ) && fldc.FieldType.FullName.StartsWith( "System.Nullable`" ) && GetEnumTypeFromNullable( fldc.FieldType.FullName ).IsEnum )
                {
                    // For a nullable enum, a null or empty string yields null instead of a parse
                    // error.
                    if ( string.IsNullOrEmpty( Value ) )
                        NewValue = null;
                    else
                        NewValue = Enum.Parse( GetEnumTypeFromNullable( fldc.FieldType.FullName ), Value );
                }
                else if ( fldc.FieldType == typeof( List<string> ) )
                    NewValue = new List<string>( (Value ?? string.Empty).Split( ListSeparators ) );
                else if ( fldc.FieldType == typeof( bool? ) )
                {
                    // bool? also passes the Nullable name test above, but its type argument is not
                    // an enum, so it falls through to here.
                    if ( string.IsNullOrEmpty( Value ) )
                        NewValue = null;
                    else
                        NewValue = bool.Parse( Value );
                }
                else if ( fldc.FieldType == typeof( Uri ) )
                    NewValue = new Uri( Value, UriKind.RelativeOrAbsolute );
                else
                    throw new MicropipelineMisconfigurationException( "Configuration parameter \"" + Name + "\" of micromodule \"" + MicromoduleType + "\" has unsupported type \"" + fldc.FieldType.FullName + "\"!" );
                #endregion Parse

                // pg = config property config
                PrecomputedConfigurationParameterConfig pg = new PrecomputedConfigurationParameterConfig();
                pg.Field = fldc;
                pg.Value = NewValue;
                return pg;
            }
            catch ( MicropipelineMisconfigurationException )
            {
                throw;
            }
            catch ( Exception ex )
            {
                // The message embeds the full ex.ToString(), and the original stays available as
                // the inner exception.
                throw new MicropipelineMisconfigurationException( "Precomputing of configuration parameter " + Name + " has thrown unexpected exception: " + ex.ToString(), ex );
            }
        }

        private static Type GetEnumTypeFromNullable( string FullNullableTypeName )
        {
            // Example: for "System.Nullable`1[[Ns.Color, Asm, Version=..., Culture=neutral,
            // PublicKeyToken=null]]" the text between "[[" and "]]" is the assembly-qualified name
            // "Ns.Color, Asm, ...".
            int start = FullNullableTypeName.IndexOf( "[[" );
            int end = FullNullableTypeName.IndexOf( "]]" );
            string typeArg = FullNullableTypeName.Substring( start + 2, end - start - 2 );
            // With throwOnError true, an unloadable type throws here, and Create's catch wraps
            // that exception.
            return Type.GetType( typeArg, true );
        }
    }
}
