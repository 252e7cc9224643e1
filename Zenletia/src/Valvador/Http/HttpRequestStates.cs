namespace Valvador.Http
{
    /// <summary>
    /// Where an HttpRequest is. It moves forward only: Idle, Sending, Sent, Receiving, then one of
    /// the final states Done, Error, Aborted or TimedOut, after which nothing changes.
    /// </summary>
    public enum HttpRequestStates
    {
        /// <summary>Made but not started.</summary>
        Idle,
        /// <summary>Started; the request is being sent.</summary>
        Sending,
        /// <summary>Sent; waiting for the response headers.</summary>
        Sent,
        /// <summary>Headers arrived; the body is coming in.</summary>
        Receiving,
        /// <summary>The whole response arrived (any status code).</summary>
        Done,
        /// <summary>The platform reported a failure; see HttpRequest.Exception.</summary>
        Error,
        /// <summary>Stopped by the caller before it ended.</summary>
        Aborted,
        /// <summary>Nothing arrived for HttpRequest.Timeout milliseconds.</summary>
        TimedOut,
    }
}
