// Replaces the package Microsoft.AspNet.Identity.Core (namespace Microsoft.AspNet.Identity): the
// store interfaces that UserManager works through (the EntityFramework package's UserStore
// implements them all).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity
{
    public interface IUserStore<TUser, in TKey> : IDisposable where TUser : class, IUser<TKey>
    {
        Task CreateAsync(TUser user);
        Task UpdateAsync(TUser user);
        Task DeleteAsync(TUser user);
        Task<TUser> FindByIdAsync(TKey userId);
        Task<TUser> FindByNameAsync(string userName);
    }

    public interface IUserStore<TUser> : IUserStore<TUser, string> where TUser : class, IUser<string>
    {
    }

    public interface IUserPasswordStore<TUser, in TKey> : IUserStore<TUser, TKey> where TUser : class, IUser<TKey>
    {
        Task SetPasswordHashAsync(TUser user, string passwordHash);
        Task<string> GetPasswordHashAsync(TUser user);
    }

    public interface IUserSecurityStampStore<TUser, in TKey> : IUserStore<TUser, TKey> where TUser : class, IUser<TKey>
    {
        Task SetSecurityStampAsync(TUser user, string stamp);
        Task<string> GetSecurityStampAsync(TUser user);
    }

    /// <summary>
    /// Only the confirmed flag can be set here; the library's interface also declares
    /// SetEmailAsync, GetEmailAsync, GetEmailConfirmedAsync and FindByEmailAsync.
    /// </summary>
    public interface IUserEmailStore<TUser, in TKey> : IUserStore<TUser, TKey> where TUser : class, IUser<TKey>
    {
        Task SetEmailConfirmedAsync(TUser user, bool confirmed);
    }

    /// <summary>
    /// The library's interface also has GetPhoneNumberAsync and GetPhoneNumberConfirmedAsync.
    /// </summary>
    public interface IUserPhoneNumberStore<TUser, in TKey> : IUserStore<TUser, TKey> where TUser : class, IUser<TKey>
    {
        Task SetPhoneNumberAsync(TUser user, string phoneNumber);
        Task SetPhoneNumberConfirmedAsync(TUser user, bool confirmed);
    }

    /// <summary>Roles are given by name.</summary>
    public interface IUserRoleStore<TUser, in TKey> : IUserStore<TUser, TKey> where TUser : class, IUser<TKey>
    {
        Task AddToRoleAsync(TUser user, string roleName);
        Task RemoveFromRoleAsync(TUser user, string roleName);
        Task<IList<string>> GetRolesAsync(TUser user);
        Task<bool> IsInRoleAsync(TUser user, string roleName);
    }
}
