namespace Zenletia.Support
{
	/// <summary>
	/// Why an API call failed: the server was not reached, or its answer was an error or unreadable.
	/// </summary>
	public enum ApiErrorType
	{
		NETWORK_ERROR,
		SERVER_ERROR,
	}
}
