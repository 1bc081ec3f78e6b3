using System;
using System.Collections.Generic;

namespace BestHTTP
{
    /// <summary>
    /// Unknown = 0 is the default value, so an unset protocol field reads as Unknown rather than
    /// HTTP.
    /// </summary>
    public enum SupportedProtocols
    {
        Unknown = 0,
        HTTP,
        WebSocket,
        ServerSentEvents,
    }

    public interface IProtocol
    {
        bool IsClosed { get; }

        void HandleEvents();
    }

    /// <summary>
    /// None is 0 and the default, so a fresh value means no retry cause.
    /// </summary>
    internal enum RetryCauses
    {
        None,
        Reconnect,
        Authenticate,
        ProxyAuthenticate
    }

    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);

    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);

    /// <summary>
    /// Byte counts are long so they can hold sizes above int's limit of 2,147,483,647.
    /// </summary>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);

    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    /// <summary>
    /// Uses long counts for the same reason as download progress.
    /// </summary>
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);
}

namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown,
        Basic,
        Digest
    }
}

namespace BestHTTP.WebSocket
{
    /// <summary>
    /// Backed by byte, so at most 256 members fit. Connecting = 0 is the default state.
    /// </summary>
    public enum WebSocketStates : byte
    {
        Connecting,
        Open,
        Closing,
        Closed,
        Unknown
    };

    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);

    /// <summary>
    /// The WebSocket close status code is 16 bits on the wire, so it is passed as ushort.
    /// </summary>
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, ushort code, string message);

    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

    public delegate void OnWebSocketErrorDescriptionDelegate(WebSocket webSocket, string reason);

    public delegate void OnWebSocketIncompleteFrameDelegate(WebSocket webSocket, BestHTTP.WebSocket.Frames.WebSocketFrameReader frame);

    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);

    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
}

namespace BestHTTP.WebSocket.Extensions
{
    public interface IExtension
    {
        void AddNegotiation(HTTPRequest request);

        bool ParseNegotiation(WebSocketResponse resp);

        byte GetFrameHeader(BestHTTP.WebSocket.Frames.WebSocketFrame writer, byte inFlag);

        byte[] Encode(BestHTTP.WebSocket.Frames.WebSocketFrame writer);

        byte[] Decode(byte header, byte[] data);
    }
}

namespace BestHTTP.ServerSentEvents
{
    /// <summary>
    /// Initial = 0 is the state of a field that was never set.
    /// </summary>
    public enum States
    {
        Initial,
        Connecting,
        Open,
        Retrying,
        Closing,
        Closed
    }

    /// <summary>
    /// SignalR has an OnErrorDelegate with the same name, so a file importing both namespaces must
    /// qualify it.
    /// </summary>
    public delegate void OnErrorDelegate(EventSource eventSource, string error);

    public delegate void OnEventDelegate(EventSource eventSource, Message message);

    public delegate void OnGeneralEventDelegate(EventSource eventSource);

    public delegate void OnMessageDelegate(EventSource eventSource, Message message);

    public delegate bool OnRetryDelegate(EventSource eventSource);

    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);
}

namespace BestHTTP.SignalR
{
    /// <summary>
    /// BestHTTP.SignalRCore has a ConnectionStates with different members, so code importing both
    /// namespaces must qualify the name. Initial = 0 is the default.
    /// </summary>
    public enum ConnectionStates
    {
        Initial,

        /// <summary>
        /// The library is authenticating the user.
        /// </summary>
        Authenticating,

        /// <summary>
        /// The plugin is negotiating with the SignalR server.
        /// </summary>
        Negotiating,

        /// <summary>
        /// The plugin is trying to connect to the server.
        /// </summary>
        Connecting,

        /// <summary>
        /// The plugin is connected to the server.
        /// </summary>
        Connected,

        /// <summary>
        /// The plugin is trying to re-connect to the server.
        /// </summary>
        Reconnecting,

