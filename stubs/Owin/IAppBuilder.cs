// Replaces the package Owin (assembly Owin): IAppBuilder, the object handed to the OWIN start-up
// class. Only what the start-up code and the replacements of Microsoft.Owin.* use.
using System.Collections.Generic;

namespace Owin
{
    /// <summary>
    /// Collects the middleware of the application while the start-up class runs.
    /// </summary>
    public interface IAppBuilder
    {
        /// <summary>Values shared by the start-up code.</summary>
        IDictionary<string, object> Properties { get; }

        /// <summary>
        /// Adds a middleware. <paramref name="middleware"/> is a Type deriving from
        /// Microsoft.Owin.OwinMiddleware whose constructor takes the next middleware followed by
        /// <paramref name="args"/>. Middleware run in the order added.
        /// </summary>
        IAppBuilder Use(object middleware, params object[] args);
    }
}
