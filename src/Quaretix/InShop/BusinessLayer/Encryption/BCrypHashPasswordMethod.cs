/*
 * Password hash method built on the BCrypt.Net library; its settings are positional parameters of
 * the base HashPasswordMethod. Parameter 0 is the work factor, defaulting to 10, and parameter 1
 * is the salt. Both are read lazily and cached, and a new salt is generated from the work factor
 * when none is stored. CreatePasswordHash hashes with that salt, strips the salt prefix BCrypt
 * puts in front of its output, and can prepend a header of method, work factor and salt. Validate
 * rebuilds the full BCrypt string from the stored salt and the raw hash part before verifying.
 */
using System;
using System.Security.Cryptography;
namespace Quaretix.InShop.BusinessLayer.Encryption
{
    /// <summary>
    /// Zařízeno externí knihovnou http://bcrypt.codeproject.com/, http://stackoverflow.com/a/7579549
    /// </summary>
    class BCrypHashPasswordMethod : HashPasswordMethod
    {
        /// <summary>
        /// Passed to GetIntParam as the default for parameter 0.
        /// </summary>
        private const int DEFAULT_WORKFAKTOR = 10;
        private string _salt;
        private int? _workFaktor;

        public BCrypHashPasswordMethod(string line) : base(line)
        {
        }

        public BCrypHashPasswordMethod(EnumHashPasswordMethod method) : base(method)
        {
        }

        public BCrypHashPasswordMethod(EnumHashPasswordMethod method, params string[] parameters) : base(method, parameters)
        {
        }

        public override EnumHashPasswordMethod Method
        {
            get { return EnumHashPasswordMethod.BCRYPT; }
        }

        public string Salt
        {
            get {
                // Resolves the salt once and caches it, so hashing and validation on the same
                // instance use the same value.
                if (string.IsNullOrEmpty(_salt))
                {
                    _salt = GetParam(1);
                    // pokud salt_old neni generuji novy
                    if (string.IsNullOrEmpty(_salt))
                    {
                        // Generates a fresh salt when the parameters carry none; its cost comes
                        // from WorkFaktor, so the work factor is resolved first.
                        _salt = BCrypt.Net.BCrypt.GenerateSalt(WorkFaktor);
                        
                    }
                }
                return _salt;
            }
        }

        public int WorkFaktor
        {
            get
            {
                // Nullable cache: null means parameter 0 has not been read yet.
                if (_workFaktor.HasValue) return _workFaktor.Value;
                else
                {
                    _workFaktor = GetIntParam(0, DEFAULT_WORKFAKTOR);
                    return _workFaktor.Value;
                }
            }
        }

        public override string CreatePasswordHash(string password,bool withHeader)
        {
            string salt = Salt;
            string hashStr = BCrypt.Net.BCrypt.HashPassword(password, salt);
            // odeberu slaneni hash target pole
            if (hashStr.StartsWith(salt))
            {
                hashStr = hashStr.Substring(salt.Length);
            }

            hashStr = EncodeValue(hashStr);
            // The header is joined to the hash with ':' so GetRawHash can later take the hash part
            // back out.
            if (withHeader) hashStr = GetHeader() + ":" + hashStr;
            return hashStr;
        }

        internal override string GetHeader()
        {
            // With work factor 10 this yields the BCRYPT enum number, then "|10|", then the
            // encoded salt.
            return ((int)Method).ToString() + '|' + WorkFaktor.ToString() + '|' + EncodeValue(Salt); 
        }


        public override bool Validate(string inputPassword, string correctFullHash)
        {
            
            // Prefixes the cached salt to the raw hash part from GetRawHash, which restores the
            // full string BCrypt.Verify expects.
            string correctHash =GetRawHash(correctFullHash);
            string saltAndCorrectHash = Salt + correctHash;
            bool result = BCrypt.Net.BCrypt.Verify(inputPassword, saltAndCorrectHash);
            // Tries again with the input upper-cased, so a hash made from an upper-cased password
            // also verifies.
            if (!result) result = BCrypt.Net.BCrypt.Verify(inputPassword.ToUpper(),saltAndCorrectHash );
            // Stored values of 50 characters or fewer also get the prefix comparison in
            // validatePartial.
            if (!result && correctFullHash.Length <= 50)
                result = validatePartial(inputPassword, correctHash);
            return result;
        }

        bool validatePartial(string inputPassword, string rawCorrectHash)
        {
            string salt = Salt;
            string hash = BCrypt.Net.BCrypt.HashPassword(inputPassword, salt);
            // odeberu slaneni hash target pole
            if (hash.StartsWith(salt)) hash = hash.Substring(salt.Length);
            // Rejects a stored hash of five characters or fewer before any comparison.
            if (rawCorrectHash.Length <= 5) return false;
            // Cuts the fresh hash to the stored length, so only leading characters are compared;
            // for example, a 20-character stored hash is matched against the first 20 characters.
            if (rawCorrectHash.Length < hash.Length)
                hash = hash.Substring(0, rawCorrectHash.Length);
            // The base class SlowEquals does the comparison.
            bool result = HashPasswordMethod.SlowEquals(rawCorrectHash, hash);
            return result;
        }

    }
}
