// Plain stand-in for Microsoft.AspNet.SignalR.Core, only as src/Classes/NotificationHub.cs uses it:
//   class NotificationHub : Hub
//   IHubContext context = GlobalHost.ConnectionManager.GetHubContext<NotificationHub>();
//   context.Clients.All.sendnotification();
// Every call made on Clients.All is accepted and does nothing: nothing is pushed to browsers, and
// there is no SignalR endpoint (no MapSignalR); the pages learn of notifications when they ask the api.
using System.Dynamic;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Hubs;
using Microsoft.AspNet.SignalR.Infrastructure;

namespace Microsoft.AspNet.SignalR
{
    /// <summary>Base class of a hub; this stand-in gives it no members.</summary>
    public abstract class Hub
    {
    }

    public interface IHubContext
    {
        IHubConnectionContext<dynamic> Clients { get; }
    }

    public static class GlobalHost
    {
        private static readonly IConnectionManager _connectionManager = new ConnectionManager();

        public static IConnectionManager ConnectionManager { get { return _connectionManager; } }
    }
}

namespace Microsoft.AspNet.SignalR.Infrastructure
{
    public interface IConnectionManager
    {
        IHubContext GetHubContext<T>() where T : Hub;
    }

    internal sealed class ConnectionManager : IConnectionManager
    {
        public IHubContext GetHubContext<T>() where T : Hub
        {
            return new HubContext();
        }
    }

    internal sealed class HubContext : IHubContext
    {
        private readonly HubConnectionContext _clients = new HubConnectionContext();

        public IHubConnectionContext<dynamic> Clients { get { return _clients; } }
    }

    internal sealed class HubConnectionContext : IHubConnectionContext<object>
    {
        private readonly NoOpClientProxy _all = new NoOpClientProxy();

        public object All { get { return _all; } }
    }

    /// <summary>Accepts any method call and does nothing; the call's result is a completed task.</summary>
    internal sealed class NoOpClientProxy : DynamicObject
    {
        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            result = Task.FromResult<object>(null);
            return true;
        }
    }
}

namespace Microsoft.AspNet.SignalR.Hubs
{
    public interface IHubConnectionContext<T>
    {
        T All { get; }
    }
}
