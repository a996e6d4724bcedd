/*
 * Wraps one BestHTTP request at a time. Fields and headers are collected in dictionaries, Execute
 * builds and sends an HTTPRequest from them, and the callback turns the request's end state into
 * either Failed with a NetworkError or Finished with the status code and body text. IsActive only
 * reports whether a request object is held. Release detaches the callback, disposes the request
 * and nulls it. It runs before either event is raised, so handlers can call Execute again.
 */
using BestHTTP;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityTools.Network
{
    public class RestClient
    {
        protected string url;
        protected HttpMethod httpMethod;
        /// <summary>
        /// Both timeouts are in seconds and are converted with TimeSpan.FromSeconds.
        /// </summary>
        protected double connectionTimeout;
        protected double timeout;

        /// <summary>
        /// Created on first use and kept across Execute calls. Adding an existing key overwrites
        /// it: AddField("a","1") followed by AddField("a","2") sends a=2.
        /// </summary>
        protected Dictionary<string, string> parameters;
        protected Dictionary<string, string> headers;

        protected HTTPRequest request;

        public RestClient(string url, HttpMethod httpMethod = HttpMethod.Get, double connectionTimeout = 30d, double timeout = 30d)
        {
            this.url = url;
            this.httpMethod = httpMethod;
            this.connectionTimeout = connectionTimeout;
            this.timeout = timeout;
        }

        public event SuccessCallDelegate Finished;

        public event FailCallDelegate Failed;

        public virtual string Url
        {
            get { return url; }
            set { url = value; }
        }

        public virtual HttpMethod HttpMethod
        {
            get { return httpMethod; }
            set { httpMethod = value; }
        }

        public virtual double ConnectionTimeout
        {
            get { return connectionTimeout; }
            set { connectionTimeout = value; }
        }

        public virtual double Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        public virtual void AddField(string key, string value)
        {
            if (parameters == null) { parameters = new Dictionary<string, string>(); }
            parameters[key] = value;
        }

        public virtual void AddHeader(string key, string value)
        {
            if (headers == null) { headers = new Dictionary<string, string>(); }
            headers[key] = value;
        }

        public virtual void Execute()
        {
            // A request still held is aborted and released first, so its callback is detached
            // before the new request is built.
            if (IsActive)
            {
                Cancel();
            }

            // An unparsable URL is logged and reported as InvalidUrl. No request is created, so
            // IsActive stays false.
            Uri uri = null;
            try
            {

                uri = new Uri(url);
            }
            catch (Exception e)
            {
                Debug.Log("UnityTools [RestClient.Execute]: uri = new Uri(\"" + url + "\"): " + e.Message);
                OnFailed(NetworkError.InvalidUrl);
                return;
            }

            request = new BestHTTP.HTTPRequest(uri, HttpMethodToHTTPMethods(httpMethod));

            request.ConnectTimeout = TimeSpan.FromSeconds(connectionTimeout);
            request.Timeout = TimeSpan.FromSeconds(timeout);
            // Retry, caching and cookies are turned off, so each Execute is one fresh exchange.
            request.DisableRetry = true;
            request.DisableCache = true;
            request.IsCookiesEnabled = false;

            // The callback is attached before the fields, headers and Send, so it is in place when
            // the request completes.
            request.Callback += RequestCallbackHandler;

            if (parameters != null)
            {
                foreach (KeyValuePair<string, string> entry in parameters)
                {
                    request.AddField(entry.Key, entry.Value);
                }
            }

            if (headers != null)
            {
                foreach (KeyValuePair<string, string> entry in headers)
                {
                    request.AddHeader(entry.Key, entry.Value);
                }
            }

            request.Send();
        }

        public virtual bool IsActive
        {
            get
            {
                return (request != null);
            }
        }

        public virtual void Cancel()
        {
            if (request != null)
            {
                // Only a queued or processing request is aborted; in any other state it is just
                // released. With no request held, Cancel does nothing.
                if (request.State == HTTPRequestStates.Processing || request.State == HTTPRequestStates.Queued)
                {
                    request.Abort();
                }
            }

            Release();
        }

        protected virtual HTTPMethods HttpMethodToHTTPMethods(HttpMethod method)
        {
            // Any HttpMethod value not listed below maps to Get.
            HTTPMethods bhm = HTTPMethods.Get;
            switch (method)
            {
                case HttpMethod.Get:
                    bhm = HTTPMethods.Get;
                    break;
                case HttpMethod.Head:
                    bhm = HTTPMethods.Head;
                    break;
                case HttpMethod.Post:
                    bhm = HTTPMethods.Post;
                    break;
                case HttpMethod.Put:
                    bhm = HTTPMethods.Put;
                    break;
                case HttpMethod.Delete:
                    bhm = HTTPMethods.Delete;
                    break;
                case HttpMethod.Patch:
                    bhm = HTTPMethods.Patch;
                    break;
            }
            return bhm;
        }

        protected virtual void Release()
        {
            if (request != null)
            {
                request.Callback -= RequestCallbackHandler;
                request.Dispose();
                request = null;
            }
        }

        protected virtual void RequestCallbackHandler(HTTPRequest request, HTTPResponse response)
        {
            // Aborted, ConnectionTimedOut, TimedOut and Error become Failed. Every other state
            // goes on to the response check, so HTTP error statuses such as 404 arrive through
            // Finished, not Failed.
            switch (request.State)
            {
                case HTTPRequestStates.Aborted:
                    OnFailed(NetworkError.Abort);
                    return;

                case HTTPRequestStates.ConnectionTimedOut:
                    OnFailed(NetworkError.ConnectionTimeout);
                    return;

                case HTTPRequestStates.TimedOut:
                    OnFailed(NetworkError.Timeout);
                    return;

                case HTTPRequestStates.Error:
                    OnFailed(NetworkError.Error);
                    return;
            }

            if (response == null)
            {
                OnFailed(NetworkError.NullResponse);
                return;
            }

            ProcessResponse(response);
        }

        protected virtual void ProcessResponse(HTTPResponse response)
        {
            // Status code and body text are passed on unparsed; subclasses override this method to
            // interpret them.
            int statusCode = response.StatusCode;
            string responseText = response.DataAsText;

            OnFinished(statusCode, responseText);
        }

        protected virtual void OnFailed(NetworkError error)
        {
            Release();

            if (Failed != null)
            {
                Failed(error);
            }
        }

        protected virtual void OnFinished(int statusCode, string responseText)
        {
            Release();

            if (Finished != null)
            {
                Finished(statusCode, responseText);
            }
        }
    }
}
