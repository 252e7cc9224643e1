/*
 * Builds and serves the game's pet catalogue. Initialize turns pet and skill metadata maps into
 * Pet objects indexed by code, and sorts them into normal, premium and super-premium pools by
 * grade. Lookups then answer from that map, falling back to a freshly built dummy pet when a code
 * is unknown. Slot queries read the local user's owned and equipped pets, where slot 0 is the
 * world slot and slots 1 to 3 are battle slots. Texture getters join a pet name and a size suffix
 * into an asset key and cache each loaded texture under that key. The instance property has to be
 * read before Initialize, because it runs _init, which creates the lists and cache that Initialize
 * clears.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Zenletia.Support;
using Zenletia.Model;

public class PetInspector{
#region For Singleton Instance
	/// <summary>
	/// Lazily creates the shared instance; _init runs on every access but does work only the first
	/// time, guarded by _initialized.
	/// </summary>
	public static PetInspector instance
	{
		get
		{
			if(_instance == null){
				_instance = new PetInspector();
			}

			_instance._init();
			return _instance;
		}
	}
#endregion //For Singleton Instance

#region For Instance Parameter Communication
	// For Instance Parameter Communication
	public string petHash
	{
		get{return _petHash;}
	}

	/// <summary>
	/// The spin, summon-type and bonus-platinum values below are plain stored state; nothing in
	/// this class reads or writes them except these accessors.
	/// </summary>
	public bool petNormalSpinAllMax
	{
		get{ return _petNormalSpinAllMax; }
		set{ _petNormalSpinAllMax = value; }
	}

	public bool petPremiumSpinAllMax
	{
		get{ return _petPremiumSpinAllMax; }
		set{ _petPremiumSpinAllMax = value; }
	}

	public bool petSuperPremiumSpinAllMax
	{
		get{ return _petSuperPremiumSpinAllMax; }
		set{ _petSuperPremiumSpinAllMax = value; }
	}

	public PetSummonType petPremiumSummonType
	{
		get{ return _petPremiumSummonType; }
		set{ _petPremiumSummonType = value; }
	}

	public PetSummonType petSuperPremiumSummonType
	{
		get{ return _petSuperPremiumSummonType; }
		set{ _petSuperPremiumSummonType = value; }
	}

	public int displayBonusPlatinumPetNums
	{
		get{ return _displayBonusPlatinumPetNums; }
		set{ _displayBonusPlatinumPetNums = value; }
	}

	public int bonusPlatinumPetNums
	{
		get{ return _bonusPlatinumPetNums; }
		set{ _bonusPlatinumPetNums = value; }
	}
#endregion //For Instance Parameter Communication

#region For Public Functions
	/// <summary>
	/// Rebuilds the catalogue from metadata keyed by pet name. If either map is null it returns
	/// before touching anything, so the previous catalogue and hash stay in place.
	/// </summary>
	public void Initialize(Dictionary<string, PetMeta> petMetas, Dictionary<string, PetSkillMeta> petSkillMetas, string petHashValue){
		if(petMetas == null || petSkillMetas == null){
			return;
		}
		
		_petHash = petHashValue;

		// All five collections are cleared first, so a second call replaces the catalogue rather
		// than merging into it.
		_petsMap.Clear();
		_petList.Clear ();
		_superPremiumPetList.Clear();
		_premiumPetList.Clear ();
		_normalPetList.Clear ();

		foreach (KeyValuePair<string, PetMeta> petMeta in petMetas)
		{
			int code = petMeta.Value.code;
			
			// When two metadata entries share a code, the one enumerated first is kept and later
			// ones are only logged.
			if (_petsMap.ContainsKey(code))
			{
				TLog.LogWarning("PetInspector> duplicated pet code: ", code.ToString());
				continue;
			}
			
			Pet pet = new Pet ();
			pet.num = code;
			pet.order = petMeta.Value.order;
			pet.petString = petMeta.Key;
			// _completePetInfo looks the pet up again by its name key, so grade, skills and dates
			// come from this same entry.
			_completePetInfo (pet, petMetas, petSkillMetas);
			_petList.Add (pet);
			
			_petsMap.Add(code, pet);
		}
		
		// Pools are chosen by comparing grade enum integer values, so one pet can land in several
		// pools. Premium and normal hold codes, while super-premium holds Pet objects.
		for(int i = 0; i < _petList.Count; ++i)
		{
			if((int)PET_GRADE.PLATINUM <= (int)_petList[i].grade && (int)_petList[i].grade <= (int)PET_GRADE.SILVER)
			{
				_premiumPetList.Add(_petList[i].num);
			}
			if((int)PET_GRADE.GOLD <= (int)_petList[i].grade && (int)_petList[i].grade <= (int)PET_GRADE.BRONZE)
			{
				_normalPetList.Add(_petList[i].num);
			}
			// Because && binds tighter than ||, this is the PLATINUM to GOLD range or, separately,
			// an exact LEGEND match.
			if((int)PET_GRADE.PLATINUM <= (int)_petList[i].grade && (int)_petList[i].grade <= (int)PET_GRADE.GOLD
			   || _petList[i].grade == PET_GRADE.LEGEND)
			{
				_superPremiumPetList.Add(_petList[i]);
			}
		}
		
		TLog.LogFormat("PetInspector> refresh data... total: {0}, normal: {1}, premium: {2}, superPremium: {3}, hash: {4}", _petList.Count.ToString(), _normalPetList.Count.ToString(), _premiumPetList.Count.ToString(), _superPremiumPetList.Count.ToString(), petHashValue);
	}
	
	/// <summary>
	/// These return the live lists, not copies, so callers see them cleared and refilled by the
	/// next Initialize.
	/// </summary>
	public List<int> NormalPetList{ get { return _normalPetList; } }
	public List<int> PremiumPetList{ get { return _premiumPetList; } }
	public List<Pet> SuperPremiumPetList{ get { return _superPremiumPetList; } }
	
	/// <summary>
	/// 해당 유저가 펫 리스트를 반환한다.
	/// </summary>
	public List<Pet> GetPetList(){return _petList;}
	/// <summary>
	/// Returns null for an unknown code, unlike GetPetInfo, which substitutes a dummy by default.
	/// </summary>
	public Pet GetPetListByNum(int petCode){
		if(_petsMap.ContainsKey(petCode))
		{
			return _petsMap[petCode];
		}
		
		return null;
	}
	
	/// <summary>
	/// Each owned entry is mapped through GetPetInfo with dummies on, so a code missing from the
	/// catalogue shows up as a dummy pet and the result has one item per owned entry.
	/// </summary>
	public List<Pet> GetOwnedPetList(){
		List<Pet> ownedPets = new List<Pet>();
		for(int i=0; i<SingletonGameobject<LocalInfo>.instance.User.ownPets.Count; ++i){
			ownedPets.Add(GetPetInfo(SingletonGameobject<LocalInfo>.instance.User.ownPets[i].pet));
		}
		return ownedPets;
	}
	
	/// <summary>
	/// With useDummy true, this never returns null: an unknown code yields a new dummy pet with num
	/// -1 on each call.
	/// </summary>
	public Pet GetPetInfo(int num, bool useDummy=true){
		Pet ret = _GetPetInfo(num);
		
		if(ret != null){
			return ret;
		}else if(useDummy){
			return _getDummyPet();
		}else{
			return null;
		}
	}

	private Pet _GetPetInfo(int num){
		Pet ret;
		_petsMap.TryGetValue(num, out ret);
		return ret;
	}

	/// <summary>
	/// 펫 텍스쳐를 반환한다. (Large)
	/// </summary>
	/// <returns>The texture large.</returns>
	/// <param name="petName">Pet name.</param>
	public Texture GetTextureLarge(string petName){
		// Null and the dummy pet's name both map to the "default" art, so GetTextureLarge("dummy")
		// loads key "default_l"; each size getter below follows this pattern with its own suffix.
		if(petName == null || "dummy" == petName){
			petName = "default";
		}
		return _getTexture(petName+"_l");
	}

	/// <summary>
	/// Async counterpart of GetTextureLarge; onEnd runs before this returns when the key is already
	/// cached with a texture.
	/// </summary>
	public void GetTextureLargeByAsync(string petName, Action<Texture> onEnd){
		if(petName == null || "dummy" == petName){
			petName = "default";
		}
		_getTextureByAsync(petName+"_l", onEnd);
	}

	/// <summary>
	/// 펫 텍스쳐를 반환한다. (Medium)
	/// </summary>
	public Texture GetTextureMedium(string petName){
		if(petName == null || "dummy" == petName){
			petName = "default";
		}
		// The extra cast to Texture2D turns any non-2D texture into null.
		return _getTexture(petName+"_m") as Texture2D;
	}

	public void GetTextureMediumByAsync(string petName, Action<Texture> onEnd){
		if(petName == null || "dummy" == petName){
			petName = "default";
		}
		_getTextureByAsync(petName+"_m", onEnd);
	}

	/// <summary>
	/// 펫 텍스쳐를 반환한다. (Small)
	/// </summary>
	public Texture GetTextureSmall(string petName){
		if(petName == null || "dummy" == petName){
			petName = "default";
		}
		return _getTexture(petName+"_s");
	}

	public void GetTextureSmallByAsync(string petName, Action<Texture> onEnd){
		if(petName == null || "dummy" == petName){
			petName = "default";
		}
		_getTextureByAsync(petName+"_s", onEnd);
	}

	/// <summary>
	/// 펫 텍스쳐를 반환한다. (Silhouette)
	/// </summary>
	public Texture GetTextureSilhouette(string petName){
		if(petName == null || "dummy" == petName){
			petName = "default";
		}
		return _getTexture(petName+"_sh");
	}

	public void GetTextureSilhouetteByAsync(string petName, Action<Texture> onEnd){
		if(petName == null || "dummy" == petName){
			petName = "default";
		}
		_getTextureByAsync(petName+"_sh", onEnd);
	}

	/// <summary>
	/// 펫 텍스쳐를 반환한다. (VS)
	/// </summary>
	public Texture GetTextureVS(string petName, bool grayScale){
		// The grayscale copy is built only when the key is missing or its cached entry is null.
		Texture texture = GetTextureVS(petName);
		// The grayscale copy is cached under a key built from the raw petName, while its pixels
		// come from the defaulted VS texture; a null petName gives the key "_vs_grayscale".
		if(grayScale){
			string grayscaleKey = string.Format("{0}_vs_grayscale", petName);
			
			// If the source VS texture is missing, _createGrayscale returns null and that null
			// gets cached, so a later call builds it again.
			Texture t = _textures.ContainsKey(grayscaleKey) && null != _textures[grayscaleKey] ? _textures[grayscaleKey] : _createGrayscale(texture as Texture2D);
			if(!_textures.ContainsKey(grayscaleKey)){
				_textures.Add(grayscaleKey, t);
			}
			
			// A cached null is swapped for the value just computed, which may itself still be
			// null.
			if(null == _textures[grayscaleKey]){
				_textures.Remove(grayscaleKey);
				_textures.Add(grayscaleKey, t);
			}
			
			return _textures[grayscaleKey];
		}else{
			return texture;
		}
	}
	
	public Texture GetTextureVS(string petName){
		if(petName == null || "dummy" == petName){
			petName = "default";
		}
		return _getTexture(petName+"_vs");
	}

	/// <summary>
	/// 펫 텍스쳐를 반환한다. (Badge)
	/// </summary>
	public Texture GetTextureBadge(string petName){
		if(petName == null || "dummy" == petName){
			petName = "default";
		}
		return _getTexture(petName+"_b");
	}

	/// <summary>
	/// 펫 텍스쳐를 반환한다. (Skill)
	/// </summary>
	public Texture GetTextureSkill(string petName){
		if(petName == null || "dummy" == petName){
			// Skill art falls back to the "aguila" set instead of "default".
			petName = "aguila";
		}
		return _getTexture(petName+"_sk");
	}
	
	/// <summary>
	/// Scans battle slots 1 to 3 in order and returns the first filled pet code; the world slot 0
	/// is skipped, and -1 means every battle slot holds -1.
	/// </summary>
	public int GetMainPet()
	{
		for(int i = 1; i < activePets.Length; ++i)
		{
			if(activePets[i].pet != -1)
			{
				return activePets[i].pet;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// True only for the first filled battle slot, so a pet in slot 2 or 3 is not main while slot 1
	/// is filled.
	/// </summary>
	public bool IsMainPet(int nPetCode)
	{
		if(nPetCode == GetMainPet())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Unknown codes resolve to the BRONZE dummy pet, so they get the bronze background rather than
	/// null.
	/// </summary>
	public string GetGradeSpriteName(int num){
		Pet pet = GetPetInfo(num);
		if(pet == null){
			return null;
		}
		return GetGradeSpriteName(pet.grade);
	}

	/// <summary>
	/// Only the four metal grades have a background sprite; UNIQUE, LEGEND and any other grade
	/// return null.
	/// </summary>
	public string GetGradeSpriteName(PET_GRADE grade){
		switch(grade){
		case PET_GRADE.PLATINUM:
			return "psm_bg_plat";
		case PET_GRADE.GOLD:
			return "psm_bg_gold";
		case PET_GRADE.SILVER:
			return "psm_bg_silver";
		case PET_GRADE.BRONZE:
			return "psm_bg_bronze";
		case PET_GRADE.UNIQUE:
			return null;
		case PET_GRADE.LEGEND:
			return null;
		default:
			return null;
		}
	}
	
	/// <summary>
	/// Linear search of the user's owned pets by code; returns the first match, or null when
	/// nothing is owned or nothing matches.
	/// </summary>
	public UserPet GetUserPet(int petNum){
		List<UserPet> ownPets = SingletonGameobject<LocalInfo>.instance.User.ownPets;
		
		if(ownPets == null || ownPets.Count == 0){
			return null;
		}
		
		for(int i=0;i<ownPets.Count;++i){
			if(ownPets[i].pet == petNum) return ownPets[i];
		}

		return null;
	}

	/// <summary>
	/// Only slot 0, the world slot, is compared; the loop visits the other slots without checking
	/// them.
	/// </summary>
	public bool IsWorldSlotPet(int nPetCode)
	{
		for(int i = 0; i < activePets.Length; ++i)
		{
			if(i == 0)
			{
				if(activePets[i] != null && nPetCode == activePets[i].pet)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Checks slots 1 to 3 only. Empty slots hold -1, so passing -1 returns true whenever a battle
	/// slot is empty.
	/// </summary>
	public bool IsBattleSlotPet(int nPetCode)
	{
		for(int i = 0; i < activePets.Length; ++i)
		{
			if(0 < i)
			{
				if(activePets[i] != null && nPetCode == activePets[i].pet)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// An empty slot (pet -1) or a code missing from the catalogue yields a dummy pet; nSlot must
	/// be 0 to 3, the size of activePets.
	/// </summary>
	public Pet GetPetBySlotIndex(int nSlot, bool useDummy=true){
		useDummy = true;
		UserPet userPet = activePets[nSlot];
		if(userPet == null && useDummy){
			return _getDummyPet();
		}else if(userPet.pet == -1)
		{
			return _getDummyPet();
		}
		Pet pet = GetPetInfo(userPet.pet);
		if(pet == null && useDummy){
			return _getDummyPet();
		}
		else{
			return pet;
		}
	}

	/// <summary>
	/// Slot 1 is always available and slots 2 and 3 depend on the user's purchase flags. Any other
	/// number, including the world slot 0, returns false.
	/// </summary>
	public bool HasBattlePetSlot(int nSlot){
		switch(nSlot)
		{
		case 1:
			return true;
		case 2:
			return SingletonGameobject<LocalInfo>.instance.User.secondPetSlotPurchased;
		case 3:
			return SingletonGameobject<LocalInfo>.instance.User.thirdPetSlotPurchased;
		};
		
		return false;
	}
	
	/// <summary>
	/// Returns the slot index 0 to 3 holding this code. It returns -1 when the user owns no pets,
	/// the code is not in the catalogue, or no slot holds it.
	/// </summary>
	public int IndexOfPetSlot(int nPetCode)
	{
		User user = SingletonGameobject<LocalInfo>.instance.User;
		List<UserPet> userPets = user.ownPets;
		if(userPets == null || userPets.Count == 0)
		{
			return -1;
		}
		
		// Dummies are turned off here because a dummy has num -1, which would match an empty slot.
		Pet pet = instance.GetPetInfo(nPetCode, false);
		if(pet == null){
			return -1;
		}
		for(int i = 0; i < user.activePets.Length; ++i){
			if(pet.num == user.activePets[i].pet){
				return i;
			}
		}
		
		return -1;
	}
	
	public enum PetUsedType
	{
		None,
		Normal,
		Battle,
		Explore,
	}
	
	/// <summary>
	/// Slot 0 sets Normal, but the else branch still runs for it, so a world-slot pet also found in
	/// an explore slot ends as Explore with that slot number. Battle slots report their index 1 to
	/// 3; otherwise slotNumber keeps what FindExploreSlotNumber returned.
	/// </summary>
	public void GetPetUsedInfo(int petCode, out PetUsedType petUsedType, out int slotNumber)
	{
		petUsedType = PetUsedType.None;
		slotNumber = 0;

		int petSlot = IndexOfPetSlot(petCode);
		if(petSlot == 0)
		{
			petUsedType = PetUsedType.Normal;
		}

		if(0 < petSlot)
		{
			petUsedType = PetUsedType.Battle;
			slotNumber = petSlot;
		}
		else
		{
			ExploreInfo exploreInfo = SharedData.instance.exploreInfo;
			if(exploreInfo != null)
			{
				slotNumber = exploreInfo.FindExploreSlotNumber(petCode);
				if(0 < slotNumber)
				{
					petUsedType = PetUsedType.Explore;
				}
			}
		}
	}

	//**현제 장착중인 펫리스트 반환..
	public UserPet[] activePets{
		// The same four-element array is reused and refilled from the user's activePets on every
		// read, so a held reference changes on the next access. The user's array must hold at
		// least four entries.
		get{
			if(_userPets == null){
				_userPets = new UserPet[4];
			}
			
			User user = SingletonGameobject<LocalInfo>.instance.User;
			_userPets[0] = user.activePets[0];
			_userPets[1] = user.activePets[1];
			_userPets[2] = user.activePets[2];
			_userPets[3] = user.activePets[3];
			return _userPets;
		}
	}

	/// <summary>
	/// Any skill type whose enum value is above PVP_EXP_ENCOUNT counts as PvP; PVP_EXP_ENCOUNT
	/// itself and null return false.
	/// </summary>
	public bool IsPvpSkill(PetSkill skill){
		if(skill == null){
			return false;
		}
		
		if((int)PET_SKILL_TYPE.PVP_EXP_ENCOUNT < (int)skill.skillType){
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Skill strength is baseFactor + levelFactor × (level − 1); for example, base 1.5 and level
	/// factor 0.2 at level 5 give 1.5 + 0.2 × 4 = 2.3. A pet the user does not own is treated as
	/// level 1, so it gets baseFactor alone.
	/// </summary>
	public double GetPetSkillPoint(int nPetCode, int nSkillIndex, bool isBattleMode){
		Pet pet = GetPetInfo(nPetCode);
		
		if(pet == null){
			return 0;
		}
		
		UserPet userPet = GetUserPet(nPetCode);
		if(userPet == null){
			userPet = new UserPet(){
				level = 1
			};
		}
		
		PetSkill[] skills;
		if(isBattleMode){
			skills = pet.matchSkills;
		}else{
			skills = pet.petSkills;
		}
		
		// Indexes past the end and unfilled skill slots score 0 rather than throwing.
		if(skills == null || skills.Length == 0 || nSkillIndex >= skills.Length || skills[nSkillIndex] == null){
			return 0;
		}
		
		PetSkill skill = skills[nSkillIndex];
		return Convert.ToDouble(skill.baseFactor) + Convert.ToDouble(skill.levelFactor) * (userPet.level - 1);
	}

	/// <summary>
	/// Same formula as the index overload, but the skill is found by type; if several skills share
	/// the type, the loop keeps the last one.
	/// </summary>
	public double GetPetSkillPoint(int nPetCode, PET_SKILL_TYPE petSkillType, bool isBattleMode){
		Pet pet = GetPetInfo(nPetCode);
		
		if(pet == null){
			return 0;
		}
		
		UserPet userPet = GetUserPet(nPetCode);
		if(userPet == null){
			userPet = new UserPet(){
				level = 1
			};
		}
		
		PetSkill[] skills;
		if(isBattleMode){
			skills = pet.matchSkills;
		}else{
			skills = pet.petSkills;
		}

		if(skills == null || skills.Length == 0){
			return 0;
		}
		
		PetSkill findSkill = null;
		for(int i = 0; i < skills.Length; ++i){
			if(skills[i] != null && petSkillType == skills[i].skillType){
				findSkill = skills[i];
			}else{
				continue;
			}
		}
		
		if(findSkill == null){
			return 0;
		}
		
		return Convert.ToDouble(findSkill.baseFactor) + Convert.ToDouble(findSkill.levelFactor) * (userPet.level - 1);
	}

	public PetSkill[] GetPetSkills(int nPetCode, bool isBattleMode)
	{
		return GetPetSkills(nPetCode, isBattleMode, false);
	}

	/// <summary>
	/// A pet with no skills of the requested kind gets a new one-element array holding the dummy
	/// skill; otherwise the pet's own array is returned, not a copy.
	/// </summary>
	public PetSkill[] GetPetSkills(int nPetCode, bool isBattleMode, bool useDummy=true){
		Pet pet = GetPetInfo(nPetCode);
		
		useDummy = true;
		if(isBattleMode)
		{
			if(useDummy)
			{
				if(pet == null || pet.matchSkills == null || pet.matchSkills.Length == 0){
					return new PetSkill[]{_getDummySkill()};
				}
			}

			return pet.matchSkills;
		}
		else
		{
			if(useDummy)
			{
				if(pet == null || pet.petSkills == null || pet.petSkills.Length == 0){
					return new PetSkill[]{_getDummySkill()};
				}
			}
		}
		return pet.petSkills;
	}
	
	/// <summary>
	/// Ownership is tested by comparing the catalogue entry's petString against each owned pet's,
	/// not by code.
	/// </summary>
	public bool HasPet(int nPetCode)
	{
		Pet reqPet = this.GetPetInfo(nPetCode);
		List<Pet> ownPets = GetOwnedPetList();
		for(int i = 0; i < ownPets.Count; ++i)
		{
			if(ownPets[i].petString == reqPet.petString)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Collabo pets are listed only while currentMillis lies between startDtm and endDtm, both ends
	/// inclusive.
	/// </summary>
	public List<Pet> GetCollaboPets()
	{
		List<Pet> collaboPets = new List<Pet>();
		for(int i = 0; i < _petList.Count; ++i)
		{
			if(_petList[i].type == PET_TYPE.COLLABO
					&& _petList[i].startDtm <= SharedData.instance.currentMillis
			    	&& SharedData.instance.currentMillis <= _petList[i].endDtm)
			{
				collaboPets.Add(_petList[i]);
			}
		}

		return collaboPets;
	}

	/// <summary>
	/// 현재 장착 중인 펫의 정보를 반환한다.
	/// </summary>
	/// <returns>장착 펫 정보. 없으면 null, 해당 펫은 기본적으로 비어 있을 수 있으니 null 체크 필수!</returns>
	public UserPet GetEquipPet()
	{
		// The world slot counts only when its active flag is set, whereas the battle pets below
		// skip that check.
		return GetActivePet(0, true);
	}

	/// <summary>
	/// 현재 배틀 슬롯에 장찯 중인 펫 정보를 반환한다.
	/// </summary>
	/// <returns>배틀슬롯 펫 정보. (인덱스 0번 : 첫번째 펫, 인덱스 1번 : 두번째, 인덱스 2번 : 세번째)</returns>
	public UserPet[] GetBattlePets()
	{
		return new UserPet[]{GetActivePet(1, false),
							GetActivePet(2, false),
							GetActivePet(3, false)};
	}

	/// <summary>
	/// Returns null for a negative or out-of-range index, an empty slot (pet below 0), or an
	/// inactive pet when checkActive is set.
	/// </summary>
	private UserPet GetActivePet(int petIndex, bool checkActive=true){
		if(petIndex >= 0){
			UserPet[] userActivePets = SingletonGameobject<LocalInfo>.instance.User.activePets;
			if(userActivePets != null && petIndex < userActivePets.Length){
				UserPet userPet = userActivePets[petIndex];
				if(userPet.pet >= 0){
					if(checkActive && !userPet.active){
						return null;
					}
					return userPet;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 실제로 존재하지 않는 펫 스킬 정보
	/// </summary>
	/// <returns>펫이 없을 때, 리턴해주는 펫 스킬 정보</returns>
	private PetSkill _getDummySkill(){
		// A new object is built on each call, so changes to one copy never reach another.
		return new PetSkill(){
			skillType = PET_SKILL_TYPE.NONE,
			name = "dummy",
			baseFactor = 1,
			levelFactor = 1,
			description = "Text.Pet.Skill.DUMMY",
			spriteName = "prep_pet_inc_01"
		};
	}

	/// <summary>
	/// petString "dummy" is what the texture getters map to default art, and num -1 matches the
	/// empty-slot marker.
	/// </summary>
	private Pet _getDummyPet(){
		return new Pet(){
			grade = PET_GRADE.BRONZE,
			petString = "dummy",
			num = -1,
			petSkills = new PetSkill[]{
				new PetSkill(){
					skillType = PET_SKILL_TYPE.NONE,
					name = "dummy",
					spriteName = "prep_pet_inc_01",
					description = "Text.Pet.Skill.DUMMY",
					baseFactor = 1,
					levelFactor = 1
				}
			},
			matchSkills = new PetSkill[]{
				new PetSkill(){
					skillType = PET_SKILL_TYPE.NONE,
					name = "dummy",
					spriteName = "prep_pet_inc_01",
					description = "Text.Pet.Skill.DUMMY",
					baseFactor = 1,
					levelFactor = 1
				}
			},
			order = 0,
			acqusitions = new PET_ACQUSITION[1],
			type = PET_TYPE.NORMAL,
			startDtm = -1L,
			endDtm = -1L
		};
	}

	/// <summary>
	/// Loads a missing key into the cache. A cached null from an earlier failed load is dropped and
	/// loaded again, so a failure is retried on the next call.
	/// </summary>
	private Texture _getTexture(string key){
		if(!_textures.ContainsKey(key)){
			_textures.Add(key, AssetBundleManager.instance.LoadFrom<Texture>("pet", key, true));
		}
		
		if(null == _textures[key]){
			_textures.Remove(key);
			_textures.Add(key, AssetBundleManager.instance.LoadFrom<Texture>("pet", key, true));
		}
		return _textures[key];
	}

	/// <summary>
	/// A non-null cached texture is handed to onEnd at once. Otherwise the async load result, even
	/// null, overwrites the cache entry before onEnd runs.
	/// </summary>
	private void _getTextureByAsync(string key, Action<Texture> onEnd){
		Texture texture;
		if(_textures.TryGetValue(key, out texture) && texture != null){
			if(onEnd != null){
				onEnd(texture);
			}
			return;
		}
		
		AssetBundleManager.instance.LoadFileAsync<Texture>("pet", key, (Texture recvTex)=>{
			_textures[key] = recvTex;
			
			if(onEnd != null){
				onEnd(recvTex);
			}
		});
	}
	
	/// <summary>
	/// Builds a new texture, leaving the original untouched, with each pixel replaced by its
	/// grayscale value and the alpha kept; GetPixels needs a readable source texture.
	/// </summary>
	private Texture2D _createGrayscale(Texture2D originalTexture)
	{
		if(null == originalTexture){
			return null;
		}
		
		Texture2D superNewTexture = new Texture2D(originalTexture.width, originalTexture.height);
		
		Color[] colors = originalTexture.GetPixels();
		float grayscale;
		
		for(int i = 0; i < colors.Length; ++i)
		{
			grayscale = colors[i].grayscale;
			colors[i] = new Color(grayscale, grayscale, grayscale, colors[i].a);
		}
		
		superNewTexture.SetPixels(colors);
		superNewTexture.Apply();
		
		return superNewTexture;
	}
	
	/// <summary>
	/// Runs on every instance access but allocates only once; _petsMap is created by its field
	/// initializer instead, so it exists even without this call.
	/// </summary>
	private void _init()
	{
		if(_initialized)
		{
			return;
		}
		_petList = new List<Pet>();
		_superPremiumPetList = new List<Pet>();
		_premiumPetList = new List<int>();
		_normalPetList = new List<int>();
		_textures = new Dictionary<string, Texture>();

		_initialized = true;
	}

	/// <summary>
	/// If the pet's metadata cannot be found, the pet keeps default grade, type and dates and null
	/// skill arrays.
	/// </summary>
	private void _completePetInfo(Pet pet, Dictionary<string, PetMeta> petMetas, Dictionary<string, PetSkillMeta> petSkillMetas){
		PetMeta petMeta = _getPetMeta(petMetas, pet.petString);
		
		if(petMeta == null){
			return;
		}
		
		if(petMeta.skill != null){
			pet.petSkills = new PetSkill[petMeta.skill.Length];
		}
		else{
			pet.petSkills = new PetSkill[0];
		}
		
		if(petMeta.matchSkills != null){
			pet.matchSkills = new PetSkill[petMeta.matchSkills.Length];
		}
		else{
			pet.matchSkills = new PetSkill[0];
		}

		PetSkillMeta psm;
		pet.grade = petMeta.grade;
		for(int i = 0; i < pet.petSkills.Length; ++i)
		{
			// As in the match-skill loop below, a missing skill meta leaves a null entry.
			psm = _getPetSkillMeta(petSkillMetas, petMeta.skill[i].ToString());
			if(psm == null){
				continue;
			}
			pet.petSkills[i] = _adoptSkill(psm);
			// The skill's name is its id from the pet metadata, the same string used to look up
			// its skill metadata.
			pet.petSkills[i].name = petMeta.skill[i].ToString();
		}
		
		for(int i = 0; i < pet.matchSkills.Length; ++i){
			psm = _getPetSkillMeta(petSkillMetas, petMeta.matchSkills[i].ToString());
			if(psm == null){
				continue;
			}
			
			pet.matchSkills[i] = _adoptSkill(psm);
			pet.matchSkills[i].name = petMeta.matchSkills[i].ToString();
		}
		pet.type = petMeta.type;
		pet.acqusitions = petMeta.acqusitions;
		pet.startDtm = petMeta.startDtm;
		pet.endDtm = petMeta.endDtm;
	}

	/// <summary>
	/// Copies type and factors from the metadata and picks a localization key by type. Types with
	/// no case here keep a null description, and every skill gets the same sprite.
	/// </summary>
	private PetSkill _adoptSkill(PetSkillMeta psm){
		PetSkill ret = new PetSkill ();
		ret.baseFactor = psm.baseFactor;
		ret.skillType = psm.skillType;
		ret.levelFactor = psm.levelFactor;
		ret.spriteName = "prep_pet_inc_01";

		switch(ret.skillType){
			case PET_SKILL_TYPE.GOLD_BONUS:{ // 돈 버는 배율
				ret.description = "Text.Pet.Skill.Coin.Bonus";
			}break;
			case PET_SKILL_TYPE.SCORE_UP:{
				ret.description = "Text.Pet.Skill.Score.Bonus";
			}break;
			case PET_SKILL_TYPE.TIME_UP:{
				ret.description = "Text.Pet.Skill.Time.Bonus";
			}break;
			case PET_SKILL_TYPE.HINT_UP:{
				ret.description = "Text.Pet.Skill.Hint.Bonus";
			}break;
			case PET_SKILL_TYPE.R_BONUS:{
				ret.description = "Text.Pet.Skill.Destroy.Bonus";
			}break;
			case PET_SKILL_TYPE.HAMMER_UP:{
				ret.description = "Text.Pet.Skill.CreateHammer.Bonus";
			}break;
			case PET_SKILL_TYPE.HINT_CREATE_UP:{
				ret.description = "Text.Pet.Skill.CreateHint.Bonus";
			}break;
			case PET_SKILL_TYPE.SHUFFLE_CREATE_UP:{
				ret.description = "Text.Pet.Skill.CreateShuffle.Bonus";
			}break;
			case PET_SKILL_TYPE.PVP_EXP_ENCOUNT:{
				ret.description = "Text.Pet.Skill.PVP_EXP";
			}break;
			case PET_SKILL_TYPE.PVP_COMBO_UP:{
				ret.description = "Text.Pet.Skill.PVP_COMBO";
			}break;
			case PET_SKILL_TYPE.PVP_CREATE_LIKE_MATCH:{
				ret.description = "Text.Pet.Skill.PVP_CREATE_HINT";
			}break;
			case PET_SKILL_TYPE.PVP_ATTACK_BOMBUP:{
				ret.description = "Text.Pet.Skill.PVP_BOMB_ATTACK";
			}break;
			case PET_SKILL_TYPE.PVP_ATTACK_NPCUP:{
				ret.description = "Text.Pet.Skill.PVP_NPC_ATTACK";
			}break;
			case PET_SKILL_TYPE.COLLABO_HINT_CREATE:{
				ret.description = "Text.Pet.Skill.COLLABO_HINT";
			}break;
			case PET_SKILL_TYPE.PVP_TUTU_BLOCK:{
				ret.description = "Text.Pet.Skill.PVP_TUTU_BLOCK";
			}break;
			case PET_SKILL_TYPE.SKULL_BLOCK_UP:{
				ret.description = "Text.Pet.Skill.BLINKING_BLOCK";
			}break;
			case PET_SKILL_TYPE.TREASURE_BLOCK_UP:{
				ret.description = "Text.Pet.Skill.TREASURE";
			}break;
		}
		
		return ret;
	}

	private PetSkillMeta _getPetSkillMeta(Dictionary<string, PetSkillMeta> petSkillMetas, string skillNum){
		PetSkillMeta ret;
		petSkillMetas.TryGetValue(skillNum, out ret);
		return ret;
	}
	
	private PetMeta _getPetMeta(Dictionary<string, PetMeta> petMetas, string petName){
		PetMeta ret;
		petMetas.TryGetValue(petName, out ret);
		return ret;
	}
#endregion //For Public Functions
	
#region Privates
	private static PetInspector _instance;

	private string _petHash;

	private List<Pet> _petList;
	private List<int> _normalPetList;
	private List<int> _premiumPetList;
	private List<Pet> _superPremiumPetList;
	
	private bool _initialized = false;
	
	/// <summary>
	/// 펫 텍스쳐 캐시. (텍스쳐 로드는 부하도 크고, 언로드는 무게도 크다!)
	/// </summary>
	private Dictionary<string, Texture> _textures{get; set;}

	/// <summary>
	/// Pets keyed by code serve all lookups, while _petList keeps the order in which Initialize
	/// added them.
	/// </summary>
	private Dictionary<int, Pet> _petsMap = new Dictionary<int, Pet>();
	/// <summary>
	/// Backing array for activePets, reused across reads.
	/// </summary>
	private UserPet[] _userPets;

	private bool _petNormalSpinAllMax;
	private bool _petPremiumSpinAllMax;
	private bool _petSuperPremiumSpinAllMax;

	private PetSummonType _petPremiumSummonType;
	private PetSummonType _petSuperPremiumSummonType;

	private int _displayBonusPlatinumPetNums;
	private int _bonusPlatinumPetNums;

	/// <summary>
	/// 기본 펫 생성자
	/// </summary>
	public PetInspector(){
	}
#endregion //Privates
}
