// Stand-in for the BestHTTP plug-in's HTTPRequest (HTTP client), working replacement over System.Net.Http: Send() runs
// the request in the background; the request is an IEnumerator, so a coroutine can `yield return request` until it ends.
// HTTP error statuses still finish with a Response; a failed connection ends in Error (or a time-out state) with Exception.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
	public enum HTTPMethods { Get, Post }

	public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

	public class HTTPRequest : IEnumerator
	{
		static readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(20);
		static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(60);
		static readonly HttpClient _client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = ConnectTimeout, UseCookies = false }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		readonly Dictionary<string, List<string>> _headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		// Written last by the background task, after Response and Exception.
		volatile HTTPRequestStates _state;

		public HTTPRequest(Uri uri)
		{
			Uri = uri;
		}

		public Uri Uri { get; set; }
		public HTTPMethods MethodType { get; set; }
		public bool IsRedirected { get; set; }
		public int RedirectCount { get; set; }
		public int Downloaded { get; set; }
		public int DownloadLength { get; set; }
		/// <summary>The body sent (null: none).</summary>
		public byte[] RawData { get; set; }

		public HTTPRequestStates State { get { return _state; } }
		public Exception Exception { get; private set; }
		public HTTPResponse Response { get; private set; }

		/// <summary>Replaces the header's values.</summary>
		public void SetHeader(string name, string value)
		{
			_headers[name] = new List<string> { value };
		}

		/// <summary>Adds a value to the header.</summary>
		public void AddHeader(string name, string value)
		{
			List<string> values;
			if (_headers.TryGetValue(name, out values) == false)
				_headers[name] = values = new List<string>();
			values.Add(value);
		}

		/// <summary>Starts the request (method, headers and RawData as they are now) and returns it.</summary>
		public HTTPRequest Send()
		{
			Response = null;
			Exception = null;
			_state = HTTPRequestStates.Queued;
			HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
			if (RawData != null)
				message.Content = new ByteArrayContent(RawData);
			foreach (KeyValuePair<string, List<string>> header in _headers)
			{
				// Content headers (Content-Type, ...) go on the body.
				if (message.Headers.TryAddWithoutValidation(header.Key, header.Value) == false && message.Content != null)
					message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
			}
			Task.Run(() => Run(message));
			return this;
		}

		async Task Run(HttpRequestMessage message)
		{
			_state = HTTPRequestStates.Processing;
			using (CancellationTokenSource timeout = new CancellationTokenSource(RequestTimeout))
			{
				try
				{
					using (HttpResponseMessage answer = await _client.SendAsync(message, timeout.Token))
					{
						byte[] data = await answer.Content.ReadAsByteArrayAsync(timeout.Token);
						Downloaded = data.Length;
						DownloadLength = (int)(answer.Content.Headers.ContentLength ?? data.Length);
						Response = new HTTPResponse(data);
					}
					_state = HTTPRequestStates.Finished;
				}
				catch (Exception e)
				{
					Exception = e;
					if (timeout.IsCancellationRequested)
						_state = HTTPRequestStates.TimedOut;
					else if (e is TimeoutException || e.InnerException is TimeoutException)
						_state = HTTPRequestStates.ConnectionTimedOut;
					else
						_state = HTTPRequestStates.Error;
				}
				finally
				{
					message.Dispose();
				}
			}
		}

		/// <summary>Makes the request ready for reuse: no headers, body, response or error; state Initial.</summary>
		public void Clear()
		{
			_headers.Clear();
			RawData = null;
			Response = null;
			Exception = null;
			MethodType = HTTPMethods.Get;
			IsRedirected = false;
			RedirectCount = 0;
			Downloaded = DownloadLength = 0;
			_state = HTTPRequestStates.Initial;
		}

		/// <summary>True while the request has not ended (Initial, Queued or Processing).</summary>
		public bool MoveNext()
		{
			return _state < HTTPRequestStates.Finished;
		}

		public object Current { get { return null; } }

		public void Reset() { }
	}

	public class HTTPResponse
	{
		internal HTTPResponse(byte[] data)
		{
			DataAsText = System.Text.Encoding.UTF8.GetString(data);
		}

		public string DataAsText { get; private set; }
	}
}
