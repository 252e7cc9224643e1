/*
 * Steps the player through a nine-page battle tutorial, each page a texture from the battle asset
 * bundle plus a localized message keyed by the 1-based page number. Init must run first to find
 * the widgets and load page 1. Show opens the panel and records in PlayerPrefs that the tutorial
 * has been seen. Next and Back move the page and reposition the buttons, and closing resets to
 * page 1 and invokes the callback given to Show.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenletia.Support;
using I2.Loc;

namespace Zenletia.Battle
{
	public class BattleTutorialUI : MonoBehaviour
	{
		private UITexture UT_Contents;
		private UILabel UL_Message;
		private GameObject GO_CloseBtn;
		private GameObject GO_BackBtn;
		private GameObject GO_NextBtn;
		private UILabel UL_NextBtn;

		/// <summary>
		/// 1-based to match the dictionary keys; valid pages run from 1 to
		/// tutorialContentsDic.Count.
		/// </summary>
		private int tutorialIndex = 1;
		private System.Action CBClose;

		/// <summary>
		/// Maps page number to texture name; pages 1 and 2, and pages 6 and 7, each reuse one
		/// texture with different messages.
		/// </summary>
		private Dictionary<int, string> tutorialContentsDic = new Dictionary<int, string>(){
			{1,  "vs_tuto_01"},
			{2,  "vs_tuto_01"},
			{3,  "vs_tuto_02"},
			{4,  "vs_tuto_03"},
			{5,  "vs_tuto_04"},
			{6,  "vs_tuto_05"},
			{7,  "vs_tuto_05"},
			{8,  "vs_tuto_06"},
			{9,  "vs_tuto_07"}};

		public void Init()
		{
			GetRefObject();

			SetTurotialContent(tutorialContentsDic[tutorialIndex], ScriptLocalization.Get("Text.Tutorial.Battle." + tutorialIndex.ToString()));
			InitButton(IsFirstView());
		}

		/// <summary>
		/// On the first view the close button is hidden, so leaving means paging past the last
		/// page.
		/// </summary>
		private void InitButton(bool isFirstView)
		{
			GO_CloseBtn.SetActive(!isFirstView);
			GO_BackBtn.SetActive(false);
			GO_NextBtn.transform.localPosition = new Vector3(0, 120, 0);
		}

		public bool IsFirstView()
		{
			// True while the stored flag is still the default 0; Show writes 1.
			return PlayerPrefs.GetInt("Battle.Tutorial", 0) == 0 ? true : false;
		}

		public void Show(System.Action CB)
		{
			CBClose = CB;

			this.gameObject.SetActive(true);
			SetTutorialScript(tutorialIndex);
	
			PlayerPrefs.SetInt("Battle.Tutorial", 1);
		}

		private void GetRefObject()
		{
			UT_Contents = transform.Find("Contents").GetComponent<UITexture>();
			UL_Message = transform.Find("Contents/Message").GetComponent<UILabel>();
			GO_CloseBtn = transform.Find("Top/Close").gameObject;
			GO_BackBtn = transform.Find("Bottom/Back").gameObject;
			GO_NextBtn = transform.Find("Bottom/Next").gameObject;
			UL_NextBtn = transform.Find("Bottom/Next/Text").GetComponent<UILabel>();

			UL_NextBtn.transform.GetComponent<Localize>().Term = "Text.Button.Next";
			UL_NextBtn.transform.GetComponent<Localize>().SecondaryTerm = "Font.Bold";
		}

		public void CloseTutorial()
		{
			this.gameObject.SetActive(false);
			tutorialIndex = 1;
			SetTutorialScript(tutorialIndex);
			// Passing false here makes the close button visible for later openings.
			InitButton(false);

			if (CBClose != null) CBClose();
		}

		private void BackTutorial()
		{
			tutorialIndex--;
			SetTutorialScript(tutorialIndex);

			if (tutorialIndex == 1) {
				GO_BackBtn.SetActive(false);
				UL_NextBtn.text = ScriptLocalization.Get("Text.Button.Next");
				GO_NextBtn.transform.localPosition = new Vector3(0, 120, 0);
			} else {
				GO_BackBtn.SetActive(true);
				UL_NextBtn.text = ScriptLocalization.Get("Text.Button.Next");
				GO_NextBtn.transform.localPosition = new Vector3(150, 120, 0);
			}
		}

		private void NextTutorial()
		{
			tutorialIndex++;

			// Stepping past the last page closes the tutorial rather than looking up a key that
			// does not exist.
			if (tutorialIndex > tutorialContentsDic.Count) {
				CloseTutorial();
				return;
			}
			SetTutorialScript(tutorialIndex);

			// The last page centres Next at x 0, hides Back and relabels Next as OK, so the next
			// press closes.
			if (tutorialIndex == tutorialContentsDic.Count) {
				GO_BackBtn.SetActive(false);
				GO_NextBtn.transform.localPosition = new Vector3(0, 120, 0);
				UL_NextBtn.text = ScriptLocalization.Get("Text.Button.Ok");
			} else {
				GO_BackBtn.SetActive(true);
				GO_NextBtn.transform.localPosition = new Vector3(150, 120, 0);
			}
		}

		private void SetTutorialScript(int index)
		{
			SetTurotialContent(tutorialContentsDic[index], ScriptLocalization.Get("Text.Tutorial.Battle." + index.ToString()));
		}

		private void SetTurotialContent(string name, string message)
		{
			var localizeName = name;

			// vs_tuto_03 and vs_tuto_04 are loaded under their own names; every other texture goes
			// through the localized texture name.
			if (name != "vs_tuto_03" && name != "vs_tuto_04") {
				localizeName = ZenleTiaUtils.GetLocalizeTextureName(name);
			}		

			UT_Contents.mainTexture = AssetBundleManager.instance.LoadFrom<Texture>("battle", localizeName, true);
			UL_Message.text = message;
		}
	}
}
