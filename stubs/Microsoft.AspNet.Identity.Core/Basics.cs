// Replaces the package Microsoft.AspNet.Identity.Core (namespace Microsoft.AspNet.Identity):
// IdentityResult, DefaultAuthenticationTypes, IdentityExtensions.GetUserId, IdentityMessage,
// IIdentityMessageService and its Send extension, IUser.
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity
{
    /// <summary>The outcome of a user-manager operation.</summary>
    public class IdentityResult
    {
        public IdentityResult(params string[] errors)
            : this((IEnumerable<string>)errors)
        {
        }

        public IdentityResult(IEnumerable<string> errors)
        {
            Errors = (errors ?? Enumerable.Empty<string>()).ToList();
            Succeeded = false;
        }

        private IdentityResult(bool succeeded)
        {
            Errors = new string[0];
            Succeeded = succeeded;
        }

        public bool Succeeded { get; }

        public IEnumerable<string> Errors { get; }

        public static IdentityResult Success { get; } = new IdentityResult(true);

        public static IdentityResult Failed(params string[] errors)
        {
            return new IdentityResult(errors);
        }
    }

    public static class DefaultAuthenticationTypes
    {
        /// <summary>The type of the identity that the sign-in cookie carries.</summary>
        public const string ApplicationCookie = "ApplicationCookie";
    }

    public static class IdentityExtensions
    {
        /// <summary>The NameIdentifier claim (AspNetUsers.Id) of a claims identity, else null.</summary>
        public static string GetUserId(this IIdentity identity)
        {
            var claimsIdentity = identity as ClaimsIdentity;
            return claimsIdentity?.FindFirst(ClaimTypes.NameIdentifier)?.Value;
        }
    }

    /// <summary>A user as the manager sees it.</summary>
    public interface IUser<out TKey>
    {
        TKey Id { get; }
        string UserName { get; set; }
    }

    public interface IUser : IUser<string>
    {
    }

    /// <summary>An e-mail or SMS message.</summary>
    public class IdentityMessage
    {
        public virtual string Destination { get; set; }
        public virtual string Subject { get; set; }
        public virtual string Body { get; set; }
    }

    public interface IIdentityMessageService
    {
        Task SendAsync(IdentityMessage message);
    }

    public static class IdentityMessageServiceExtensions
    {
        /// <summary>Sends and waits.</summary>
        public static void Send(this IIdentityMessageService service, IdentityMessage message)
        {
            service.SendAsync(message).GetAwaiter().GetResult();
        }
    }
}
