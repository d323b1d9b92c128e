using System;
using System.IO;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline.Configuration;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline
{
    /// <summary>
    /// Static class for instantiating micromodule of given type.
    /// </summary>
    internal static class MicromoduleInstantiator
    {
        /// <summary>
        /// Creates the micromodule instance of the given Type.
        /// </summary>
        internal static IMicromodule CreateMicromoduleInstance(string AssemblyName, string TypeName, ConfigurationParametersConfig ConfigurationProperties)
        {
            // Without an assembly name, TypeName must be resolvable by Type.GetType alone.
            // Otherwise a misconfiguration exception is thrown.
            if (string.IsNullOrEmpty(AssemblyName))
            {
                // Gets a Type object representing specified type (namespace + classname only)
                Type t = Type.GetType(TypeName, false);
                if (t == null)
                    throw new MicropipelineMisconfigurationException("type!");

                // Assemlby name used for object creation contains just Type without assembly name
                AssemblyName = t.Assembly.FullName;
            }

            IMicromodule ret;
            try
            {
                string AssemblyFullPath = AssemblyName;
                // A name ending in ".dll" is treated as a file under the AppDomain's
                // RelativeSearchPath. Any other name is treated as an assembly display name.
                if (AssemblyFullPath.ToLower().EndsWith(".dll"))
                {
                    AssemblyFullPath = Path.Combine(AppDomain.CurrentDomain.RelativeSearchPath, AssemblyFullPath);

                    // If [app_relative_path]/bin is included in privateBinPath parameter of AppDomain.CreateInstance() method, AssemblyName parameter should contain full path to the assembly.
                    // Note that the CreateInstance methods can return null if it tries to create an instance of a type that is not found within the current application domain.
                    ret = (IMicromodule)Activator.CreateInstanceFrom(AssemblyFullPath, TypeName).Unwrap();
                }
                else
                    ret = (IMicromodule)Activator.CreateInstance(AssemblyName, TypeName).Unwrap();
            }
            catch (InvalidCastException e)
            {
                // Only the failed cast is translated here. Load and type-resolution failures
                // propagate unchanged.
                throw new MicropipelineMisconfigurationException("Type \"" + TypeName + "\" of micromodule \"\" doesn't implement IMicromodule interface!", e);
            }

            // Precompute runs only once per configuration collection, using the type of the first
            // instance created. Every instance sharing that collection must therefore be of the
            // same type.
            ConfigurationProperties.Precompute(ret.GetType());
            foreach (ConfigurationParameterConfig parameterConfig in ConfigurationProperties)
            {
                // Fields are assigned after construction, so a constructor sees only the field
                // defaults.
                parameterConfig.Precomputed.Field.SetValue(ret, parameterConfig.Precomputed.Value);
            }

            return ret;
        }
    }
}
