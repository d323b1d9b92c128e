using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.WizardPages
{
    /// <summary>
    /// A page of the setup wizard (Wizard). GetNextPageIndex gives the index of the page to show
    /// after Next (true) or Back (false), -1 for none.
    /// </summary>
    public interface IWizardPage
    {
        DesignerInfrastructure Infrastructure { get; set; }
        Wizard Wizard { get; set; }
        void PageShow(bool firstShow);
        void UpdateGUI();
        int GetNextPageIndex(bool nextBottonPressed);
    }
}
