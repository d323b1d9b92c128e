/*
 * PBKDF2 password hashing built on Rfc2898DeriveBytes, whose default pseudo-random function is
 * HMAC-SHA1. Parameter 0 holds the iteration count as a power of two, defaulting to 16 (65,536
 * iterations), and parameter 1 holds the base64 salt; a missing salt is replaced by 16 random
 * bytes. CreatePasswordHash derives 20 bytes, base64-encodes them, passes the result through
 * EncodeValue, and can prepend a header of method, exponent and salt. Validate tries the input as
 * given and upper-cased against the stored hash. For stored values of 50 characters or fewer, it
 * also accepts a matching base64 prefix.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Quaretix.InShop.BusinessLayer.Encryption
{
    /// <summary>
    /// Dnes prakticky nejsilnejší hash Hesla, pomalý, slaný, 
    /// http://en.wikipedia.org/wiki/PBKDF2, http://stackoverflow.com/questions/4287323/c-sharp-password-hashing-with-salt
    /// </summary>
    class PBKDF2HashPasswordMethod : HashPasswordMethod
    {

        // These constants may be changed without breaking existing hashes.
        private const int DefIterationsExp = 16;
        /// <summary>
        /// IsParamsObsoleted flags hashes whose stored exponent is below this value.
        /// </summary>
        private const int MinIterationsExp = 16; 

        /// <summary>
        /// Salt length in bytes for generated salts; 16 bytes encode to 24 base64 characters.
        /// </summary>
        public const int SALTBYTESIZE = 16;
        /// <summary>
        /// Derived key length in bytes; 20 bytes encode to 28 base64 characters.
        /// </summary>
        public const int HASHBYTESIZE = 20;

        /// <summary>
        /// Cached decoded salt; it stays null until first read or set.
        /// </summary>
        private byte[] _salt;

        public PBKDF2HashPasswordMethod(string line) : base(line)
        {
        }

        public PBKDF2HashPasswordMethod(EnumHashPasswordMethod method) : base(method)
        {
        }

        public PBKDF2HashPasswordMethod(EnumHashPasswordMethod method, params string[] parameters) : base(method, parameters)
        {
        }

        public override EnumHashPasswordMethod Method
        {
            get { return EnumHashPasswordMethod.PBKDF2; }
        }

        /// <summary>
        /// Returns True if the saved Hash need to be re-hashed wit a better parameter (slower password hash)
        /// </summary>
        public override bool IsParamsObsoleted()
        {
            // With the default and minimum both 16, only a stored exponent below 16, such as 14,
            // reports true.
            return (IterationsExp < MinIterationsExp);
        }

        public byte[] Salt
        {
            get
            {
                // Resolves the salt once, decoding parameter 1 from base64 or else generating a
                // new one, and caches it for later hashing and validation.
                if (_salt==null)
                {
                    string saltStr = GetParam(1);
                    // A missing or empty parameter falls through to generation; malformed base64
                    // makes FromBase64String throw FormatException.
                    if (!string.IsNullOrEmpty(saltStr))
                        _salt = Convert.FromBase64String(saltStr);
                    // pokud salt_old neni generuji novy
                    if (_salt == null)
                    {
                        _salt=GenerateSalt();

                    }
                }
                return _salt;
            }
            set
            {
                // Setting replaces the cached salt, after which parameter 1 is no longer
                // consulted.
                _salt = value;
            }
        }

        public string SaltStr
        {
            get {
                    return Convert.ToBase64String(Salt);
            }
        }


        public int IterationsExp
        {
            get
            {
                // Reads the exponent from the parameters on every access; it is not cached.
                int iterExp = GetIntParam(0, DefIterationsExp);
                return iterExp;
            }
        }

        private byte[] GenerateSalt()
        {
            // A cryptographic random generator fills the SALTBYTESIZE buffer.
            RNGCryptoServiceProvider provider = new RNGCryptoServiceProvider();
            byte[] salt = new byte[SALTBYTESIZE];

            provider.GetBytes(salt);
            return salt;
        }


        internal override string GetHeader()
        {
            // With exponent 16 this yields the PBKDF2 enum number, then "|16|", then the encoded
            // base64 salt.
            return ((int)Method).ToString() + '|' + IterationsExp.ToString() + '|'+EncodeValue(SaltStr); 
        }

        public override string CreatePasswordHash(string password, bool withHeader)
        {
            string hashStr;
            {
                // Uses the cached Salt, so a GetHeader call afterwards reports the same salt that
                // produced the hash.
                hashStr = CreateHashPBKDF2(password, Salt, IterationsExp, HASHBYTESIZE);
            }
            hashStr = EncodeValue(hashStr);
            if (withHeader) hashStr = GetHeader() + ":" + hashStr;
            return hashStr;
        }

        
        /// <summary>
        /// Computes the PBKDF2-SHA1 hash of a password.
        /// </summary>
        private static string CreateHashPBKDF2(string password, byte[] salt, int iterationsExp, int hashByteSize)
        {
            // Generate the hash
            byte[] pbkdf2 = GetPbkdf2Bytes(password, salt, iterationsExp, hashByteSize);
            string hash = Convert.ToBase64String(pbkdf2);
            return hash;
        }

        /// <summary>
        /// Computes the PBKDF2-SHA1 hash of a password.
        /// </summary>
        private static byte[] GetPbkdf2Bytes(string password, byte[] salt, int iterationsExp, int outputBytes)
        {
            // Turns the exponent into a count, for example 2^16 = 65,536, rounding the double from
            // Math.Pow before the int cast.
            int iterations=(int)Math.Round(Math.Pow(2,iterationsExp));
            // The (password, salt) constructor uses HMAC-SHA1; IterationCount has to be set before
            // GetBytes for the count to apply.
            var pbkdf2 = new Rfc2898DeriveBytes(password, salt);
            pbkdf2.IterationCount = iterations;
            return pbkdf2.GetBytes(outputBytes);
        }

        /// <summary>
        /// Validates a password given a hash of the correct one.
        /// </summary>
        /// <param name="password">The password to check.</param>
        /// <param name="correctHash">A hash of the correct password.</param>
        private bool ValidatePasswordPBKDF2(string password, string correctHash, int iterationsExp)
        {
            try
            {
                char[] delimiter = { ':' };
                // Derives as many bytes as the stored hash decodes to: 28 base64 characters give
                // 20 bytes, so 20 bytes are derived.
                byte[] hash = Convert.FromBase64String(correctHash);
                byte[] testHash = GetPbkdf2Bytes(password, Salt, iterationsExp, hash.Length);
                // The base class SlowEquals compares the two byte arrays.
                return SlowEquals(hash, testHash);
            }
            catch (FormatException)
            {
                return false;
            }
        }

        public override bool Validate(string inputPassword, string fullCorrectHash)
        {
            // GetRawHash drops the header and leaves the hash part for comparison.
            string correctHash = GetRawHash(fullCorrectHash);
            string inputMd5 = string.Empty;
            {
                bool result = ValidatePasswordPBKDF2(inputPassword, correctHash, IterationsExp);
                if (!result)
                {
                    // Second try with the input upper-cased.
                    result = ValidatePasswordPBKDF2(inputPassword.ToUpper(), correctHash, IterationsExp);
                }
                // Only stored values of 50 characters or fewer reach the prefix check, which also
                // retries with the input upper-cased.
                if (!result && fullCorrectHash.Length <= 50)
                {
                    result = ValidatePasswordPBKDF2Partial(inputPassword, correctHash, IterationsExp);
                    if (!result)
                    {
                        result = ValidatePasswordPBKDF2Partial(inputPassword.ToUpper(), correctHash, IterationsExp);
                    }
                }
                return result;
            }
        }

        private bool ValidatePasswordPBKDF2Partial(string password, string correctHash, int iterationsExp)
        {
            char[] delimiter = { ':' };
            string[] split = correctHash.Split(delimiter);
            // Derives as many bytes as the stored string has characters, so the base64 result is
            // at least as long; for example, a 10-character stored hash derives 10 bytes, which
            // give 16 base64 characters, cut to 10.
            byte[] testHash = GetPbkdf2Bytes(password, Salt, iterationsExp, correctHash.Length);
            string partialResult = Convert.ToBase64String(testHash);
            if (partialResult.Length > correctHash.Length)
                partialResult = partialResult.Substring(0, correctHash.Length);

            // string.Compare here is culture-sensitive and case-sensitive; zero means the prefix
            // matches.
            return string.Compare(partialResult, correctHash) == 0;
        }
    }
}
