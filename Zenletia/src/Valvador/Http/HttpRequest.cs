using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace Valvador.Http
{
    /// <summary>
    /// One HTTP request. A platform subclass sends it (InternalOpen) and reports back through the
    /// OnInternal* callbacks, from its own thread; this class keeps the state, the counters and the
    /// body. The first final state reached wins, and later callbacks are ignored.
    /// </summary>
    public abstract class HttpRequest : IDisposable
    {
        readonly object sync = new object();

        /// <summary>
        /// Headers to send. Subclasses lock the dictionary while they read or change it.
        /// </summary>
        protected Dictionary<string, string> requestHeaders = new Dictionary<string, string>();

        HttpRequestStates state = HttpRequestStates.Idle;
        int statusCode;
        Exception exception;
        long totalRead;
        long expectedResponseLength;

        string downloadPath;
        string temporaryFile;
        FileStream fileBody;
        MemoryStream textBody;

        System.Threading.Timer timer;
        long lastActivity;

        protected HttpRequest()
            : this("GET", null)
        {
        }

        protected HttpRequest(string method, string url)
        {
            Method = method;
            Url = url;
        }

        public string Url { get; set; }
        public string Method { get; set; }

        /// <summary>
        /// Milliseconds without any news from the platform before the request ends as TimedOut;
        /// 0 or less waits for ever.
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// Lets the platform's HTTP cache answer; when false the request asks for no cached reply.
        /// </summary>
        public bool UseCaches { get; set; }

        /// <summary>
        /// Asks for a hash of the body. Nothing in the game reads one, so none is computed.
        /// </summary>
        public bool ComputeHash { get; set; }

        /// <summary>
        /// Unpacks a body the server sent with "Content-Encoding: gzip"; without it the body is
        /// kept as it came.
        /// </summary>
        public bool DecompressGZip { get; set; }

        /// <summary>
        /// The body to send, or null; HttpRequestFactory.Open sets it.
        /// </summary>
        internal byte[] RequestData { get; set; }

        public HttpRequestStates State
        {
            get { lock (sync) { return state; } }
        }

        /// <summary>
        /// The response status, or 0 before the headers arrived.
        /// </summary>
        public int StatusCode
        {
            get { lock (sync) { return statusCode; } }
        }

        /// <summary>
        /// The failure the platform reported, when State is Error.
        /// </summary>
        public Exception Exception
        {
            get { lock (sync) { return exception; } }
        }

        /// <summary>
        /// Bytes taken off the wire so far (the packed size for a gzip body), so it can be
        /// compared with ExpectedResponseLength.
        /// </summary>
        public long TotalRead
        {
            get { lock (sync) { return totalRead; } }
        }

        /// <summary>
        /// The Content-Length the server gave, or -1 when it gave none; 0 before the headers.
        /// </summary>
        public long ExpectedResponseLength
        {
            get { lock (sync) { return expectedResponseLength; } }
        }

        /// <summary>
        /// The body of a reply whose status is not 2xx, as UTF-8 text; null while the body goes
        /// to the DownloadTo file.
        /// </summary>
        public string ResponseText
        {
            get
            {
                lock (sync)
                {
                    return textBody == null ? null : Encoding.UTF8.GetString(textBody.ToArray());
                }
            }
        }

        /// <summary>
        /// Platforms with an HTTP response cache say so; UseCaches has an effect only there.
        /// </summary>
        protected virtual bool CanCache { get { return false; } }

        /// <summary>
        /// Platforms that keep connections open between requests say so.
        /// </summary>
        protected virtual bool CanKeepAlive { get { return false; } }

        /// <summary>
        /// Starts the request. A 2xx body is written to path + ".download" while it arrives and
        /// moved to path when it is complete, replacing any file there; any other body is kept for
        /// ResponseText and path is not touched. Poll State until it is final.
        /// </summary>
        public void DownloadTo(string path)
        {
            lock (sync)
            {
                downloadPath = path;
                temporaryFile = path + ".download";
                state = HttpRequestStates.Sending;
                lastActivity = Environment.TickCount64;

                if (Timeout > 0)
                {
                    timer = new System.Threading.Timer(OnTimer, null, Timeout, System.Threading.Timeout.Infinite);
                }
            }

            InternalOpen(RequestData, temporaryFile);
        }

        /// <summary>
        /// Sends data (null for no body) on the platform. temporaryFile is where the body is
        /// written while it arrives; a platform that hands the bytes to OnInternalReceiveData
        /// leaves it to this class.
        /// </summary>
        protected abstract void InternalOpen(byte[] data, string temporaryFile);

        /// <summary>
        /// Stops the platform's work; callbacks that still come are ignored.
        /// </summary>
        protected abstract void InternalAbort();

        /// <summary>
        /// The request, with its body, is sent.
        /// </summary>
        protected void OnInternelSent()
        {
            lock (sync)
            {
                if (state.IsFinal())
                {
                    return;
                }

                state = HttpRequestStates.Sent;
                lastActivity = Environment.TickCount64;
            }
        }

        /// <summary>
        /// The status and headers arrived. encoding tells the platform which content encoding to
        /// undo before it passes the body on ("gzip" when DecompressGZip is set and the server
        /// packed the body, otherwise null); cacheable tells whether the reply may be stored in the
        /// platform's cache.
        /// </summary>
        protected void OnInternalHeaderReceived(int status, Dictionary<string, string> headers, int contentLength, out string encoding, out bool cacheable)
        {
            encoding = null;
            cacheable = UseCaches && CanCache;

            if (DecompressGZip)
            {
                foreach (var pair in headers)
                {
                    // Header names are case-insensitive; the platform gives them as the server sent them.
                    if (string.Equals(pair.Key, "Content-Encoding", StringComparison.OrdinalIgnoreCase)
                        && string.Equals(pair.Value, "gzip", StringComparison.OrdinalIgnoreCase))
                    {
                        encoding = "gzip";
                    }
                }
            }

            lock (sync)
            {
                if (state.IsFinal())
                {
                    return;
                }

                statusCode = status;
                expectedResponseLength = contentLength;

                if (status >= 200 && status < 300)
                {
                    fileBody = new FileStream(temporaryFile, FileMode.Create, FileAccess.Write);
                }
                else
                {
                    textBody = new MemoryStream();
                }

                state = HttpRequestStates.Receiving;
                lastActivity = Environment.TickCount64;
            }
        }

        /// <summary>
        /// The first read bytes of buf are the next part of the (unpacked) body; wireBytes is how
        /// many bytes that took on the wire.
        /// </summary>
        protected void OnInternalReceiveData(byte[] buf, int read, int wireBytes)
        {
            lock (sync)
            {
                if (state.IsFinal())
                {
                    return;
                }

                if (fileBody != null)
                {
                    fileBody.Write(buf, 0, read);
                }
                else
                {
                    textBody.Write(buf, 0, read);
                }

                totalRead += wireBytes;
                lastActivity = Environment.TickCount64;
            }
        }

        /// <summary>
        /// The whole body arrived: a downloaded file is moved into place and the request is Done.
        /// message is the platform's own note (Android passes string.Empty); it is not used.
        /// </summary>
        protected void OnInternalFinishLoading(string message)
        {
            lock (sync)
            {
                if (state.IsFinal())
                {
                    return;
                }

                if (fileBody != null)
                {
                    fileBody.Dispose();
                    fileBody = null;
                    File.Move(temporaryFile, downloadPath, true);
                }

                state = HttpRequestStates.Done;
                StopTimer();
            }
        }

        /// <summary>
        /// The platform failed with error; the request ends in finalState (Error, or Aborted when
        /// it was stopped) and a partly written file is deleted. log also writes the error to the log.
        /// </summary>
        protected void OnInternalFailWithError(Exception error, HttpRequestStates finalState, bool log)
        {
            lock (sync)
            {
                if (state.IsFinal())
                {
                    return;
                }

                exception = error;
                End(finalState);
            }

            if (log)
            {
                Valvador.Log.Logger.Exception(error);
            }
        }

        /// <summary>
        /// Aborts a request that has started and not ended yet.
        /// </summary>
        public void Dispose()
        {
            bool running;

            lock (sync)
            {
                running = state != HttpRequestStates.Idle && !state.IsFinal();

                if (running)
                {
                    End(HttpRequestStates.Aborted);
                }
            }

            if (running)
            {
                InternalAbort();
            }
        }

        // Called with sync held: sets a final state other than Done and drops the partly written file.
        void End(HttpRequestStates finalState)
        {
            state = finalState;
            StopTimer();

            if (fileBody != null)
            {
                fileBody.Dispose();
                fileBody = null;
                File.Delete(temporaryFile);
            }
        }

        void StopTimer()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        // On a pool thread, like the callbacks of the request's own worker thread.
        void OnTimer(object unused)
        {
            lock (sync)
            {
                if (state.IsFinal())
                {
                    return;
                }

                long left = lastActivity + Timeout - Environment.TickCount64;

                if (left > 0)
                {
                    // Something arrived since the timer was set: wait for the rest of the time.
                    timer.Change(left, System.Threading.Timeout.Infinite);
                    return;
                }

                End(HttpRequestStates.TimedOut);
            }

            InternalAbort();
        }
    }
}
