// Replacement for I2 Localization (not its code): the Localize component, which names the term
// (and secondary term, e.g. a font) of the label on its object. Setting the term shows its text on
// the UILabel of the object, as I2 does (the game sets only Term, e.g. IngameChestBossBonusPieceLayer);
// the secondary term is only kept.
using UnityEngine;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		[SerializeField] string mTerm = "";
		[SerializeField] string mTermSecondary = "";

		public string Term { get { return mTerm; } set { mTerm = value; OnLocalize(); } }

		public string SecondaryTerm { get { return mTermSecondary; } set { mTermSecondary = value; } }

		void OnLocalize()
		{
			UILabel label = GetComponent<UILabel>();
			if (label != null && !string.IsNullOrEmpty(mTerm)) label.text = ScriptLocalization.Get(mTerm);
		}
	}
}