        /// <summary>
        /// The plugin closed the connection.
        /// </summary>
        Closed
    }

    /// <summary>
    /// KeepAlive is pinned to 0 and the rest follow in order, so inserting a member shifts every
    /// later value.
    /// </summary>
    public enum MessageTypes
    {
        KeepAlive = 0,
        Data,
        Multiple,
        Result,
        Failure,
        MethodCall,
        Progress
    }

    /// <summary>
    /// The same type name also appears in SignalRCore and SocketIO.Transports. Qualify it wherever
    /// more than one of those namespaces is imported.
    /// </summary>
    public enum TransportTypes
    {
        WebSocket, 
        ServerSentEvents,
        LongPoll
    }

    /// <summary>
    /// Declared in ascending version number, so comparing values compares versions: Protocol_2_2 is
    /// 2 and Protocol_2_0 is 0. Add newer versions at the end. The byte backing caps the enum at
    /// 256 members.
    /// </summary>
    public enum ProtocolVersions : byte
    {
        Protocol_2_0,
        Protocol_2_1,
        Protocol_2_2,
    }

    public enum RequestTypes
    {
        /// <summary>
        /// https://github.com/SignalR/SignalR/wiki/SignalR-Protocol#negotiate-request-rx
        /// </summary>
        Negotiate,

        /// <summary>
        /// https://github.com/SignalR/SignalR/wiki/SignalR-Protocol#connect-request-tx
        /// </summary>
        Connect,

        /// <summary>
        /// https://github.com/SignalR/SignalR/wiki/SignalR-Protocol#start-request-rx
        /// </summary>
        Start,

        /// <summary>
        /// https://github.com/SignalR/SignalR/wiki/SignalR-Protocol#poll-request-rx
        /// </summary>
        Poll,

        /// <summary>
        /// https://github.com/SignalR/SignalR/wiki/SignalR-Protocol#send-request-rx
        /// </summary>
        Send,

        /// <summary>
        /// https://github.com/SignalR/SignalR/wiki/SignalR-Protocol#reconnect-request-tx
        /// </summary>
        Reconnect,

        /// <summary>
        /// https://github.com/SignalR/SignalR/wiki/SignalR-Protocol#abort-request-tx
        /// </summary>
        Abort,

        /// <summary>
        /// https://github.com/SignalR/SignalR/wiki/SignalR-Protocol#ping-request-tx
        /// </summary>
        Ping
    }

    public delegate void OnClosedDelegate(Connection connection);

    public delegate void OnConnectedDelegate(Connection connection);

    public delegate void OnErrorDelegate(Connection connection, string error);

    public delegate void OnNonHubMessageDelegate(Connection connection, object data);

    /// <summary>
    /// The type argument says which kind of request req is, so a handler can change only some of
    /// them.
    /// </summary>
    public delegate void OnPrepareRequestDelegate(Connection connection, HTTPRequest req, RequestTypes type);

    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);
}
namespace BestHTTP.SignalR.Authentication
{
    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);

    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);
}

namespace BestHTTP.SignalR.Hubs
{
    /// <summary>
    /// Ids are ulong, like IHubMessage.InvocationId, so the two compare without casts.
    /// </summary>
    public interface IHub
    {
        Connection Connection { get; set; }

        bool Call(BestHTTP.SignalR.Messages.ClientMessage msg);

        bool HasSentMessageId(ulong id);

        void Close();

        void OnMethod(BestHTTP.SignalR.Messages.MethodCallMessage msg);

        void OnMessage(BestHTTP.SignalR.Messages.IServerMessage msg);
    }

    public delegate void OnMethodCallCallbackDelegate(Hub hub, BestHTTP.SignalR.Messages.MethodCallMessage methodCall);

    /// <summary>
    /// Because of params, args may be an empty array when no arguments are given, and a caller may
    /// still pass null explicitly.
    /// </summary>
    public delegate void OnMethodCallDelegate(Hub hub, string method, params object[] args);

