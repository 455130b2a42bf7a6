// Replaces the package Microsoft.Owin (assembly Microsoft.Owin): OwinStartupAttribute, which
// names the start-up class of an assembly.
using System;

namespace Microsoft.Owin
{
    /// <summary>
    /// [assembly: OwinStartup(typeof(X))]: X has a public method Configuration(IAppBuilder) that
    /// the host calls once when the application starts.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class OwinStartupAttribute : Attribute
    {
        public OwinStartupAttribute(Type startupType)
        {
            StartupType = startupType;
        }

        public Type StartupType { get; }
    }
}
