namespace Zenletia.Model
{
	/// <summary>
	/// The body of every answer of the game server.
	/// </summary>
	public class ApiResponse
	{
		public Result result { get; set; }
	}
}
