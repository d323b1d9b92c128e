using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer.Codebooks;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Keeps per-user values of forms and controls (window placement, remembered choices) in the
    /// SQL configuration, under keys made of the owner's type name, a context and the value name.
    /// When the settings cannot be read or stored (the database not reached) nothing is restored
    /// or kept, and the error is logged as the modules' errors are.
    /// </summary>
    public class FormPlacementManager
    {
        private const string SECTION = "Designer.FormPlacement";

        private SQLConfig sqlConfig;
        /// <summary>
        /// Property names given to LoadProperties, saved again by SaveProperties.
        /// </summary>
        private Dictionary<string, string[]> registeredProperties = new Dictionary<string, string[]>();

        public FormPlacementManager(SQLConfig sqlConfig)
        {
            this.sqlConfig = sqlConfig;
        }

        private static string getKey(Control control, string context, string name)
        {
            return String.Format("{0}.{1}.{2}.{3}.{4}", control == null ? String.Empty : control.GetType().Name, context, name,
                Environment.MachineName, Environment.UserName);
        }

        /// <summary>
        /// Returns the stored value in the type it was saved with, or null when none is stored.
        /// </summary>
        public object loadProperty(Control control, string context, string name)
        {
            string key = getKey(control, context, name);
            string stored;
            try
            {
                if (!sqlConfig.ValueExists(SECTION, key))
                    return null;
                stored = sqlConfig.ReadString(SECTION, key);
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, null, key);
                return null;
            }
            int i = stored.IndexOf('|');
            if (i < 0)
                return stored;
            Type type = Type.GetType(stored.Substring(0, i), false);
            string text = stored.Substring(i + 1);
            if (type == null || type == typeof(string))
                return text;
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        public void saveProperty(Control control, string context, string name, object value)
        {
            string stored = value == null ? String.Empty
                : value.GetType().FullName + "|" + Convert.ToString(value, CultureInfo.InvariantCulture);
            try
            {
                sqlConfig.WriteValue(SECTION, getKey(control, context, name), stored);
                sqlConfig.ApplyChanges();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, null, getKey(control, context, name));
            }
        }

        /// <summary>
        /// Sets the named properties or fields of the control from the stored values.
        /// </summary>
        public void LoadProperties(Control control, string context, string[] properties)
        {
            registeredProperties[getKey(control, context, String.Empty)] = properties;
            foreach (string name in properties)
            {
                object value = loadProperty(control, context, name);
                if (value == null)
                    continue;
                PropertyInfo pi = control.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (pi != null && pi.CanWrite)
                {
                    pi.SetValue(control, convert(value, pi.PropertyType), null);
                    continue;
                }
                FieldInfo fi = findField(control.GetType(), name);
                if (fi != null)
                    fi.SetValue(control, convert(value, fi.FieldType));
            }
        }

        /// <summary>
        /// Stores the properties that LoadProperties was given for this control and context.
        /// </summary>
        public void SaveProperties(Control control, string context)
        {
            string[] properties;
            if (!registeredProperties.TryGetValue(getKey(control, context, String.Empty), out properties))
                return;
            foreach (string name in properties)
            {
                PropertyInfo pi = control.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (pi != null && pi.CanRead)
                {
                    saveProperty(control, context, name, pi.GetValue(control, null));
                    continue;
                }
                FieldInfo fi = findField(control.GetType(), name);
                if (fi != null)
                    saveProperty(control, context, name, fi.GetValue(control));
            }
        }

        private static FieldInfo findField(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                FieldInfo fi = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (fi != null)
                    return fi;
            }
            return null;
        }

        private static object convert(object value, Type type)
        {
            if (type.IsInstanceOfType(value))
                return value;
            if (type.IsEnum)
                return Enum.Parse(type, value.ToString());
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Restores the form's size, position and state when it loads and stores them when it
        /// closes.
        /// </summary>
        public void RegisterForm(Form form, string context)
        {
            form.Load += delegate(object sender, EventArgs e)
            {
                object bounds = loadProperty(form, context, "Bounds");
                if (bounds != null)
                {
                    form.StartPosition = FormStartPosition.Manual;
                    form.Bounds = (System.Drawing.Rectangle)new System.Drawing.RectangleConverter().ConvertFromInvariantString((string)bounds);
                }
                object state = loadProperty(form, context, "WindowState");
                if (state != null && (string)state == FormWindowState.Maximized.ToString())
                    form.WindowState = FormWindowState.Maximized;
            };
            form.FormClosing += delegate(object sender, FormClosingEventArgs e)
            {
                System.Drawing.Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
                saveProperty(form, context, "Bounds", new System.Drawing.RectangleConverter().ConvertToInvariantString(bounds));
                saveProperty(form, context, "WindowState", form.WindowState.ToString());
            };
        }

        /// <summary>
        /// The nearest form or user control holding the control.
        /// </summary>
        public Control getParent(Control control)
        {
            Control parent = control.Parent;
            while (parent != null && !(parent is Form) && !(parent is UserControl))
                parent = parent.Parent;
            return parent;
        }
    }
}
