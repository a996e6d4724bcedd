/*
 * Downloads one URL with a BestHTTP GET request and writes the body to a local file as streamed
 * fragments arrive. Download creates the target directory and file, then sends the request.
 * RequestCallbackHandler writes each batch of fragments and, once streaming is finished, releases
 * resources and raises FileDownloaded. Every failure, including Cancel, goes through Release and
 * OnFileDownloadFailed, which deletes the local file before raising FileDownloadFailed. While
 * request is set, another Download call does nothing.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using System.IO;
using UnityEngine;

namespace UnityTools.IO
{
	/// <summary>
	/// Stahování podkladů ze serveru s požíváním BestHTTP.
	/// </summary>
	public class FileDownloader
	{
		private string fileUrl;
		private string localUrl;

		/// <summary>
		/// Non-null only while a transfer is set up or running; Release clears it, which allows
		/// Download to be called again.
		/// </summary>
		private HTTPRequest request;
		private FileStream filestream;

		public FileDownloader(string fileUrl, string localUrl)
		{
			this.fileUrl = fileUrl;
			this.localUrl = localUrl;
		}

		public delegate void FileDownloadedDelegate(FileDownloader downloader);
		public event FileDownloadedDelegate FileDownloaded;

		public delegate void FileDownloadProgressDelegate(FileDownloader downloader, long bytesDownloaded, long bytesTotal);
		public event FileDownloadProgressDelegate FileDownloadProgress;

		public delegate void FileDownloadFailedDelegate(FileDownloader downloader, FileDownloadError error, string message);
		public event FileDownloadFailedDelegate FileDownloadFailed;

		/// <summary>
		/// Download objektu skrze BestHTTP.
		/// </summary>
		public void Download()
		{
			// Ignores repeated calls while a transfer is pending.
			if (request != null)
			{
				return;
			}

			Uri uri = null;
			try
			{
				// The Uri constructor throws for a malformed string; that case is reported as
				// InvalidUrl before anything is created.
				uri = new Uri(fileUrl);
			}
			catch (Exception ex)
			{
				string msg = "UnityTools [FileDownloader.Download]: uri = new Uri(\"" + fileUrl + "\"): " + ex.Message;
				Debug.LogError(msg);
				OnFileDownloadFailed(FileDownloadError.InvalidUrl, msg);
				return;
			}

			request = new HTTPRequest(uri, HTTPMethods.Get);
			// Retries, cookies and the cache are turned off and streaming is turned on, with a
			// fragment size of 1024 * 1024 bytes, or 1 MiB.
			request.DisableRetry = true;
			request.IsCookiesEnabled = false;
			request.UseStreaming = true;
			request.StreamFragmentSize = 1024 * 1024;
			request.DisableCache = true;
			// Handlers are attached before Send so no callback is missed; Release detaches them.
			request.Callback += RequestCallbackHandler;
			request.OnProgress += DownloadProgressHandler;

			try
			{
				string dir = Path.GetDirectoryName(localUrl);
				// GetDirectoryName returns an empty string for a bare file name; then no folder is
				// created and the file goes in the current directory.
				if (dir.Length > 0)
	                Directory.CreateDirectory(dir);

	            // FileMode.Create replaces any existing file at this path with an empty one.
	            filestream = new FileStream(localUrl, FileMode.Create);
	        }
	        catch (Exception ex)
	        {
	        	// The request was never sent; Release clears it so a later Download can start
	        	// again.
	        	Release();
	        	OnFileDownloadFailed(FileDownloadError.IOException, ex.Message);
	        	return;
	        }

	        // The request is sent only after the file is open, so every callback can write to
	        // filestream.
	        request.Send();
		}

		/// <summary>
		/// Přerušení a Release() probíhajícího downloadu.
		/// </summary>
		public void Cancel()
		{
			// Releasing first detaches the handlers before the abort, so the aborted request does
			// not re-enter this class; the failure report then deletes the partial file.
			Release();
			OnFileDownloadFailed(FileDownloadError.Canceled, "Canceled by User");
		}

		/// <summary>
		/// Uvolnění všech lokálních objektů...
		/// </summary>
		private void Release()
		{
			if (filestream != null)
	        {
				filestream.Dispose();
				filestream = null;
			}

			if (request != null)
			{
				request.Callback -= RequestCallbackHandler;
				request.OnProgress -= DownloadProgressHandler;

				// Only queued or in-progress requests are aborted; finished ones are just dropped.
				if ((request.State == HTTPRequestStates.Processing) || (request.State == HTTPRequestStates.Queued))
				{
					request.Abort();
				}
				request = null;
			}
		}

		/// <summary>
		/// Základní handler samotného přenosu přes BestHTTP.
		/// </summary>
		private void RequestCallbackHandler(HTTPRequest request, HTTPResponse response)
		{
			switch(request.State)
			{
				// Nothing is done for an aborted request; within this class, aborts come only from
				// Release, whose callers report the outcome themselves.
				case HTTPRequestStates.Aborted:
					break;

	            // Connection and response timeouts both map to Timeout.
	            case HTTPRequestStates.ConnectionTimedOut:
	            case HTTPRequestStates.TimedOut:
	            {
	            	Release();
	            	OnFileDownloadFailed(FileDownloadError.Timeout, "request.State: " + request.State);
	                break;
	            }

				case HTTPRequestStates.Error: 
	            {
	            	Release();
	                OnFileDownloadFailed(FileDownloadError.ServerError, "request.State: " + request.State);
	                break;
	            }

				default:
	            {
 	                // The default branch handles finished requests and, with streaming enabled,
 	                // repeated callbacks while fragments are still arriving.
 	                if (response == null)
                    {
        	        	Release();
                        OnFileDownloadFailed(FileDownloadError.NullResponse, "HTTP Response is null");
                        break;
                    }

                    // Only status 200 is accepted; any other code, such as 206 or 304, is reported
                    // as a failure.
                    if (response.StatusCode != 200)
                    {
        	        	Release();
                        OnFileDownloadFailed(FileDownloadError.HttpStatus, "HTTP status code: " + response.StatusCode);
                        break;
                    }

                    /// PŘEČTENÍ NOVĚ PŘENESENÝCH FRAGMENTŮ
		            List<byte[]> fragments = response.GetStreamedFragments();

		            try
	                {
	                	// A null fragment list or a null entry is skipped.
	                	if (fragments != null)
	                	{
	                		for (int i = 0; i < fragments.Count; i++)
	                		{
	                			/// Write fragment to the file
	                			if (fragments[i] != null)
	                			{
	                				filestream.Write(fragments[i], 0, fragments[i].Length);
	                			}
	                		}
	                	}
	                } 
	                catch (Exception ex)
                    {
        	        	Release();
                        OnFileDownloadFailed(FileDownloadError.IOException, ex.Message);
                        break;
                    }

	                /// SOUBOR (OBJEKT) JIŽ BYL PŘENESEN
		            if (response.IsStreamingFinished)
		            {
		            	// Release disposes the file stream before FileDownloaded, so the file is
		            	// flushed and closed when handlers open it.
		            	Release();
		                OnFileDownloaded();
		            }
	                break;
	            }
			}
		}

		/// <summary>
		/// Sledování průběhu přenosu přes BestHTTP.
		/// </summary>
		private void DownloadProgressHandler(HTTPRequest request, long downloaded, long length)
		{
			// Passes BestHTTP's downloaded and total byte counts through unchanged.
			OnFileDownloadProgress(downloaded, length);
		}

        /// <summary>
        /// Event na zpětné volání po úspěšném downloadu objektu.
        /// </summary>
		private void OnFileDownloaded()
		{
			FileDownloadedDelegate ev = FileDownloaded;
			if (ev != null)
			{
				ev(this);
			}
		}

        /// <summary>
        /// Event procesu downloadu objektu.
        /// </summary>
		private void OnFileDownloadProgress(long bytesDownloaded, long bytesTotal)
		{
			FileDownloadProgressDelegate ev = FileDownloadProgress;
			if (ev != null)
			{
				ev(this, bytesDownloaded, bytesTotal);
			}
		}

        /// <summary>
        /// Event při chybovém stavu downloadu objektu.
        /// </summary>
		private void OnFileDownloadFailed(FileDownloadError error, string message)
		{
			try
			{
				// Any file at localUrl is removed before the event is raised, even when the
				// failure came before this downloader opened the file; File.Delete does not throw
				// for a missing file, and other errors are only logged.
				File.Delete(localUrl);
			}
			catch (Exception ex)
			{
				Debug.Log(ex.Message);
			}

			// Copying the event to a local before the null check keeps a handler removed in
			// between from causing a null call.
			FileDownloadFailedDelegate ev = FileDownloadFailed;
			if (ev != null)
			{
				ev(this, error, message);
			}
		}
	}
}
