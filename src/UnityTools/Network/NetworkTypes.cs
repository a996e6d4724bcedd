/*
 * HTTP verbs, request failure kinds and the two outcome callbacks: success gets the status code
 * and response text, and failure only a NetworkError.
 */
namespace UnityTools.Network
{
    public enum HttpMethod
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch
    }

    public enum NetworkError
    {
        InvalidUrl,
        Abort,
        ConnectionTimeout,
        Timeout,
        Error,
        NullResponse
    }

    public delegate void SuccessCallDelegate(int statusCode, string responseText);

    public delegate void FailCallDelegate(NetworkError error);
}
