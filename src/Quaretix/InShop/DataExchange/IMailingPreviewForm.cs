using System.Windows.Forms;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Interface urceny pro implementaci okna pro nahlizeni adresata v newsletteru
    /// </summary>
    public interface IMailingPreviewForm
    {
        /// <summary>
        /// sluzi pro zobrazeni dialoguje odchytavajiho zobrazeni okna v editoru
        /// </summary>
        /// <returns></returns>
        DialogResult ShowDialog();

        /// <summary>
        /// url adresa na ktere je shop umisten
        /// nutne nastavit pred zobrazenim dialogu
        /// </summary>
        string ShopUrl { get; set; }

        /// <summary>
        /// nastavuje zda se jedna pouze o testovaci rezim,
        /// jinak se jedna o rezim newsletteru
        /// </summary>
        bool OnlyTest { get; set; }
        
        /// <summary>
        /// v pripade testovaciho rezimu se nastavi zde seznam adresatu
        /// oddelenych strednikem
        /// </summary>
        string TestRecipients { get; set; }
    }
}
