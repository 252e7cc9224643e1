namespace Valvador.Http
{
    public static class HttpRequestStatesExtensions
    {
        /// <summary>
        /// True for the states a request ends in: Done, Error, Aborted and TimedOut.
        /// </summary>
        public static bool IsFinal(this HttpRequestStates state)
        {
            return state == HttpRequestStates.Done
                || state == HttpRequestStates.Error
                || state == HttpRequestStates.Aborted
                || state == HttpRequestStates.TimedOut;
        }
    }
}
