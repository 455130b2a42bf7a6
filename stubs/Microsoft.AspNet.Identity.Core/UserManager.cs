// Replaces the package Microsoft.AspNet.Identity.Core (namespace Microsoft.AspNet.Identity):
// UserManager<TUser, TKey>, UserManager<TUser> and the synchronous UserManagerExtensions, as far as
// the project calls them (create, find, password check and change, roles, claims identity,
// e-mail confirmation, phone-number tokens and the change of phone number).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity
{
    public class UserManager<TUser, TKey> : IDisposable
        where TUser : class, IUser<TKey>
        where TKey : IEquatable<TKey>
    {
        /// <summary>The claim that carries the security stamp in a claims identity.</summary>
        public const string SecurityStampClaimType = "AspNet.Identity.SecurityStamp";

        /// <summary>
        /// Unlike the library, whose constructor also sets a six-character minimum-length
        /// PasswordValidator, this stub leaves PasswordValidator null.
        /// </summary>
        public UserManager(IUserStore<TUser, TKey> store)
        {
            Store = store ?? throw new ArgumentNullException(nameof(store));
            PasswordHasher = new PasswordHasher();
            UserValidator = new UserValidator<TUser, TKey>(this);
        }

        protected internal IUserStore<TUser, TKey> Store { get; set; }

        public IPasswordHasher PasswordHasher { get; set; }
        public IIdentityValidator<TUser> UserValidator { get; set; }
        /// <summary>Null means any password is accepted.</summary>
        public IIdentityValidator<string> PasswordValidator { get; set; }
        public IIdentityMessageService EmailService { get; set; }
        public IIdentityMessageService SmsService { get; set; }
        public IUserTokenProvider<TUser, TKey> UserTokenProvider { get; set; }

        private TStore StoreAs<TStore>() where TStore : class
        {
            return Store as TStore ?? throw new NotSupportedException("The user store does not implement " + typeof(TStore).Name + ".");
        }

        private async Task<TUser> FindOrThrowAsync(TKey userId)
        {
            TUser user = await FindByIdAsync(userId).ConfigureAwait(false);
            if (user == null)
            {
                throw new InvalidOperationException("UserId not found.");
            }
            return user;
        }

        public virtual Task<TUser> FindByIdAsync(TKey userId)
        {
            return Store.FindByIdAsync(userId);
        }

        public virtual Task<TUser> FindByNameAsync(string userName)
        {
            return Store.FindByNameAsync(userName);
        }

        /// <summary>Validates the user and password, stores the hash and a new security stamp, and inserts the user.</summary>
        public virtual async Task<IdentityResult> CreateAsync(TUser user, string password)
        {
            IdentityResult result = await UserValidator.ValidateAsync(user).ConfigureAwait(false);
            if (!result.Succeeded)
            {
                return result;
            }
            result = await ValidatePasswordAsync(password).ConfigureAwait(false);
            if (!result.Succeeded)
            {
                return result;
            }
            await StoreAs<IUserPasswordStore<TUser, TKey>>().SetPasswordHashAsync(user, PasswordHasher.HashPassword(password)).ConfigureAwait(false);
            // The library sets a stamp only when the store supports stamps; here a store without
            // IUserSecurityStampStore makes this method, ChangePasswordAsync and
            // ChangePhoneNumberAsync throw NotSupportedException.
            await StoreAs<IUserSecurityStampStore<TUser, TKey>>().SetSecurityStampAsync(user, NewSecurityStamp()).ConfigureAwait(false);
            await Store.CreateAsync(user).ConfigureAwait(false);
            return IdentityResult.Success;
        }

        public virtual async Task<IdentityResult> UpdateAsync(TUser user)
        {
            IdentityResult result = await UserValidator.ValidateAsync(user).ConfigureAwait(false);
            if (!result.Succeeded)
            {
                return result;
            }
            await Store.UpdateAsync(user).ConfigureAwait(false);
            return IdentityResult.Success;
        }

        private Task<IdentityResult> ValidatePasswordAsync(string password)
        {
            return PasswordValidator == null ? Task.FromResult(IdentityResult.Success) : PasswordValidator.ValidateAsync(password);
        }

        private static string NewSecurityStamp()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// True when the password matches. A match that the hasher reports as SuccessRehashNeeded
        /// (SQLPasswordHasher's legacy hashes) stores a new hash in the current format.
        /// </summary>
        public virtual async Task<bool> CheckPasswordAsync(TUser user, string password)
        {
            if (user == null)
            {
                return false;
            }
            var passwordStore = StoreAs<IUserPasswordStore<TUser, TKey>>();
            string hash = await passwordStore.GetPasswordHashAsync(user).ConfigureAwait(false);
            PasswordVerificationResult result = PasswordHasher.VerifyHashedPassword(hash, password);
            if (result == PasswordVerificationResult.SuccessRehashNeeded)
            {
                await passwordStore.SetPasswordHashAsync(user, PasswordHasher.HashPassword(password)).ConfigureAwait(false);
                await Store.UpdateAsync(user).ConfigureAwait(false);
            }
            return result != PasswordVerificationResult.Failed;
        }

        public virtual async Task<IdentityResult> ChangePasswordAsync(TKey userId, string currentPassword, string newPassword)
        {
            TUser user = await FindOrThrowAsync(userId).ConfigureAwait(false);
            if (!await CheckPasswordAsync(user, currentPassword).ConfigureAwait(false))
            {
                return IdentityResult.Failed("Incorrect password.");
            }
            IdentityResult result = await ValidatePasswordAsync(newPassword).ConfigureAwait(false);
            if (!result.Succeeded)
            {
                return result;
            }
            await StoreAs<IUserPasswordStore<TUser, TKey>>().SetPasswordHashAsync(user, PasswordHasher.HashPassword(newPassword)).ConfigureAwait(false);
            await StoreAs<IUserSecurityStampStore<TUser, TKey>>().SetSecurityStampAsync(user, NewSecurityStamp()).ConfigureAwait(false);
            return await UpdateAsync(user).ConfigureAwait(false);
        }

        public virtual async Task<string> GetSecurityStampAsync(TKey userId)
        {
            TUser user = await FindOrThrowAsync(userId).ConfigureAwait(false);
            return await StoreAs<IUserSecurityStampStore<TUser, TKey>>().GetSecurityStampAsync(user).ConfigureAwait(false);
        }

        public virtual async Task<IList<string>> GetRolesAsync(TKey userId)
        {
            TUser user = await FindOrThrowAsync(userId).ConfigureAwait(false);
            return await StoreAs<IUserRoleStore<TUser, TKey>>().GetRolesAsync(user).ConfigureAwait(false);
        }

        public virtual async Task<bool> IsInRoleAsync(TKey userId, string role)
        {
            TUser user = await FindOrThrowAsync(userId).ConfigureAwait(false);
            return await StoreAs<IUserRoleStore<TUser, TKey>>().IsInRoleAsync(user, role).ConfigureAwait(false);
        }

        public virtual Task<IdentityResult> AddToRoleAsync(TKey userId, string role)
        {
            return AddToRolesAsync(userId, role);
        }

        public virtual async Task<IdentityResult> AddToRolesAsync(TKey userId, params string[] roles)
        {
            TUser user = await FindOrThrowAsync(userId).ConfigureAwait(false);
            var roleStore = StoreAs<IUserRoleStore<TUser, TKey>>();
            IList<string> current = await roleStore.GetRolesAsync(user).ConfigureAwait(false);
            foreach (string role in roles)
            {
                if (current.Contains(role, StringComparer.OrdinalIgnoreCase))
                {
                    return IdentityResult.Failed("User already in role.");
                }
                await roleStore.AddToRoleAsync(user, role).ConfigureAwait(false);
            }
            return await UpdateAsync(user).ConfigureAwait(false);
        }

        public virtual async Task<IdentityResult> RemoveFromRolesAsync(TKey userId, params string[] roles)
        {
            TUser user = await FindOrThrowAsync(userId).ConfigureAwait(false);
            var roleStore = StoreAs<IUserRoleStore<TUser, TKey>>();
            foreach (string role in roles)
            {
                if (!await roleStore.IsInRoleAsync(user, role).ConfigureAwait(false))
                {
                    return IdentityResult.Failed("User is not in role.");
                }
                await roleStore.RemoveFromRoleAsync(user, role).ConfigureAwait(false);
            }
            return await UpdateAsync(user).ConfigureAwait(false);
        }

        /// <summary>
        /// A claims identity of the given type with NameIdentifier = Id, Name = UserName, the
        /// security stamp and one Role claim per role.
        /// </summary>
        public virtual async Task<ClaimsIdentity> CreateIdentityAsync(TUser user, string authenticationType)
        {
            // Unlike the library's ClaimsIdentityFactory, this adds no identity-provider claim and
            // no claims from a user-claim store, and it throws NotSupportedException where the
            // library skips a missing stamp or role store.
            var identity = new ClaimsIdentity(authenticationType, ClaimTypes.Name, ClaimTypes.Role);
            identity.AddClaim(new Claim(ClaimTypes.NameIdentifier, Convert.ToString(user.Id), ClaimValueTypes.String));
            identity.AddClaim(new Claim(ClaimTypes.Name, user.UserName ?? string.Empty, ClaimValueTypes.String));
            string stamp = await StoreAs<IUserSecurityStampStore<TUser, TKey>>().GetSecurityStampAsync(user).ConfigureAwait(false);
            identity.AddClaim(new Claim(SecurityStampClaimType, stamp ?? string.Empty));
            foreach (string role in await StoreAs<IUserRoleStore<TUser, TKey>>().GetRolesAsync(user).ConfigureAwait(false))
            {
                identity.AddClaim(new Claim(ClaimTypes.Role, role, ClaimValueTypes.String));
            }
            return identity;
        }

        private IUserTokenProvider<TUser, TKey> TokenProvider()
        {
            return UserTokenProvider ?? throw new NotSupportedException("No IUserTokenProvider is registered.");
        }

        /// <summary>The token purpose of a phone-number code: the code is good for that number only.</summary>
        private static string PhoneNumberPurpose(string phoneNumber)
        {
            return "PhoneNumber:" + phoneNumber;
        }

        public virtual async Task<string> GenerateChangePhoneNumberTokenAsync(TKey userId, string phoneNumber)
        {
            TUser user = await FindOrThrowAsync(userId).ConfigureAwait(false);
            // The library builds this code with its own time-based RFC 6238 generator keyed by the
            // security stamp, so the code expires and needs no registered UserTokenProvider; here
            // it comes from UserTokenProvider instead.
            return await TokenProvider().GenerateAsync(PhoneNumberPurpose(phoneNumber), this, user).ConfigureAwait(false);
        }

        /// <summary>
        /// Stores the number, marked confirmed, when the code is the one that
        /// GenerateChangePhoneNumberTokenAsync made for this number; a new security stamp then ends the code.
        /// </summary>
        public virtual async Task<IdentityResult> ChangePhoneNumberAsync(TKey userId, string phoneNumber, string token)
        {
            TUser user = await FindOrThrowAsync(userId).ConfigureAwait(false);
            // Validation also goes through UserTokenProvider here, where the library checks the
            // time-based code itself.
            if (!await TokenProvider().ValidateAsync(PhoneNumberPurpose(phoneNumber), token, this, user).ConfigureAwait(false))
            {
                return IdentityResult.Failed("Invalid token.");
            }
            var phoneStore = StoreAs<IUserPhoneNumberStore<TUser, TKey>>();
            await phoneStore.SetPhoneNumberAsync(user, phoneNumber).ConfigureAwait(false);
            await phoneStore.SetPhoneNumberConfirmedAsync(user, true).ConfigureAwait(false);
            await StoreAs<IUserSecurityStampStore<TUser, TKey>>().SetSecurityStampAsync(user, NewSecurityStamp()).ConfigureAwait(false);
            return await UpdateAsync(user).ConfigureAwait(false);
        }

        public virtual async Task<IdentityResult> ConfirmEmailAsync(TKey userId, string token)
        {
            TUser user = await FindOrThrowAsync(userId).ConfigureAwait(false);
            if (!await TokenProvider().ValidateAsync("Confirmation", token, this, user).ConfigureAwait(false))
            {
                return IdentityResult.Failed("Invalid token.");
            }
            await StoreAs<IUserEmailStore<TUser, TKey>>().SetEmailConfirmedAsync(user, true).ConfigureAwait(false);
            return await UpdateAsync(user).ConfigureAwait(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// No disposed flag is kept: a second Dispose disposes the store again, and later calls are
        /// not refused with ObjectDisposedException as the library's are.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Store.Dispose();
            }
        }
    }

    public class UserManager<TUser> : UserManager<TUser, string> where TUser : class, IUser<string>
    {
        public UserManager(IUserStore<TUser> store)
            : base(store)
        {
        }
    }

    /// <summary>
    /// Synchronous forms of the UserManager calls. The store of the EntityFramework replacement
    /// finishes its work before returning its task, so waiting here cannot deadlock.
    /// </summary>
    public static class UserManagerExtensions
    {
        /// <summary>
        /// The library's synchronous helpers start the call on the thread pool before waiting; this
        /// one waits on the task on the caller's thread.
        /// </summary>
        private static T Wait<T>(Task<T> task)
        {
            return task.GetAwaiter().GetResult();
        }

        public static TUser FindById<TUser, TKey>(this UserManager<TUser, TKey> manager, TKey userId)
            where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
            => Wait(manager.FindByIdAsync(userId));

        public static TUser FindByName<TUser, TKey>(this UserManager<TUser, TKey> manager, string userName)
            where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
            => Wait(manager.FindByNameAsync(userName));

        public static IdentityResult Create<TUser, TKey>(this UserManager<TUser, TKey> manager, TUser user, string password)
            where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
            => Wait(manager.CreateAsync(user, password));

        public static IdentityResult ChangePassword<TUser, TKey>(this UserManager<TUser, TKey> manager, TKey userId, string currentPassword, string newPassword)
            where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
            => Wait(manager.ChangePasswordAsync(userId, currentPassword, newPassword));

        public static IList<string> GetRoles<TUser, TKey>(this UserManager<TUser, TKey> manager, TKey userId)
            where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
            => Wait(manager.GetRolesAsync(userId));

        public static bool IsInRole<TUser, TKey>(this UserManager<TUser, TKey> manager, TKey userId, string role)
            where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
            => Wait(manager.IsInRoleAsync(userId, role));

        public static IdentityResult AddToRole<TUser, TKey>(this UserManager<TUser, TKey> manager, TKey userId, string role)
            where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
            => Wait(manager.AddToRoleAsync(userId, role));

        public static IdentityResult AddToRoles<TUser, TKey>(this UserManager<TUser, TKey> manager, TKey userId, params string[] roles)
            where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
            => Wait(manager.AddToRolesAsync(userId, roles));

        public static IdentityResult RemoveFromRoles<TUser, TKey>(this UserManager<TUser, TKey> manager, TKey userId, params string[] roles)
            where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
            => Wait(manager.RemoveFromRolesAsync(userId, roles));

        public static ClaimsIdentity CreateIdentity<TUser, TKey>(this UserManager<TUser, TKey> manager, TUser user, string authenticationType)
            where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
            => Wait(manager.CreateIdentityAsync(user, authenticationType));

        public static string GenerateChangePhoneNumberToken<TUser, TKey>(this UserManager<TUser, TKey> manager, TKey userId, string phoneNumber)
            where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
            => Wait(manager.GenerateChangePhoneNumberTokenAsync(userId, phoneNumber));

        public static IdentityResult ChangePhoneNumber<TUser, TKey>(this UserManager<TUser, TKey> manager, TKey userId, string phoneNumber, string token)
            where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
            => Wait(manager.ChangePhoneNumberAsync(userId, phoneNumber, token));

        public static IdentityResult ConfirmEmail<TUser, TKey>(this UserManager<TUser, TKey> manager, TKey userId, string token)
            where TUser : class, IUser<TKey> where TKey : IEquatable<TKey>
            => Wait(manager.ConfirmEmailAsync(userId, token));
    }
}
