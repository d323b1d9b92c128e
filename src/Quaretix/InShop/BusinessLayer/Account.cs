/*
 * Represents a shop customer account. Its scalar fields live in an AccountAttributes record, while
 * related objects such as role, subject, rights holder, personal data holders and collections load
 * lazily from stored IDs into private cache fields. Setting Password makes a new hash and checks
 * it back before storing it. ValidatePassword replays the stored hash chain, and
 * RefreshHashPassword and RehashPasswordHash replace chained or obsolete hashes. The Load* methods
 * open the personal-data key only when data is encrypted, read one row through the account module,
 * and close the key in finally. SaveAttrs runs under a per-username lock: inner objects first so
 * their IDs reach the account row, then the row, then dependent collections.
 */
using System;
using System.Data;
using System.Collections.Generic;

using System.Data.SqlClient;

using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users.Accounts;
using Quaretix.InShop.MicroCore.Users.Subjects;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.Encryption;
using Quaretix.InShop.BusinessLayer.Loyalty;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.Invoices;
using Quaretix.InShop.DatabaseLayer;


namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Summary description for Account.
	/// </summary>
	public partial class Account : ISObjectBase, IAuxPersonalDataOwner, IPersonalDataOwner
	{
        #region Constants
        /// <summary>
        /// Used for every fresh hash in CreatePasswordHash, and as the outer layer
        /// RehashPasswordHash wraps around an obsolete stored hash. Older methods are only reached
        /// by replaying a stored chain during validation.
        /// </summary>
        private const EnumHashPasswordMethod DEFAULT_HASHING_ALGORITHM = EnumHashPasswordMethod.BCRYPT;
		private const bool EXPORTEMPTYPASSWORD = false;
		#endregion

		#region Private/protected properties
		/// <summary>
		/// Holds every persisted scalar and foreign-key ID. The properties below read it through
		/// CheckAttributes and write it through SetAttrribute. The object fields beside it are lazy
		/// caches filled from these IDs, and SaveAttrs copies new IDs back into it.
		/// </summary>
		private AccountAttributes _Attributes = new AccountAttributes();
		private Role _AccountRole = null;
		private SelectedProductCollection _BookmarkedProducts = null;
		private Subject _Subject = null;
		private RightsHolder _RightsHolder = null;
		private PriceList _PreSelectPriceList = null;
		private PaymentMethod _PaymentMethod = null;
		private Language _Language = null;
		private Currency _Currency = null;
		private DeliveryMethod _DeliveryMethod = null;
		private Account _ParentAccount = null;
		private PersonalDataHolder _PersonalDataHolder = null;
		private PersonalDataHolder _AuxPersonalDataHolder = null;
		private WantedProductForWeddingCollection _WantedProductForWeddings = null;
		private WishedProductCollection _WishedProducts = null;
		private OrderCollection _Orders = null;
		private OrderedURLReferenceCollection _OrderedURLReferenceCollection = null;
		private DiscountForAccountCollection _DiscountForAccounts = null;
		private AccountCollection _SubAccounts = null;
		private LoyalityPointsAccount _PointsAccount = null;
		private AccountInAccountGroupCollectionForAccount _AccountInAccountGroups = null;
		private AccountGroupCollectionForAccount _AccountGroupCollectionForAccount = null;
		private BookmarkedProductCollectionForAccount _BookmarkedProductsColl = null;
		private InvoiceCollection _Invoices = null;

		/// <summary>
		/// Username as this instance first saw it. The Username accessors and OrigUsername store it
		/// on first access while it is empty, so after a rename it still gives the earlier name for
		/// error data and the anonymization log. An empty original is replaced on the next access.
		/// </summary>
		private string _origUsername = null;
		
		//cache hesla bude plnìn pøi každém jeho setu a vyprázdnìn pøi každém uložení objektu obecnì
		private string _insertedPassword = null;
		/// <summary>
		/// Plain text of the last password made by GeneratePassword, readable through TempPassword.
		/// Only the hash goes into the attributes.
		/// </summary>
		private string _tempPassword = null;

		/// <summary>
		/// When true, SaveAttrs writes this account only while it is still INSERTED, so an existing
		/// account carried along by an order save is not written again.
		/// </summary>
		private bool _FromOrder = false;

		/// <summary>
		/// Cryptographic generator shared by all instances. NextRandom locks on it around each
		/// GetBytes call, so concurrent password generation never uses it from two threads at once.
		/// </summary>
		private static readonly System.Security.Cryptography.RandomNumberGenerator _passwordRandom = System.Security.Cryptography.RandomNumberGenerator.Create();

		/// <summary>
		/// Also prepares the Subject when it is already loaded. An unloaded subject is left alone
		/// rather than fetched just for this.
		/// </summary>
		public override void PrepareForUpdate()
		{
			base.PrepareForUpdate();

			if (_Subject != null) _Subject.PrepareForUpdate();
		}	
		#endregion

		#region Properties

		/// <summary>
		/// Hands out one lock object per string. SaveAttrs asks for a fixed prefix plus the
		/// username, so saves of the same username from different instances run one after another,
		/// while different usernames do not wait for each other.
		/// </summary>
		private static readonly NamedLocker _namedLocker = new NamedLocker();

		/// <summary>
		/// DO NOT USE!!! Internal use only.
		/// </summary>
		public int IDAccount
		{
			get { return _Attributes.GetPrimaryKey(); }
		}

		public bool IsAnonymous
		{
			// The username is upper-cased before the comparison, so "guest", "Guest" and "GUEST"
			// all count as anonymous. This flag drives the literal-password shortcut in
			// ValidatePassword and excludes the account from IsAdmin, IsMerchant and WasUsed.
			get	{ return this.Username.ToUpper() == "GUEST"; }
		}

		/// <summary>
		/// 
		/// </summary>
		[CanBeAnonymized(true, true)]
		[ExchangeAttrs(exportThis : true)]
		public string Username
		{
			get 
			{
				// The first read stores the loaded name in _origUsername, before any change, so
				// OrigUsername can report it later.
				CheckAttributes("Username");
				if (string.IsNullOrEmpty(_origUsername)) _origUsername = _Attributes.Username;
				return _Attributes.Username;
			}
			set 
			{
				CheckAttributes("Username");
				// The original must be captured before the assignment below. If the setter is the
				// first access, this is the last moment the loaded name is still in the
				// attributes.
				if (string.IsNullOrEmpty(_origUsername)) _origUsername = _Attributes.Username;
				_Attributes.Username = SetAttrribute(ref _Attributes.Username, value);
			}
		}

		public string OrigUsername {
			get {
				// If neither Username accessor has run yet, this falls back to the current
				// attribute value, which at that point is still the loaded name.
				CheckAttributes("Username");
				if (string.IsNullOrEmpty(_origUsername)) _origUsername = _Attributes.Username;
				return _origUsername;
			}
		}

		[ExchangeAttrs(exportThis : true)]
		public string ProviderName
		{
			get 
			{
				CheckAttributes("ProviderName");
				return _Attributes.ProviderName;
			}
			set 
			{
				_Attributes.ProviderName = SetAttrribute(ref _Attributes.ProviderName,value);
			}
		}

		[ExchangeAttrs(exportThis : true)]
		public int ProviderID
		{
			get 
			{
				CheckAttributes("ProviderID");
				return _Attributes.ProviderID;
			}
			set 
			{
				_Attributes.ProviderID = SetAttrribute(ref _Attributes.ProviderID,value);
			}
		}

		/// <summary>
		/// The same plain-text cache that Password returns and that ValidatePassword and the
		/// Password setter fill. Writing it changes only the cache, not the stored hash, but
		/// RefreshHashPassword rehashes from whatever value is here.
		/// </summary>
		public string InsertedPassword
		{
		    get {
		        return _insertedPassword;
		    }
		    set {
		        _insertedPassword = value;
		    }
		}


		/// <summary>
		/// Reading returns the cached plain text, not the stored hash (that is HashPassword). The
		/// cache stays null until a password has been set or validated in this instance.
		/// </summary>
		public string Password
		{
			get 
			{
				return _insertedPassword;
			}
			set 
			{
				// Null and empty values are ignored, so assigning either leaves the hash, the
				// cache and the change date as they were.
				if (value != string.Empty && value != null)
				{
					string HashedPassword = string.Empty;
					CheckAttributes();
					string origPassword = _Attributes.Password;

					// The new hash is checked against the plain text before it is stored. If that
					// round trip fails, the old hash and the cache stay untouched and only an
					// encryption error is logged with the username.
					HashedPassword = CreatePasswordHash(value);

					bool valid = doValidatePassword(value, HashedPassword);
					if (valid) {
						_Attributes.Password = SetAttrribute(ref _Attributes.Password, HashedPassword);
						_insertedPassword = value;
						// The change date and the generated flag are touched only when the stored
						// value really differs. GeneratePassword depends on this, because it must
						// set PasswordIsGenerated back to true after this resets it.
						if (origPassword != _Attributes.Password)
						{
							PasswordChanged = DateTime.Now;
							PasswordIsGenerated = false;
						}
						// zasifrovat masterklicem, pokud je pouzivan
						if (_BusinessCore.CryptoProvider != null)
							_BusinessCore.CryptoProvider.PasswordChanged(this);
					} else {
						_BusinessCore.LogEncryptionError("Rehashed Password validation failed. Account: "+this.Username);
					}
				}
			}
		}


		/// <summary>
		/// The hash is always made with DEFAULT_HASHING_ALGORITHM, whatever method produced the
		/// previous hash.
		/// </summary>
		private string CreatePasswordHash(string password)
		{
			var passwordMethod = createHashingMethod(DEFAULT_HASHING_ALGORITHM);
			return passwordMethod.CreatePasswordHash(password, true);
		}

		/// <summary>
		/// Maps the enum to its hashing implementation. Any value other than MD5, PBKDF2 or BCRYPT
		/// throws NotImplementedException.
		/// </summary>
		private HashPasswordMethod createHashingMethod(EnumHashPasswordMethod method) {
			switch (method) {
				case EnumHashPasswordMethod.MD5:
					return new MD5HashPasswordMethod(method);
				case EnumHashPasswordMethod.PBKDF2:
					return new PBKDF2HashPasswordMethod(method);
				case EnumHashPasswordMethod.BCRYPT:
					return new BCrypHashPasswordMethod(method);
				default:
					throw new NotImplementedException("Hashing method is unknown");
			}
		}

		/// <summary>
		/// Zpracuje hashovana hesla. Pokud je nejaky mnou pouzivany vkladan hash zastaraly ci jinak bez pouziti,
		/// provede jeho prehashovani.
		/// Pouziva se pri zmene hesla v databazi
		/// </summary>
		public void RehashPasswordHash()
		{
			// Works on the stored hash alone, so no plain text is needed. An obsolete last layer
			// is not replaced but wrapped in a new DEFAULT_HASHING_ALGORITHM layer. Whether the
			// last layer counts as obsolete includes a check of its parameters.
			var password = HashPassword;
			var usedHashMethods = HashPasswordMethod.getUsedHashMethods(password);
			var lastHashingMethods = usedHashMethods[usedHashMethods.Count-1];

			bool lastHashingMethodIsObsoleted = IsObsoletedHashMethod(lastHashingMethods, true);
			if (lastHashingMethodIsObsoleted) {
				string tmpHash = password;
				// Text before the first ':' becomes the prefix and the rest is the hash value that
				// gets rehashed. Example: stored "P:h" hashes "h" and stores "P-" followed by the
				// new hash. A string with no colon, or one starting with a colon, takes the else
				// branch: the whole string is rehashed and the MD5 header is used as the prefix.
				int pos2 = password.IndexOf(':');
				string usedHashPrefix = string.Empty;
				if (pos2 > 0)
				{
					usedHashPrefix = password.Substring(0, pos2);
					tmpHash = password.Substring(pos2+1);
				} else {
					HashPasswordMethod passwordMethod = createHashingMethod(EnumHashPasswordMethod.MD5);
					usedHashPrefix = passwordMethod.GetHeader();
				}
				var newPasswordMethod = createHashingMethod(DEFAULT_HASHING_ALGORITHM);
				var encryptedHash = newPasswordMethod.CreatePasswordHash(tmpHash, true);
				// The prefix and the new hash are joined with '-' and replace the stored hash. The
				// change is only in the attributes until the account is saved.
				var finalHash = usedHashPrefix + "-" + encryptedHash;
				this.HashPassword = finalHash;
			}
		}

		/// <summary>
		/// True when the stored hash is a chain of more than one method, or when its last method,
		/// parameters included, is obsolete. RefreshHashPassword uses this to decide whether a
		/// plain-text rehash is needed.
		/// </summary>
		private bool isHashMethodChainedOrObsoleted(string hashPassword) {
			var usedHashMethods = HashPasswordMethod.getUsedHashMethods(hashPassword);
			var lastHashMethod = usedHashMethods[usedHashMethods.Count-1];
			return usedHashMethods.Count > 1 || IsObsoletedHashMethod(lastHashMethod, true);
		}

		/// <summary>
		/// Zjisti, zda hashovaci metoda je zastaralá
		/// </summary>
		/// <param name="method">hashovaci metoda</param>
		/// <param name="checkUsedParams">Zkontroluj i parametry metoda, coz je velice neefektivni kvule "rounds"</param>
		/// <returns>true - zastarala</returns>
		private bool IsObsoletedHashMethod(HashPasswordMethod method, bool checkUsedParams) {
			// The more costly parameter check runs only when the method itself is still current
			// and checkUsedParams asks for it. Both callers in this class pass true.
			bool lastHashingMethodIsObsoleted = method.IsObsoleted();
			if (!lastHashingMethodIsObsoleted && checkUsedParams) { // neni zastraly ten muj, tak mozna je to hash nastaven na neco, co jiz ma nastaveno jako zderessecated
				lastHashingMethodIsObsoleted = method.IsParamsObsoleted();
			}
			return lastHashingMethodIsObsoleted;
		}

        /// <summary>
        /// Pro password reset
        /// </summary>
        /// <param name="length"></param>
		public void GeneratePassword (int length)
		{
			// The order of these steps matters. The Password setter resets PasswordIsGenerated to
			// false when the hash changes, so the flag is set to true only afterwards.
			// PasswordValidTo gets the current time, so PasswordExpired reports true as soon as
			// the clock passes it. Example: length 10 yields 4 digits, 2 special characters and 4
			// letters.
			_tempPassword = generatePassword(new PasswordGeneratorOptions(length));
			Password = _tempPassword;
			PasswordIsGenerated = true;
			PasswordValidTo = DateTime.Now;
		}

		public string TempPassword {
		    get
		    {
		        // The setter changes only this copy and never the stored hash.
		        return _tempPassword;
		    }
		    set
		    {
		        _tempPassword = value;
		    }
		}


		private string generatePassword(PasswordGeneratorOptions options)
		{
			// A null options object falls back to the defaults: length 8 with four digits and two
			// special characters, which leaves two letters.
			if (options == null) options = new PasswordGeneratorOptions();

			string Alphabet       = string.Empty;
			string Numbers        = "0123456789";
			string SpecialSignals = "-/+!?";

			// Each enabled letter case extends the letter pool. The extra signs join the special
			// pool only when UseVerySpChars is on.
			if (options.UseCapitals) Alphabet += "ABCDEFGHIJKLMNOPRSTVWXYZ";
			if (options.UseLowercase) Alphabet += "abcdefghijklmnoprstvxyz";
			if (options.UseVerySpChars) SpecialSignals += "#$@&";

			string Output = ""; 
			string Get;

			// Letters are drawn first and fill whatever length the digits and special characters
			// leave. Digits and specials are then inserted at random positions, so the character
			// kinds end up interleaved rather than grouped.
			int Letters = options.GetLettersCount();
			for (int i=0; i<Letters; i++)
			{
				Output += Alphabet[NextRandom(Alphabet.Length)];
			}

			if (options.UseNumbers)
			{
				for (int i=0; i<options.NumbersCount; i++)
				{
					Get = Numbers[NextRandom(Numbers.Length)].ToString();	
					// The insert position is drawn from 0 to the current length minus one. On an
					// empty string NextRandom(0) returns 0, so the digit becomes the first
					// character.
					Output = Output.Insert(NextRandom(Output.Length), Get);
				}
			}

			// Either flag enables special characters. With only UseVerySpChars set, the pool still
			// holds the five base signs plus the four extra ones.
			if (options.UseSpChars || options.UseVerySpChars)
			{
				for (int i=0; i<options.SpCharsCount; i++)
				{
					Get = SpecialSignals[NextRandom(SpecialSignals.Length)].ToString();	
					Output = Output.Insert(NextRandom(Output.Length), Get);
				}
			}

			return Output;
		}

		/// <summary>
		/// Returns a uniform integer from 0 to maxValue - 1 by rejection sampling, and 0 when
		/// maxValue is zero or negative. The limit is the largest multiple of maxValue in the uint
		/// range. Example: for maxValue 10, uint.MaxValue % 10 is 5, so the limit is 4294967290.
		/// Draws at or above it are repeated, leaving each remainder 0 to 9 equally likely.
		/// </summary>
		private static int NextRandom(int maxValue)
		{
			if (maxValue <= 0) return 0;
			byte[] buffer = new byte[4];
			uint limit = uint.MaxValue - (uint.MaxValue % (uint)maxValue);
			uint value;
			do
			{
				lock (_passwordRandom)
				{
					_passwordRandom.GetBytes(buffer);
				}
				value = BitConverter.ToUInt32(buffer, 0);
			} while (value >= limit);
			return (int)(value % (uint)maxValue);
		}

		// EXPORTOVAT DATUM PLATNOSTI POUZE V PC BERU JE, JAKO VLASTNOST 
		public DateTime PasswordValidTo
		{
			get 
			{
				CheckAttributes("PasswordValidTo");
				// Both DateTime.MinValue and the database null value read as DateTime.MaxValue,
				// meaning no expiry. The setter stores MaxValue as MinValue, so "never expires"
				// survives a write and a read.
				if (_Attributes.PasswordValidTo == DateTime.MinValue || _Attributes.PasswordValidTo == DBEngine.DATETIME_NULL_VALUE)
					return DateTime.MaxValue;
				else
					return _Attributes.PasswordValidTo;
			}
			set 
			{
				if (value == DateTime.MaxValue)
					_Attributes.PasswordValidTo = SetAttrribute(ref _Attributes.PasswordValidTo,DateTime.MinValue);
				else 
					_Attributes.PasswordValidTo = SetAttrribute(ref _Attributes.PasswordValidTo,value);
			}
		}

		public DateTime PasswordChanged
		{
			get 
			{
				CheckAttributes("PasswordChanged");
				return _Attributes.PasswordChanged;
			}
			set 
			{
				_Attributes.PasswordChanged = SetAttrribute(ref _Attributes.PasswordChanged,value);
			}
		}

        /// <summary>
        /// Zda je heslo generovano, jako napr. pri reset hesla
        /// </summary>
		public bool PasswordIsGenerated
		{
			get 
			{
				CheckAttributes("PasswordIsGenerated");
				return _Attributes.PasswordIsGenerated;
			}
			set 
			{
				_Attributes.PasswordIsGenerated = SetAttrribute(ref _Attributes.PasswordIsGenerated,value);
			}
		}

		public bool PasswordExpired
		{
			get 
			{
				// True only for a real date strictly before now. MinValue and MaxValue both mean
				// no expiry. Assigning false does nothing; expiry is cleared by setting
				// PasswordValidTo to DateTime.MaxValue.
				if (PasswordValidTo > DateTime.MinValue && 
					PasswordValidTo < DateTime.MaxValue && 
					PasswordValidTo < DateTime.Now) return true; else return false;
			}
			set
			{
				if (value) PasswordValidTo = DateTime.Now;
			}
		}

		[ExchangeAttrs(exportThis : true)]
		public string HashPassword
		{
            get
			{
				// The raw stored hash chain, exported for exchange. This is distinct from the
				// plain-text cache that Password returns.
				CheckAttributes("Password");
				return _Attributes.Password;
			}
			set 
			{
				CheckAttributes("Password");
				if (!String.IsNullOrEmpty(value))
				{
					// In server mode, a value of at most 30 characters that contains '|' after its
					// first character is dropped without writing anything.
					if (value.Length <= 30 && _BusinessCore.ServerMode && value.IndexOf('|') > 0)
						return;
					// "*" is a placeholder that fills only an empty hash and never overwrites one
					// already stored. Any other non-empty value is stored exactly as given,
					// without hashing.
					if (value != "*" || (String.IsNullOrEmpty(_Attributes.Password)))
						_Attributes.Password = SetAttrribute(ref _Attributes.Password, value);
				}
				else
				{
					// An empty incoming value changes nothing, except during exchange, where an
					// account with no hash gets the "*" placeholder.
					if (_BusinessCore.ForExchange)
					{
						if (String.IsNullOrEmpty(_Attributes.Password))
							_Attributes.Password = SetAttrribute(ref _Attributes.Password, "*");
					}
				}
			}
		}

		public int LoginAttempts
		{
			get 
			{
				CheckAttributes("LoginAttempts");
				return _Attributes.LoginAttempts;
			}
		}

		[ExchangeAttrs(
			exportThis : true)]
		public bool Disabled //(account automatically disabled after given number of failed login attempts)
		{
			get 
			{
				CheckAttributes("Disabled");
				return _Attributes.Disabled;
			}
			set 
			{
				_Attributes.Disabled = SetAttrribute(ref _Attributes.Disabled,value);
			}
		}
	
		public DateTime LastAccess	
		{
			get 
			{
				CheckAttributes("LastAccess");
				return _Attributes.LastAccess;
			}
		}
	
		[ExchangeAttrs(
			exportThis : 		true)]
		[CanBeAnonymized(true)]
		public string Note
		{
			get 
			{
				CheckAttributes("Note");
				return _Attributes.Note;
			}
			set 
			{
				_Attributes.Note = SetAttrribute(ref _Attributes.Note,value);
			}
		}

		[ExchangeAttrs(
			exportThis : 		true)]
		public string InternalNote
		{
			get 
			{
				CheckAttributes("InternalNote");
				return _Attributes.InternalNote;
			}
			set 
			{
				_Attributes.InternalNote = SetAttrribute(ref _Attributes.InternalNote,value);
			}
		}
	
		// exportovat v client/merchant, datum registrace
		[ExchangeAttrs(
			exportThis : true)]
		public DateTime RegistrationDate
		{
			get 
			{
				CheckAttributes("RegistrationDate");
				return _Attributes.RegistrationDate;
			}
			set 
			{
				_Attributes.RegistrationDate = SetAttrribute(ref _Attributes.RegistrationDate,value);
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public double RateForPointsGain
		{
			get 
			{
				CheckAttributes("RateForPointsGain");
				// int.MinValue marks the rate as unset and reads as 1.0. Any other stored value,
				// including 0, is returned as it is.
				return ((_Attributes.RateForPointsGain == int.MinValue) ? 1.0 : _Attributes.RateForPointsGain);
			}
			set 
			{
				_Attributes.RateForPointsGain = SetAttrribute(ref _Attributes.RateForPointsGain,value);
			}
		}

		[ExchangeAttrs(
			exportThis : true)]
		public short PointsAccountAccess
		{
			get
			{
				// Backed by the PointsAccountDisabled attribute. The value 0 means unset, and
				// PointsAccountState then falls back to the loyalty default; other values are
				// EnumPointsAccountState codes.
				CheckAttributes("PointsAccountDisabled");
				return _Attributes.PointsAccountDisabled;
			}
			set
			{
				_Attributes.PointsAccountDisabled = SetAttrribute(ref _Attributes.PointsAccountDisabled,value);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		[ExchangeAttrs(
			exportThis : 	true)]
		public string RegistrationDomain
		{
			get 
			{
				CheckAttributes("RegistrationDomain");
				return _Attributes.RegistrationDomain;
			}
			set 
			{
				_Attributes.RegistrationDomain = SetAttrribute(ref _Attributes.RegistrationDomain,value);
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public string RegistrationIPAddress
		{
			get 
			{
				CheckAttributes("RegistrationIPAddress");
				return _Attributes.RegistrationIPAddress;
			}
			set 
			{
				_Attributes.RegistrationIPAddress = SetAttrribute(ref _Attributes.RegistrationIPAddress,value);
			}
		}	
	
		// Exportovat v klientovi jako vlastnost, které má uživatel obsahové pole 
		[ExchangeAttrs(
			exportThis : 	true)]
		public string Text1
		{
			get 
			{
				CheckAttributes("Text1");
				return _Attributes.Text1;
			}
			set 
			{
				_Attributes.Text1 = SetAttrribute(ref _Attributes.Text1,value);
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public string Text2
		{
			get 
			{
				CheckAttributes("Text2");
				return _Attributes.Text2;
			}
			set 
			{
				_Attributes.Text2 = SetAttrribute(ref _Attributes.Text2,value);
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public string Text3
		{
			get 
			{
				CheckAttributes("Text3");
				return _Attributes.Text3;
			}
			set 
			{
				_Attributes.Text3 = SetAttrribute(ref _Attributes.Text3,value);
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public string Text4
		{
			get 
			{
				CheckAttributes("Text4");
				return _Attributes.Text4;
			}
			set 
			{
				_Attributes.Text4 = SetAttrribute(ref _Attributes.Text4,value);
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public string Text5
		{
			get 
			{
				CheckAttributes("Text5");
				return _Attributes.Text5;
			}
			set 
			{
				_Attributes.Text5 = SetAttrribute(ref _Attributes.Text5,value);
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public double Number1
		{
			get 
			{
				CheckAttributes("Number1");
				return _Attributes.Number1;
			}
			set 
			{
				_Attributes.Number1 = SetAttrribute(ref _Attributes.Number1,value);
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public double Number2
		{
			get 
			{
				CheckAttributes("Number2");
				return _Attributes.Number2;
			}
			set 
			{
				_Attributes.Number2 = SetAttrribute(ref _Attributes.Number2,value);
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public double Number3
		{
			get 
			{
				CheckAttributes("Number3");
				return _Attributes.Number3;
			}
			set 
			{
				_Attributes.Number3 = SetAttrribute(ref _Attributes.Number3,value);
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public DateTime Date1
		{
			get 
			{
				CheckAttributes("Date1");
				return _Attributes.Date1;
			}
			set 
			{
				_Attributes.Date1 = SetAttrribute(ref _Attributes.Date1,value);
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public DateTime Date2
		{
			get 
			{
				CheckAttributes("Date2");
				return _Attributes.Date2;
			}
			set 
			{
				_Attributes.Date2 = SetAttrribute(ref _Attributes.Date2,value);
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public DateTime Date3
		{
			get 
			{
				CheckAttributes("Date3");
				return _Attributes.Date3;
			}
			set 
			{
				_Attributes.Date3 = SetAttrribute(ref _Attributes.Date3,value);
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public bool Sign1
		{
			get 
			{
				CheckAttributes("Sign1");
				return _Attributes.Sign1;
			}
			set 
			{
				_Attributes.Sign1 = SetAttrribute(ref _Attributes.Sign1,value);
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public bool Sign2
		{
			get 
			{
				CheckAttributes("Sign2");
				return _Attributes.Sign2;
			}
			set 
			{
				_Attributes.Sign2 = SetAttrribute(ref _Attributes.Sign2,value);
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public bool Sign3
		{
			get 
			{
				CheckAttributes("Sign3");
				return _Attributes.Sign3;
			}
			set 
			{
				_Attributes.Sign3 = SetAttrribute(ref _Attributes.Sign3,value);
			}
		}

		[ExchangeAttrs(
			exportThis : 	true)]
		public bool PublicDeliveryAddress
		{
			get 
			{
				CheckAttributes("PublicDeliveryAddress");
				return _Attributes.PublicDeliveryAddress;
			}
			set 
			{
				_Attributes.PublicDeliveryAddress = SetAttrribute(ref _Attributes.PublicDeliveryAddress,value);
			}
		}

		[ExchangeAttrs(
			exportThis : 	true)]
		public bool SendNews
		{
			get 
			{
				CheckAttributes("SendNews");
				return _Attributes.SendNews;
			}
			set 
			{
				_Attributes.SendNews = SetAttrribute(ref _Attributes.SendNews,value);
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public bool TaxPaperNeeded
		{
			get 
			{
				CheckAttributes("TaxPaperNeeded");
				return _Attributes.TaxPaperNeeded;
			}
			set 
			{
				_Attributes.TaxPaperNeeded = SetAttrribute(ref _Attributes.TaxPaperNeeded,value);
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public bool IsDealer
		{
			get
			{
				CheckAttributes("IsDealer");
				return _Attributes.IsDealer;
			}
			set
			{
				_Attributes.IsDealer = SetAttrribute(ref _Attributes.IsDealer,value);
			}
		}
	
		public int IDRightsHolder
		{
			get 
			{
				CheckAttributes("IDRightsHolder");
				return _Attributes.IDRightsHolder;
			}
		}

		public int IDISObject
		{
			get 
			{
				CheckAttributes("IDISObject");
				return _Attributes.IDISObject;
			}
		}

		public int IDPriceList
		{
			get 
			{
				CheckAttributes("IDPriceList");
				return _Attributes.IDPriceList;
			}
		}
	
		public int IDSubject
		{
			get 
			{
				CheckAttributes("IDSubject");
				return _Attributes.IDSubject;
			}
		}
	
		public int IDRole
		{
			get 
			{
				CheckAttributes("IDRole");
				return _Attributes.IDRole;
			}
			set
			{
				// Values of 0 and below are ignored. The role object is rebuilt from the new ID
				// and the ID is written directly, bypassing SetAttrribute, so the save state is
				// raised by hand. It moves only from UNCHANGED to UPDATED, so a new account stays
				// INSERTED.
				if (value > 0)
				{
					_AccountRole = new Role(_BusinessCore, value);
					_Attributes.IDRole = value;
					if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
				}

			}
		}
	
		public int IDParentAccount
		{
			get 
			{
				CheckAttributes("IDParentAccount");
				return _Attributes.IDParentAccount;
			}
		}
	
		public int IDLanguage
		{
			get 
			{
				CheckAttributes("IDLanguage");
				return _Attributes.IDLanguage;
			}
		}
	
		public int IDPaymentMethod
		{
			get 
			{
				CheckAttributes("IDPaymentMethod");
				return _Attributes.IDPaymentMethod;
			}
		}
	
		public int IDDeliveryMethod
		{
			get 
			{
				CheckAttributes("IDDeliveryMethod");
				return _Attributes.IDDeliveryMethod;
			}
		}
	
		public int IDCurrency
		{
			get 
			{
				CheckAttributes("IDCurrency");
				return _Attributes.IDCurrency;
			}
		}
	
		public int IDPersonalDataHolder
		{
			get
			{
				CheckAttributes("IDPersonalDataHolder");
				return _Attributes.IDPersonalDataHolder;
			}
		}

		public int IDAuxPersonalDataHolder
		{
			get
			{
				CheckAttributes("IDAuxPersonalDataHolder");
				return _Attributes.IDAuxPersonalDataHolder;
			}
		}

		[ExchangeAttrs(
			exportThis : 	true)]
		public Role AccountRole
		{
			get 
			{
				// GetPropertyValue fills the cache from IDRole on demand. The setter writes both
				// the object and its ID, and a null value stores int.MinValue to mean no role. The
				// other object properties below follow the same pattern.
				_AccountRole = GetPropertyValue("AccountRole", _AccountRole, IDRole);
				return _AccountRole;
			}
			set 
			{
				_AccountRole = SetProperty(_AccountRole, value, ref _Attributes.IDRole,
					(value != null? value.IDRole : int.MinValue));
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public Subject Subject
		{
			get 
			{
				// A loaded Subject is saved by SaveAttrs before the account row, and its IDSubject
				// is copied back so a new subject has its key in place first.
				_Subject = GetPropertyValue("Subject", _Subject, IDSubject);
				return _Subject;
			}
			set 
			{
				_Subject = SetProperty(_Subject, value, ref _Attributes.IDSubject,
					(value != null ? value.IDSubject : int.MinValue));
			}
		}

		public Subject SubjectObject
		{
			get
			{
				// Unlike Subject, this never returns null. An account without a subject is given a
				// new, unsaved one, which then gets saved together with the account.
				if (this.Subject == null)
				{
					this.Subject = new Subject(_BusinessCore);
				}
				return Subject;
			}
		}
	
		public RightsHolder RightsHolder
		{
			get 
			{
				// Read-only. New accounts get the rights holder from their constructors; existing
				// ones load it from IDRightsHolder.
				_RightsHolder = GetPropertyValue("RightsHolder", _RightsHolder, IDRightsHolder);
				return _RightsHolder;
			}
		}
	
		[ExchangeAttrs(exportThis : true)]
		public PriceList PreSelectPriceList
		{
			get 
			{
				_PreSelectPriceList = GetPropertyValue("PreSelectPriceList", _PreSelectPriceList, IDPriceList);
				return _PreSelectPriceList;
			}
			set 
			{
				_PreSelectPriceList = SetProperty(_PreSelectPriceList, value, ref _Attributes.IDPriceList,
					(value != null? value.IDPriceList : int.MinValue));
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public PaymentMethod PaymentMethod
		{
			get 
			{
				_PaymentMethod = GetPropertyValue("PaymentMethod", _PaymentMethod, IDPaymentMethod);
				return _PaymentMethod;
			}
			set 
			{
				_PaymentMethod = SetProperty(_PaymentMethod, value, ref _Attributes.IDPaymentMethod,
					(value != null? value.IDPaymentMethod : int.MinValue));
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public Language Language
		{
			get 
			{
				_Language = GetPropertyValue("Language", _Language, IDLanguage);
				return _Language;
			}
			set 
			{
				_Language = SetProperty(_Language, value, ref _Attributes.IDLanguage,
					(value != null? value.IDLanguage : int.MinValue));
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public Currency Currency
		{
			get 
			{
				_Currency = GetPropertyValue("Currency", _Currency, IDCurrency);
				return _Currency;
			}
			set 
			{
				_Currency = SetProperty(_Currency, value, ref _Attributes.IDCurrency,
					(value != null? value.IDCurrency : int.MinValue));
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public DeliveryMethod DeliveryMethod
		{
			get 
			{
				_DeliveryMethod = GetPropertyValue("DeliveryMethod", _DeliveryMethod, IDDeliveryMethod);
				return _DeliveryMethod;
			}
			set 
			{
				_DeliveryMethod = SetProperty(_DeliveryMethod, value, ref _Attributes.IDDeliveryMethod,
					(value != null? value.IDDeliveryMethod : int.MinValue));
			}
		}
	
		[ExchangeAttrs(
			exportThis : 	true)]
		public Account ParentAccount
		{
			get 
			{
				// Read-only. The link is set only by the sub-account constructor.
				_ParentAccount = GetPropertyValue("ParentAccount", _ParentAccount, IDParentAccount);
				return _ParentAccount;
			}
		}

		[ExchangeAttrs(
			exportThis : 	true,
			CreateObjectMethod = "EnsurePersonalDataHolder")]
		public PersonalDataHolder PersonalDataHolder
		{
			get
			{
				// The main personal-data holder, created with group 0. AuxPersonalDataHolder uses
				// group 1 and covers the subject's optional fields.
				_PersonalDataHolder = GetPropertyValue("PersonalDataHolder", _PersonalDataHolder, IDPersonalDataHolder);
				return _PersonalDataHolder;
			}
			set
			{
				_PersonalDataHolder = SetProperty(_PersonalDataHolder, value, ref _Attributes.IDPersonalDataHolder,
					(value != null ? value.IDPersonalDataHolder : int.MinValue));
			}
		}

		[ExchangeAttrs(exportThis: true, 
			CreateObjectMethod = "EnsureAuxPersonalDataHolder")]
		public PersonalDataHolder AuxPersonalDataHolder
		{
			get {
				_AuxPersonalDataHolder = GetPropertyValue("AuxPersonalDataHolder", _AuxPersonalDataHolder, IDAuxPersonalDataHolder);
				return _AuxPersonalDataHolder;
			}
			set {
				// The stored ID comes from the holder's IDPersonalDataHolder, the same property
				// the main holder uses.
				_AuxPersonalDataHolder = SetProperty(_AuxPersonalDataHolder, value, ref _Attributes.IDAuxPersonalDataHolder,
					(value != null ? value.IDPersonalDataHolder : int.MinValue));
			}
		}

		[ExchangeAttrs(exportThis: true,
			refInternalObjectName: "PersonalDataHolder",
			colContainingObject: "PersonalDataHolder",
			CreateCollectionMethod = "EnsureMainPersonalDataHolder")]
		public AssignedProcessingReasonCollection MainProcessingReasons
		{
			get { 
				// Null when there is no main holder. Exchange creates one through the
				// CreateCollectionMethod named in the attribute.
				if (PersonalDataHolder != null)
					return PersonalDataHolder.ProcessingReasons;
				else
					return null;
			}
		}

		public bool MainPersonalDataIsErased
		{
			get
			{
				if (PersonalDataHolder != null)
					return PersonalDataHolder.IsDataErased;
				else
					return false;
			}
			set
			{
				// Writing a flag first ensures a holder exists, so setting it on an account
				// without one creates a new group-0 holder. The getters instead fall back to false
				// or MinValue.
				EnsureMainPersonalDataHolder();
				if (PersonalDataHolder != null)
					PersonalDataHolder.IsDataErased = value;
			}
		}

		public bool MainPersonalDataIsLegacy
		{
			get
			{
				if (PersonalDataHolder != null)
					return PersonalDataHolder.IsLegacy;
				else
					return false;
			}
			set
			{
				EnsureMainPersonalDataHolder();
				if (PersonalDataHolder != null)
					PersonalDataHolder.IsLegacy = value;
			}
		}

		public void EnsureMainPersonalDataHolder()
		{
			// The check goes through the property, which may load an existing holder from
			// IDPersonalDataHolder. Only when none exists is a new group-0 holder put in the
			// field. It is not registered here; SaveAttrs registers the holders it creates.
			if (PersonalDataHolder == null)
				_PersonalDataHolder = new PersonalDataHolder(_BusinessCore, EnumPersonalDataHolderType.ACCOUNT, 0);
		}

		public DateTime MainPersonalDataErasedOn
		{
			get
			{
				if (PersonalDataHolder != null)
					return PersonalDataHolder.DataErasedOn;
				else
					return DateTime.MinValue;
			}
			set
			{
				EnsureMainPersonalDataHolder();
				if (PersonalDataHolder != null)
					PersonalDataHolder.DataErasedOn = value;
			}
		}


		[ExchangeAttrs(exportThis: true,
		refInternalObjectName: "PersonalDataHolder",
		colContainingObject: "AuxPersonalDataHolder",
		CreateCollectionMethod = "EnsureAuxPersonalDataHolder")]		
		public AssignedProcessingReasonCollection AuxProcessingReasons
		{
			get
			{
				if (AuxPersonalDataHolder != null)
					return AuxPersonalDataHolder.ProcessingReasons;
				else
					return null;
			}
		}

		public bool AuxPersonalDataIsErased
		{
			get
			{
				if (AuxPersonalDataHolder != null)
					return AuxPersonalDataHolder.IsDataErased;
				else
					return false;
			}
			set
			{
				EnsureAuxPersonalDataHolder();
				if (AuxPersonalDataHolder != null)
					AuxPersonalDataHolder.IsDataErased = value;
			}
		}
		public void EnsureAuxPersonalDataHolder()
		{
			// Same as EnsureMainPersonalDataHolder, but for the group-1 holder behind
			// AuxPersonalDataHolder.
			if (AuxPersonalDataHolder == null)
				_AuxPersonalDataHolder = new PersonalDataHolder(_BusinessCore, EnumPersonalDataHolderType.ACCOUNT, 1);
		}

        /// <summary>
        /// Test if collection of optional fileds contains some data.
        /// </summary>
        /// <returns></returns>
		public bool ContainsAuxPersonalData()
		{
			// Aux data here means the subject has at least one optional field.
			return Subject.SubjectOptionalFields.Count > 0;
		}


		public DateTime AuxPersonalDataErasedOn
		{
			get
			{
				if (AuxPersonalDataHolder != null)
					return AuxPersonalDataHolder.DataErasedOn;
				else
					return DateTime.MinValue;
			}
			set
			{
				EnsureAuxPersonalDataHolder();
				if (AuxPersonalDataHolder != null)
					AuxPersonalDataHolder.DataErasedOn = value;
			}
		}

		/// <summary>
		/// V pripade ze jiz do kolekci jsou ulozeny hodnoty a je treba je presunout tak aby se hned nezahajovalo nactani dlouhe z DBCache, je lepe napred vyuzit tuto property
		/// a naplnit colekce ulozeny i ve tride. 
		/// </summary>
		private WantedProductForWeddingCollection WantedProductForWeddings 
		{
			get 
			{
				return _WantedProductForWeddings;
			}
			set 
			{
				_WantedProductForWeddings = value;
			}
		}

		/// <summary>
		/// V pripade ze jiz do kolekci jsou ulozeny hodnoty a je treba je presunout tak aby se hned nezahajovalo nactani dlouhe z DBCache, je lepe napred vyuzit tuto property
		/// a naplnit colekce ulozeny i ve tride
		/// </summary>
		private WishedProductCollection WishedProducts 
		{
			get 
			{
				return _WishedProducts;
			}
			set 
			{
				_WishedProducts = value;
			}
		}

		public BookmarkedProductCollectionForAccount BookmarkedProductsColl
		{
			get 
			{
				// Created once per instance and bound to this account. This is the persisted
				// bookmark list: SaveAttrs saves it and GetPropertiesState tracks its changes.
				if (_BookmarkedProductsColl == null)
				{
					_BookmarkedProductsColl = new BookmarkedProductCollectionForAccount (_BusinessCore, "BookmarkedProducts", this);
				}
				return _BookmarkedProductsColl;
			}
		}

		public SelectedProductCollection BookmarkedProducts
		{
			get 
			{
				if (_BookmarkedProducts == null)
				{
					// A manually filled view built once from BookmarkedProductsColl. Later changes
					// reach it only through AddBookmarkedProduct and RemoveBookmarkedProduct,
					// which update it once it exists.
					_BookmarkedProducts = new SelectedProductCollection (_BusinessCore, "BokmarkedProducts");
					_BookmarkedProducts.ManuallyFilled = true;

					for (int i = 0; i < BookmarkedProductsColl.Count; i++)
					{
						SelectedProduct SelectedProduct = new SelectedProduct(_BusinessCore, BookmarkedProductsColl[i].Product);
						_BookmarkedProducts.Add(SelectedProduct);
					}
				}
				return _BookmarkedProducts;
			}
		}

		public SelectedProductCollection GetSortedBookmarkedProducts(string ordering, bool descending)
		{
			SelectedProductCollection _SortedBookmarkedProductsColl = new SelectedProductCollection (_BusinessCore, "SortedBookmarkedProducts");
			// The ordering comes from the config constraint named by the argument. It is added to
			// the shared collection's view filter, so it stays there after this call, and a later
			// call appends another ordering after it.
			Ordering SortOrdering = new Ordering(_BusinessCore.Config.GetConstraint(ordering));
			SortOrdering.IsDesc = descending;
			BookmarkedProductsColl.ViewFilter.Ordering.Add(SortOrdering);
			_SortedBookmarkedProductsColl.ManuallyFilled = true;

			// GetView applies that filter. If the view is not the account bookmark type, the
			// result is an empty collection.
			BookmarkedProductCollectionForAccount SortedCollection = BookmarkedProductsColl.GetView() as BookmarkedProductCollectionForAccount;
			if (SortedCollection != null)
			{
				for (int i = 0; i < SortedCollection.Count; i++)
				{
					SelectedProduct SelectedProduct = new SelectedProduct(_BusinessCore, SortedCollection[i].Product);
					_SortedBookmarkedProductsColl.Add(SelectedProduct);
				}
			}

			return _SortedBookmarkedProductsColl;
		}

		public OrderCollection Orders
		{
			get 
			{
				// Created on first read and bound to this account; nothing here saves it with the
				// account.
				if (_Orders == null) _Orders = new AccountOrderCollection(_BusinessCore, "Orders", this);
				return _Orders;
			}
		}

		public OrderedURLReferenceCollection OrderedURLReferences
		{
			get 
			{
				if (_OrderedURLReferenceCollection == null) _OrderedURLReferenceCollection = new OrderedURLReferenceCollectionForAccount (_BusinessCore, "OrderedURLReferenceCollection", this);
				return _OrderedURLReferenceCollection;
			}
		}

		public Order AddNewOrder()
		{
			Order order = new Order(_BusinessCore, this); 
			// The order is tied to this account either way. It is added to Orders only when that
			// collection already exists, so this call never creates the collection.
			if (_Orders != null) Orders.Add(order);
			return order;
		}

		public Order AddNewOrder(Account Partner)
		{
			Order order = new Order(_BusinessCore, this, Partner); 
			if (_Orders != null) Orders.Add(order);
			return order;
		}

		private DiscountForAccountCollection DiscountForAccounts 
		{
			get 
			{
				return _DiscountForAccounts;
			}
			set 
			{
				_DiscountForAccounts = value;
			}
		}

		public AccountCollection SubAccounts
		{
			get 
			{
				// Built from IDAccount when first read, so it lists the accounts whose parent key
				// matches this account's key.
				if (_SubAccounts == null) _SubAccounts = new SubAccountCollection (_BusinessCore, "SubAccounts", IDAccount);
				return _SubAccounts;
			}
		}

		[ExchangeAttrs(exportThis : 	true,refInternalObjectName :	"Account")]
		public AccountInAccountGroupCollectionForAccount AccountInAccountGroups
		{
			get 
			{
				// The account's group memberships. AddAccountGroup appends to it,
				// GetPropertiesState tracks it, and SaveAttrs saves it after the account row.
				if (_AccountInAccountGroups == null) _AccountInAccountGroups = new AccountInAccountGroupCollectionForAccount(_BusinessCore, "AccountInAccountGroups", this);
				return _AccountInAccountGroups;
			}
		}
		
		[ExchangeAttrs(
			exportThis : true,
			refInternalObjectName :	"ReceiverAccount")]
		public InvoiceCollection Invoices
		{
			get 
			{
				// Created on first read. SaveAttrs saves it after the account row and
				// GetPropertiesState reports its changes.
				if (_Invoices == null) _Invoices = new InvoiceCollectionForAccount(_BusinessCore, "Invoices", this);
				return _Invoices;
			}
		}

                protected override BaseAttributes Attributes 
		{
			get { return _Attributes; }
		}
		/// <summary>
		/// Empty because _Attributes is already created where the field is declared.
		/// </summary>
		protected override void CreateAttributes()
		{
		}
		
		
		protected override MicroCore.BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Users.Accounts.Account;
		}

		private void CryptRegisterCurrentAccount()
		{
			// Registration happens only when a crypto provider is configured. The Password setter
			// notifies the same provider when the hash changes.
			if (_BusinessCore.CryptoProvider != null)
			{
				_BusinessCore.CryptoProvider.RegisterAccount(this);
			}
		}
		#endregion

		#region Constructors and Destructor

		public static ISObjectTypeEnum ISObjectType = ISObjectTypeEnum.ACCOUNT;  

		public Account(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey)
		{
			CryptRegisterCurrentAccount();
		} 

	    /// <summary>
	    /// Constructor - nacítá pøíslušný objekt z databáze (pokud daný objekt neni nalezen vyskytne se chyba), avšak nelze objekt editovat.
	    /// Je urcen spise k querovani.
	    /// </summary>
	    /// <param name="inBusinessCore"></param>
	    /// <param name="UserName"></param>
		internal Account(BusinessCore inBusinessCore, string UserName)
		{
			// This overload calls no base constructor with the core, so the core is assigned by
			// hand before loading. An unknown username makes LoadByUserName throw the exception
			// the core maps from the module result.
			_BusinessCore = inBusinessCore;
			CryptRegisterCurrentAccount();
			LoadByUserName(UserName); 
		} 


		/// <summary>
		/// Constructor - nacítá pøíslušný objekt z databáze (pokud daný objekt neni nalezen vyskytne se chyba), avšak nelze objekt editovat.
		/// Je urcen spise k querovani.
		/// </summary>
		/// <param name="inBusinessCore"></param>
		/// <param name="UserName"></param>
		internal Account(BusinessCore inBusinessCore, string AltUserName, bool useAlt)
		{
			// The useAlt flag only selects this overload; its value is never read.
			_BusinessCore = inBusinessCore;
			CryptRegisterCurrentAccount();
			LoadByAltUserName(AltUserName); 
		} 
	    /// <summary>
	    /// </summary>
	    /// <param name="inBusinessCore"></param>
	    /// <param name="ProviderID"></param>
	    /// <param name="ProviderName"></param>
		internal Account(BusinessCore inBusinessCore, string ProviderName, short ProviderID)
		{
			// The account is read by provider name and provider ID; a failed read throws from
			// LoadByProvider.
			_BusinessCore = inBusinessCore;
			LoadByProvider(ProviderName,ProviderID); 
		} 

		public Account (int ISObjectType, BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) : 
			base((int)ISObjectTypeEnum.ACCOUNT, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
		{
			// When the base constructor finds no record for the external ID, the object stays
			// INSERTED, and empty main and aux holders are created for the new account.
			CryptRegisterCurrentAccount();
			if (_SaveState == EnumSaveState.INSERTED)
			{
				// zalozeni holderu pro usera
				_PersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ACCOUNT, 0);
				_AuxPersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ACCOUNT, 1);
			}
		} 

		/// <summary>
		/// Constructor - nacítá pøíslušný objekt z databáze (pokud daný objekt neni nalezen vyskytne se chyba), avšak nelze objekt editovat.
		/// Je urcen spise k querovani.
		/// </summary>
		/// <param name="inBusinessCore"></param>
		/// <param name="UserName"></param>
		public Account(BusinessCore inBusinessCore, ObjectData Data, string Property) : base (inBusinessCore, Data, Property)
		{
			CryptRegisterCurrentAccount();
		} 


		/// <summary>
		/// Constructor - Vytvari nový objekt, nic nenacita z DB
		/// </summary>
		/// <param name="_BusinessCore">Instance of the business object</param>
		/// <returns>New instance</returns>
		public Account(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.ACCOUNT, inBusinessCore)
		{
			// A brand-new account gets its rights holder and both personal-data holders at once,
			// so SaveAttrs saves them and copies their IDs into the row.
			_RightsHolder = new RightsHolder(_BusinessCore, EnumRightHolderType.ACCOUNT);
			_PersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ACCOUNT, 0);
			_AuxPersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ACCOUNT, 1);
			CryptRegisterCurrentAccount();
		} 

		protected override void SaveDataToCache(ObjectData Data)
		{
			base.SaveDataToCache(Data);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="inBusinessCore"></param>
		/// <param name="ChildAccount"></param>
		/// <param name="DefaultAccountGroup"></param>
		internal Account(BusinessCore inBusinessCore, Account ParentAccount) : this(inBusinessCore)
		{
			// The parent must already be saved, because its IDAccount is copied into
			// IDParentAccount. An INSERTED parent throws EObjectNotInserted. The holders made by
			// the chained constructor are replaced here with new ones.
			if (ParentAccount.SaveState == EnumSaveState.INSERTED)
				throw new EObjectNotInserted("Parent account not saved!");
			_ParentAccount = ParentAccount;
			_Attributes.IDParentAccount = ParentAccount.IDAccount;
			_PersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ACCOUNT, 0);
			_AuxPersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ACCOUNT, 1);
			CryptRegisterCurrentAccount();
		} 

		public Account(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) : 
			base((int)ISObjectTypeEnum.ACCOUNT, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
		{
			// As with the other external-ID constructor, holders are made only for a new account.
			// Here a rights holder is created as well.
			if (_SaveState == EnumSaveState.INSERTED)
			{
				// zalozeni RightsHolder pro klienta
				_RightsHolder = new RightsHolder(_BusinessCore, EnumRightHolderType.ACCOUNT);
				// zalozeni holderu pro usera
				_PersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ACCOUNT,0);
				_AuxPersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ACCOUNT,1);
			}
			CryptRegisterCurrentAccount();
		} 

		public Account(BusinessCore _BusinessCore, PersonalDataHolder personalDataHolder, bool aux)
		{
			// The aux flag only selects this overload. The account is found through the holder's
			// ID and its group, so either a main or an aux holder leads back to its account.
			this._BusinessCore = _BusinessCore;
			{
				LoadByPersonalDataHolder(personalDataHolder.IDPersonalDataHolder, personalDataHolder.Group);
			}
		}

		#endregion

		#region Locate Object (Load Object) methods

		protected void LoadByUserName (string UserName)
		{
			// Only GUEST uses the username-to-key cache. A cached key goes through
			// LoadByPrimaryKey; any other name, or a cache miss, reads from the database.
			RESULT_STATE rt;
			int PrimaryKey = int.MinValue;
			
			//*** cache guest
			if(UserName.ToUpper() == "GUEST")
				PrimaryKey = LoadPrimaryKeyForUserNameFromCache("GUEST");

			if (PrimaryKey == int.MinValue)
			{
				BaseData baseData = AssignDataToMicroCore();

				AccountModule AccModule = this._BusinessCore.MicroCore.Users.Accounts.Account;
				SimpleProcedure SimpleProcedure = GetProcedure("UserName");

                String _encKeyName = "PersonalDataKey";
                String _encCertName = "PersonalDataCert";
                bool closeKey = false;
                // The personal-data key is opened only for encrypted data. closeKey remembers
                // that, so finally closes exactly what was opened, even when the read throws.
                if (this._BusinessCore.IsDataEncrypted)
                {
                    this._BusinessCore.OpenKey(_encKeyName, _encCertName, this._BusinessCore.PersonalDataKeyPassword);
                    closeKey = true;
                }

                try
                {
				    rt = AccModule.ReadAccountByUsername(
						UserName, 
						this._BusinessCore.IsDataEncrypted,
                        _encKeyName, 
						ref baseData,
					 SimpleProcedure.SqlName);

                    // Any result other than FINISHED becomes the exception that the core maps from
                    // the module result. On success, tables, data prefix and primary key are set
                    // up from baseData before the row is cached.
                    if (rt == RESULT_STATE.FINISHED)
                    {
						this._BusinessCore.DebugToDB("ReadAccountByUserName status=finished");
						baseData.Data.Tables = SimpleProcedure.MappedTables;

						_Prefix = GetDataPrefix(baseData);
						this._BusinessCore.DebugToDB("GetDataPrefix completed");
						SetPrimaryKey(baseData.Data);
						this._BusinessCore.DebugToDB("SetPrimaryKey completed");
	
						//*** cache guest
						if(UserName.ToUpper() == "GUEST")
							SavePrimaryKeyForUserNameToCache(true);
						this._BusinessCore.DebugToDB("SavePrimaryKeyForUserNameToCache completed");
						SaveDataToCache(baseData.Data);
						this._BusinessCore.DebugToDB("SaveDataToCache completed");
						}
					else
						throw this._BusinessCore.GetExceptionByResult(rt, AccModule.LastException);
				}
				finally
				{
                    if (closeKey)
                    {
                        this._BusinessCore.CloseKey(_encKeyName);
                    }
				}
			}
			else
				LoadByPrimaryKey(PrimaryKey);
		}

		protected void LoadByAltUserName (string AltUserName)
		{
			RESULT_STATE rt;
			// PrimaryKey starts at int.MinValue and no cache lookup changes it, so the database
			// branch runs. The same ReadAccountByUsername call is used, with the "AltUserName"
			// procedure.
			int PrimaryKey = int.MinValue;
			
			if (PrimaryKey == int.MinValue)
			{
				BaseData baseData = AssignDataToMicroCore();

				AccountModule AccModule = this._BusinessCore.MicroCore.Users.Accounts.Account;
				SimpleProcedure SimpleProcedure = GetProcedure("AltUserName");

                String _encKeyName = "PersonalDataKey";
                String _encCertName = "PersonalDataCert";
                bool closeKey = false;
                if (this._BusinessCore.IsDataEncrypted)
                {
                    this._BusinessCore.OpenKey(_encKeyName, _encCertName, this._BusinessCore.PersonalDataKeyPassword);
                    closeKey = true;
                }

                try
                {
				    rt = AccModule.ReadAccountByUsername(
						AltUserName, 
						this._BusinessCore.IsDataEncrypted,
                        _encKeyName, 
						ref baseData,
					 SimpleProcedure.SqlName);

                if (rt == RESULT_STATE.FINISHED)
                {
						this._BusinessCore.DebugToDB("ReadAccountByAltUserName status=finished");
						baseData.Data.Tables = SimpleProcedure.MappedTables;

						_Prefix = GetDataPrefix(baseData);
						this._BusinessCore.DebugToDB("GetDataPrefix completed");
						SetPrimaryKey(baseData.Data);
						this._BusinessCore.DebugToDB("SetPrimaryKey completed");
	
						this._BusinessCore.DebugToDB("SavePrimaryKeyForUserNameToCache completed");
						SaveDataToCache(baseData.Data);
						this._BusinessCore.DebugToDB("SaveDataToCache completed");
				
						}
					else
						throw this._BusinessCore.GetExceptionByResult(rt, AccModule.LastException);
				}
				finally
				{
                    if (closeKey)
                    {
                        this._BusinessCore.CloseKey(_encKeyName);
                    }
				}
			}
			else
				LoadByPrimaryKey(PrimaryKey);
		}

	    /// <summary>
	    /// </summary>
	    /// <param name="ProviderID"></param>
	    /// <param name="ProviderName"></param>
		protected void LoadByProvider (string ProviderName, short ProviderID)
		{
			RESULT_STATE rt;
			int PrimaryKey = int.MinValue;

			// No cache lookup happens here either, so the read always goes to the database, using
			// the "Provider" procedure and the same key handling.
			if (PrimaryKey == int.MinValue)
			{
				BaseData baseData = AssignDataToMicroCore();

				AccountModule AccModule = this._BusinessCore.MicroCore.Users.Accounts.Account;
				SimpleProcedure SimpleProcedure = GetProcedure("Provider");

                String _encKeyName = "PersonalDataKey";
                String _encCertName = "PersonalDataCert";
                bool closeKey = false;
                if (this._BusinessCore.IsDataEncrypted)
                {
                    this._BusinessCore.OpenKey(_encKeyName, _encCertName, this._BusinessCore.PersonalDataKeyPassword);
                    closeKey = true;
                }

                try
                {
				    rt = AccModule.ReadAccountByProvider(
						ProviderName,
						ProviderID,
						ref baseData,
						SimpleProcedure.SqlName,
						this._BusinessCore.IsDataEncrypted,
                        _encKeyName); 

                    if (rt == RESULT_STATE.FINISHED)
                    {
						this._BusinessCore.DebugToDB("ReadAccountByProvider status=finished");
						baseData.Data.Tables = SimpleProcedure.MappedTables;

						_Prefix = GetDataPrefix(baseData);
						this._BusinessCore.DebugToDB("GetDataPrefix completed");
						SetPrimaryKey(baseData.Data);
						this._BusinessCore.DebugToDB("SetPrimaryKey completed");
	
						this._BusinessCore.DebugToDB("SavePrimaryKeyForUserNameToCache completed");
						SaveDataToCache(baseData.Data);
						this._BusinessCore.DebugToDB("SaveDataToCache completed");
						}
					else
						throw this._BusinessCore.GetExceptionByResult(rt, AccModule.LastException);
				}
				finally
				{
                    if (closeKey)
                    {
                        this._BusinessCore.CloseKey(_encKeyName);
                    }
				}
			}
			else
				LoadByPrimaryKey(PrimaryKey);
		}

		protected void LoadByPersonalDataHolder(int idPersonalDataHolder, int group)
		{
			RESULT_STATE rt;
			int PrimaryKey = int.MinValue;
		
			// No cache is involved. The row is selected by holder ID and group through the
			// "READBYPERSONALDATAHOLDER" procedure.
			if (PrimaryKey == int.MinValue)
			{
				BaseData baseData = AssignDataToMicroCore();

				AccountModule AccModule = this._BusinessCore.MicroCore.Users.Accounts.Account;
				SimpleProcedure SimpleProcedure = GetProcedure("READBYPERSONALDATAHOLDER");

                String _encKeyName = "PersonalDataKey";
                String _encCertName = "PersonalDataCert";
                bool closeKey = false;
                if (this._BusinessCore.IsDataEncrypted)
                {
                    this._BusinessCore.OpenKey(_encKeyName, _encCertName, this._BusinessCore.PersonalDataKeyPassword);
                    closeKey = true;
                }

                try
                {
				    rt = AccModule.ReadAccountByPersonalDataHolder(
						idPersonalDataHolder,
						group,
						ref baseData,
						SimpleProcedure.SqlName, 
						this._BusinessCore.IsDataEncrypted,
                        _encKeyName); 

                    if (rt == RESULT_STATE.FINISHED)
                    {
						this._BusinessCore.DebugToDB("ReadAccountByPersonalDataHolder status=finished");
						baseData.Data.Tables = SimpleProcedure.MappedTables;

						_Prefix = GetDataPrefix(baseData);
						this._BusinessCore.DebugToDB("GetDataPrefix completed");
						SetPrimaryKey(baseData.Data);
						this._BusinessCore.DebugToDB("SetPrimaryKey completed");
	
						SaveDataToCache(baseData.Data);
						this._BusinessCore.DebugToDB("SaveDataToCache completed");
						}
					else
						throw this._BusinessCore.GetExceptionByResult(rt, AccModule.LastException);
				}
				finally
				{
                    if (closeKey)
                    {
                        this._BusinessCore.CloseKey(_encKeyName);
                    }
				}
			}
			else
				LoadByPrimaryKey(PrimaryKey);
		}
		#endregion

		#region Public methods
		public bool ValidatePassword(string password)
		{
			// The anonymous account accepts the literal "guest" without consulting its hash. That
			// path does not fill the plain-text cache.
			if (IsAnonymous && password =="guest") {
				return true;
			}
			bool passwd = doValidatePassword(password, HashPassword);
			if (passwd) {
				// A successful check caches the plain text, which RefreshHashPassword needs. The
				// usual order is ValidatePassword, then RefreshHashPassword, then Save.
				_insertedPassword = password;
			}
			return passwd; 
		}

		/// <summary>
		/// 
		/// </summary>
		public bool RefreshHashPassword()
		{
			// pokud jeste neobsahuje zastaraly nebo chained hash 
			bool IDdchitp = isHashMethodChainedOrObsoleted(HashPassword);

			// Returns true only when the stored hash is chained or obsolete and the plain text is
			// known and not blank. Assigning Password then replaces the chain with one fresh hash.
			// A password made only of spaces is not rehashed, and nothing is persisted until the
			// account is saved.
			if(IDdchitp) {
				// pokud znám heslo
				if (!string.IsNullOrEmpty(_insertedPassword) && !string.IsNullOrEmpty(_insertedPassword.Trim()))
				{
					//zahesovat
					Password = _insertedPassword;
					return true;
				}

			}
			return false;
		}

		/// <summary>
		/// Overí, zda heslo probere userovo zadane heslo
		/// </summary>
		/// <param name="inputPassword">Heslo zadane uzivatelem k overeni proti ulozenemu</param>
		/// <param name="correctHash"> Prave ulozene heslo </param>
		/// <returns></returns>
		private bool doValidatePassword(string inputPassword, string correctHash)
		{
			// Every method except the last is applied in turn to the input, each output feeding
			// the next. The last method validates the result against the whole stored string.
			// Example: with a two-method chain, the input is hashed by the first method and the
			// second checks that value. A single-method hash skips the loop.
			List<HashPasswordMethod> hashMethods = HashPasswordMethod.getUsedHashMethods(correctHash);

			string computedPassword = inputPassword;

			HashPasswordMethod lastHashMethod = null;
			if (hashMethods.Count > 1)
				for (int i = 0; i < hashMethods.Count-1; i++)
				{
					lastHashMethod = hashMethods[i];
					var hash = lastHashMethod.CreatePasswordHash(computedPassword, false);
					computedPassword = hash;
				}
			// poosledni heslo zvalidujeme a mame hotovo
			lastHashMethod = hashMethods[hashMethods.Count - 1];
			bool valid = lastHashMethod.Validate(computedPassword, correctHash);
			return valid;
		}

		protected override void SaveAttrs(bool CheckVersion)
		{
		    // Equivalent to !FromOrder || INSERTED: an account reached from an order save is
		    // written only when it is new.
		    if (!FromOrder || (FromOrder && SaveState == EnumSaveState.INSERTED))
		    {
		        // lokalizuje save slouzi ke zcelnenemu psani do db. Poud to nenense tak se jeste dvee ucastniky pokusi vlozit na stejnou adresu.  Pocitam ze hrozi napr. pri ordersave, kterej v jednom kole obskakuje mnoho target addressu a z ruznych ip se vlastni adreese posilaji ordery.
		        string lockString = "70A46E81-0EC1-4E33-A79B-7037F529926B"+Username;
		        // The lock is taken before any child save and is keyed by a fixed prefix plus the
		        // username. Two instances saving the same username therefore wait for each other,
		        // while different usernames do not.
		        lock (_namedLocker.GetLock(lockString)) 
		        {
		        try {
			        // Applies only on the exchange side (not server mode, not importing from the
			        // server) and only to a new account. Holders are ensured, newly created ones
			        // are registered for saving, and holders without processing reasons get them
			        // assigned. The aux holder is handled only when the subject has optional
			        // fields.
			        if(!_BusinessCore.ServerMode && !_BusinessCore.ImportFromServer && _BusinessCore.ForExchange
			           && _SaveState == EnumSaveState.INSERTED)
			        {
			            bool holderCreated = _PersonalDataHolder == null;
			            EnsureMainPersonalDataHolder();
			            if (holderCreated)
			                RegisterInnerObject(_PersonalDataHolder);
			            if (PersonalDataHolder.ProcessingReasons.Count == 0)
			                GDPRHelper.AutoAssignProcessingReasons(_BusinessCore, EnumMainAuxData.MAIN, this, PersonalDataHolder,
			                                                       EnumAutoAssignment.NORMAL);
			            if (HasAuxData())
			            {
			                bool holderCreated2 = _AuxPersonalDataHolder == null;
			                EnsureAuxPersonalDataHolder();
			                if (holderCreated2)
			                    RegisterInnerObject(_AuxPersonalDataHolder);
			                if (AuxPersonalDataHolder.ProcessingReasons.Count == 0)
			                    GDPRHelper.AutoAssignProcessingReasons(_BusinessCore, EnumMainAuxData.AUX, this, AuxPersonalDataHolder,
			                                                           EnumAutoAssignment.NORMAL);
			            }
			        }
							
			        // Pulls change marks up from the subject before anything is saved.
			        if(!ObjectNotSaved) MarkAsChangedByDependantISObjectBases();
			        // Inner objects are saved first because the account row stores their IDs. Each
			        // ID is copied into the attributes before base.SaveAttrs writes the row.
			        if (_Subject != null)
			        {
				        _Subject.Save(CheckVersion);
				        _Attributes.IDSubject = SetAttrribute(ref _Attributes.IDSubject, _Subject.IDSubject);
			        }
			        if (_RightsHolder != null)
			        {
				        this.RightsHolder.Save(CheckVersion);
				        _Attributes.IDRightsHolder = SetAttrribute(ref _Attributes.IDRightsHolder, this.RightsHolder.IDRightsHolder);
			        }
			        if  (_PersonalDataHolder != null)
			        {
				        PersonalDataHolder.Save(CheckVersion);
				        _Attributes.IDPersonalDataHolder = SetAttrribute(ref _Attributes.IDPersonalDataHolder, PersonalDataHolder.IDPersonalDataHolder);
			        }

			        if (_AuxPersonalDataHolder != null)
			        {
				        AuxPersonalDataHolder.Save(CheckVersion);
				        _Attributes.IDAuxPersonalDataHolder = SetAttrribute(ref _Attributes.IDAuxPersonalDataHolder, AuxPersonalDataHolder.IDPersonalDataHolder);
			        }

			        base.SaveAttrs(CheckVersion);
			        // Memberships, bookmarks, invoices and the points account are saved after the
			        // row, since they refer to the account. Each is saved only if it was loaded or
			        // created.
			        if (_AccountInAccountGroups != null) _AccountInAccountGroups.SaveCollection(CheckVersion);	
			        if (_BookmarkedProductsColl != null) _BookmarkedProductsColl.SaveCollection(CheckVersion);	
			        if (_Invoices != null)     _Invoices.SaveCollection(CheckVersion);	
			        if (_PointsAccount != null) _PointsAccount.Save(CheckVersion);
		        } catch (EAccountAlreadyExists aex) {
			        aex.Data.Add("Username", this.Username);
			        aex.Data.Add("OrigUsername", this.OrigUsername);
			        throw;
		        }
		        }
		    }
		}


		protected override void RegisterInnerObjects()
		{
			base.RegisterInnerObjects ();

            // Registers the rights holder, subject and both personal-data holders as inner objects
            // of this account.
            RegisterInnerObject(_RightsHolder);
			RegisterInnerObject(_Subject);
			RegisterInnerObject(_PersonalDataHolder);
			RegisterInnerObject(_AuxPersonalDataHolder);
		}

		public override void MarkAsChangedByDependantISObjectBases()
		{
			bool ChangeParent = false;

			// Only the subject is checked. If it has unsaved changes, the account is marked for
			// sending as well.
			if (_Subject != null)
			{
				_Subject.MarkAsChangedByDependantISObjectBases();
				if (_Subject.ObjectNotSaved) ChangeParent = true;
			}		
			if (ChangeParent) MarkAsSend();
		}

		protected override EnumSaveState GetPropertiesState()
		{
			// Starts from the base state and turns UPDATED as soon as any listed inner object or
			// collection reports a change. Subject is not in this list; its changes reach the
			// account through MarkAsChangedByDependantISObjectBases.
			EnumSaveState Result =  base.GetPropertiesState ();
			Result = (WriteSinglePropertyToSaveInfos(_RightsHolder, "RightsHolder") == EnumSaveState.UNCHANGED ?
				Result : EnumSaveState.UPDATED);
			Result = (WriteSinglePropertyToSaveInfos(_PersonalDataHolder, "PersonalDataHolder") == EnumSaveState.UNCHANGED ?
				Result : EnumSaveState.UPDATED);
			Result = (WriteSinglePropertyToSaveInfos(_AuxPersonalDataHolder, "AuxPersonalDataHolder") == EnumSaveState.UNCHANGED ?
				Result : EnumSaveState.UPDATED);
			Result = (WriteCollectionToSaveInfos(_AccountInAccountGroups,"_AccountInAccountGroups") == EnumSaveState.UNCHANGED ? 
				Result : EnumSaveState.UPDATED);
			Result = (WriteCollectionToSaveInfos(_BookmarkedProductsColl,"BookmarkedProducts") == EnumSaveState.UNCHANGED ? 
				Result : EnumSaveState.UPDATED);
			Result = (WriteCollectionToSaveInfos(_Invoices, "Invoices") == EnumSaveState.UNCHANGED ?
				Result : EnumSaveState.UPDATED);

			return Result;
		}

		protected void SavePrimaryKeyForUserNameToCache (bool upperCase)
		{
			// The cache key is per type. The entry key is the username, upper-cased when asked,
			// and the stored value is the primary key, kept for 20 minutes.
			string CacheKey = this.GetType().ToString().ToUpper();
			CacheKey = string.Format("$$__{0}_ByUserName_&_", CacheKey);

			int PrimaryKey = this.IDAccount;
			string value = this.Username;

			if (upperCase) value = value.ToUpper();

			_BusinessCore.Cache.Add(CacheKey, value, PrimaryKey, 0, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(20));
		}

		protected int LoadPrimaryKeyForUserNameFromCache (string UserName)
		{
			string CacheKey = this.GetType().ToString().ToUpper();
			CacheKey = string.Format("$$__{0}_ByUserName_&_", CacheKey);

			// Anything other than a boxed int, including a miss, gives int.MinValue, which
			// LoadByUserName treats as not cached.
			object res = _BusinessCore.Cache.Get(CacheKey, UserName, 0, 0, 0, 0, 0);
			
			if (res != null && res is int)
				return (int) res;
			else
				return int.MinValue;
		}
	
		public Subject CreateNewSubject ()
		{
			// Replaces any subject held in the field. IDSubject changes only when SaveAttrs saves
			// the new subject and copies its key back.
			_Subject = new Subject(_BusinessCore);
			return _Subject;
		}

		public Account CreateSubAccount ()
		{
			// The new sub-account requires this account to be saved already; see the parent
			// constructor.
			return new Account(_BusinessCore, this);
		}

		public AccountGroup AccessGroup
		{
			get 
			{
				return this.AccountGroupCollection.FindAccountGroupByType(AccountGroup.EnumAccountGroupType.ACCESSGROUP); 
			}
			set 
			{
				// No access group and null: nothing happens. No access group and a value: it is
				// added. An existing group and null: it is removed. An existing group with a
				// different ID: it is removed, then the new one added. The same ID changes
				// nothing.
				AccountGroup TmpTestTypeAccessGroup = this.AccountGroupCollection.FindAccountGroupByType(AccountGroup.EnumAccountGroupType.ACCESSGROUP); 
				
				if (TmpTestTypeAccessGroup == null)
				{	//New ACCESSGROUP
					if (value == null)
						return;			//nechci nic vkladat
					AddAccountGroup(value);
				}
				else  //Remove and Add ACCESSGROUP
				{
					if (value == null)
						RemoveAccountGroup(TmpTestTypeAccessGroup);
					else
						if (TmpTestTypeAccessGroup.IDAccountGroup != value.IDAccountGroup)
					{
						RemoveAccountGroup(TmpTestTypeAccessGroup);
						AddAccountGroup(value);
					}
				}
			}
		}

		public AccountGroupCollection AccountGroupCollection 
		{
			get 
			{
				if (_AccountGroupCollectionForAccount == null) _AccountGroupCollectionForAccount = new AccountGroupCollectionForAccount(_BusinessCore, "AccountGroupsForAccount", this);
				return _AccountGroupCollectionForAccount;
			}
		}


		public AccountInAccountGroup AddAccountGroup(AccountGroup inAccountGroup)
		{
			AccountInAccountGroup Result = null;
            // A group already linked by ID returns null and adds nothing, so callers see null for
            // duplicates. Otherwise a new link joins the memberships, and the group joins the
            // group collection if that is already loaded.
            for (int i = 0; i < AccountInAccountGroups.Count; i++)
			{
				AccountInAccountGroup AccountInAccountGroup = AccountInAccountGroups[i];
				if (AccountInAccountGroup.IDAccountGroup == inAccountGroup.IDAccountGroup) return Result;
			}
			Result = new AccountInAccountGroup(_BusinessCore, this, inAccountGroup, true);
			AccountInAccountGroups.Add(Result);
			if (_AccountGroupCollectionForAccount != null) _AccountGroupCollectionForAccount.Add(inAccountGroup);
			return Result;
		}

		/// <summary>
		/// Information of the account about products (kept on its ISObject).
		/// </summary>
		public ISObjectToProductInfoCollection InfosToProduct
		{
			get { return ISObject.InfosToProduct; }
		}

		public BookmarkedProduct AddBookmarkedProduct(Product Product)
		{
			// Looks up the product by primary key first, so bookmarking the same product twice
			// returns the existing bookmark and keeps the view free of a second entry.
			BookmarkedProduct BookmarkedProduct = BookmarkedProductsColl.FindBookmark(Product.PrimaryKey);
			if (BookmarkedProduct == null)
			{
				BookmarkedProduct = new BookmarkedProduct(_BusinessCore, Product, this, true);
				BookmarkedProductsColl.Add(BookmarkedProduct);
				if (_BookmarkedProducts != null) 
					_BookmarkedProducts.Add(new SelectedProduct(_BusinessCore, BookmarkedProduct.Product));
			}
			return BookmarkedProduct;
		}

		public BookmarkedProduct AddBookmarkedProduct(int IDProduct)
		{
			Product Product = new Product(_BusinessCore, IDProduct);
			return AddBookmarkedProduct(Product);
		}

		public void RemoveBookmarkedProduct(int IDProduct)
		{
			// Removes the product from the persisted list, then removes the first matching entry
			// from the view if it has been built.
			BookmarkedProductsColl.RemoveBookmark(IDProduct);
			if (_BookmarkedProducts != null) 
				for (int i = 0; i < _BookmarkedProducts.Count; i++)
			{
				if (_BookmarkedProducts[i].IDProduct == IDProduct) 
				{
					_BookmarkedProducts.Remove(i);
					break;
				}
			}
		}

		public void RemoveBookmarkedProduct(Product Product)
		{
			RemoveBookmarkedProduct(Product.IDProduct);
		}

		private void RemoveAccountGroup (AccountGroup AccountGroup)
		{
			// The link is deleted at once through its own Save rather than with the account save.
			// The loaded group collection is cleared so it rebuilds on next use.
			AccountInAccountGroup AccountInAccountGroup = new AccountInAccountGroup(_BusinessCore, this, AccountGroup, false);
			AccountInAccountGroup.SignedAsDeleted(true);
			AccountInAccountGroup.Save();
			if (_AccountGroupCollectionForAccount != null) _AccountGroupCollectionForAccount.Clear();
		}

		public Order CreateNewOrder()
		{
			Order NewOrder = null;

			// The order is tied to this account but not added to Orders; CreateNewOrderAnAddToColl
			// does that and creates the collection if needed.
			NewOrder = new Order(_BusinessCore, this);
					
			return NewOrder;
		}

		public Order CreateNewOrderAnAddToColl()
		{
			Order NewOrder = CreateNewOrder();
			Orders.Add(NewOrder);
			return NewOrder;
		}

		public LoyalityPointsAccount PointsAccount
		{
			get
			{
				// Created on first read. SaveAttrs saves it only if it was created.
				if (_PointsAccount == null) 
					_PointsAccount  = new LoyalityPointsAccount(_BusinessCore, this);
				return _PointsAccount;
			}		
		}

		private LoyaltySetting _loyaltySetting = null;

		private LoyaltySetting LoyaltySetting
		{
			get
			{
				if (_loyaltySetting == null)
					_loyaltySetting = new LoyaltySetting(_BusinessCore);
				return _loyaltySetting;
			}
		}

		public EnumPointsAccountState PointsAccountState
		{
			get
			{
				// A stored 0 falls back to the loyalty default state; any other value is cast
				// straight to the enum.
				return (PointsAccountAccess == 0 ?
					LoyaltySetting.DefaultLoyaltyAccountState : (EnumPointsAccountState) PointsAccountAccess);
			}
			set
			{
				PointsAccountAccess = (short) value;
			}
		}

		public void Disable(bool reset, string remark)
		{
			// Only an ACTIVE points account is disabled. With reset, waiting points are cancelled,
			// and a positive balance is debited in full by one admin transaction under a new group
			// ID: a balance of 150 posts -150. The account is saved at the end.
			if (PointsAccountState == EnumPointsAccountState.ACTIVE)
			{
				string idTransactionGroup = Guid.NewGuid().ToString();

				PointsAccountState = EnumPointsAccountState.DISABLED;
				PointsAccount.Remark = remark;
				string remarkText;
				if (reset)
				{
					remarkText = "Account disabled";
					if (!string.IsNullOrEmpty(remark))
						remarkText += ": " + remark;
					PointsAccount.CancelAllWaitingPoints(remark);
					if (PointsAccount.PointsValue > 0)
					{
						PointsAccount.makeAdminPointTransaction(-PointsAccount.PointsValue, remarkText, true, idTransactionGroup);
					}
				}
				Save();
			}
		}

		public void Enable(bool reset, string remark)
		{
			// Runs for any state other than ACTIVE, so it also lifts a suspension. With reset, it
			// clears waiting points and a positive balance the same way Disable does.
			if (PointsAccountState != EnumPointsAccountState.ACTIVE)
			{
				string idTransactionGroup = Guid.NewGuid().ToString();

				PointsAccountState = EnumPointsAccountState.ACTIVE;
				PointsAccount.Remark = remark;
				string remarkText;
				if (reset)
				{
					remarkText = "Account reset and re-enabled";
					if (!string.IsNullOrEmpty(remark))
						remarkText += ": " + remark;
					PointsAccount.CancelAllWaitingPoints(remark);
					if (PointsAccount.PointsValue > 0)
					{
						PointsAccount.makeAdminPointTransaction(-PointsAccount.PointsValue, remarkText, true, idTransactionGroup);
					}
				}
				Save();
			}
		}

		public void Suspend(string remark)
		{
			// Suspends only an ACTIVE points account; Resume reverses only SUSPENDED, so a
			// DISABLED account needs Enable.
			if (PointsAccountState == EnumPointsAccountState.ACTIVE)
			{
				PointsAccount.Remark = remark;
				PointsAccountState = EnumPointsAccountState.SUSPENDED;
				Save();
			}
		}
		
		public void Resume(string remark)
		{
			if (PointsAccountState == EnumPointsAccountState.SUSPENDED)
			{
				PointsAccount.Remark = remark;
				PointsAccountState = EnumPointsAccountState.ACTIVE;
				Save();
			}
		}

		public void DisableNewPasswordReguest()
		{
			// Any module result other than FINISHED becomes an exception.
			AccountModule AccModule = (AccountModule) Get_Module();

			RESULT_STATE rt;
			if ((rt = AccModule.DisableRequestForNewPassword(this.IDAccount)) != RESULT_STATE.FINISHED)
				throw this._BusinessCore.GetExceptionByResult(rt, AccModule.LastException);
		}

		/// <summary>
		/// Creates a new reguest to change password for account and returns the request code.
		/// </summary>
		/// <returns>Request code</returns>
		public string WriteNewPasswordRequest()
		{
			// The code is a GUID in "N" format, 32 hex digits without hyphens. It is returned only
			// after the module stores it for this account, with the key open when data is
			// encrypted.
			string Code = Guid.NewGuid().ToString("N");

			AccountModule AccModule = (AccountModule) Get_Module();

			RESULT_STATE rt;

			bool closeKey = false;
			String _encKeyName = "PersonalDataKey";
			String _encCertName = "PersonalDataCert";
			if (this._BusinessCore.IsDataEncrypted)
			{
				this._BusinessCore.OpenKey(_encKeyName, _encCertName, this._BusinessCore.PersonalDataKeyPassword);
				closeKey = true;
			}
			try
			{
				if ((rt = AccModule.WriteRequestForNewPassword(Code, this.IDAccount, this._BusinessCore.IsDataEncrypted, _encKeyName)) == RESULT_STATE.FINISHED)
					return Code;
				else
					throw this._BusinessCore.GetExceptionByResult(rt, AccModule.LastException);
			}
			finally
			{
				if (closeKey)
					this._BusinessCore.CloseKey(_encKeyName);
			}
		}

		/// <summary>
		/// Validates the reguest to change password. Returns TRUE when request code is right and request is still valid.
		/// The request is created using account.WriteNewPasswordRequest() method.
		/// </summary>
		/// <param name="Code">Reguest code to be validated</param>
		/// <returns>True if request is valid.</returns>
		public bool ValidNewPasswordRequest(string Code, int ValidityTime)
		{
			bool Result = false;
			AccountModule AccModule = (AccountModule) Get_Module();
			RESULT_STATE rt;
			String Code2 = string.Empty;
			DateTime RequestTime;
			bool closeKey = false;
			String _encKeyName = "PersonalDataKey";
			String _encCertName = "PersonalDataCert";
			if (this._BusinessCore.IsDataEncrypted)
			{
				this._BusinessCore.OpenKey(_encKeyName, _encCertName, this._BusinessCore.PersonalDataKeyPassword);
				closeKey = true;
			}
			try
			{
				if ((rt = AccModule.ReadRequestForNewPassword(this.IDAccount, out Code2, out RequestTime, this._BusinessCore.IsDataEncrypted, 
					_encKeyName)) == RESULT_STATE.FINISHED)
				{
					// ValidityTime is a number of days added to the stored request time: a request
					// written at noon with ValidityTime 2 is accepted until noon two days later.
					// The comparison ignores case, and an empty stored code never matches.
					RequestTime = RequestTime.AddDays(ValidityTime);
					if (DateTime.Now < RequestTime && Code2.ToLower().CompareTo(Code.ToLower()) == 0 && Code2 != string.Empty)
						Result = true;
					return Result;
				}
				else
					throw this._BusinessCore.GetExceptionByResult(rt, AccModule.LastException);
			}
			finally
			{
				if (closeKey)
					this._BusinessCore.CloseKey(_encKeyName);
			}
		}

		public bool FromOrder
		{
			get { return _FromOrder; }
			set { _FromOrder = value; }
		}

		public EnumAccountType GetAccountType()
		{
			// The dealer flag wins. Otherwise, a missing subject or a subject without a firm ID
			// means an end customer, and anything else a company.
			if (IsDealer)
				return EnumAccountType.DEALER;
			else if (Subject == null || Subject.IDFirm == int.MinValue)
				return EnumAccountType.ENDCUSTOMER;
			else
				return EnumAccountType.COMPANY;
		}

		[ExchangeAttrs(exportThis : true, refInternalObjectName : "RightsHolder", colContainingObject : "RightsHolder")]
		public DiscountForRightsHolderCollection Discounts { get { return this.RightsHolder.DiscountsForRightHolder; } }

		[ExchangeAttrs(exportThis : true, refInternalObjectName : "RightsHolder", colContainingObject : "RightsHolder", CreateNewISObjectEnabled = true)]
		public DiscountForRightsHolderCollection SpecialDiscounts { get { return this.RightsHolder.SpecialDiscountsForRightHolder; } }

		public AccountGroup DefaultPriceGroup
		{
			get
			{
				if (DefaultInPriceGroup != null)
					return DefaultInPriceGroup.AccountGroup;
				else
					return null;
			}
			set
			{
				// With a current default, a different group marks the old membership deleted and
				// adds the new one, null only marks it deleted, and the same group does nothing.
				// Without a current default, a non-null value is added.
				AccountInAccountGroup newAccountInAccountGroup = null;
				if (DefaultInPriceGroup != null)
					if (value != null)
					{
						if (value.IDAccountGroup != DefaultInPriceGroup.IDAccountGroup)
						{
							DefaultInPriceGroup.SignedAsDeleted(true);
							newAccountInAccountGroup = AddAccountGroup(value);
						}
					}
					else
					{
						if (DefaultInPriceGroup != null)
							DefaultInPriceGroup.SignedAsDeleted(true);
					}
				else
				{
					if (value != null)
					{
						AddAccountGroup(value);
					}
				}
			}
		}

		public AccountInAccountGroup DefaultInPriceGroup
		{
			get
			{
				// Caches the first PRICEACCOUNT membership. A null result is not cached, so the
				// search repeats on every read until a membership exists.
				if (_DefaultInPriceGroup == null)
				{
					_DefaultInPriceGroup = AccountInAccountGroups.FindFirstAccountGroupByType(AccountGroup.EnumAccountGroupType.PRICEACCOUNT);
				}
				return _DefaultInPriceGroup;
			}
			set
			{
				// Replacing an existing default marks the previous membership as deleted before
				// the field takes the new value.
				if (DefaultInPriceGroup == null)
				{
					_DefaultInPriceGroup = value;
				}
				else
				{
					_DefaultInPriceGroup.SignedAsDeleted(true);
					_DefaultInPriceGroup = value;

				}
			}
		}
		
		/// <summary>
		/// Vrati price group s nejvyssi slevou v DB. Pouziva se v pripade, ze user patri do vice PG 
		/// a nemaji nastaven specificky parametr DefGroup
		/// </summary>
		public AccountGroup PriceGroupMaxDiscount
		{
			get
			{
				// Only groups with a discount above 0 qualify, and the first of equal maxima wins:
				// discounts 5, 10 and 10 pick the first 10. With no positive discount the result
				// stays null and is computed again on the next read.
				if (_PriceGroupMaxDiscount == null)
				{
					double maxDiscount = 0;
					for (int i = 0; i < AccountInAccountGroups.Count; i++)
					{
						AccountGroup ag = AccountInAccountGroups[i].AccountGroup;
						if (ag.AccountGroupDiscount > maxDiscount)
						{
							_PriceGroupMaxDiscount = ag;
							maxDiscount = ag.AccountGroupDiscount;
						}
					}
				}
				return _PriceGroupMaxDiscount;
			}
		}

	    public double PersonalDiscount
		{
			get 
			{
				// A missing personal discount reads as int.MinValue, the same unset marker used
				// for IDs. The setter creates the discount through the rights holder when it is
				// missing.
				if (RightsHolder.PersonalDiscount == null) return int.MinValue; else 
                    return RightsHolder.PersonalDiscount.Value;
			}
			set 
			{
				Discount PersonalDiscount = RightsHolder.PersonalDiscount;
				if (PersonalDiscount == null)
				{
					PersonalDiscount = RightsHolder.AddPersonalDiscount();
					PersonalDiscount.Value = value;
				}
				else
				{
					PersonalDiscount.Value = value;
				}
			}
		}
	

        private AccountInAccountGroup _DefaultInPriceGroup = null;
		
		private AccountGroup _PriceGroupMaxDiscount = null;

		public double GroupDiscount
		{
			get 
			{
				// Reads through the AccountInAccountGroups property, which loads the collection
				// when needed. With no groups the result is int.MinValue.
				double maxDiscount = int.MinValue;
				// Example: memberships with discounts 5 and 12 give 12.
				for (int i = 0; i < AccountInAccountGroups.Count; i++)
					if (AccountInAccountGroups[i].AccountGroup.AccountGroupDiscount > maxDiscount)
						maxDiscount = AccountInAccountGroups[i].AccountGroup.AccountGroupDiscount;
				return maxDiscount;
			}
		}
	
		public PriceList GroupPriceList
		{
			get 
			{
				PriceList PriceList = null;
				// Reading AccountInAccountGroups creates the collection in its field, which the
				// loop then uses directly. The first group in collection order that has a price
				// list wins.
				if (AccountInAccountGroups != null)
					for (int i = 0; i < _AccountInAccountGroups.Count; i++)
						if (_AccountInAccountGroups[i].AccountGroup.PriceList != null)
			{
				PriceList = _AccountInAccountGroups[i].AccountGroup.PriceList;
				break;
			}
				return PriceList;
			}
		}

		public string ContactPersonSurname
		{
			get 
			{
				// Without a subject or a contact address, this getter and the other ContactPerson
				// getters return null, and their setters do nothing.
				if (Subject != null && Subject.ContactAddress != null) return Subject.ContactAddress.Surname; else return null;
			}
			set 
			{
				if (Subject != null && Subject.ContactAddress != null) Subject.ContactAddress.Surname = value;
			}
		}

		public string ContactPersonState
		{
			get 
			{
				if (Subject != null && Subject.ContactAddress != null) return Subject.ContactAddress.State; else return null;
			}
			set 
			{
				if (Subject != null && Subject.ContactAddress != null) Subject.ContactAddress.State = value;
			}
		}

		public string ContactPersonEmail
		{
			get 
			{
				if (Subject != null && Subject.ContactAddress != null) return Subject.ContactAddress.Email; else return null;
			}
			set 
			{
				if (Subject != null && Subject.ContactAddress != null) Subject.ContactAddress.Email = value;
			}
		}

		public string ContactPersonPhone
		{
			get 
			{
				if (Subject != null && Subject.ContactAddress != null) return Subject.ContactAddress.Phone; else return null;
			}
			set 
			{
				if (Subject != null && Subject.ContactAddress != null) Subject.ContactAddress.Phone = value;
			}
		}

		public string ContactPersonFax
		{
			get 
			{
				if (Subject != null && Subject.ContactAddress != null) return Subject.ContactAddress.Fax; else return null;
			}
			set 
			{
				if (Subject != null && Subject.ContactAddress != null) Subject.ContactAddress.Fax = value;
			}
		}

		public double ProcentualGroupValue
		{
			get
			{ 
				if (DefaultPriceGroup != null)
				{
					return DefaultPriceGroup.AccountGroupDiscount;
				} 
				else return 0;
			}
			set
			{
				// Both 0 and int.MinValue mean no group and clear the default price group.
				if (value == 0 || value == int.MinValue)
				{
					DefaultPriceGroup = null;
				}
				else 
				{
					// On a change, the discount is looked up among this account's groups, then
					// among all PRICEACCOUNT groups. Failing both, a new group is created and
					// saved with a name formatted from the value, for example ending in "15%" for
					// 15. The old group is removed only after the new one has been added.
					if (DefaultPriceGroup == null || DefaultPriceGroup.AccountGroupDiscount != value)
					{
						var oldPriceGroup = DefaultPriceGroup;
						AccountGroup agPriceAccountFound = AccountInAccountGroups.FindAccountGroupByDiscount(value);
						if (agPriceAccountFound != null)
							DefaultPriceGroup = agPriceAccountFound;
						else
						{
							AccountGroup agDB =  _BusinessCore.GetAccountGroups(AccountGroup.EnumAccountGroupType.PRICEACCOUNT).FindAccountGroupByDiscount(value);
							if (agDB == null)
							{
								agDB = _BusinessCore.CreateAccountGroup(AccountGroup.EnumAccountGroupType.PRICEACCOUNT);
								agDB.Name = string.Format("Skupina {0}%", value);
								agDB.AccountGroupDiscount = value;
								agDB.Save();
							}
							AddAccountGroup(agDB);
													
						}
						if (oldPriceGroup != null)
							RemoveAccountGroup(oldPriceGroup);
					}
				}
			}
		}
		#endregion

        public string ContactPersonFirstName
		{
			get 
			{
				if (Subject != null && Subject.ContactAddress != null) return Subject.ContactAddress.FirstName; else return null;
			}
			set 
			{
				if (Subject != null && Subject.ContactAddress != null) Subject.ContactAddress.FirstName = value;
			}
		}

		public bool IsAdmin {
			get {
				// The anonymous account is never admin or merchant, whatever its role says.
				return !IsAnonymous && AccountRole.IDRole == (int)EnumRole.ADMINISTRATOR;
			}
		}

		public bool IsMerchant {
			get
			{
				return !IsAnonymous && AccountRole.IDRole == (int)EnumRole.MERCHANT;
			}
		}

		public AccountOrdersSummary OrderSummary
		{
			get
			{
				// Loaded once per instance from the account's primary key and not refreshed
				// afterwards.
				if (_OrdersSummary == null)
				{
					_OrdersSummary = new AccountOrdersSummary();
		            _OrdersSummary.LoadOrdersSummary(_BusinessCore.DBEngineMod, PrimaryKey);
				}
				return _OrdersSummary;
			}
		}

		public MerchantAccountOrdersSummary MerchantOrderSummary
		{
			get
			{
				if (_MerchantOrdersSummary == null)
				{
					_MerchantOrdersSummary = new MerchantAccountOrdersSummary();
		            // Loading fills the per-currency list and CalculateSummary folds it into
		            // totals. Both run once, on first read.
		            _MerchantOrdersSummary.LoadOrdersSummary(_BusinessCore.DBEngineMod, PrimaryKey);
					_MerchantOrdersSummary.CalculateSummary(_BusinessCore);
				}
				return _MerchantOrdersSummary;
			}
		}

		private AccountOrdersSummary _OrdersSummary = null;
		private MerchantAccountOrdersSummary _MerchantOrdersSummary = null;

		public bool IsAutoRegistered 
		{
			get {
				// True for a generated password, or for a username in the automatic pattern.
				return PasswordIsGenerated || IsAutogeneratedUsername(Username);
			}
		}


		private bool IsAutogeneratedUsername(string username)
		{
			// The pattern needs a "U", two digits, a hyphen and six digits at the start, for
			// example "U12-345678". Anything may follow.
			System.Text.RegularExpressions.Regex regx = new System.Text.RegularExpressions.Regex (@"^U\d{2}-\d{6}");
			if (regx.IsMatch(username)) return true; else return false;
		}

		public bool WasUsed 
		{
			get {

				if (IsAnonymous)
					return false;
				else
				{
					// The registration time is the object's creation time unless a registration
					// date is set. With no recorded access, the account counts as used only if it
					// has orders. Otherwise it is used only when the last access came more than
					// one hour after registration: registered at 10:00, access at 10:30 gives
					// false, at 11:30 true.
					DateTime regdate = this.ISObject.CreatedOn;
					if (RegistrationDate > DBEngine.DATETIME_NULL_VALUE) regdate = RegistrationDate;

					DateTime lastAccessDate = LastAccess;

					if (lastAccessDate == DBEngine.DATETIME_NULL_VALUE)
					{
						return Orders.Count > 0;
					}
					else if (lastAccessDate < regdate) return false;
					else if ((lastAccessDate - regdate).TotalHours > 1 ) return true;
					else return false;
				}
			}
		}

		/// <summary>
		/// Vytvori novy personal data holder pokud ten stavajici je nastaveny na 0
		/// </summary>
		public void CreateMainPersonalDataHolder()
		{
			// Acts only when no ID is stored and no holder is loaded. The new holder gets empty
			// processing reasons; the aux variant below does not create any.
			if (IDPersonalDataHolder == int.MinValue && _PersonalDataHolder == null)
			{
				PersonalDataHolder = new PersonalDataHolder(_BusinessCore, EnumPersonalDataHolderType.ACCOUNT, 0);
				PersonalDataHolder.CreateEmptyProcessingReasons();
			}
		}

		/// <summary>
		/// Vytvori novy aux personal data holder pokud ten stavajici je nastaveny na 0
		/// </summary>
		public void CreateAuxPersonalDataHolder()
		{
			if (IDAuxPersonalDataHolder == int.MinValue && _AuxPersonalDataHolder == null)
			{
				AuxPersonalDataHolder = new PersonalDataHolder(_BusinessCore, EnumPersonalDataHolderType.ACCOUNT, 1);
			}
		}

		/// <summary>
		/// Vytvoří request pro setreni souhlasovych znacek a vrati jeho kod ktery je treba v mailingovem sablonku predat v url adrese
		/// Novy request je take potreba pro kazdeho prijemce.
		/// </summary>
		/// <returns></returns>
		public string GenerateNewConsentRequest(string email, string[] processingReasonCodes, UserConsentText userConsentText)
		{
			// Returns null without a main holder. The code is a 32-hex GUID, with "$" and the
			// consent text's code appended when one is given; a text coded "NEWS" yields the GUID
			// followed by "$NEWS". Both holders store the code against the email's short hash.
			if (PersonalDataHolder == null)
				return null;

			string textCode = string.Empty;
			if (userConsentText != null) textCode = userConsentText.Code;
			string code = System.Guid.NewGuid().ToString("N");
			if (!string.IsNullOrEmpty(textCode))
				code += "$" + textCode;
		
			
			string renderedHash = getEmailVerificationHash(email);

			PersonalDataHolder.SetUserConsentsVerificationCode(renderedHash, code, processingReasonCodes, userConsentText); 
			if (AuxPersonalDataHolder != null)
				AuxPersonalDataHolder.SetUserConsentsVerificationCode(renderedHash, code, processingReasonCodes, userConsentText); 
			return code;
		}

		public void MarkAsSentConsentRequests(DateTime preparingStart)
		{
			PersonalDataHolder.MarkUserConsentsVerificationCodeAsSent(preparingStart);

			if (AuxPersonalDataHolder != null)
				AuxPersonalDataHolder.MarkUserConsentsVerificationCodeAsSent(preparingStart); 
		}

		public bool HasUnverifiedConsents(string verifyEmail, bool withWaiting, bool withRevoked)
		{
			bool hasUnverifiedConsents = false;
			// An empty email returns false. Otherwise the main holder is asked first and the aux
			// holder only if the main one found nothing.
			if (string.IsNullOrEmpty(verifyEmail)) 
				return false;

			string renderedHash = getEmailVerificationHash(verifyEmail);
			if (PersonalDataHolder != null)
			{
				hasUnverifiedConsents = PersonalDataHolder.HasUnverifiedConsents(renderedHash, withWaiting,  withRevoked);
			}
			if (!hasUnverifiedConsents && AuxPersonalDataHolder != null)
			{
				hasUnverifiedConsents = AuxPersonalDataHolder.HasUnverifiedConsents(renderedHash, withWaiting,  withRevoked);
			}
			return hasUnverifiedConsents;
		}

		public static string getEmailVerificationHash(string verifyEmail)
		{
			// Uses the MD5 method with its second argument false, and keeps the first six
			// characters as the stored key for the email.
			MD5HashPasswordMethod passObj = new MD5HashPasswordMethod();
			string renderedHash = passObj.CreatePasswordHash(verifyEmail, false); // deal with it as a mail 
			renderedHash = renderedHash.Substring(0,6); // only first letters will be used
			return renderedHash;
		}

		public string GetEmail()
		{
			// Tries the firm address, then the contact address, then the invoice address, moving
			// on only while email is still the empty string. A failure at one source is caught so
			// the next source is tried; a failure outside those blocks returns an empty string.
			string email = string.Empty;
			try {
				if (Subject != null)
				{
					try {
						if (Subject.Firm != null && Subject.Firm.FirmAddress != null)
							email = Subject.Firm.FirmAddress.Email;
					}
					catch (EPrimaryKeyIsNull)
					{ }
					catch (Exception)
					{

					}
					try
					{
						if ((email == string.Empty) && Subject.ContactAddress != null)
							email = Subject.ContactAddress.Email;
					}
					catch (EPrimaryKeyIsNull)
					{ }
					catch (Exception)
					{

					}
					try
					{
						if ((email == string.Empty) && Subject.InvoiceAddress != null)
							email = Subject.InvoiceAddress.Email;
					}
					catch (EPrimaryKeyIsNull)
					{ }
				}
				return email;
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		public bool ConfirmConsentRequest(string code, string[] processingReasonCodes, string fromIP)
		{
			// The aux call sits to the left of ||, so it always runs, even when the main holder
			// has already confirmed. The result is true if either holder matched.
			bool foundAndConfirmed = PersonalDataHolder.VerifyUserConsentsVerificationCode(code, processingReasonCodes, fromIP);
			if (AuxPersonalDataHolder != null)
				foundAndConfirmed = AuxPersonalDataHolder.VerifyUserConsentsVerificationCode(code, processingReasonCodes, fromIP) || foundAndConfirmed;   
			return foundAndConfirmed;
		}
		
		public bool HasAuxData()
		{
			// Unlike ContainsAuxPersonalData, this returns false when there is no subject.
			return (Subject != null) && Subject.SubjectOptionalFields.Count > 0;

		}

        /// <summary>
        /// Zjisti, zda existuje nutnost souhlasu. Napr nyni pri nevyplneni zemedelskeho identif cisla by melo vyvolat dotaz pro subject aux
        /// </summary>
        /// <returns></returns>
		public bool HasMissingConsents()
		{
			// True when either holder reports missing consents; the aux holder is asked only when
			// the main one does not.
			bool isFinished = PersonalDataHolder.HasMissingConsents();
			if (!isFinished && AuxPersonalDataHolder != null)
				isFinished = AuxPersonalDataHolder.HasMissingConsents();
			return isFinished;
		}


		public bool Anonymize(EnumMainAuxData eAnonymizeDataType)
		{
			// Anonymizes the account's own fields, then each subject address, the firm and its
			// address, and every optional field, all with the same main/aux selector. It then
			// saves a log entry on the main holder with the original username, and always returns
			// true.
			AnonymizeDataProvider.Anonymize(this, eAnonymizeDataType);

			if (Subject != null)
			{
				if (Subject.ContactAddress != null)
				{
					AnonymizeDataProvider.Anonymize(Subject.ContactAddress, eAnonymizeDataType);
				}
			
				if (Subject.DeliveryAddress != null)
				{
					AnonymizeDataProvider.Anonymize(Subject.DeliveryAddress, eAnonymizeDataType);
				}
			
				if (Subject.InvoiceAddress != null)
				{
					AnonymizeDataProvider.Anonymize(Subject.InvoiceAddress, eAnonymizeDataType);
				}

				if (Subject.Firm != null)
				{
					AnonymizeDataProvider.Anonymize(Subject.Firm, eAnonymizeDataType);
					if (Subject.Firm.FirmAddress != null)
					{
						AnonymizeDataProvider.Anonymize(Subject.Firm.FirmAddress, eAnonymizeDataType);
					}
				}

				if (Subject.SubjectOptionalFields != null)
				{
					foreach(var optionalFiled in Subject.SubjectOptionalFields)
					{
						AnonymizeDataProvider.Anonymize(optionalFiled, eAnonymizeDataType);
					}
				}
			}

			new LogDataProcessing(_BusinessCore){
				PersonalDataHolder = PersonalDataHolder,
				Message = "Account is anonymized, original username: "+ OrigUsername
			}.Save();
			return true;
		}


		public void FinishedProcessingReason(AssignedProcessingReason assignedReason)
		{
			// Only finished reasons act. Ending the news reason turns SendNews off, and ending the
			// public reason turns PublicDeliveryAddress off; other codes change nothing.
			if (! assignedReason.IsFinished) 
				return;
            String _reasonCode = assignedReason.Reason.Code;
            switch (_reasonCode)
            {
                case "ACCOUNT_SENDNEWS": SendNews = false; break;
                case "ACCOUNT_PUBLIC": PublicDeliveryAddress = false; break;
			}
		}

		public Language getAccountLanguage(Language defLanguage)
		{
			// The account's own language wins. Otherwise the languages of the contact, invoice and
			// delivery address countries are tried in that order, then the default.
			if (this.Language != null)
				return this.Language;
			else
				return this.getLanguageByCountry(defLanguage);
		}

		private Language getLanguageByCountry(Language defLanguage) {
			Language res = null;
			if (Subject != null) 
			{
				if (Subject.ContactAddress != null)
					res = getLanguageByCountry(Subject.ContactAddress);

				if (res == null && Subject.InvoiceAddress != null)
					res = getLanguageByCountry(Subject.InvoiceAddress);

				if (res == null && Subject.DeliveryAddress != null)
					res = getLanguageByCountry(Subject.DeliveryAddress);
			}
			if (res == null)
				res = defLanguage;
			return res;
		}

        private static Language getLanguageByCountry(Address address)
        {
            Language res = null;
            // Uses the country's default language, else its first used language, else null so the
            // caller tries the next address.
            if (address.Country.DefaultLanguage != null)
                res = address.Country.DefaultLanguage;
            else if (address.Country.UsedLanguages.Count > 0)
                res = address.Country.UsedLanguages[0].Language;
            return res;
        }

        internal DiscountCollection GetTreeDiscounts()
		{
			// A new collection of the rights holder's discounts, filtered to IDLevel above 0, on
			// each call.
			DiscountCollection Discounts = new  DiscountCollectionForRightsHolder(_BusinessCore, "LevelDiscountsForAccount", this.RightsHolder);
			Discounts.setFilterCondition("IDLevel", 0, EnumCompareOperator.HIGHER);
			return Discounts;
		}

		internal bool IsFirmWithCompanyID()
		{
			// True only when the subject has a firm with a non-empty company ID.
			if (Subject != null && Subject.Firm != null && 
				!String.IsNullOrEmpty(Subject.Firm.CompanyID))
				return true;
			return false;
		}
	}
}
