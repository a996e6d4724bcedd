// Stand-in for BestHTTP (HTTP client plug-in): hands the work to System.Net.Http; callbacks run on the main thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
	public enum HTTPMethods
	{
		Get,
		Head,
		Post,
		Put,
		Delete,
		Patch
	}

	public enum HTTPRequestStates
	{
		Initial,
		Queued,
		Processing,
		Finished,
		Error,
		Aborted,
		ConnectionTimedOut,
		TimedOut
	}

	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);

	public class HTTPRequest : IDisposable
	{
		readonly object sync = new object();
		List<KeyValuePair<string, string>> fields;
		List<KeyValuePair<string, string>> headers;
		CancellationTokenSource abortSource;
		bool done; // main thread: the final callback has run or is queued, or the request was disposed
		HTTPResponse pendingResponse;
		bool streamEnded, deliveryQueued, progressQueued;
		long downloaded;
		long downloadLength = -1;
		static int running;

		/// <summary>Stand-in only: the number of transfers still running on other threads.</summary>
		public static int Running
		{
			get { return Volatile.Read(ref running); }
		}

		public HTTPRequest(Uri uri, HTTPMethods methodType)
		{
			Uri = uri;
			MethodType = methodType;
		}

		public Uri Uri { get; private set; }
		public HTTPMethods MethodType { get; private set; }
		/// <summary>
		/// Only stored: this stub never resends a failed request, whereas BestHTTP may retry one
		/// unless DisableRetry is set.
		/// </summary>
		public bool DisableRetry { get; set; }
		public bool IsCookiesEnabled { get; set; } = true;
		/// <summary>
		/// Only stored: this stub keeps no response cache, whereas BestHTTP may store responses and
		/// serve them from its cache unless DisableCache is set.
		/// </summary>
		public bool DisableCache { get; set; }
		public bool UseStreaming { get; set; }
		public int StreamFragmentSize { get; set; } = 4 * 1024;
		/// <summary>Time allowed to open the connection; zero or less: no limit.</summary>
		public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);
		/// <summary>Time allowed for the whole request, body included; zero or less: no limit.</summary>
		public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
		public OnRequestFinishedDelegate Callback { get; set; }
		public OnDownloadProgressDelegate OnProgress { get; set; }
		public HTTPRequestStates State { get; private set; }

		/// <summary>Adds a form field; the fields are sent as an application/x-www-form-urlencoded body.</summary>
		public void AddField(string fieldName, string value)
		{
			if (fields == null)
				fields = new List<KeyValuePair<string, string>>();
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddHeader(string name, string value)
		{
			if (headers == null)
				headers = new List<KeyValuePair<string, string>>();
			headers.Add(new KeyValuePair<string, string>(name, value));
		}

		/// <summary>Starts the request on a background task; Callback and OnProgress are queued to the main thread.</summary>
		public HTTPRequest Send()
		{
			if (State != HTTPRequestStates.Initial)
				return this;
			State = HTTPRequestStates.Processing;
			abortSource = new CancellationTokenSource();
			CancellationToken token = abortSource.Token;
			Interlocked.Increment(ref running);
			Task.Run(async () =>
			{
				try
				{
					await Run(token);
				}
				finally
				{
					Interlocked.Decrement(ref running);
				}
			});
			return this;
		}

		/// <summary>Stops the transfer; the callback then runs once with State Aborted.</summary>
		public void Abort()
		{
			if (done)
				return;
			done = true;
			State = HTTPRequestStates.Aborted;
			if (abortSource != null)
				abortSource.Cancel();
			UnityEngine.Engine.Post(() =>
			{
				OnRequestFinishedDelegate callback = Callback;
				if (callback != null)
					callback(this, null);
			});
		}

		/// <summary>Releases the request; a running transfer stops without a callback.</summary>
		public void Dispose()
		{
			if (!done)
			{
				done = true;
				if (abortSource != null)
					abortSource.Cancel();
			}
		}

		async Task Run(CancellationToken abortToken)
		{
			bool connectTimedOut = false;
			using (CancellationTokenSource timeoutSource = new CancellationTokenSource())
			using (CancellationTokenSource linked = CancellationTokenSource.CreateLinkedTokenSource(abortToken, timeoutSource.Token))
			{
				if (Timeout > TimeSpan.Zero)
					timeoutSource.CancelAfter(Timeout);
				TimeSpan connectTimeout = ConnectTimeout;
				SocketsHttpHandler handler = new SocketsHttpHandler();
				// Cookies are neither sent nor stored here, whatever IsCookiesEnabled says, unlike
				// BestHTTP, which keeps them in its cookie jar when that flag is true.
				handler.UseCookies = false;
				handler.UseProxy = false;
				handler.ConnectCallback = async (context, token) =>
				{
					Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
					socket.NoDelay = true;
					using (CancellationTokenSource connectSource = CancellationTokenSource.CreateLinkedTokenSource(token))
					{
						if (connectTimeout > TimeSpan.Zero)
							connectSource.CancelAfter(connectTimeout);
						try
						{
							await socket.ConnectAsync(context.DnsEndPoint, connectSource.Token);
							return new NetworkStream(socket, true);
						}
						catch (OperationCanceledException) when (!token.IsCancellationRequested)
						{
							socket.Dispose();
							connectTimedOut = true;
							throw new TimeoutException("Connection timed out: " + context.DnsEndPoint);
						}
						catch
						{
							socket.Dispose();
							throw;
						}
					}
				};
				try
				{
					using (HttpClient client = new HttpClient(handler))
					using (HttpRequestMessage message = BuildMessage())
					{
						client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
						using (HttpResponseMessage httpResponse = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, linked.Token))
						{
							HTTPResponse response = new HTTPResponse((int)httpResponse.StatusCode);
							lock (sync)
							{
								pendingResponse = response;
								downloadLength = httpResponse.Content.Headers.ContentLength ?? -1;
							}
							using (Stream body = await httpResponse.Content.ReadAsStreamAsync(linked.Token))
							{
								if (UseStreaming)
									await ReadStreamed(body, response, linked.Token);
								else
									await ReadWhole(body, response, linked.Token);
							}
						}
					}
				}
				catch (Exception)
				{
					if (abortToken.IsCancellationRequested)
						return; // Abort or Dispose: nothing more to report
					HTTPRequestStates state = HTTPRequestStates.Error;
					if (connectTimedOut)
						state = HTTPRequestStates.ConnectionTimedOut;
					else if (timeoutSource.IsCancellationRequested)
						state = HTTPRequestStates.TimedOut;
					QueueFinal(state, null);
				}
			}
		}

		HttpRequestMessage BuildMessage()
		{
			HttpMethod method;
			switch (MethodType)
			{
				case HTTPMethods.Head: method = HttpMethod.Head; break;
				case HTTPMethods.Post: method = HttpMethod.Post; break;
				case HTTPMethods.Put: method = HttpMethod.Put; break;
				case HTTPMethods.Delete: method = HttpMethod.Delete; break;
				case HTTPMethods.Patch: method = HttpMethod.Patch; break;
				default: method = HttpMethod.Get; break;
			}
			HttpRequestMessage message = new HttpRequestMessage(method, Uri);
			if (fields != null)
				message.Content = new FormUrlEncodedContent(fields);
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> header in headers)
				{
					if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
					{
						message.Content.Headers.Remove(header.Key);
						message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
			}
			return message;
		}

		async Task ReadWhole(Stream body, HTTPResponse response, CancellationToken token)
		{
			MemoryStream data = new MemoryStream();
			byte[] buffer = new byte[64 * 1024];
			int read;
			while ((read = await body.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
			{
				data.Write(buffer, 0, read);
				AddDownloaded(read);
			}
			response.Data = data.ToArray();
			QueueFinal(HTTPRequestStates.Finished, response);
		}

		async Task ReadStreamed(Stream body, HTTPResponse response, CancellationToken token)
		{
			int size = Math.Max(1, StreamFragmentSize);
			byte[] fragment = new byte[size];
			int filled = 0;
			int read;
			while ((read = await body.ReadAsync(fragment, filled, size - filled, token)) > 0)
			{
				filled += read;
				AddDownloaded(read);
				if (filled == size)
				{
					AddFragment(response, fragment);
					fragment = new byte[size];
					filled = 0;
				}
			}
			if (filled > 0)
			{
				Array.Resize(ref fragment, filled);
				AddFragment(response, fragment);
			}
			lock (sync)
				streamEnded = true;
			QueueDelivery();
		}

		void AddFragment(HTTPResponse response, byte[] fragment)
		{
			response.AddStreamedFragment(fragment);
			QueueDelivery();
		}

		void AddDownloaded(int count)
		{
			lock (sync)
			{
				downloaded += count;
				if (progressQueued)
					return;
				progressQueued = true;
			}
			UnityEngine.Engine.Post(() =>
			{
				long bytes, length;
				lock (sync)
				{
					progressQueued = false;
					bytes = downloaded;
					length = downloadLength;
				}
				OnDownloadProgressDelegate progress = OnProgress;
				if (!done && progress != null)
					progress(this, bytes, length);
			});
		}

		void QueueDelivery()
		{
			lock (sync)
			{
				if (deliveryQueued)
					return;
				deliveryQueued = true;
			}
			UnityEngine.Engine.Post(() =>
			{
				bool ended;
				HTTPResponse response;
				lock (sync)
				{
					deliveryQueued = false;
					ended = streamEnded;
					response = pendingResponse;
				}
				if (done)
					return;
				if (ended)
				{
					done = true;
					response.IsStreamingFinished = true;
					State = HTTPRequestStates.Finished;
				}
				OnRequestFinishedDelegate callback = Callback;
				if (callback != null)
					callback(this, response);
			});
		}

		void QueueFinal(HTTPRequestStates state, HTTPResponse response)
		{
			UnityEngine.Engine.Post(() =>
			{
				if (done)
					return;
				done = true;
				State = state;
				OnRequestFinishedDelegate callback = Callback;
				if (callback != null)
					callback(this, response);
			});
		}
	}

	public class HTTPResponse
	{
		readonly object sync = new object();
		List<byte[]> streamedFragments;
		string text;

		internal HTTPResponse(int statusCode)
		{
			StatusCode = statusCode;
		}

		public int StatusCode { get; private set; }
		/// <summary>The whole body (not set for streamed requests).</summary>
		public byte[] Data { get; internal set; }
		/// <summary>True on the last callback of a streamed request.</summary>
		public bool IsStreamingFinished { get; internal set; }

		public string DataAsText
		{
			get
			{
				if (text == null && Data != null)
					text = Encoding.UTF8.GetString(Data);
				return text;
			}
		}

		/// <summary>The fragments received since the last call, or null when there are none.</summary>
		public List<byte[]> GetStreamedFragments()
		{
			lock (sync)
			{
				List<byte[]> fragments = streamedFragments;
				streamedFragments = null;
				return fragments;
			}
		}

		internal void AddStreamedFragment(byte[] fragment)
		{
			lock (sync)
			{
				if (streamedFragments == null)
					streamedFragments = new List<byte[]>();
				streamedFragments.Add(fragment);
			}
		}
	}
}
