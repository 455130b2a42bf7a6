// Replaces the package Microsoft.AspNet.Identity.EntityFramework (namespace
// Microsoft.AspNet.Identity.EntityFramework): UserStore<TUser>, the store that UserManager works
// through, over an IdentityDbContext. Each call does its EF work synchronously and returns a
// finished task, so the synchronous UserManager extensions can wait on it safely.
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNet.Identity;

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class UserStore<TUser> :
        IUserStore<TUser>,
        IUserPasswordStore<TUser, string>,
        IUserSecurityStampStore<TUser, string>,
        IUserEmailStore<TUser, string>,
        IUserPhoneNumberStore<TUser, string>,
        IUserRoleStore<TUser, string>
        where TUser : IdentityUser
    {
        public UserStore(DbContext context)
        {
            Context = context ?? throw new ArgumentNullException(nameof(context));
        }

        public DbContext Context { get; }

        /// <summary>When true, disposing the store disposes the context too.</summary>
        public bool DisposeContext { get; set; }

        private DbSet<TUser> Users => Context.Set<TUser>();
        private DbSet<IdentityRole> Roles => Context.Set<IdentityRole>();
        private static readonly Task Done = Task.FromResult(0);

        public Task CreateAsync(TUser user)
        {
            Users.Add(user);
            Context.SaveChanges();
            return Done;
        }

        public Task UpdateAsync(TUser user)
        {
            // Saves only changes the context already tracks. The library's store first marks the
            // user as modified, so a user not loaded through this context is saved there but not
            // here.
            Context.SaveChanges();
            return Done;
        }

        public Task DeleteAsync(TUser user)
        {
            Users.Remove(user);
            Context.SaveChanges();
            return Done;
        }

        public Task<TUser> FindByIdAsync(string userId)
        {
            return Task.FromResult(WithRoles(Users.FirstOrDefault(u => u.Id == userId)));
        }

        /// <summary>User names compare ignoring case, as SQL Server did.</summary>
        public Task<TUser> FindByNameAsync(string userName)
        {
            string upper = (userName ?? string.Empty).ToUpper();
            return Task.FromResult(WithRoles(Users.FirstOrDefault(u => u.UserName.ToUpper() == upper)));
        }

        /// <summary>Loads the user's AspNetUserRoles rows (user.Roles) if not loaded yet.</summary>
        private TUser WithRoles(TUser user)
        {
            if (user != null)
            {
                var roles = Context.Entry(user).Collection(u => u.Roles);
                if (!roles.IsLoaded)
                {
                    roles.Load();
                }
            }
            return user;
        }

        public Task SetPasswordHashAsync(TUser user, string passwordHash)
        {
            // A null user gives a NullReferenceException here and in the other setters and
            // getters, while the library's store throws ArgumentNullException. Calls after Dispose
            // are also not refused, unlike the library's store.
            user.PasswordHash = passwordHash;
            return Done;
        }

        public Task<string> GetPasswordHashAsync(TUser user)
        {
            return Task.FromResult(user.PasswordHash);
        }

        public Task SetSecurityStampAsync(TUser user, string stamp)
        {
            user.SecurityStamp = stamp;
            return Done;
        }

        public Task<string> GetSecurityStampAsync(TUser user)
        {
            return Task.FromResult(user.SecurityStamp);
        }

        public Task SetEmailConfirmedAsync(TUser user, bool confirmed)
        {
            user.EmailConfirmed = confirmed;
            return Done;
        }

        public Task SetPhoneNumberAsync(TUser user, string phoneNumber)
        {
            user.PhoneNumber = phoneNumber;
            return Done;
        }

        public Task SetPhoneNumberConfirmedAsync(TUser user, bool confirmed)
        {
            user.PhoneNumberConfirmed = confirmed;
            return Done;
        }

        private IdentityRole FindRole(string roleName)
        {
            string upper = (roleName ?? string.Empty).ToUpper();
            return Roles.FirstOrDefault(r => r.Name.ToUpper() == upper);
        }

        /// <summary>Adds the AspNetUserRoles row; it is saved by the next UpdateAsync.</summary>
        public Task AddToRoleAsync(TUser user, string roleName)
        {
            IdentityRole role = FindRole(roleName)
                ?? throw new InvalidOperationException("Role " + roleName + " does not exist.");
            WithRoles(user).Roles.Add(new IdentityUserRole { UserId = user.Id, RoleId = role.Id });
            return Done;
        }

        /// <summary>Removes the AspNetUserRoles row; it is deleted by the next UpdateAsync.</summary>
        public Task RemoveFromRoleAsync(TUser user, string roleName)
        {
            IdentityRole role = FindRole(roleName);
            if (role != null)
            {
                IdentityUserRole userRole = WithRoles(user).Roles.FirstOrDefault(ur => ur.RoleId == role.Id);
                if (userRole != null)
                {
                    user.Roles.Remove(userRole);
                    Context.Set<IdentityUserRole>().Remove(userRole);
                }
            }
            return Done;
        }

        public Task<IList<string>> GetRolesAsync(TUser user)
        {
            IList<string> names = WithRoles(user).Roles
                .Select(ur => Roles.Find(ur.RoleId))
                .Where(r => r != null)
                .Select(r => r.Name)
                .ToList();
            return Task.FromResult(names);
        }

        public Task<bool> IsInRoleAsync(TUser user, string roleName)
        {
            IList<string> names = GetRolesAsync(user).Result;
            return Task.FromResult(names.Contains(roleName, StringComparer.OrdinalIgnoreCase));
        }

        public void Dispose()
        {
            if (DisposeContext)
            {
                Context.Dispose();
            }
        }
    }
}
