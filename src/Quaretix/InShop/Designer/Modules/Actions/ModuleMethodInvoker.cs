using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Quaretix.InShop.Designer.Modules.Actions
{
    /// <summary>
    /// Base of every module's MethodInvoker: a public method of the derived class is called by its
    /// name, the overload being chosen by the number and types of the parameters.
    /// </summary>
    public class ModuleMethodInvoker
    {
        public object InvokeMethod(string methodName, params object[] parameters)
        {
            if (parameters == null)
                parameters = new object[] { };

            foreach (MethodInfo method in GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                if (method.Name != methodName || !ParametersMatch(method.GetParameters(), parameters))
                    continue;
                try
                {
                    return method.Invoke(this, parameters);
                }
                catch (TargetInvocationException err)
                {
                    ExceptionDispatchInfo.Capture(err.InnerException).Throw();
                    throw;
                }
            }
            throw new MissingMethodException(GetType().FullName, methodName);
        }

        /// <summary>
        /// The module's product property selector; a module without one gives null.
        /// </summary>
        protected virtual Modules.IPropertySelector GetPropertySelect()
        {
            return null;
        }

        private static bool ParametersMatch(ParameterInfo[] infos, object[] parameters)
        {
            if (infos.Length != parameters.Length)
                return false;
            for (int i = 0; i < infos.Length; i++)
            {
                Type type = infos[i].ParameterType;
                if (parameters[i] == null)
                {
                    if (type.IsValueType && Nullable.GetUnderlyingType(type) == null)
                        return false;
                }
                else if (!type.IsInstanceOfType(parameters[i]))
                    return false;
            }
            return true;
        }
    }
}
