/*
 * Holds one account's column values as public fields, with IDAccount as the primary key behind the
 * get and set overrides. Each field starts at a marker for "unset": int.MinValue for ids, an empty
 * string for text, DateTime.MinValue for dates, and zero or false for numbers and flags.
 */
using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Users.Accounts
{
    /// <summary>
    /// Attributes of an account; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class AccountAttributes : ISObjectBaseAttributes
    {
        /// <summary>
        /// Returns int.MinValue until an id is assigned.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return this.IDAccount;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDAccount = Value;
        }

        public int IDAccount = int.MinValue;
        public string Username = string.Empty;
        public string ProviderName = string.Empty;
        public int ProviderID = int.MinValue;
        public string Password = string.Empty;
        /// <summary>
        /// Account dates start at DateTime.MinValue, unlike OrderAttributes, which uses
        /// DBEngine.DATETIME_NULL_VALUE, so an unset check must use the constant of the class in
        /// hand.
        /// </summary>
        public DateTime PasswordValidTo = DateTime.MinValue;
        public DateTime PasswordChanged = DateTime.MinValue;
        public bool PasswordIsGenerated = false;
        /// <summary>
        /// Starts at int.MinValue like the id fields, not at 0, so an unfilled count is a large
        /// negative number rather than zero.
        /// </summary>
        public int LoginAttempts = int.MinValue;
        public bool Disabled = false;
        public DateTime LastAccess = DateTime.MinValue;
        public string Note = string.Empty;
        public string InternalNote = string.Empty;
        public DateTime RegistrationDate = DateTime.MinValue;
        public double RateForPointsGain = 0;
        public short PointsAccountDisabled = 0;
        public string RegistrationDomain = string.Empty;
        public string RegistrationIPAddress = string.Empty;
        /// <summary>
        /// Text1 to Text5, Number1 to Number3, Date1 to Date3 and Sign1 to Sign3 carry no meaning
        /// in this class beyond their types and defaults.
        /// </summary>
        public string Text1 = string.Empty;
        public string Text2 = string.Empty;
        public string Text3 = string.Empty;
        public string Text4 = string.Empty;
        public string Text5 = string.Empty;
        public double Number1 = 0;
        public double Number2 = 0;
        public double Number3 = 0;
        public DateTime Date1 = DateTime.MinValue;
        public DateTime Date2 = DateTime.MinValue;
        public DateTime Date3 = DateTime.MinValue;
        public bool Sign1 = false;
        public bool Sign2 = false;
        public bool Sign3 = false;
        public bool PublicDeliveryAddress = false;
        public bool SendNews = false;
        public bool TaxPaperNeeded = false;
        public bool IsDealer = false;
        public int IDRightsHolder = int.MinValue;
        public int IDPriceList = int.MinValue;
        public int IDSubject = int.MinValue;
        public int IDRole = int.MinValue;
        public int IDParentAccount = int.MinValue;
        public int IDLanguage = int.MinValue;
        public int IDPaymentMethod = int.MinValue;
        public int IDDeliveryMethod = int.MinValue;
        public int IDCurrency = int.MinValue;
        /// <summary>
        /// Same name and type as the search value that
        /// AccountModule.ReadAccountByPersonalDataHolder takes together with a group number.
        /// </summary>
        public int IDPersonalDataHolder = int.MinValue;
        public int IDAuxPersonalDataHolder = int.MinValue;
    }
}
