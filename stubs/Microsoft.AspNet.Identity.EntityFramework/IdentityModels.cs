// Replaces the package Microsoft.AspNet.Identity.EntityFramework (namespace
// Microsoft.AspNet.Identity.EntityFramework): the entities IdentityUser, IdentityRole and
// IdentityUserRole of the tables dbo."AspNetUsers", dbo."AspNetRoles" and dbo."AspNetUserRoles".
using System;
using System.Collections.Generic;
using Microsoft.AspNet.Identity;

namespace Microsoft.AspNet.Identity.EntityFramework
{
    /// <summary>A row of AspNetUsers. A new user gets a new GUID string as Id.</summary>
    public class IdentityUser : IUser
    {
        public IdentityUser()
        {
            Id = Guid.NewGuid().ToString();
            Roles = new List<IdentityUserRole>();
        }

        public IdentityUser(string userName)
            : this()
        {
            UserName = userName;
        }

        public virtual string Id { get; set; }
        public virtual string Email { get; set; }
        public virtual bool EmailConfirmed { get; set; }
        public virtual string PasswordHash { get; set; }
        public virtual string SecurityStamp { get; set; }
        public virtual string PhoneNumber { get; set; }
        public virtual bool PhoneNumberConfirmed { get; set; }
        public virtual bool TwoFactorEnabled { get; set; }
        public virtual DateTime? LockoutEndDateUtc { get; set; }
        public virtual bool LockoutEnabled { get; set; }
        public virtual int AccessFailedCount { get; set; }
        public virtual string UserName { get; set; }

        /// <summary>The user's rows of AspNetUserRoles; the store loads them with the user.</summary>
        public virtual ICollection<IdentityUserRole> Roles { get; private set; }
    }

    /// <summary>A row of AspNetRoles.</summary>
    public class IdentityRole
    {
        public IdentityRole()
        {
            Id = Guid.NewGuid().ToString();
        }

        public IdentityRole(string roleName)
            : this()
        {
            Name = roleName;
        }

        public virtual string Id { get; set; }
        public virtual string Name { get; set; }
    }

    /// <summary>A row of AspNetUserRoles.</summary>
    public class IdentityUserRole
    {
        public virtual string UserId { get; set; }
        public virtual string RoleId { get; set; }
    }
}
