namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// Item of a settings combo box: the text shown (Name) and the value stored (Value).
    /// </summary>
    public class ComboItem
    {
        public ComboItem(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
