/*
 * Hash method for unsalted MD5 password hashes, computed by MicroCoreModule.CreateHashMD5.
 * IsObsoleted returns true for it. CreatePasswordHash returns the bare MD5 string and ignores
 * withHeader. Validate compares the MD5 of the input, and then of the upper-cased input, with the
 * raw hash part of the stored value.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer.Encryption
{
    /// <summary>
    /// Starší MD5 neslaný hash hesla
    /// </summary>
    class MD5HashPasswordMethod : HashPasswordMethod
    {

        public MD5HashPasswordMethod(string line):base(line)
        {
            
        }
        public MD5HashPasswordMethod(EnumHashPasswordMethod method):base(method)
        {
            
        }

        public MD5HashPasswordMethod(EnumHashPasswordMethod method, params string[] parameters):base(method, parameters)
        {
            
        }

        public MD5HashPasswordMethod()
        {
            // The parameterless constructor starts with an empty parameter list; MD5 uses no
            // parameters.
            Parameters = new List<HashMethodParameter>();
        }

        public override bool IsObsoleted()
        {
            // Marks every MD5 hash as obsolete, whatever its content.
            return true;
        }

        public override Quaretix.InShop.BusinessLayer.Encryption.EnumHashPasswordMethod Method
        {
            get { return EnumHashPasswordMethod.MD5; }
        }

        public override string CreatePasswordHash(string password, bool withHeader)
        {
            // CreateHashMD5 writes its result through the ref argument.
            string md5 = string.Empty;
            Quaretix.InShop.MicroCore.MicroCoreModule.CreateHashMD5(password, ref md5);
            return md5;
        }

        public override bool Validate(string inputPassword, string correctFullHash)
        {
            string correctHash = GetRawHash(correctFullHash);
            string inputMd5 = string.Empty;
            Quaretix.InShop.MicroCore.MicroCoreModule.CreateHashMD5(inputPassword, ref inputMd5);
            // Counts as a match only when CompareTo reports equality with the stored hash part.
            bool result = inputMd5.CompareTo(correctHash) == 0;
            if (!result)
            {
                // Retries with the upper-cased input, reusing inputMd5 as the output.
                Quaretix.InShop.MicroCore.MicroCoreModule.CreateHashMD5(inputPassword.ToUpper(), ref inputMd5);
                result= inputMd5.CompareTo(correctHash) == 0;
            }
            return result;
        }
    }
}
