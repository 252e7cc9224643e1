namespace Valvador.Http
{
    public static class HttpRequestFactory
    {
        /// <summary>
        /// Makes a request for this platform; Android's is the only one there is. data is the body
        /// to send, or null for none. Nothing is sent until DownloadTo.
        /// </summary>
        public static HttpRequest Open(string method, string url, byte[] data)
        {
            HttpRequest request = new AndroidHttpRequest(method, url);
            request.RequestData = data;
            return request;
        }
    }
}
