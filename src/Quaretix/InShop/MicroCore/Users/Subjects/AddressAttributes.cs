/*
 * Holds one address record as public fields: names and academic titles, firm and tax identifiers
 * with their verification state, street, city, contact details, bank account and country.
 * IDAddress is exposed as the key through the GetPrimaryKey and SetPrimaryKey overrides of
 * ISObjectBaseAttributes.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Users.Subjects
{
    /// <summary>
    /// Attributes of an address; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class AddressAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDAddress;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDAddress = Value;
        }

        public int IDAddress = int.MinValue;
        public string FirstName = string.Empty;
        public string FirmName = string.Empty;
        public string TaxID = string.Empty;
        /// <summary>
        /// TaxPayer and the four verification fields after it are set independently; nothing here
        /// ties VerifiedTaxID to TaxID, so a changed TaxID keeps its older verification values
        /// until they are rewritten.
        /// </summary>
        public bool TaxPayer = false;
        public short TaxPayerVerification = 0;
        public string VerifiedTaxID = string.Empty;
        public DateTime TaxPayerVerifiedOn = DBEngine.DATETIME_NULL_VALUE;
        public string TaxIDVerificationCode = string.Empty;
        public string CompanyID = string.Empty;
        public string Surname = string.Empty;
        public string PostAcademic = string.Empty;
        public string PreAcademic = string.Empty;
        public string Street = string.Empty;
        public string Street2 = string.Empty;
        public string StreetNo = string.Empty;
        public string StreetNo2 = string.Empty;
        public string City = string.Empty;
        public string ZipCode = string.Empty;
        public string State = string.Empty;
        public string Email = string.Empty;
        public string Fax = string.Empty;
        public string Phone = string.Empty;
        public string CellPhone = string.Empty;
        public string Www = string.Empty;
        public string BankAccount = string.Empty;
        public int IDCountry = int.MinValue;
    }
}
