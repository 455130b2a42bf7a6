// Replaces the package Microsoft.AspNet.Identity.Core (namespace Microsoft.AspNet.Identity):
// IPasswordHasher, PasswordHasher and PasswordVerificationResult. The hash format is Identity 2's:
// base64 of 0x00, a 16-byte salt and a 32-byte PBKDF2-HMACSHA1 subkey (1000 iterations).
using System;
using System.Security.Cryptography;

namespace Microsoft.AspNet.Identity
{
    public enum PasswordVerificationResult
    {
        Failed = 0,
        Success = 1,
        SuccessRehashNeeded = 2
    }

    public interface IPasswordHasher
    {
        string HashPassword(string password);
        PasswordVerificationResult VerifyHashedPassword(string hashedPassword, string providedPassword);
    }

    public class PasswordHasher : IPasswordHasher
    {
        private const int SaltSize = 16;
        private const int SubkeySize = 32;
        private const int Iterations = 1000;

        public virtual string HashPassword(string password)
        {
            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }
            byte[] salt;
            byte[] subkey;
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, SaltSize, Iterations))
            {
                salt = pbkdf2.Salt;
                subkey = pbkdf2.GetBytes(SubkeySize);
            }
            var output = new byte[1 + SaltSize + SubkeySize];
            output[0] = 0;
            Buffer.BlockCopy(salt, 0, output, 1, SaltSize);
            Buffer.BlockCopy(subkey, 0, output, 1 + SaltSize, SubkeySize);
            return Convert.ToBase64String(output);
        }

        public virtual PasswordVerificationResult VerifyHashedPassword(string hashedPassword, string providedPassword)
        {
            // A null provided password gives Failed in this stub, unlike Identity 2, which throws
            // ArgumentNullException; a null hash gives Failed in both.
            if (hashedPassword == null || providedPassword == null)
            {
                return PasswordVerificationResult.Failed;
            }
            byte[] stored;
            // A hash that is not valid base64 gives Failed here, whereas Identity 2 lets the
            // FormatException escape.
            try
            {
                stored = Convert.FromBase64String(hashedPassword);
            }
            catch (FormatException)
            {
                return PasswordVerificationResult.Failed;
            }
            if (stored.Length != 1 + SaltSize + SubkeySize || stored[0] != 0)
            {
                return PasswordVerificationResult.Failed;
            }
            var salt = new byte[SaltSize];
            Buffer.BlockCopy(stored, 1, salt, 0, SaltSize);
            byte[] actual;
            using (var pbkdf2 = new Rfc2898DeriveBytes(providedPassword, salt, Iterations))
            {
                actual = pbkdf2.GetBytes(SubkeySize);
            }
            int diff = 0;
            for (int i = 0; i < SubkeySize; i++)
            {
                diff |= actual[i] ^ stored[1 + SaltSize + i];
            }
            return diff == 0 ? PasswordVerificationResult.Success : PasswordVerificationResult.Failed;
        }
    }
}
