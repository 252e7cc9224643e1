using I2.Loc;
using UnityEngine;
using Zenletia.Model;
using Zenletia.World;

namespace Zenletia.Game {
	/// <summary>
	/// The reward of a treasure piece (ResultManager hands the TreasurePieceResult): its pet, or
	/// else its goods, shown by the GetItemPopup inside this layer.
	/// </summary>
	public class IngameChestRewardLayer : ResultStepLayer {

		public GameObject pet;
		public UILabel petName;
		public UITexture petIcon;

		public override void Initialize(params object[] param) {
			base.Initialize(param);

			TreasurePieceResult piece = (TreasurePieceResult)param[0];
			pet.SetActive(piece.rewardPet >= 0);
			if (piece.rewardPet >= 0) {
				Pet info = PetInspector.instance.GetPetInfo(piece.rewardPet, true);
				petName.text = ScriptLocalization.Get("Text.Pet." + info.num + ".Name");
				petIcon.mainTexture = PetInspector.instance.GetTextureLarge(info.petString);
			}
			GetComponentInChildren<GetItemPopup>().ShowPopup(piece.rewardPet >= 0 ? null : piece.rewardGood);
		}
	}
}
