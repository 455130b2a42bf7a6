// Replaces the package Microsoft.AspNet.Identity.Core (namespace Microsoft.AspNet.Identity):
// IUserTokenProvider, which UserManager uses for the e-mail confirmation and phone-number tokens,
// and a simple provider of its own (SecurityStampTokenProvider) for ApplicationUserManager.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity
{
    public interface IUserTokenProvider<TUser, TKey> where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
    {
        Task<string> GenerateAsync(string purpose, UserManager<TUser, TKey> manager, TUser user);
        Task<bool> ValidateAsync(string purpose, string token, UserManager<TUser, TKey> manager, TUser user);
    }

    /// <summary>
    /// A six-digit code: HMAC-SHA256 keyed with the user's security stamp over the purpose and the
    /// user id. It stays valid until the security stamp changes (e.g. a password change).
    /// </summary>
    public class SecurityStampTokenProvider<TUser, TKey> : IUserTokenProvider<TUser, TKey>
        where TUser : class, IUser<TKey>
        where TKey : IEquatable<TKey>
    {
        public async Task<string> GenerateAsync(string purpose, UserManager<TUser, TKey> manager, TUser user)
        {
            string stamp = await manager.GetSecurityStampAsync(user.Id).ConfigureAwait(false);
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(stamp ?? string.Empty)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(purpose + "|" + user.Id));
                uint number = BitConverter.ToUInt32(hash, 0) % 1000000;
                return number.ToString("D6");
            }
        }

        public async Task<bool> ValidateAsync(string purpose, string token, UserManager<TUser, TKey> manager, TUser user)
        {
            return token == await GenerateAsync(purpose, manager, user).ConfigureAwait(false);
        }
    }

    public class SecurityStampTokenProvider<TUser> : SecurityStampTokenProvider<TUser, string> where TUser : class, IUser<string>
    {
    }
}
