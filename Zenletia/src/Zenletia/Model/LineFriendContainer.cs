/*
 * Pairs a list of LineUser entries with start, count and total integers; nothing here keeps count
 * equal to the list's length.
 */
using System.Collections.Generic;

namespace Zenletia.Model {
	public class LineFriendContainer {
		public int start { get; set; }
		public int count { get; set; }
		public int total { get; set; }
		public List<LineUser> lineFriends { get; set; }
	}
}
