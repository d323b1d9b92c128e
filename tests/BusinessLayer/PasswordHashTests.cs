using System;
using System.Collections;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Quaretix.InShop.BusinessLayer;
using Xunit;

namespace Tests.BusinessLayer
{
    /// <summary>
    /// Account checks, creates and rehashes passwords with the hash methods of
    /// Quaretix.InShop.BusinessLayer.Encryption. An Account can only be made with a logged-in
    /// session or read from the database, and the methods are internal, so these go through
    /// them by name, the way Account calls them.
    /// </summary>
    public class PasswordHashTests
    {
        private const string NS = "Quaretix.InShop.BusinessLayer.Encryption.";
        private const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Assembly Library = typeof(Account).Assembly;

        /// <summary>Account.createHashingMethod: a new hasher of the given method (0 MD5, 1 PBKDF2, 2 BCrypt).</summary>
        private static object NewMethod(string className, int method)
        {
            Type enumType = Library.GetType(NS + "EnumHashPasswordMethod", true);
            ConstructorInfo ctor = Library.GetType(NS + className, true).GetConstructor(ALL, null, new[] { enumType }, null);
            return ctor.Invoke(new[] { Enum.ToObject(enumType, method) });
        }

        /// <summary>HashPasswordMethod.getUsedHashMethods: the methods a stored hash names, outermost last.</summary>
        private static IList UsedMethods(string storedHash)
        {
            return (IList)Library.GetType(NS + "HashPasswordMethod", true).GetMethod("getUsedHashMethods", ALL).Invoke(null, new object[] { storedHash });
        }

        private static object Call(object method, string name, params object[] args)
        {
            try
            {
                return method.GetType().GetMethod(name, ALL, null, Array.ConvertAll(args, a => a.GetType()), null).Invoke(method, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private static bool Validate(object method, string password, string storedHash)
        {
            return (bool)Call(method, "Validate", password, storedHash);
        }

        /// <summary>Account.IsObsoletedHashMethod(method, true): the method or its parameters are out of date.</summary>
        private static bool Obsolete(object method)
        {
            return (bool)Call(method, "IsObsoleted") || (bool)Call(method, "IsParamsObsoleted");
        }

        private static string Md5Hex(string text)
        {
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
        }

        [Fact]
        public void NewPasswordIsASaltedBcryptHashThatAcceptsOnlyThatPassword()
        {
            // Account.Password: hash with the default method (BCrypt) and header, then validate it
            // with the last method the stored value names.
            string stored = (string)Call(NewMethod("BCrypHashPasswordMethod", 2), "CreatePasswordHash", "Heslo 123", true);
            Assert.StartsWith("2|10|$2", stored);
            Assert.Contains(":", stored);

            IList used = UsedMethods(stored);
            object bcrypt = Assert.Single(used);
            Assert.Equal("BCrypHashPasswordMethod", bcrypt.GetType().Name);
            Assert.False(Obsolete(bcrypt));
            Assert.True(Validate(bcrypt, "Heslo 123", stored));
            Assert.False(Validate(bcrypt, "Heslo 124", stored));
            Assert.False(Validate(bcrypt, "heslo 123", stored));

            // Each hash gets its own salt.
            string again = (string)Call(NewMethod("BCrypHashPasswordMethod", 2), "CreatePasswordHash", "Heslo 123", true);
            Assert.NotEqual(stored, again);
            Assert.True(Validate(UsedMethods(again)[0], "Heslo 123", again));

            // A password stored upper-cased is accepted in any case.
            string upper = (string)Call(NewMethod("BCrypHashPasswordMethod", 2), "CreatePasswordHash", "HESLO", true);
            Assert.True(Validate(UsedMethods(upper)[0], "heslo", upper));
        }

        [Fact]
        public void OlderHashesStillValidateButAreMarkedForRehash()
        {
            // Unsalted MD5 without a header: the oldest stored form.
            string md5 = Md5Hex("Heslo 123");
            object legacy = Assert.Single(UsedMethods(md5));
            Assert.Equal("MD5HashPasswordMethod", legacy.GetType().Name);
            Assert.True(Obsolete(legacy));
            Assert.True(Validate(legacy, "Heslo 123", md5));
            Assert.False(Validate(legacy, "Heslo", md5));

            // PBKDF2 "1|<log2 iterations>|<salt>:<hash>": fewer than 2^16 iterations is out of date.
            byte[] salt = new byte[16];
            for (int i = 0; i < salt.Length; i++) salt[i] = (byte)(i * 7 + 1);
            Func<int, string> pbkdf2 = exp =>
            {
                Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes("Heslo 123", salt, 1 << exp);
                return "1|" + exp + "|" + Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(derive.GetBytes(20));
            };
            string current = pbkdf2(16);
            object strong = Assert.Single(UsedMethods(current));
            Assert.False(Obsolete(strong));
            Assert.True(Validate(strong, "Heslo 123", current));
            Assert.False(Validate(strong, "Heslo 12", current));
            string weak = pbkdf2(12);
            object weakMethod = Assert.Single(UsedMethods(weak));
            Assert.True(Obsolete(weakMethod));
            Assert.True(Validate(weakMethod, "Heslo 123", weak));
        }

        [Fact]
        public void RehashedLegacyHashIsAChainThatStillAcceptsThePassword()
        {
            // Account.RehashPasswordHash wraps an obsolete stored hash without knowing the password:
            // "<old header>-<BCrypt hash of the old hash>", the MD5 header being "0".
            string md5 = Md5Hex("Heslo 123");
            object md5Method = NewMethod("MD5HashPasswordMethod", 0);
            string chained = (string)Call(md5Method, "GetHeader") + "-" + (string)Call(NewMethod("BCrypHashPasswordMethod", 2), "CreatePasswordHash", md5, true);
            Assert.StartsWith("0-2|10|", chained);

            // Account.doValidatePassword replays the chain: all but the last method hash the input,
            // the last validates the result.
            IList used = UsedMethods(chained);
            Assert.Equal(new[] { "MD5HashPasswordMethod", "BCrypHashPasswordMethod" },
                new[] { used[0].GetType().Name, used[1].GetType().Name });
            Func<string, bool> check = input => Validate(used[1], (string)Call(used[0], "CreatePasswordHash", input, false), chained);
            Assert.True(check("Heslo 123"));
            Assert.False(check("Heslo 1234"));
        }
    }
}
