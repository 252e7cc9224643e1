/*
 * Holds one ranking entry: rank, score, clear grade, the related GameFriend, a mine flag and a pet
 * code.
 */
namespace Zenletia.Model {
	public class Ranking {
		public int rank { get; set; }
		public int score { get; set; }
		public int clearGrade { get; set; }
		public GameFriend gameFriend { get; set; }
		public bool mine { get; set; }
		public int petCode { get; set; }
		/// <summary>
		/// A plain field, unlike the properties above, explicitly starting false.
		/// </summary>
		public bool isDormant = false;
	}
}