    public delegate void OnMethodFailedDelegate(Hub hub, BestHTTP.SignalR.Messages.ClientMessage originalMessage, BestHTTP.SignalR.Messages.FailureMessage error);

    public delegate void OnMethodProgressDelegate(Hub hub, BestHTTP.SignalR.Messages.ClientMessage originialMessage, BestHTTP.SignalR.Messages.ProgressMessage progress);

    public delegate void OnMethodResultDelegate(Hub hub, BestHTTP.SignalR.Messages.ClientMessage originalMessage, BestHTTP.SignalR.Messages.ResultMessage result);
}

namespace BestHTTP.SignalR.JsonEncoders
{
    public interface IJsonEncoder
    {
        string Encode(object obj);

        IDictionary<string, object> DecodeMessage(string json);
    }
}

namespace BestHTTP.SignalR.Messages
{
    public interface IHubMessage
    {
        ulong InvocationId { get; }
    }

    public interface IServerMessage
    {
        MessageTypes Type { get; }

        void Parse(object data);
    }
}

namespace BestHTTP.SignalR.Transports
{
    public delegate void OnTransportStateChangedDelegate(TransportBase transport, TransportStates oldState, TransportStates newState);
}

namespace BestHTTP.SignalRCore
{
    /// <summary>
    /// Unlike the SignalR enum of the same name, this has no Connecting or Reconnecting state.
    /// CloseInitiated sits between Connected and Closed in declaration order.
    /// </summary>
    public enum ConnectionStates
    {
        Initial,

        /// <summary>
        /// The library is authenticating the user.
        /// </summary>
        Authenticating,

        /// <summary>
        /// The plugin is negotiating with the SignalR server.
        /// </summary>
        Negotiating,

        /// <summary>
        /// The plugin is connected to the server.
        /// </summary>
        Connected,

        /// <summary>
        /// The plugin is closing the connection.
        /// </summary>
        CloseInitiated,

        /// <summary>
        /// The plugin closed the connection.
        /// </summary>
        Closed
    }

    /// <summary>
    /// Send takes only a byte[], so text-mode payloads are passed as bytes too.
    /// </summary>
    public interface ITransport
    {
        TransferModes TransferMode { get; }

        TransportTypes TransportType { get; }

        TransportStates State { get; }

        string ErrorReason { get; }

        event Action<TransportStates, TransportStates> OnStateChanged;

        void StartConnect();

        void StartClose();

        void Send(byte[] msg);
    }

    /// <summary>
    /// These delegates share names with those in BestHTTP.SignalR.Authentication. Qualify them
    /// where both namespaces are imported.
    /// </summary>
    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);

    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);

    public enum TransferModes
    {
        Binary,
        Text
    }

    /// <summary>
    /// Failed and Closed are separate states, so a check for a stopped transport has to test both.
    /// </summary>
    public enum TransportStates
    {
        Initial,
        Connecting,
        Connected,
        Closing,
        Failed,
        Closed
    }

    /// <summary>
    /// WebSocket is the only member and also the default value 0.
    /// </summary>
    public enum TransportTypes
    {
        WebSocket
    }
}

namespace BestHTTP.SignalRCore.Messages
{
    /// <summary>
    /// As a struct it is copied on assignment, but arguments is an array, so copies share the same
    /// argument objects. A default instance has null invocationId, target and arguments.
    /// </summary>
    public struct InvocationMessage
    {
        public MessageTypes type;
        public string invocationId;
        public bool nonblocking;
        public string target;
        public object[] arguments;
    }
}

namespace BestHTTP.SocketIO
{
    /// <summary>
    /// UnknownTransport is 0 and the default, so an unset error value reads as UnknownTransport.
    /// There is no "none" member.
    /// </summary>
    public enum SocketIOErrors
    {
        UnknownTransport,
        UnknownSid,
        BadHandshakeMethod,
        BadRequest,
        Internal,
        User,
        Custom
    }
}

