// Replaces the package Microsoft.AspNet.Identity.Core (namespace Microsoft.AspNet.Identity):
// IIdentityValidator, UserValidator (user name given and not taken) and PasswordValidator
// (minimum length).
using System;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity
{
    public interface IIdentityValidator<in T>
    {
        Task<IdentityResult> ValidateAsync(T item);
    }

    /// <summary>A user needs a user name that no other user has (compared ignoring case).</summary>
    public class UserValidator<TUser, TKey> : IIdentityValidator<TUser>
        where TUser : class, IUser<TKey>
        where TKey : IEquatable<TKey>
    {
        private readonly UserManager<TUser, TKey> _manager;

        public UserValidator(UserManager<TUser, TKey> manager)
        {
            _manager = manager;
        }

        /// <summary>
        /// The library's default also refuses names with characters other than letters, digits, @,
        /// _ and dot; this stub does not.
        /// </summary>
        public virtual async Task<IdentityResult> ValidateAsync(TUser item)
        {
            if (string.IsNullOrWhiteSpace(item.UserName))
            {
                return IdentityResult.Failed("Name cannot be null or empty.");
            }
            TUser owner = await _manager.FindByNameAsync(item.UserName).ConfigureAwait(false);
            if (owner != null && !owner.Id.Equals(item.Id))
            {
                return IdentityResult.Failed("Name " + item.UserName + " is already taken.");
            }
            return IdentityResult.Success;
        }
    }

    public class UserValidator<TUser> : UserValidator<TUser, string> where TUser : class, IUser<string>
    {
        public UserValidator(UserManager<TUser, string> manager)
            : base(manager)
        {
        }
    }

    /// <summary>A password needs at least RequiredLength characters.</summary>
    public class PasswordValidator : IIdentityValidator<string>
    {
        public int RequiredLength { get; set; }

        /// <summary>
        /// Length only; the library's validator can also require digits, cases and symbols.
        /// </summary>
        public virtual Task<IdentityResult> ValidateAsync(string item)
        {
            if (item == null || item.Length < RequiredLength)
            {
                return Task.FromResult(IdentityResult.Failed(
                    "Passwords must be at least " + RequiredLength + " characters."));
            }
            return Task.FromResult(IdentityResult.Success);
        }
    }
}
