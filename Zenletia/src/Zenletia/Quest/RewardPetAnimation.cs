/*
 * Shows a reward pet by filling in its grade, localized name and large icon, then marking it as
 * new or as a power-up. ShowPet must store rewardPetNum before CheckAlreadyOwned, because
 * CheckAlreadyOwned and GetUserPet match it against the local user's ownPets. The chosen label
 * bounces in, a sound is picked by grade, and the skill panel is filled.
 */
using UnityEngine;
using Zenletia.Model;
using Zenletia.World;
using Zenletia.Support;

namespace Zenletia.Quest
{
	public class RewardPetAnimation : MonoBehaviour 
	{
	    public UISprite grade;
	    public UILabel name;
		public UITexture petIcon;
		public UILabel newPetLabel;
		public UILabel powerUpLabel;

		public GameObject backgroundStar;
		public GameObject effectNewPet;
	    public GameObject effectPowerUp;
	    public GameObject clear;

		public PetSkillDescriptionPanel panelSkills;

		private int rewardPetNum = -1;

		public void ShowPet(int petNum)
		{
			gameObject.SetActive(true);

			var pet = PetInspector.instance.GetPetInfo(petNum, true);
			rewardPetNum = petNum;
			grade.spriteName = PetInspector.instance.GetGradeSpriteName(petNum);
			name.text = I2.Loc.ScriptLocalization.Get("Text.Pet."+ pet.num +".Name");
			petIcon.mainTexture = PetInspector.instance.GetTextureLarge(pet.petString);

			var alreadyOwned = CheckAlreadyOwned();

			UILabel scaleUpLabel;
			if(alreadyOwned) {
				newPetLabel.gameObject.SetActive(false);
				powerUpLabel.gameObject.SetActive(true);
				effectNewPet.SetActive(false);

				scaleUpLabel = powerUpLabel;
			} else {
				newPetLabel.gameObject.SetActive(true);
				powerUpLabel.gameObject.SetActive(false);
				effectNewPet.SetActive(true);

				scaleUpLabel = newPetLabel;
				// Only new pets scale up their icon, using the TweenScale already on it.
				petIcon.GetComponent<TweenScale>().PlayForward();
			}

			if(scaleUpLabel != null) {
				// A fresh TweenScale is added on each call, shrinking the label from double size
				// to normal over 0.9 seconds with a bounce.
				var tweenScale = scaleUpLabel.gameObject.AddComponent<TweenScale>();
				tweenScale.from = new Vector3(2, 2, 1);
				tweenScale.to = Vector3.one;
				tweenScale.duration = 0.9f;
				tweenScale.method = UITweener.Method.BounceIn;
				tweenScale.PlayForward();
			}

		    // サウンド再生
		    if (pet.grade == PET_GRADE.PLATINUM)
		    {
                SoundManager.instance.PlaySound("result_global_ranking", false);
		    }
            else
            {
                SoundManager.instance.PlaySound("se_buddygacha_result", false);
            }

			panelSkills.Init(pet.num, 3);
		}

		private UserPet GetUserPet()
		{
			foreach (var ownPet in SingletonGameobject<LocalInfo>.instance.User.ownPets) {
				if (ownPet.pet == rewardPetNum) {
					return ownPet;
				}
			}
			return null;
		}

		private bool CheckAlreadyOwned()
		{
			var ownPetList = SingletonGameobject<LocalInfo>.instance.User.ownPets;
			// A missing or empty list counts as new.
			if(ownPetList == null || ownPetList.Count == 0) {
				return false;
			}

			foreach(var ownPet in ownPetList) {
				if(ownPet.pet == rewardPetNum) {
					// An owned pet still at level 1 counts as new, so it gets the new-pet label
					// and effect.
					if(ownPet.level == 1) {
						return false;//レベルが1ならガチャに出た報酬だから
					} else {
						return true;
					}
				}
			}
			return false;
		}

		private void Close() {
		    clear.SetActive(false);
		}
	}
}
