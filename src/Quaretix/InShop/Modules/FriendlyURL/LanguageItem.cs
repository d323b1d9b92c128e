/*
 * Read-only description of one language: its ID, its text and whether it is the default.
 */
namespace Quaretix.InShop.Modules.FriendlyURL
{
    public class LanguageItem
    {
        public LanguageItem(int LanguageID, string LanguageText, bool isDefault)
        {
            _LanguageID = LanguageID;
            _LanguageText = LanguageText;
            _isDefault = isDefault;
            // LanguageCode starts as the same string as LanguageText.
            LanguageCode = LanguageText;
        }

        private int _LanguageID;
        public int LanguageID
        {
            get { return _LanguageID; }
        }

        private string _LanguageText;
        public string LanguageText
        {
            get { return _LanguageText; }
        }

        private bool _isDefault;
        public bool IsDefault
        {
            get { return _isDefault; }
        }


        public string LanguageCode { get; private set; }
    }
}
