using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin;
using Microsoft.Owin.Security;
using Re3ayaApp.Models;

namespace Re3ayaApp
{
    /// <summary>
    /// Implements the Identity message service that account confirmation and reset messages go
    /// through. It completes at once and delivers nothing.
    /// </summary>
    public class EmailService : IIdentityMessageService
    {
        public Task SendAsync(IdentityMessage message)
        {
            // Plug in your email service here to send an email.
            return Task.FromResult(0);
        }
    }

    /// <summary>
    /// Sends each SMS of Identity (the phone-number codes) through the project's SMS sender.
    /// </summary>
    public class SmsService : IIdentityMessageService
    {
        public Task SendAsync(IdentityMessage message)
        {
            Classes.PushNotification.SendActivationCode(message.Destination, message.Body);
            return Task.FromResult(0);
        }
    }
}

namespace Re3ayaApp
{
    using System.Security.Claims;
    using Microsoft.AspNet.Identity.EntityFramework;

    // Configure the application user manager used in this application. UserManager is defined in ASP.NET Identity and is used by the application.
    public class ApplicationUserManager : UserManager<ApplicationUser>
    {
        public ApplicationUserManager(IUserStore<ApplicationUser> store)
            : base(store)
        {
        }

        public static ApplicationUserManager Create(IdentityFactoryOptions<ApplicationUserManager> options, IOwinContext context)
        {
            var manager = new ApplicationUserManager(new UserStore<ApplicationUser>(context.Get<ApplicationDbContext>()));
            // Stored hashes keep the Identity format; legacy hash|format|salt hashes still verify
            manager.PasswordHasher = new SQLPasswordHasher();
            // A user name must be given and not taken by another user
            manager.UserValidator = new UserValidator<ApplicationUser>(manager);
            manager.PasswordValidator = new PasswordValidator
            {
                RequiredLength = 6
            };
            manager.EmailService = new EmailService();
            manager.SmsService = new SmsService();
            // Codes for e-mail confirmation and phone numbers
            manager.UserTokenProvider = new SecurityStampTokenProvider<ApplicationUser>();
            return manager;
        }
    }

    public class ApplicationSignInManager : SignInManager<ApplicationUser, string>
    {
        public ApplicationSignInManager(ApplicationUserManager userManager, IAuthenticationManager authenticationManager)
            : base(userManager, authenticationManager)
        {
        }

        public override Task<ClaimsIdentity> CreateUserIdentityAsync(ApplicationUser user)
        {
            return user.GenerateUserIdentityAsync((ApplicationUserManager)UserManager);
        }

        /// <summary>
        /// A user whom the administrator has switched off (IsApproved false, the "active" switch of
        /// user management) cannot sign in: the login page then says the user name is not activated.
        /// </summary>
        public override async Task<SignInStatus> PasswordSignInAsync(string userName, string password, bool isPersistent, bool shouldLockout)
        {
            var user = await UserManager.FindByNameAsync(userName);
            if (user != null && !user.IsApproved)
            {
                return SignInStatus.Failure;
            }
            return await base.PasswordSignInAsync(userName, password, isPersistent, shouldLockout);
        }

        public static ApplicationSignInManager Create(IdentityFactoryOptions<ApplicationSignInManager> options, IOwinContext context)
        {
            return new ApplicationSignInManager(context.GetUserManager<ApplicationUserManager>(), context.Authentication);
        }
    }
}
