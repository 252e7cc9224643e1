/*
 * Gives access to pets by code or by index, refreshes them with an optional grade list, and sorts
 * them by PetSortType.
 */
using Zenletia.Model;
using System.Collections.Generic;

namespace Zenletia.World.PetShop
{
	public interface IPetInfoList
	{
		int PetCount { get; }
		int UserPetCount { get; }

		PetInfo FindPet( int petCode );
		PetInfo FindPetByIndex( int index );

		void RefreshData( List<PET_GRADE> limitGradeList = null );
		bool Sort( PetSortType sortType, bool isSelectLayer = false );
	}
}
