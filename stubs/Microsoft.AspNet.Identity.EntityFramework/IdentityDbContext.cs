// Replaces the package Microsoft.AspNet.Identity.EntityFramework (namespace
// Microsoft.AspNet.Identity.EntityFramework): IdentityDbContext<TUser>, the EF6 code-first context
// of the Identity tables. The database script makes the tables; this context never creates or
// checks them (no initializer) and maps only the columns that Identity knows (plus the
// properties of the project's user class, e.g. IsApproved).
using System;
using System.Collections.Generic;
using System.Data.Entity;

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityDbContext<TUser> : DbContext where TUser : IdentityUser
    {
        private static readonly HashSet<Type> TypesWithoutInitializer = new HashSet<Type>();

        public IdentityDbContext()
            : this("DefaultConnection")
        {
        }

        public IdentityDbContext(string nameOrConnectionString)
            : base(nameOrConnectionString)
        {
            TurnOffInitializer(GetType());
        }

        /// <summary><paramref name="throwIfV1Schema"/> is accepted and ignored.</summary>
        public IdentityDbContext(string nameOrConnectionString, bool throwIfV1Schema)
            : this(nameOrConnectionString)
        {
        }

        /// <summary>Database.SetInitializer&lt;T&gt;(null) for the actual context type, once.</summary>
        private static void TurnOffInitializer(Type contextType)
        {
            lock (TypesWithoutInitializer)
            {
                if (TypesWithoutInitializer.Add(contextType))
                {
                    typeof(Database).GetMethod(nameof(Database.SetInitializer))
                        .MakeGenericMethod(contextType)
                        .Invoke(null, new object[] { null });
                }
            }
        }

        public virtual IDbSet<TUser> Users { get; set; }
        public virtual IDbSet<IdentityRole> Roles { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            var user = modelBuilder.Entity<TUser>().ToTable("AspNetUsers", "dbo");
            user.HasKey(u => u.Id);
            user.HasMany(u => u.Roles).WithRequired().HasForeignKey(ur => ur.UserId);

            modelBuilder.Entity<IdentityUserRole>().ToTable("AspNetUserRoles", "dbo")
                .HasKey(ur => new { ur.UserId, ur.RoleId });

            modelBuilder.Entity<IdentityRole>().ToTable("AspNetRoles", "dbo")
                .HasKey(r => r.Id);
        }
    }
}
