// Replacement for I2 Localization (not its code): the Localize component, which names the term
// (and secondary term, e.g. a font) of the label on its object. Only the terms are kept: applying
// them to a UILabel would tie this assembly's I2 part to the NGUI replacement, so the game's own
// calls set the label text (it sets Term and the text together, e.g. SceneMover, BattleTutorialUI).
using UnityEngine;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		[SerializeField] string mTerm = "";
		[SerializeField] string mTermSecondary = "";

		public string Term { get { return mTerm; } set { mTerm = value; } }

		public string SecondaryTerm { get { return mTermSecondary; } set { mTermSecondary = value; } }
	}
}
