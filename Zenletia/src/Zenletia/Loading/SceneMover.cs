/*
 * Runs the loading screen shown between scenes, then switches to the scene named in
 * SharedData.nextSceneName. Start picks what to display. For the Ingame scene it fills a panel
 * with the equipped pet, its skills and the three treasure slots; for other scenes it shows a
 * loading tip, or by chance a collaboration banner when a collaboration event has pets. Start also
 * sets a minimum on-screen time, then starts MoveScene either at once or from the callback handed
 * to SharedData.preloadApi. MoveScene loads the scene asynchronously and holds activation back
 * until both loading and that minimum time are done, while Update animates the Loading dots on the
 * pet panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zenletia;
using Zenletia.Extensions;
using Zenletia.Support;
using Zenletia.Model;

namespace Zenletia.Loading
{
    public class SceneMover : MonoBehaviour
    {

        public GameObject tipObject;
        public GameObject petObject;
		public GameObject tipImage;
		public UILabel tipLabel;

		private GameObject pandaDefault;
		private GameObject pandaCostume;

		/// <summary>
		/// Tip number to show when no collaboration banner is used; SelectTipAdventure picks it,
		/// and it names both a child of tipImage and the localization key
		/// Text.Loading.Tip.&lt;number&gt;.
		/// </summary>
		private int tipNum = 1;

		private System.Action<System.Action> preloadApi;
		/// <summary>
		/// Earliest Time.time at which MoveScene may activate the next scene; Start sets it before
		/// any preload work, so preload time counts toward this minimum.
		/// </summary>
		private float waitUntilTime;

		private bool isShowCollabo;
		private List<Zenletia.Model.Pet> collaboPets = null;
		/// <summary>
		/// Threshold for the collaboration roll in Start, compared with &lt;= against
		/// Random.Range(0, 100).
		/// </summary>
		private const int SHOW_COLLABO_PROBABLITY = 25;

        // Use this for initialization
        void Start()
        {
			TLog.Log("SceneMover start.. next scene: ", SharedData.instance.nextSceneName);

			// The roll only matters when the event is on and at least one collaboration pet
			// exists; Random.Range(0, 100) returns 0 to 99, so values 0 through 25 show the
			// banner, which is 26 of the 100 outcomes.
			if(SharedData.instance.collaboEventAvailable) {
				collaboPets = PetInspector.instance.GetCollaboPets();
				int randomProbablity = Random.Range(0, 100);
				if(collaboPets != null && collaboPets.Count > 0 && randomProbablity <= SHOW_COLLABO_PROBABLITY) {
					this.isShowCollabo = true;
				}
			}

            // Ingame gets the pet panel and a 2.5 second minimum; every other scene gets a tip and
            // 1 second, or 1.5 seconds when the collaboration banner is shown. The collaboration
            // flag has no effect on the Ingame path.
            if (SharedData.instance.nextSceneName == "Ingame")
            {
                ShowPet();
				this.waitUntilTime = Time.time + 2.5f;
            }
            else
            {
                ShowTip();
				this.waitUntilTime = Time.time + 1f;
				if(this.isShowCollabo) {
					this.waitUntilTime += 0.5f;
				}
            }

			// When a preload action is set, it receives a callback and the scene change starts
			// only once that callback runs; otherwise MoveScene starts right away.
			this.preloadApi = SharedData.instance.preloadApi;
			if(preloadApi != null) {
				preloadApi(() => {
					StartCoroutine(MoveScene());
				});
			} else {
				StartCoroutine(MoveScene());
			}
        }

        #region 팁
        private void ShowTip()
        {
            tipObject.SetActive(true);
            petObject.SetActive(false);
			this.SelectTip();
            this.ShowTipImage();
        }

		private void SelectTip() {
			this.SelectTipAdventure();
		}

		//모험 모드
		private void SelectTipAdventure() {
			// The tip queue lives in SharedData, so it carries over from one loading screen to the
			// next, and each tip is taken out once until the queue empties and is refilled.
			if(SharedData.instance.loadingTipList == null) {
				SharedData.instance.loadingTipList = new List<int>();
			}

			int activeStage = LocalInfo.instance.User.activeStage;

			//기본 튜토리얼 팁이 끝나기 전에는 진행순서에 따라 나옴
			if(activeStage <= 50) {
				// The queue is refilled with 1 to 7 whenever it is empty and read from the front,
				// so a player at stage 50 or below sees 1, 2, … 7, then 1 again.
				if(SharedData.instance.loadingTipList.Count == 0) {
					for(int i = 1; i <= 7; i ++) {
						SharedData.instance.loadingTipList.Add(i);
					}
				}

				if(SharedData.instance.loadingTipList.Count > 0) {
					this.tipNum = SharedData.instance.loadingTipList[0];
					SharedData.instance.loadingTipList.RemoveAt(0);
				}
			} else {
				// Past stage 50 the refill holds 8 to 23 except 19, fifteen tips, and one is
				// removed at a random index each time, so all fifteen appear once in random order
				// before any repeats. Entries left over from the 1 to 7 queue are drawn first,
				// because the refill only happens when the queue is empty.
				if(SharedData.instance.loadingTipList.Count == 0) {
					for(int i = 8; i <= 23; i ++) {
						if(i == 19) {
							continue;
						}
						SharedData.instance.loadingTipList.Add(i);
					}
				}

				int randomIndex = Random.Range(0, SharedData.instance.loadingTipList.Count);
				if(SharedData.instance.loadingTipList.Count > randomIndex) {
					this.tipNum = SharedData.instance.loadingTipList[randomIndex];
					SharedData.instance.loadingTipList.RemoveAt(randomIndex);
				}
			}
		}

		private void ShowTipImage() {
			if(this.isShowCollabo) {
				this.ShowTipCollabo();
			} else {
				int tempTipNum;
				// A tip number of 19 is swapped for a random tip; System.Random.Next(1, 18)
				// excludes its upper bound, giving 1 to 17.
				if(tipNum == 19) {
					System.Random r = new System.Random();
					tempTipNum = r.Next(1, 18);
				} else {
					tempTipNum = tipNum;
				}
				// Tip art is the child of tipImage named by the number, e.g. "5", activated
				// together with the Text.Loading.Tip.5 text.
				tipImage.transform.FindChild(tempTipNum.ToString()).gameObject.SetActive(true);
				this.tipLabel.text = I2.Loc.ScriptLocalization.Get("Text.Loading.Tip." + tempTipNum);
			}
		}

		private void ShowTipCollabo() {
			// Instantiates the Collabo prefab from the loading asset bundle under tipImage, placed
			// 150 units up, then fills its Pet, Name and Date children.
			GameObject collaboPrefab = AssetBundleManager.instance.LoadFrom<GameObject>("loading", "Collabo");
			GameObject tipTexts = NGUITools.AddChild(tipImage, collaboPrefab);
			tipTexts.transform.localPosition = new Vector3(0, 150, 0);

			// One collaboration pet is picked at random; the list is non-empty here because
			// isShowCollabo is set only when it has entries.
			int rand = UnityEngine.Random.Range(0, this.collaboPets.Count);
			Zenletia.Model.Pet collaboPet = this.collaboPets[rand];

			System.DateTime startDate = ZenleTiaUtils.JavaTimeStampToDateTime(collaboPet.startDtm);
			System.DateTime endDate = ZenleTiaUtils.JavaTimeStampToDateTime(collaboPet.endDtm);

			UITexture petSprite = tipTexts.transform.Find("Pet").GetComponent<UITexture>();
			UITexture petNameSprite = tipTexts.transform.Find("Name").GetComponent<UITexture>();

		    string textureName = string.Format("ui_loading_image_collabo_{0}", collaboPet.petString);
			// The name image uses a localized texture name, while the pet image uses the same
			// texture name for every language.
			string localizedName = ZenleTiaUtils.GetLocalizeTextureName(string.Format("ui_loading_text_collabo_{0}", collaboPet.petString));

			petSprite.mainTexture = AssetBundleManager.instance.LoadFrom<Texture>("loading", textureName);
			petNameSprite.mainTexture = AssetBundleManager.instance.LoadFrom<Texture>("loading", localizedName);

			UILabel dateLabel = tipTexts.transform.Find("Date").GetComponent<UILabel>();
			dateLabel.text = string.Format("{0}: {1} - {2}",
				I2.Loc.ScriptLocalization.Get("Text.Loading.Tip.Limited"),
				startDate.ToString("MM/dd"),
				endDate.ToString("MM/dd"));

			// The localized Collabo text is a format string whose {0} receives the pet's full name
			// from Text.Pet.<num>.FullName.
			this.tipLabel.text = string.Format(I2.Loc.ScriptLocalization.Get("Text.Loading.Tip.Collabo"), I2.Loc.ScriptLocalization.Get("Text.Pet." + collaboPet.num + ".FullName"));
		}
        #endregion

        IEnumerator MoveScene()
        {
            // One frame passes before LoadLevelPrevChange and another after it, before the
            // asynchronous load begins.
            yield return null;
			
			SingletonGameobject<MainController>.instance.LoadLevelPrevChange(SharedData.instance.nextSceneName);
		
            yield return null;

			var op = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SharedData.instance.nextSceneName);
            // With activation held back, Unity stops reporting progress at 0.9, so the loop waits
            // for that value rather than 1. It also waits until waitUntilTime so the loading
            // screen stays up for its minimum.
            op.allowSceneActivation = false;
						
			while(op.progress < 0.9f  || Time.time < waitUntilTime)
			{
				yield return null;
			}

			// Unused assets are unloaded and a garbage collection runs while the loading screen is
			// still up, just before the new scene may activate.
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			op.allowSceneActivation = true;
        }

        #region 펫, 보물 표시 
        void ShowPet()
        {
            tipObject.SetActive(false);
            petObject.SetActive(true);

			// Hides the generic Loading object found by absolute path, if present, because the pet
			// panel has its own loading label.
			Transform loading = transform.Find("/UI Root/SceneLoading/Loading");
			if (loading) loading.gameObject.SetActive(false);

			SetCostume ();
            InitializePetInfomation ();

			// Setting showLoading to 0 turns on the dots animation in Update. It must come after
			// InitializePetInfomation, which assigns loadingLabel. On the tip path it stays -1, so
			// the dots are never drawn there.
			this.showLoading = 0;
        }

		void SetCostume() {
			this.pandaCostume = petObject.transform.Find ("Bear/Costume").gameObject;
			this.pandaCostume.SetActive (true);

			CostumeInspector.instance.AttachCostumeObjectByMe (
				pandaCostume,
				"loading_panda",
				new Vector3 (0, -430, 0),
				new Vector3 (70, 70, 0)
				);
		}
        #endregion

		/// <summary>
		/// Dot counter for the Loading label: -1 means off, and 0 to 2 means the next text gets
		/// that many dots plus one.
		/// </summary>
		private int showLoading = -1;
		private float showLoadingTime;
		private bool playBearAnimation = false;
		private float playBearAnimationTime;
		private int[] zenletiaAnimationFlow = new int[8] {1, 2, 3, 2, 1, 4, 5, 4};
		private int zenletiaAnimationIndex = 0;
		private UILabel loadingLabel;
		private UISprite bearSprite;

		void Update() {
			if(this.showLoading >= 0 && Time.time >= this.showLoadingTime) {
				// Each step writes showLoading + 1 dots and then advances the counter 0 to 1, 1 to
				// 2, 2 to 0. The text therefore cycles through Loading., Loading.., Loading...
				// every 0.3 seconds.
				this.loadingLabel.text = "Loading" + new string('.', this.showLoading + 1);
				this.showLoading = ++ this.showLoading % 3;
				this.showLoadingTime = Time.time + 0.3f;
			}

			if(playBearAnimation && Time.time >= playBearAnimationTime) {
				this.bearSprite.spriteName = "treasure_loading_zenletia_" + (this.zenletiaAnimationFlow[this.zenletiaAnimationIndex]).ToString("D2");
				this.zenletiaAnimationIndex = (this.zenletiaAnimationIndex + 1) % this.zenletiaAnimationFlow.Length;
				this.playBearAnimationTime = Time.time + 0.07f;
			}
		}


        #region 펫 로딩팝업 정보 초기화

		/// <summary>
		/// Fills the Ingame panel: first the three treasure slots under Gem, then the single pet
		/// slot and skill box for the equipped pet.
		/// </summary>
		private void InitializePetInfomation() {
			Transform slotRoot = transform.Find ("/UI Root/SceneLoading/Pet");

			this.loadingLabel = slotRoot.Find ("Bear/text").GetComponent<UILabel> ();

			User user = LocalInfo.instance.User;
			UserTreasure[] userTreasures = user.activeTreasures;
			// Slot i+1 shows the i-th active treasure when the array is long enough, otherwise an
			// empty slot. Slots 2 and 3 stay locked until bought, and slot 1 is never locked. A
			// slot missing from the hierarchy is skipped.
			for (int i = 0; i < 3; ++i) {
				Transform slot = slotRoot.Find ("Gem/slot" + (i + 1));

				if (slot) {
					SetGemInfo (slot,
						userTreasures != null && userTreasures.Length > i ? userTreasures [i] : null,
						(i == 1 && user.secondTreasureSlotPurchased == false) || (i == 2 && user.thirdTreasureSlotPurchased == false)
					);
				}
			}

			UserPet[] userPets = user.activePets;

			slotRoot.Find ("PetSingle").gameObject.SetActive (true);
			Transform petSlot = slotRoot.Find ("PetSingle/slot1");
			// The equipped pet may be null, which SetPetInfo and SetPetSkillInfo both show as an
			// empty state.
			UserPet equipUserPet = PetInspector.instance.GetEquipPet ();
			SetPetInfo (petSlot, equipUserPet);
			SetPetSkillInfo (slotRoot.Find ("PetSingle/Information"), equipUserPet);
		}

        #region 펫 스킬 타입
        /// <summary>
        /// Shows either the pet's hint description or a row of icons for its other skills, and a
        /// prompt text when no pet is equipped.
        /// </summary>
        private void SetPetSkillInfo(Transform info, UserPet userPet)
        {
            GameObject blocks = info.Find("Box/Blocks").gameObject;
            GameObject coin = info.Find("Box/Blocks/Coin").gameObject;
            GameObject score = info.Find("Box/Blocks/Score").gameObject;
            GameObject time = info.Find("Box/Blocks/Time").gameObject;
            GameObject hint = info.Find("Box/Blocks/Hint").gameObject;
            GameObject shuffle = info.Find("Box/Blocks/Shuffle").gameObject;
            GameObject hammer = info.Find("Box/Blocks/Hammer").gameObject;
            GameObject treasure = info.Find("Box/Blocks/Treasure").gameObject;
            GameObject blink = info.Find("Box/Blocks/Blink").gameObject;
            UILabel skillText = info.Find("Box/Description").GetComponent<UILabel>();
            UIGrid grid = info.Find("Box/Blocks").GetComponent<UIGrid>();

            // All eight icons start hidden, so only the skills found below end up visible.
            coin.SetActive(false);
            score.SetActive(false);
            time.SetActive(false);
            hint.SetActive(false);
            shuffle.SetActive(false);
            hammer.SetActive(false);
            treasure.SetActive(false);
            blink.SetActive(false);

            if (userPet != null)
            {
                Pet petInfo = PetInspector.instance.GetPetInfo(userPet.pet, true);
                if (petInfo.petSkills != null)
                {
                    PetSkill hintSkill = null;
                    int useSkilCount = 0;

                    foreach (PetSkill petSkill in petInfo.petSkills)
                    {
                        if (petSkill == null)
                        {
                            continue;
                        }

                        // A HINT skill takes priority: its localized description is formatted with
                        // the pet's skill points and the loop stops. The icon row is then hidden
                        // below, even if earlier skills were already counted.
                        if (petSkill.skillType == PET_SKILL_TYPE.HINT)
                        {
                            hintSkill = petSkill;
                            skillText.gameObject.SetActive(true);
                            skillText.text = string.Format(I2.Loc.ScriptLocalization.Get(hintSkill.description), PetInspector.instance.GetPetSkillPoint(petInfo.num, petSkill.skillType, false));
                            break;
                        }

                        // Each recognised skill type turns on its icon and adds one to the count
                        // used for centring; other types are ignored.
                        if (petSkill.skillType == PET_SKILL_TYPE.COIN)
                        {
                            useSkilCount++;
                            coin.SetActive(true);
                        }
                        else if (petSkill.skillType == PET_SKILL_TYPE.SCORE)
                        {
                            useSkilCount++;
                            score.SetActive(true);
                        }
                        else if (petSkill.skillType == PET_SKILL_TYPE.TIME)
                        {
                            useSkilCount++;
                            time.SetActive(true);
                        }
                        else if (petSkill.skillType == PET_SKILL_TYPE.CREATE_HINT)
                        {
                            useSkilCount++;
                            hint.SetActive(true);
                        }
                        else if (petSkill.skillType == PET_SKILL_TYPE.CREATE_SHUFFLE)
                        {
                            useSkilCount++;
                            shuffle.SetActive(true);
                        }
                        else if (petSkill.skillType == PET_SKILL_TYPE.CREATE_HAMMER)
                        {
                            useSkilCount++;
                            hammer.SetActive(true);
                        }

                        switch (petSkill.skillType)
                        {
                            case PET_SKILL_TYPE.TREASURE:
                                useSkilCount++;
                                treasure.SetActive(true);
                                break;

                            case PET_SKILL_TYPE.BLINKING_BLOCK:
                                useSkilCount++;
                                blink.SetActive(true);
                                break;
                        }
                    }

                    // Shifts the row left 50 units for each icon beyond the first, e.g. 3 icons
                    // give x = -100 and 1 icon gives 0, with y fixed at -5.
                    if (hintSkill == null && useSkilCount > 0)
                    {
                        Vector3 localPos = blocks.transform.localPosition;
                        localPos.x = ((useSkilCount - 1) * -50.0f);
						localPos.y = -5;
                        blocks.transform.localPosition = localPos;
                    }

                    blocks.SetActive(hintSkill == null);
                }

                // Asks the UIGrid to lay out its now-visible children again.
                grid.repositionNow = true;
            }
            else
            {
                // With no equipped pet, only the description text is shown, at font size 28,
                // holding a localized prompt.
                skillText.gameObject.SetActive(true);
                skillText.fontSize = 28;
                skillText.text = I2.Loc.ScriptLocalization.Get("Text.Pet.Use.Description2");
            }

        }
        #endregion

        #region
        private void SetPetInfo(Transform slot, UserPet userPet)
        {
            GameObject petSlotNotEmpty = slot.Find("NotEmpty").gameObject;
            GameObject petSlotEmpty = slot.Find("Empty").gameObject;
            UITexture icon = slot.Find("NotEmpty/IconPet").GetComponent<UITexture>();
            UISprite upgradeLevel = slot.Find("NotEmpty/SpGrade").GetComponent<UISprite>();
            UISprite bg = slot.Find("NotEmpty/SpBG").gameObject.GetComponent<UISprite>();

            // A pet id below 0 counts as no pet, the same as a null entry.
            if (userPet != null && userPet.pet >= 0)
            {
                petSlotEmpty.SetActive(false);
                petSlotNotEmpty.SetActive(true);

                Pet pet = PetInspector.instance.GetPetInfo(userPet.pet, true);

                icon.mainTexture = PetInspector.instance.GetTextureMedium(pet.petString);
                icon.MakePixelPerfect();
				icon.gameObject.MakeObjectSlopping ();
                upgradeLevel.spriteName = PetInspector.instance.GetGradeSpriteName(pet.num);


                // Background frame by grade. UNIQUE and PLATINUM share one sprite, and a grade not
                // listed keeps the current sprite.
                switch (pet.grade)
                {
                    case PET_GRADE.UNIQUE: bg.spriteName = "pet_bd_p"; break;
                    case PET_GRADE.PLATINUM: bg.spriteName = "pet_bd_p"; break;
                    case PET_GRADE.GOLD: bg.spriteName = "pet_bd_g"; break;
                    case PET_GRADE.SILVER: bg.spriteName = "pet_bd_s"; break;
                    case PET_GRADE.BRONZE: bg.spriteName = "pet_bd_b"; break;
                    case PET_GRADE.LEGEND: bg.spriteName = "pet_bd_legend"; break;
                }
            }
            else
            {
                // An empty slot shows the Empty child over the unlock-back background.
                bg.spriteName = "pet_unlock_back_02";
                petSlotEmpty.SetActive(true);
                petSlotNotEmpty.SetActive(false);
            }
        }

        #endregion

        #region 보물

        private void SetGemInfo(Transform slot, UserTreasure userTreasure, bool locked)
        {
            GameObject box1 = slot.Find("SpActivatedBG1").gameObject;
            GameObject box2 = slot.Find("SpActivatedBG2").gameObject;
            GameObject lockSprite = slot.Find("SpLocked").gameObject;
            UITexture icon = slot.Find("Treasure").GetComponent<UITexture>();
            GameObject emptySprite = slot.Find("SpNotEquiped").gameObject;
            UILabel skillLabel = slot.Find("skill").GetComponent<UILabel>();

            // A treasure counts as equipped only with a non-empty treasureId; its id and level
            // select the effect, and the effect's skill type chooses the label key.
            if (userTreasure != null && !string.IsNullOrEmpty(userTreasure.treasureId))
            {
                icon.mainTexture = TreasureInspector.instance.GetTextureLarge(userTreasure.treasureId);
                icon.MakePixelPerfect();
                // The scale is set after MakePixelPerfect, which sizes the widget from the
                // texture, so the icon is drawn at 55 percent of that size.
                icon.transform.localScale = new Vector3(0.55f, 0.55f, 1.0f);
                box1.SetActive(true);
                box2.SetActive(true);
                emptySprite.SetActive(false);
                lockSprite.SetActive(false);

                string skillText = string.Empty;
                TreasureEffect effect = TreasureInspector.instance.GetTreasureEffect(userTreasure.treasureId, userTreasure.level);

                switch (effect.skillType)
                {
                    case TreasureSkillType.COIN:
                        {
                            skillText = "Text.Loading.PetSkill.Coin";
                        }
                        break;
                    case TreasureSkillType.EXP:
                        {
                            skillText = "Text.Loading.PetSkill.Exp";
                        }
                        break;
                    case TreasureSkillType.HEART:
                        {
                            skillText = "Text.Loading.PetSkill.Heart";
                        }
                        break;
                    case TreasureSkillType.SCORE:
                        {
                            skillText = "Text.Loading.PetSkill.Score";
                        }
                        break;
                    case TreasureSkillType.SPADE:
                        {
                            skillText = "Text.Loading.PetSkill.Spade";
                        }
                        break;
                    case TreasureSkillType.TIME:
                        {
                            skillText = "Text.Loading.PetSkill.Time";
                        }
                        break;
                    case TreasureSkillType.QUESTION:
                        {
                            skillText = "Text.Loading.PetSkill.Question";
                        }
                        break;
                    case TreasureSkillType.BLINKING:
                        {
                            skillText = "Text.Loading.PetSkill.Blinking";
                        }
                        break;
                }

				// The Localize component's Term changes along with the text, so both name the same
				// key if the component refreshes the label.
				skillLabel.GetComponent<I2.Loc.Localize>().Term = skillText;
                skillLabel.text = I2.Loc.ScriptLocalization.Get(skillText);
            }
            else
            {
                // Without a treasure the slot shows either the lock or the empty marker, never
                // both, and the icon and both activated frames are hidden.
                emptySprite.SetActive(!locked);
                lockSprite.SetActive(locked);

                if (locked)
                {
					skillLabel.GetComponent<I2.Loc.Localize>().Term = "Text.Loading.PetSkill.Lock";
                    skillLabel.text = I2.Loc.ScriptLocalization.Get("Text.Loading.PetSkill.Lock");
                }
                else
                {
					skillLabel.GetComponent<I2.Loc.Localize>().Term = "Text.Loading.PetSkill.Empty";
                    skillLabel.text = I2.Loc.ScriptLocalization.Get("Text.Loading.PetSkill.Empty");
                }

                icon.gameObject.SetActive(false);
                box1.SetActive(false);
                box2.SetActive(false);
            }
        }
        #endregion

        #endregion
    }

}
