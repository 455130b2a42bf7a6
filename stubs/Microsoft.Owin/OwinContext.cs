// Replaces the package Microsoft.Owin (assembly Microsoft.Owin): IOwinContext, OwinContext,
// IOwinRequest, IOwinResponse, CookieOptions and PathString, as far as the project, its start-up
// code and the replacements of Microsoft.Owin.Security / .Host.SystemWeb / Identity.Owin use them.
using System;
using System.Collections.Generic;
using System.Security.Principal;
using Microsoft.Owin.Security;

namespace Microsoft.Owin
{
    /// <summary>The request as the middleware sees it.</summary>
    public interface IOwinRequest
    {
        /// <summary>The signed-in user of this request (null when nobody is signed in).</summary>
        IPrincipal User { get; set; }

        /// <summary>The value of the request cookie <paramref name="name"/>, or null.</summary>
        string GetCookie(string name);
    }

    /// <summary>The response as the middleware sees it.</summary>
    public interface IOwinResponse
    {
        /// <summary>Sets the cookie <paramref name="name"/> on the response.</summary>
        void AppendCookie(string name, string value, CookieOptions options);

        /// <summary>Tells the browser to drop the cookie <paramref name="name"/>.</summary>
        void DeleteCookie(string name, CookieOptions options);
    }

    /// <summary>Attributes of a response cookie.</summary>
    public class CookieOptions
    {
        public string Path { get; set; } = "/";
        public bool HttpOnly { get; set; }
        public bool Secure { get; set; }
        /// <summary>Null makes a session cookie.</summary>
        public DateTime? Expires { get; set; }
    }

    /// <summary>A request path such as "/Login".</summary>
    public struct PathString
    {
        public PathString(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public bool HasValue => !string.IsNullOrEmpty(Value);

        public override string ToString() => Value ?? string.Empty;
    }

    /// <summary>Everything that belongs to one request.</summary>
    public interface IOwinContext
    {
        IDictionary<string, object> Environment { get; }
        IOwinRequest Request { get; }
        IOwinResponse Response { get; }
        IAuthenticationManager Authentication { get; }

        /// <summary>The value stored under <paramref name="key"/>, or default(T).</summary>
        T Get<T>(string key);

        IOwinContext Set<T>(string key, T value);

        /// <summary>Disposes <paramref name="item"/> when the request ends.</summary>
        void RegisterForDispose(IDisposable item);
    }

    /// <summary>
    /// The per-request context. The host makes one for each request from its own request and
    /// response objects, and calls <see cref="DisposeRegistered"/> when the request ends.
    /// </summary>
    public class OwinContext : IOwinContext
    {
        private readonly List<IDisposable> _disposables = new List<IDisposable>();

        public OwinContext(IOwinRequest request, IOwinResponse response)
        {
            Request = request;
            Response = response;
            Environment = new Dictionary<string, object>();
            Authentication = new AuthenticationManager(this);
        }

        public IDictionary<string, object> Environment { get; }
        public IOwinRequest Request { get; }
        public IOwinResponse Response { get; }
        public IAuthenticationManager Authentication { get; }

        public T Get<T>(string key)
        {
            object value;
            return Environment.TryGetValue(key, out value) && value is T ? (T)value : default(T);
        }

        public IOwinContext Set<T>(string key, T value)
        {
            Environment[key] = value;
            return this;
        }

        public void RegisterForDispose(IDisposable item)
        {
            _disposables.Add(item);
        }

        /// <summary>Disposes what was registered, the last registered first.</summary>
        public void DisposeRegistered()
        {
            for (int i = _disposables.Count - 1; i >= 0; i--)
            {
                _disposables[i].Dispose();
            }
            _disposables.Clear();
        }
    }
}
