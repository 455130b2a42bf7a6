// Replaces the package Microsoft.Owin (assembly Microsoft.Owin): OwinMiddleware, the base class
// of the middleware that the start-up code adds.
using System.Threading.Tasks;

namespace Microsoft.Owin
{
    /// <summary>
    /// One step of the per-request chain. The System.Web host runs the whole chain when a request
    /// is authenticated, before the page or controller runs; the last step does nothing.
    /// </summary>
    public abstract class OwinMiddleware
    {
        protected OwinMiddleware(OwinMiddleware next)
        {
            Next = next;
        }

        protected OwinMiddleware Next { get; }

        public abstract Task Invoke(IOwinContext context);
    }
}