namespace BestHTTP.SocketIO.Events
{
    /// <summary>
    /// This and SocketIOCallback have the same signature but are distinct delegate types, so one
    /// cannot be assigned to the other without wrapping.
    /// </summary>
    public delegate void SocketIOAckCallback(Socket socket, Packet packet, params object[] args);

    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}

namespace BestHTTP.SocketIO.JsonEncoders
{
    public interface IJsonEncoder
    {
        List<object> Decode(string json);

        string Encode(List<object> obj);
    }
}

namespace BestHTTP.SocketIO.Transports
{
    public enum TransportTypes
    {
        /// <summary>
        /// It's the default transport, and can handle reconnects.
        /// </summary>
        Polling,

        /// <summary>
        /// This is an upgradable transport, and will automatically upgraded if it presented by the server. It can't recover when an action timed out on the server.
        /// </summary>
        WebSocket,
    }

    public enum TransportStates
    {
        Connecting,
        Opening,
        Open,
        Closed,
        Paused
    }
}

namespace BestHTTP.Forms
{
    /// <summary>
    /// Form encoding options. For more information: https://www.hurl.it/docs/form-encoding/
    /// </summary>
    public enum HTTPFormUsage
    {
        /// <summary>
        /// Automatically decides the transport method. If form contains any \"binary\" fields then HTTPFormUsage.Multipart will be used otherwise HTTPFormUsage.UrlEncoded.
        /// </summary>
        Automatic,

        /// <summary>
        /// Standard url encoding. Fields are in Key1=Value1&amp;Key2=Value2 format and url encoded. No support for any kind of binary data.
        /// </summary>
        UrlEncoded,

        /// <summary>
        /// RFC 2388 Multipart content. Each data are sent as multipart/form-data part. Supports binary data.
        /// </summary>
        Multipart,

        /// <summary>
        /// Custom, raw json data as body.
        /// </summary>
        RawJSon,

        /// <summary>
        /// UnityEngine's Form encoding that uses a byte[] as body, and use seperate headers for every field.
        /// </summary>
        Unity
    }
}

namespace BestHTTP.Logger
{
    /// <summary>
    /// Log levels.
    /// </summary>
    public enum Loglevels : byte
    {
        /// <summary>
        /// Logging all events.
        /// </summary>
        All = 0,

        /// <summary>
        /// Logging only information, warning and errors.
        /// </summary>
        Information = 1,

        /// <summary>
        /// Logging only warning and errors.
        /// </summary>
        Warning = 2,

        /// <summary>
        /// Logging only errors.
        /// </summary>
        Error = 3,

        /// <summary>
        /// Logging only exceptions.
        /// </summary>
        Exception = 4,

        /// <summary>
        /// The logging is completely off.
        /// </summary>
        None = 5
    }
}

namespace BestHTTP.Futures
{
    /// <summary>
    /// The different states of a future.
    /// </summary>
    public enum FutureState
    {
        /// <summary>
        /// Pending is 0, so a future whose state was never set reads as Pending.
        /// </summary>
        Pending,
        
        /// <summary>
        /// Async process is in progress.
        /// </summary>
        Processing,

        Success,

        Error
    }

    /// <summary>
    /// FutureCallback receives the whole future, while the error and value callbacks receive only
    /// the exception or the value.
    /// </summary>
    public delegate void FutureCallback<T>(IFuture<T> future);

    public delegate void FutureErrorCallback(Exception error);

    public delegate void FutureValueCallback<T>(T value);
}

namespace BestHTTP.Decompression.Zlib
{
    /// <summary> An enum to specify the direction of transcoding - whether to compress or decompress. </summary>
    public enum CompressionMode { Compress, Decompress }

    /// <summary>
    /// Describes how to flush the current deflate operation.
    /// </summary>
    /// <remarks>
    /// The different FlushType values are useful when using a Deflate in a streaming application.
    /// </remarks>
    public enum FlushType
    {
        /// <summary>No flush at all.</summary>
        None,

