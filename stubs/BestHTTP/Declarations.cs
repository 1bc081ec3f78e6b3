// Stand-ins for the other BestHTTP plug-in types that src/BestHTTP/Enums.cs names in signatures: empty declarations
// (WebSocket, Server-Sent Events, SignalR, SignalR Core, Socket.IO, futures), nothing of them is used.
namespace BestHTTP.WebSocket
{
	public class WebSocket { }
	public class WebSocketResponse { }
}

namespace BestHTTP.WebSocket.Frames
{
	public class WebSocketFrameReader { }
	public class WebSocketFrame { }
}

namespace BestHTTP.ServerSentEvents
{
	public class EventSource { }
	public class Message { }
}

namespace BestHTTP.SignalR
{
	public class Connection { }
}

namespace BestHTTP.SignalR.Authentication
{
	public interface IAuthenticationProvider { }
}

namespace BestHTTP.SignalR.Hubs
{
	public class Hub { }
}

namespace BestHTTP.SignalR.Messages
{
	public abstract class ClientMessage { }
	public class MethodCallMessage { }
	public class FailureMessage { }
	public class ProgressMessage { }
	public class ResultMessage { }
}

namespace BestHTTP.SignalR.Transports
{
	public abstract class TransportBase { }
	public enum TransportStates { }
}

namespace BestHTTP.SignalRCore
{
	public interface IAuthenticationProvider { }
}

namespace BestHTTP.SignalRCore.Messages
{
	public enum MessageTypes { }
}

namespace BestHTTP.SocketIO
{
	public class Socket { }
	public class Packet { }
}

namespace BestHTTP.Futures
{
	public interface IFuture<T> { }
}
