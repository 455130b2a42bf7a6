/*
 * Extends Identity's PasswordHasher so that stored hashes in a three-part, pipe-separated form can
 * still be verified, while new hashes come from the base class. A three-part value is checked by
 * rehashing the provided password with EncryptPassword, using the third part as a Base64 salt, and
 * comparing the result through HashesMatch. Any other value goes to the base verifier. A match
 * returns SuccessRehashNeeded, so the caller can store a hash in the base format in its place.
 */
using System;
using System.Linq;
using Microsoft.AspNet.Identity;
using System.Security.Cryptography;
using System.Text;

namespace Re3ayaApp.Models
{

    public class SQLPasswordHasher : PasswordHasher
    {
        public override String HashPassword(String password)
        {
            return base.HashPassword(password);
        }

        public override PasswordVerificationResult VerifyHashedPassword(String hashedPassword, String providedPassword)
        {
            // The split picks the path: "h|f|s" gives three parts, and a value without exactly two
            // pipes goes to the base verifier.
            string[] passwordProperties = hashedPassword.Split('|');
            if (passwordProperties.Length != 3)
            {
                return base.VerifyHashedPassword(hashedPassword, providedPassword);
            }
            else
            {
                string passwordHash = passwordProperties[0];
                // The middle field is not read; format 1, the hashing branch of EncryptPassword,
                // is used for every three-part value.
                int passwordformat = 1;
                string salt = passwordProperties[2];
                if (HashesMatch(EncryptPassword(providedPassword, passwordformat, salt), passwordHash))
                {
                    return PasswordVerificationResult.SuccessRehashNeeded;
                }
                else
                {
                    return PasswordVerificationResult.Failed;
                }
            }
        }
        /// <summary>
        /// Compares two Base64 strings while ignoring letter case. Differences are OR-ed over every
        /// shared position together with the XOR of the lengths, so the loop does not stop at the
        /// first mismatch. Two nulls match, and one null alone does not.
        /// </summary>
        private static bool HashesMatch(string a, string b)
        {
            if (a == null || b == null)
                return a == b;
            a = a.ToUpperInvariant();
            b = b.ToUpperInvariant();
            int diff = a.Length ^ b.Length;
            for (int i = 0; i < a.Length && i < b.Length; i++)
                diff |= a[i] ^ b[i];
            return diff == 0;
        }

        private string EncryptPassword(string pass, int passwordFormat, string salt)
        {
            if (passwordFormat == 0) // MembershipPasswordFormat.Clear
                return pass;

            byte[] bIn = Encoding.Unicode.GetBytes(pass);
            // A salt that is not valid Base64 throws FormatException, and that exception leaves
            // VerifyHashedPassword.
            byte[] bSalt = Convert.FromBase64String(salt);
            byte[] bRet = null;

            if (passwordFormat == 1)
            { // MembershipPasswordFormat.Hashed 
                HashAlgorithm hm = HashAlgorithm.Create("SHA1");
                if (hm is KeyedHashAlgorithm)
                {
                    KeyedHashAlgorithm kha = (KeyedHashAlgorithm)hm;
                    if (kha.Key.Length == bSalt.Length)
                    {
                        kha.Key = bSalt;
                    }
                    else if (kha.Key.Length < bSalt.Length)
                    {
                        byte[] bKey = new byte[kha.Key.Length];
                        Buffer.BlockCopy(bSalt, 0, bKey, 0, bKey.Length);
                        kha.Key = bKey;
                    }
                    else
                    {
                        byte[] bKey = new byte[kha.Key.Length];
                        // Repeats the salt until the key is full: a 64-byte key built from a
                        // 16-byte salt takes four copies.
                        for (int iter = 0; iter < bKey.Length; )
                        {
                            int len = Math.Min(bSalt.Length, bKey.Length - iter);
                            Buffer.BlockCopy(bSalt, 0, bKey, iter, len);
                            iter += len;
                        }
                        kha.Key = bKey;
                    }
                    bRet = kha.ComputeHash(bIn);
                }
                else
                {
                    // The hash input is the salt bytes followed by the UTF-16 password bytes: a
                    // 16-byte salt and "ab" (4 bytes) give 20 bytes.
                    byte[] bAll = new byte[bSalt.Length + bIn.Length];
                    Buffer.BlockCopy(bSalt, 0, bAll, 0, bSalt.Length);
                    Buffer.BlockCopy(bIn, 0, bAll, bSalt.Length, bIn.Length);
                    bRet = hm.ComputeHash(bAll);
                }
            }

            return Convert.ToBase64String(bRet);
        }
    }
}