        /// <summary>Closes the current block, but doesn't flush it to the output.</summary>
        Partial,

        /// <summary>
        /// Use this during compression to specify that all pending output should be
        /// flushed to the output buffer and the output should be byte-aligned by emitting
        /// an empty uncompressed block.
        /// </summary>
        Sync,

        /// <summary>
        /// Use this during compression to specify that all pending output should be
        /// flushed to the output buffer and the output should be byte-aligned by emitting
        /// an empty uncompressed block. Unlike <c>Sync</c>, each time you specify
        /// <c>FlushType.Full</c> during compression, subsequent output data via this ZLibCodec
        /// will be independent of any preceding data.  This results in the output splitting
        /// at the point of the flush. This will seriously impact compression.
        /// <para>
        /// This is useful when the application wants to "fast-forward" to a known point in
        /// the output, to discard data from that point backward.
        /// </para>
        /// <para>
        /// <see cref="CompressionLevel"/> must be set before calling Deflate();
        /// otherwise the behavior is undefined.  (This constraint exists so that
        /// CompressionLevel can be set appropriately according to whether
        /// BestHTTPZLibCodec.FlushMode will be Z_SYNC_FLUSH or Z_FULL_FLUSH.)
        /// </para>
        /// <para>
        /// If you think you need to use <c>Full</c> with deflate, Think Again.
        /// </para>
        /// </summary>
        Full,

        /// <summary>
        /// Use this during compression to specify that all remaining pending output should be
        /// flushed to the output buffer and the output should be byte-aligned by emitting
        /// an empty uncompressed block.
        /// </summary>
        Finish,
    }

    /// <summary>
    /// Describes ZLib specials, the compression level, and the deflate algo to use.
    /// </summary>
    public enum CompressionStrategy
    {
        /// <summary>
        /// The default strategy is probably the best for normal data.
        /// </summary>
        Default = 0,

        /// <summary>
        /// The <c>Filtered</c> strategy is intended to be used most effectively with data produced by a
        /// filter or predictor.  By this definition, filtered data consists mostly of small
        /// values with a somewhat random distribution.  In this case, the compression algorithm
        /// is tuned to compress them better.
        /// </summary>
        Filtered = 1,

        /// <summary>
        /// Using <c>HuffmanOnly</c> will force the compressor to do Huffman encoding only, with no
        /// string matching.  
        /// </summary>
        HuffmanOnly = 2
    }

    /// <summary> The state of the block being processed by the deflater. </summary>
    enum BlockState
    {
        /// <summary>NeedMore</summary>
        NeedMore,
        /// <summary>BlockDone</summary>
        BlockDone,
        /// <summary>FinishStarted</summary>
        FinishStarted,
        /// <summary>FinishDone</summary>
        FinishDone
    }

    enum DeflateFlavor { Store, Fast, Slow }

    /// <summary>
    /// Values are set explicitly and none is 0, so default(ZlibStreamFlavor) matches no member.
    /// Always assign one.
    /// </summary>
    enum ZlibStreamFlavor { ZLIB = 1950, DEFLATE = 1951, GZIP = 1952 }
}

namespace BestHTTP.Extensions
{
    public interface IHeartbeat
    {
        void OnHeartbeatUpdate(TimeSpan dif);
    }
}

namespace BestHTTP.Statistics
{
	/// <summary>
	///     These flags represents the possible ways to query statistic.
	/// </summary>
	[Flags]
    // ReSharper disable once InconsistentNaming
	public enum StatisticsQueryFlags : byte
	{
		/// <summary>
		///     Connection queries.
		/// </summary>
		Connections = 1 << 0,

		/// <summary>
		///     Cache entity queries.
		/// </summary>
		Cache = 1 << 1,

		/// <summary>
		///     Cokkie entity queries.
		/// </summary>
		Cookies = 1 << 2,

		/// <summary>
		///     All.
		/// </summary>
		All = 0xFF
	}
}
