/*
 * Contract for a pet shop sub-screen: Init gives it the pet list and the owning PetShopLayer, and
 * it can then be shown, hidden and refreshed.
 */
using System;

namespace Zenletia.World.PetShop
{
	public interface Layer
	{
		void Init( IPetInfoList petInfoList, PetShopLayer petShopLayer, Action<bool> onEnd );
		void ShowLayer();
		void LayerHide();
		void HideTooltips();
		void RefreshList();
	}
}
