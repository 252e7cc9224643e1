/*
 * Downloads a file over HTTP into a folder under Application.persistentDataPath, either saving it
 * as is or unzipping it on the fly, and reports progress, completion and errors through static
 * events. Each DownloadFile call creates its own GameObject with this component, and that
 * component's coroutine sends a BestHTTP streaming request. OnStreaming queues each received
 * fragment in a JHStream, while a worker thread reads that stream and writes the file or the zip
 * entries. The coroutine waits for the thread, closes the stream after 3 seconds without progress,
 * then judges the result by HTTP status, stream completion and total file size and destroys its
 * GameObject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.Collections;

using Valvador.Http;
using BestHTTP;

namespace Zenletia.Support
{
	public class FileDownloader : MonoBehaviour
	{	
		const int WebReqeustTimeout = 10000;
		
		/// <summary>
		/// Size in bytes of the copy buffer in ReadFromStream and of the ZipInputStream's internal
		/// buffer.
		/// </summary>
		const int BufferSize = 10240;
		
		/// <summary>
		/// DOWNLOAD writes the response body to one file; UNZIP reads the body as a zip archive and
		/// writes out each file entry.
		/// </summary>
		public enum DownloadType
		{
			DOWNLOAD,
			UNZIP
		}
		
		public delegate void OnDownloadProgressChangedDelegate(string filename, float progress);
		
		public delegate void OnDownloadErrorDelegate(RequestState state);
		
		public delegate void OnDownloadCompleteDelegate(string url);

		public delegate void OnDownloadStartDelegate(string url);
		
		
		/// <summary>
		/// State of one download, shared by the coroutine, the BestHTTP callbacks on the main
		/// thread and the worker thread.
		/// </summary>
		public class RequestState
		{
			/// <summary>
			/// Bytes the worker has written out so far; for UNZIP these are extracted bytes, which
			/// matches what the size check adds up.
			/// </summary>
			public long byteDownloaded = 0;
			public long byteTotal = 0;
			/// <summary>
			/// Expected total size; a value of 0 or less turns off both progress reporting and the
			/// size check.
			/// </summary>
			public long byteExpected = 0;
			
			public float progressRate = 0;

			public Uri Uri;
			public string Url;
			public string Path;


			public string basePath;
			public string FileName;
			
			public bool Overwrite;			
			public DownloadType FileDownloadType;

			/// <summary>
			/// Set by the worker when it throws, or by the coroutine when the response fails; any
			/// non-null value makes the download report an error.
			/// </summary>
			public Exception internalException;
			
			/// <summary>
			/// Paths of every file written for this download; IsFilesizeOK sums their sizes.
			/// </summary>
			public List<string> fileCreated = new List<string>();

			// Test Code
			public float lastDownloadTime;

			/// <summary>
			/// Buffer between the streaming callback and the worker thread.
			/// </summary>
			public JHStream jhStream;
		}
		
		private RequestState currentRequestState;



		public class FileDownloadWrongFileSizeException : Exception
		{
			public FileDownloadWrongFileSizeException() 
			{
			}
		}

		public class FileDownloadException : Exception
		{
			public enum ExceptionType
			{
				FileAlreadyExists,
			}
			public RequestState State;

			/// <summary>
			/// The type's name becomes the exception message.
			/// </summary>
			public FileDownloadException(ExceptionType type, Exception innerException = null) : base(type.ToString(), innerException)
			{
				
			}
			
			public FileDownloadException(string message = null, Exception innerException = null) : base(message, innerException)
			{
			}

		}

		// Event for Unity to listen
		public static event OnDownloadProgressChangedDelegate OnDownloadProgressChanged;
		/// <summary>
		/// These events are static, so every listener hears every download. Handlers tell downloads
		/// apart by the URL they receive, or by the RequestState for errors.
		/// </summary>
		public static event OnDownloadErrorDelegate OnDownloadError;
		public static event OnDownloadCompleteDelegate OnDownloadComplete;
		public static event OnDownloadStartDelegate OnDownloadStart;

		private FileDownloader()
		{
		}

		private void Awake()
		{
			gameObject.SetActive(true);
		}


		private static void Log(object s)
		{
		}

		/// <summary>
		/// Builds the request state, setting basePath to path under persistentDataPath, and starts
		/// the download on a new GameObject. It returns true once the coroutine has started, not
		/// when the file is done. new Uri throws for a URL it can't parse, before any GameObject is
		/// made.
		/// </summary>
		public static bool DownloadFile(string url, string path, string fileName,
		                                long fileLength = 0,
		                                DownloadType downloadType = DownloadType.DOWNLOAD, bool overwrite = true)
		{
			RequestState rs = new RequestState()
			{
				Uri = new Uri(url),
				Url = url,
				Path = path,
				FileName = fileName,
				Overwrite = overwrite,
				FileDownloadType = downloadType,
				basePath = Path.Combine(Application.persistentDataPath, path),
				byteExpected = fileLength
			};

			FileDownloader fd = CreateGameobject();
			return fd.StartDownload(rs);
		}


		private static FileDownloader CreateGameobject()
		{
			// One GameObject per download; the coroutine destroys it when done, which also ends
			// this component.
			GameObject gob = new GameObject("_bFileDownloader");
			return gob.AddComponent<FileDownloader>();
		}

		public static string GetFileHash(string file)
		{
			string hash = null;
			
			using (var md5 = MD5.Create())
			{
				using (var stream = File.OpenRead(file))
				{
					// MD5 of the file's bytes as 32 lowercase hex characters, with the dashes from
					// BitConverter removed.
					hash = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty).ToLower();
				}
			}
			return hash;
		}

		public static string GetStringHash(string str)
		{
			string hash = null;
			
			using (var md5 = MD5.Create())
			{
				// Same format as GetFileHash, computed over the UTF-8 bytes of the string.
				hash = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(str))).Replace("-",string.Empty).ToLower();
			}
			
			return hash;
		}
		

			
		private bool StartDownload(RequestState rs)
		{
			// Returns false only for a null state.
			if (rs == null) return false;
			
			StartCoroutine(PerformDownloadWithBestHTTP(rs));
			
			return true;
		}

		private void _createAssetBundleFolder(string folderPath)
		{
			DirectoryInfo dirInfo = new DirectoryInfo(folderPath);
			if (dirInfo.Exists == false)
			{
				dirInfo.Create();
			}
		}	

		/// <summary>
		/// Downloads with the Valvador HttpRequest straight to basePath/FileName, deleting any old
		/// file first, and polls the request once per frame until its state is final. Progress is
		/// reported only while the expected length is known. A 2xx Done state still fails when the
		/// size check fails, every other state raises OnDownloadError, and the GameObject is
		/// destroyed at the end.
		/// </summary>
		private IEnumerator _download(RequestState rs)
		{
			_createAssetBundleFolder(rs.basePath);

			using (HttpRequest request = HttpRequestFactory.Open("GET", rs.Url, null))
			{
				if (OnDownloadStart != null)
				{
					OnDownloadStart(rs.Url);
				}

				request.ComputeHash = false;
				request.DecompressGZip = true;

				string filePath = Path.Combine(rs.basePath, rs.FileName);
				if (File.Exists(filePath))
				{
					File.Delete(filePath);
				}
				
				request.DownloadTo(filePath);
				
				do
				{
					yield return null;
					
					long current = request.TotalRead;
					long upper = request.ExpectedResponseLength;
					
					if (upper > 0)
					{
						// For example, 250 of 1000 bytes gives 0.25, which is logged as 25%.
						float progress = Mathf.Clamp01((float)(current) / upper);
						if (OnDownloadProgressChanged != null)
						{
							OnDownloadProgressChanged(rs.Url, progress);
						}
						TLog.Log(string.Format("Download progress={0}%", progress * 100.0f));
					}
				}				
				while (request.State.IsFinal() == false);

				switch (request.State)
				{
				case HttpRequestStates.Done:
					if (request.StatusCode >= 200 && request.StatusCode < 300)
					{
						TLog.Log("Success");

						rs.fileCreated.Add(filePath);
						if(IsFilesizeOK(rs))
						{
							if (OnDownloadComplete != null)
							{
								OnDownloadComplete(rs.Url);
							}
						}

						else
						{
							rs.internalException = new FileDownloadWrongFileSizeException();
							
							if (OnDownloadError != null)
							{
								OnDownloadError(rs);
							}


						}				
						
					}
					else
					{
						TLog.LogWarning(request.StatusCode.ToString());
						TLog.LogWarning(request.ResponseText);
						
						if (OnDownloadError != null)
						{
							OnDownloadError(rs);
						}
					}
					break;
				case HttpRequestStates.Error:
					TLog.LogWarning("Error");
					TLog.LogException(request.Exception.ToString());
					
					if (OnDownloadError != null)
					{
						OnDownloadError(rs);
					}
					break;
				case HttpRequestStates.Aborted:
					TLog.LogWarning("Aborted");
					if (OnDownloadError != null)
					{
						OnDownloadError(rs);
					}
					break;
				case HttpRequestStates.TimedOut:
					TLog.LogWarning("Timed out");
					if (OnDownloadError != null)
					{
						OnDownloadError(rs);
					}
					break;
				default:
					if (OnDownloadError != null)
					{
						OnDownloadError(rs);
					}
					break;
				}


				Destroy(gameObject);

				yield break;
			}
		}
		
		private IEnumerator PerformDownloadWithBestHTTP(RequestState rs)
		{
			if (rs != null)
			{
				// Each downloader tracks its own request state, which its callbacks read.
				currentRequestState = rs;
				
				if (OnDownloadStart != null)
				{
					OnDownloadStart(currentRequestState.Url);
				}

				HTTPRequest request = new HTTPRequest(rs.Uri);
				// The body is handed to OnStreaming in fragments of up to 2 megabytes instead of
				// being buffered whole.
				request.UseStreaming = true;
				request.StreamFragmentSize = 2 * 1024 * 1024; // 2 megabytes


				// Test Code
				request.DisableCache = true;


				// Made before Send so that OnStreaming has a queue from the first fragment.
				currentRequestState.jhStream = new JHStream(currentRequestState);

				request.OnProgress = OnProgressRequest;
				request.OnStreaming = OnStreaming;

				request.Send();

				// The worker blocks in JHStream.Read while waiting for data, so it runs off the
				// main thread; the coroutine polls Join(0) each frame instead of blocking.
				Thread thread = new Thread(DownloadThreadBestHTTP);
				thread.Priority = System.Threading.ThreadPriority.Highest;
				thread.Start(rs);

				float timeout = 3.0f;

				float prev = 0f;
				currentRequestState.lastDownloadTime = Time.time;
				while(!thread.Join(0) )
				{
					yield return null;


					// After 3 seconds of Time.time without an OnProgressRequest call, the stream
					// is closed. The worker then drains what is queued, gets 0 from Read and
					// exits, which ends this loop.
					if(Time.time - currentRequestState.lastDownloadTime > timeout)
					{
						if(currentRequestState.jhStream.IsClosed == false)
						{
							currentRequestState.jhStream.CloseStream();
						}
					}
					


					// Progress is reported only when it grows: rate is progress times 10 and must
					// exceed the last reported rate, e.g. 0.5 then 0.51 both fire, but a repeat of
					// 0.51 does not. With byteExpected 0, progress stays 0 and no event fires.
					float progress = Mathf.Clamp01(rs.byteExpected > 0 ? (float)(rs.byteDownloaded) / rs.byteExpected : 0);
					float rate = progress * 10f;
					if( prev < rate ) 
					{
						if (OnDownloadProgressChanged != null)
						{
							prev = rate;
							OnDownloadProgressChanged(currentRequestState.Url, progress);
						}
					}
				}

				// Ends the request, which may still be open after a stall or pause has closed the
				// stream.
				request.Abort();

				// No answer, an error status or a body cut short fails whatever the size says.
				HTTPResponse response = request.Response;
				if (currentRequestState.internalException == null && (response == null || response.StatusCode < 200 || response.StatusCode >= 300 || !response.IsStreamingFinished))
				{
					currentRequestState.internalException = new FileDownloadException(response == null ? "No response" : "HTTP " + response.StatusCode);
				}

				// An exception from the worker, from a failed response or from the check above
				// takes precedence over the size check.
				if (currentRequestState.internalException != null)
				{
					if (OnDownloadError != null)
					{
						OnDownloadError(currentRequestState);
					}					
				}
				else
				{
					// The size check decides only after a good response; a mismatch becomes a
					// FileDownloadWrongFileSizeException.
					if (IsFilesizeOK(currentRequestState))
					{
						if (OnDownloadComplete != null)
						{
							OnDownloadComplete(currentRequestState.Url);
						}
					}

					else
					{
						currentRequestState.internalException = new FileDownloadWrongFileSizeException();
						
						if (OnDownloadError != null)
						{
							OnDownloadError(currentRequestState);
						}
					}
				}

				Destroy(gameObject);

			}

			yield return null;
		}

		/// <summary>
		/// Each progress callback refreshes lastDownloadTime, which keeps the stall timeout from
		/// firing, but a closed stream aborts the request instead. Once the response has finished
		/// streaming, closing the stream lets the worker stop after the queue drains.
		/// </summary>
		private void OnProgressRequest(HTTPRequest request, int downloaded, int length)
		{
			if (currentRequestState != null)
			{

				if(currentRequestState.jhStream.IsClosed)
				{
					request.Abort();
					return;
				}

				currentRequestState.lastDownloadTime = Time.time;

				HTTPResponse response = request.Response;

				if(response != null && response.IsStreamingFinished)
				{
					currentRequestState.jhStream.CloseStream();
				}
			}

		}

		/// <summary>
		/// Pausing the app closes the stream, so the download ends and fails unless its body was
		/// complete.
		/// </summary>
		private void OnApplicationPause(bool pause)
		{
			if(pause)
			{
				if (currentRequestState != null)
				{
					currentRequestState.jhStream.CloseStream();
				}
				
			}

		}
		
		/// <summary>
		/// Queues each fragment for the worker; once the stream is closed, further fragments abort
		/// the request instead.
		/// </summary>
		private void OnStreaming(HTTPRequest request, byte[] buffer, int pos, int length)
		{
			if (currentRequestState == null) return;

			if(currentRequestState.jhStream != null)
			{
				if (currentRequestState.jhStream.IsClosed)
				{
					request.Abort();
				}
				else
				{
					currentRequestState.jhStream.WriteStream(buffer, pos, length);
				}
			}
		}

		/// <summary>
		/// Read-only stream fed by WriteStream from the streaming callback and read by the worker
		/// thread; only the queue operations are behind the lock.
		/// </summary>
		public class JHStream : Stream
		{
			private RequestState mRequestState;
			private Queue<byte[]> queue;
			/// <summary>
			/// Unread tail of the last chunk, kept when a Read asked for fewer bytes than the chunk
			/// held.
			/// </summary>
			private byte[] remains;

			private bool isClosed = true;

			private object queueLock = new object();


			public JHStream(RequestState rs)
			{
				mRequestState = rs;

				queue = new Queue<byte[]>();

				isClosed = false;
			}

			public void WriteStream(byte[] buffer, int pos, int length)
			{

				lock(queueLock)
				{
					byte[] newBuffer = new byte[length];
					// Copies the fragment so the queued array belongs to the stream, whatever the
					// caller does with its buffer later.
					Array.Copy(buffer, pos, newBuffer, 0, length);
					queue.Enqueue(newBuffer);
				}

			}

			public void CloseStream()
			{
				// Only sets the flag; queued data and remains are still returned by Read.
				isClosed = true;

			}

			public bool IsClosed { get { return isClosed; } }

			#region implemented abstract members of Stream

			public override int Read(byte[] buffer, int offset, int count)
			{

				// Loops until data arrives, so Read waits without sleeping while the stream is
				// open and empty. It returns 0 only once the stream is closed and both remains and
				// the queue are empty, which ReadFromStream takes as the end.
				while(!isClosed || remains != null || queue.Count > 0)
				{
					if(remains != null)
					{
						// The leftover tail is returned before any new chunk, which keeps the
						// bytes in order.
						return CopyBuffer(remains, buffer, offset, count);
					}
					else if(queue.Count > 0)
					{
						byte[] newBuffer = null;

						lock(queueLock)
						{
							newBuffer = queue.Dequeue();
						}
						return CopyBuffer(newBuffer, buffer, offset, count);
					}
				}
				return 0;
			}

			private int CopyBuffer(byte[] source, byte[] dest, int offset, int count)
			{
				// Copies from at most one chunk per call; e.g. a 25000-byte chunk read with count
				// 10240 returns 10240 and keeps 14760 in remains, then returns 10240 again, then
				// 4520.
				int size = count;
				if(size > source.Length)
					size = source.Length;
				Array.Copy(source, 0, dest, offset, size);

				if(size < source.Length)
				{
					byte[] buffer2 = new byte[source.Length - size];
					Array.Copy(source, size, buffer2, 0, source.Length - size);
					remains = buffer2;
				}
				else
				{
					remains = null;
				}
				
				return size;
			}

			public override void Flush()
			{
				throw new NotSupportedException();
			}

			public override long Seek(long offset, SeekOrigin origin)
			{
				throw new NotSupportedException();
			}

			public override void SetLength(long value)
			{
				throw new NotSupportedException();
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				throw new NotSupportedException();
			}

			public override bool CanRead
			{
				get {
					return true;
				}
			}

			public override bool CanSeek
			{
				get {
					return false;
				}
			}

			public override bool CanWrite
			{
				get {
					return false;
				}
			}

			public override long Length
			{
				get {
					throw new NotSupportedException();
				}
			}

			public override long Position
			{
				get {
					throw new NotSupportedException();
				}
				set {
					throw new NotSupportedException();
				}
			}
			#endregion
		}


		


		/// <summary>
		/// Runs on the worker thread and ends only when its reads from the JHStream reach the end.
		/// Any exception, whether from file creation, the zip reader or writing, is stored in
		/// internalException, so the coroutine reports an error rather than the thread ending
		/// unseen.
		/// </summary>
		private void DownloadThreadBestHTTP(object arg)
		{
			RequestState rs = arg as RequestState;

			if (rs != null)
			{
				try {
				if (rs.FileDownloadType == DownloadType.DOWNLOAD)
				{
					string downloadFileName = Path.GetFileName(rs.Uri.ToString());
					string downloadPath = Path.Combine(rs.basePath, downloadFileName);

					// Checked so that each path is counted only once in the size sum.
					if(rs.fileCreated.Contains(downloadPath) == false)
					{
						rs.fileCreated.Add(downloadPath);
					}

					using (var output = GetFileStream(rs.basePath, downloadFileName, rs.Overwrite))
					{
						ReadFromStream(rs, rs.jhStream, output);
					}
				}
				else if (rs.FileDownloadType == DownloadType.UNZIP)
				{
					using (ZipInputStream zipInputStream = new ZipInputStream(rs.jhStream, BufferSize))
					{
						ZipEntry entry = null;
						
						// Each GetNextEntry moves to the next entry; ReadFromStream then reads
						// only that entry, since the zip stream returns 0 at its end.
						while ((entry = zipInputStream.GetNextEntry()) != null)
						{
							if (entry.IsCompressionMethodSupported() == false)
							{
								throw new Exception("Not supported compression method.");
							}
							
							// Directory entries are skipped. Folders in file entry names are
							// dropped, so dir/a.png and other/a.png both go to basePath/a.png; the
							// later one replaces the first, or throws when overwrite is false.
							if (entry.IsFile)
							{
								string FileName = Path.GetFileName(entry.Name);

								string path = Path.Combine(rs.basePath, FileName);

								if(rs.fileCreated.Contains(path) == false)
								{
									rs.fileCreated.Add(path);
								}

								using (var output = GetFileStream(rs.basePath, FileName, rs.Overwrite))
								{
									ReadFromStream(rs, zipInputStream, output);
									output.Flush();
									output.Close();
								}
							}			
						}
					}
				}
				} catch (Exception e) { rs.internalException = e; }
			}
		}

		/// <summary>
		/// With byteExpected 0 or less any download passes. Otherwise the sizes of all created
		/// files must add up exactly, e.g. files of 400 and 600 bytes pass for 1000 and fail for
		/// 1001; a listed file that doesn't exist counts as 0 bytes.
		/// </summary>
		private bool IsFilesizeOK(RequestState rs)
		{
			if(rs.fileCreated != null)
			{
				if(rs.byteExpected <= 0)
				{
					return true;
				}

				long downloadedFileSize = 0;
				
				rs.fileCreated.ForEach( path => { downloadedFileSize += GetFilesize(path); } );
				
				return (rs.byteExpected == downloadedFileSize);
			}

			return false;
		}

		public static long GetFilesize(string path)
		{
			if(File.Exists(path))
			{
				FileInfo fi = new FileInfo(path);
				return fi.Length;
			}
			return 0;
		}




		/// <summary>
		/// Copies until Read returns 0 and adds each count to byteDownloaded, which the coroutine
		/// turns into progress.
		/// </summary>
		private void ReadFromStream(RequestState rs, Stream input, Stream output)
		{
			byte[] buffer = new byte[BufferSize];
			
			do
			{
				int bytesRead = input.Read(buffer, 0, buffer.Length);

				rs.byteDownloaded += bytesRead;

				if (bytesRead > 0)
				{
					output.Write(buffer, 0, bytesRead);
				}
				else
				{
					break;
				}
			}
			while (true);
		}		

		/// <summary>
		/// Creates basePath if needed, plus an empty .nomedia file in it, a marker that Android
		/// media scanners take as a sign to skip the folder; that file isn't in fileCreated, so it
		/// doesn't count toward the size. An existing target is deleted when overwrite is true;
		/// otherwise a FileDownloadException with an empty message is thrown and ends up in
		/// internalException.
		/// </summary>
		private Stream GetFileStream(string basePath, string filename, bool overwrite)
		{
			if (string.IsNullOrEmpty(filename))
				throw new Exception("No filename");
			
			// 디렉토리가 없다면?
			if (Directory.Exists(basePath) == false)
				Directory.CreateDirectory(basePath);
			
			// .nomedia Load / Create
			string noMediaFile = Path.Combine(basePath, ".nomedia");

			if (File.Exists(noMediaFile) == false)
			{
				var newFile = File.Create(noMediaFile);
				newFile.Close();
			}
			
			// 파일이 이미 있는지?
			string filePath = Path.Combine(basePath, filename);

			if (File.Exists(filePath))
			{
				if (overwrite)
				{
					File.Delete(filePath);
				}
				else
				{
					throw new FileDownloadException(string.Empty);
				}
			}
			
			// The file is always new at this point, so OpenWrite's lack of truncation can't leave
			// old bytes behind.
			return File.OpenWrite(filePath);
		}
	}
}
