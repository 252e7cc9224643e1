/*
 * Performs an HttpRequest on Android through java.net.URL and HttpURLConnection, driving them
 * through Unity's JNI bridge on a separate Java thread. InternalOpen adjusts headers, keeps the
 * body and starts that thread running Worker. Worker sends the request, collects the status and
 * headers, streams the body in chunks (unzipping gzip itself) and reports each stage through the
 * base class's OnInternal callbacks. InternalAbort marks the request as interrupted before
 * interrupting the thread, so the resulting failure is reported as Aborted rather than Error. The
 * inherited requestHeaders dictionary is read and written under its own lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Valvador.Log;
using UnityEngine;

namespace Valvador.Http
{
    public class AndroidHttpRequest : HttpRequest
    {
        /// <summary>
        /// Sizes of the Java byte array that each read fills; gzip bodies use the larger size,
        /// which is also given to the buffered and GZIP streams.
        /// </summary>
        const int DefaultReceiveBufferSize = 2 * 1024;
        const int GZipReceiveBufferSize = 4 * 1024;

        byte[] requestBody;
        /// <summary>
        /// Volatile because InternalAbort sets it on the caller's thread while Worker reads it on
        /// the Java thread when it classifies a failure.
        /// </summary>
        volatile bool interrupted;
        AndroidJavaObject thread;

        public AndroidHttpRequest()
            : base()
        {
        }

        public AndroidHttpRequest(string method, string url)
            : base(method, url)
        {
        }

        protected override bool CanCache { get { return AndroidHttpResponseCache.Enabled; } }
        protected override bool CanKeepAlive { get { return AndroidHttpKeepAlive.Enabled; } }

        protected override void InternalOpen(byte[] data, string temporaryFile)
        {
            // Locked because Worker copies this same dictionary into the connection under the same
            // lock.
            lock (requestHeaders)
            {
                if (!AndroidHttpKeepAlive.Enabled)
                {
                    requestHeaders["Connection"] = "Close";
                }

                if (!UseCaches)
                {
                    requestHeaders["Cache-Control"] = "no-cache";
                }
            }

            this.requestBody = data;

            interrupted = false;
            // AndroidJavaRunnable lets the Java thread call back into the managed Worker, so all
            // network work runs off the calling thread.
            thread = new AndroidJavaObject("java.lang.Thread", new AndroidJavaRunnable(Worker));
            thread.Call("start");
        }

        protected override void InternalAbort()
        {
            if (thread != null)
            {
                // Only a live thread is interrupted; the flag is set first so that Worker already
                // sees it if the interrupt surfaces as an exception from a blocking call.
                if (thread.Call<bool>("isAlive"))
                {
                    interrupted = true;
                    thread.Call("interrupt");
                }

                // Disposing only releases the managed wrapper's reference, not the Java thread.
                DisposeJavaObject(thread);
                thread = null;
            }
        }

        private void DisposeJavaObject(AndroidJavaObject obj)
        {
            if (obj != null)
            {
                obj.Dispose();
            }
        }

        /// <summary>
        /// Runs on the Java thread. Each JNI object it creates is released in the finally block,
        /// and an exception from any step, Java or managed, ends in OnInternalFailWithError.
        /// </summary>
        private void Worker()
        {
            AndroidJavaObject url = null;
            AndroidJavaObject http = null;
            AndroidJavaObject stream = null;
            AndroidJavaObject inflater = null;
            IntPtr buffer = IntPtr.Zero;

            try
            {
                url = new AndroidJavaObject("java.net.URL", Url);
                http = url.Call<AndroidJavaObject>("openConnection");
                http.Call("setRequestMethod", Method);

                if (Timeout > 0)
                {
                    // Both Java timeouts are in milliseconds and receive Timeout plus 1000, so a
                    // Timeout of 5000 sets 6000; with Timeout at 0 or below the connection keeps
                    // its defaults.
                    http.Call("setConnectTimeout", Timeout + 1000);
                    http.Call("setReadTimeout", Timeout + 1000);
                }

                http.Call("setUseCaches", UseCaches);

                lock (requestHeaders)
                {
                    foreach (var pair in requestHeaders)
                    {
                        http.Call("setRequestProperty", pair.Key, pair.Value);
                    }
                }

                if (requestBody != null)
                {
                    http.Call("setDoOutput", true);
                    // Fixed-length mode sends a Content-Length equal to the body size and streams
                    // the bytes without buffering them, so exactly requestBody.Length bytes must
                    // be written.
                    http.Call("setFixedLengthStreamingMode", requestBody.Length);

                    using (var output = http.Call<AndroidJavaObject>("getOutputStream"))
                    {
                        output.Call("write", requestBody, 0, requestBody.Length);
                    }
                }

                OnInternelSent();

                try
                {
                    // HttpURLConnection throws here for error statuses such as 404. The error
                    // stream then supplies the error body, and the original exception is rethrown
                    // only when there is none.
                    stream = http.Call<AndroidJavaObject>("getInputStream");
                }
                catch (Exception inputEx)
                {
                    stream = http.Call<AndroidJavaObject>("getErrorStream");

                    if (stream == null)
                    {
                        throw inputEx;
                    }
                }

                Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
                int responseHeaderIndex = 0;

                // Header keys are read by index until a null key; a null key at index 0 is the
                // status line and is skipped.
                while (true)
                {
                    string key = http.Call<string>("getHeaderFieldKey", responseHeaderIndex);

                    if (key == null)
                    {
                        if (responseHeaderIndex == 0)
                        {
                            ++responseHeaderIndex;
                            continue;
                        }
                        break;
                    }

                    // A repeated header name keeps one entry: getHeaderField returns the last
                    // value for that name, and the dictionary slot is overwritten.
                    responseHeaders[key] = http.Call<string>("getHeaderField", key);
                    ++responseHeaderIndex;
                }

                string contentEncoding;
                bool cacheable = true;
                // getContentLength is -1 when the length is unknown. The base class hands back the
                // content encoding, which decides below whether the body is unzipped here.
                OnInternalHeaderReceived(
                    http.Call<int>("getResponseCode"),
                    responseHeaders,
                    http.Call<int>("getContentLength"),
                    out contentEncoding,
                    out cacheable);

                int bufferSize = DefaultReceiveBufferSize;

                if (stream != null && contentEncoding == "gzip")
                {
                    bufferSize = GZipReceiveBufferSize;

                    // The raw stream is wrapped first in a buffered stream and then in a GZIP
                    // stream of the same size. Disposing the earlier managed wrappers only drops
                    // their references, since the Java GZIP stream still holds the chain.
                    using (var bufferedInput = new AndroidJavaObject("java.io.BufferedInputStream", stream, bufferSize))
                    {
                        DisposeJavaObject(stream);
                        stream = new AndroidJavaObject("java.util.zip.GZIPInputStream", bufferedInput, bufferSize);
                        // inf is the Inflater field that GZIPInputStream inherits; its byte count
                        // tells how many compressed bytes have been consumed.
                        inflater = stream.Get<AndroidJavaObject>("inf");
                    }
                }

                if (stream != null)
                {
                    long totalBytesRead = 0;
                    // One Java byte array is allocated and reused for every read, and the read
                    // method ID is resolved once. The loop then calls read(byte[], int, int)
                    // through raw JNI without creating a wrapper per chunk.
                    buffer = AndroidJNI.NewByteArray(bufferSize);

                    IntPtr readMethodID = AndroidJNI.GetMethodID(stream.GetRawClass(), "read", "([BII)I");
                    jvalue[] readArguments = new jvalue[] { new jvalue() { l = buffer }, new jvalue() { i = 0 }, new jvalue() { i = bufferSize } };

                    while (true)
                    {
                        int bytesRead = 0;

                        try
                        {
                            // A raw JNI call does not raise a managed exception when Java throws,
                            // so the finally block checks for a pending Java exception after each
                            // read.
                            bytesRead = AndroidJNI.CallIntMethod(stream.GetRawObject(), readMethodID, readArguments);
                        }
                        finally
                        {
                            IntPtr ex = AndroidJNI.ExceptionOccurred();

                            if (ex != IntPtr.Zero)
                            {
                                // The pending exception must be cleared before any further JNI
                                // call. It is then turned into a managed Exception carrying
                                // Throwable.toString, which the outer catch reports.
                                AndroidJNI.ExceptionClear();
                                IntPtr cls = AndroidJNI.FindClass("java/lang/Throwable");

                                try
                                {
                                    IntPtr toStringMethodID = AndroidJNI.GetMethodID(cls, "toString", "()Ljava/lang/String;");
                                    string message = AndroidJNI.CallStringMethod(ex, toStringMethodID, new jvalue[0]);
                                    throw new Exception(message);
                                }
                                finally
                                {
                                    if (cls != IntPtr.Zero)
                                    {
                                        AndroidJNI.DeleteLocalRef(cls);
                                    }

                                    if (ex != IntPtr.Zero)
                                    {
                                        AndroidJNI.DeleteLocalRef(ex);
                                    }
                                }
                            }
                        }

                        // read returns -1 at end of stream, which ends the loop.
                        if (bytesRead <= 0)
                        {
                            break;
                        }

                        if (inflater == null)
                        {
                            // FromByteArray copies the whole bufferSize array, of which only the
                            // first bytesRead bytes are valid. Without gzip, decoded and
                            // transferred byte counts are the same.
                            OnInternalReceiveData(AndroidJNI.FromByteArray(buffer), bytesRead, bytesRead);
                        }
                        else
                        {
                            // With gzip the third argument is the growth in compressed input. If
                            // the inflater had consumed 1200 bytes after the first read and 2300
                            // after the second, the second call gets 1100, while its second
                            // argument is the decompressed count.
                            long read = inflater.Call<long>("getBytesRead");
                            OnInternalReceiveData(AndroidJNI.FromByteArray(buffer), bytesRead, (int)(read - totalBytesRead));
                            totalBytesRead = read;
                        }
                    }
                }

                // Also reached when there is no stream, so each successful path finishes with an
                // empty string.
                OnInternalFinishLoading(string.Empty);
            }
            catch (Exception e)
            {
                // The flag set by InternalAbort turns any failure after an abort into the Aborted
                // state.
                OnInternalFailWithError(e, interrupted ? HttpRequestStates.Aborted : HttpRequestStates.Error, true);
            }
            finally
            {
                if (http != null)
                {
                    // disconnect releases the Java connection; the following lines drop every JNI
                    // reference this method holds, including the raw byte array.
                    http.Call("disconnect");
                }

                if (buffer != IntPtr.Zero)
                {
                    AndroidJNI.DeleteLocalRef(buffer);
                }

                DisposeJavaObject(inflater);
                DisposeJavaObject(stream);
                DisposeJavaObject(url);
                DisposeJavaObject(http);
            }
        }
    }
}
