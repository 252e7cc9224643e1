/*
 * Shows a boss stage's castle on the world map and controls the TuTu character standing beside it.
 * Init stores the gate and looks up its boss entry, then calls UpdateStage. UpdateStage picks the
 * castle atlas and sprite for the current world and map, rebuilds TuTu's costume and speech, and
 * then branches on the gate's open state to show or hide TuTu, set draw depths and show clear
 * grades. TuTu's Animator sends events to OnAnimationTrigger, which changes the speech text, plays
 * sounds and runs the escape sequence. That sequence ends by clearing the boss first-clear flag in
 * SharedData and calling the optional finish callback. UpdateStage depends on the child references
 * cached in Awake.
 */
using UnityEngine;
using System;
using Zenletia;
using Zenletia.Support;
using Zenletia.Model;
using Zenletia.Quest;

namespace Zenletia.World
{
	public class StageBossBattleGameObj : MonoBehaviour
	{
		private UISprite castle;
		private GameObject tutu;
		private GameObject tutuIdleSpineArea;
		private UISprite tutuEscapeBody1;
		private UISprite tutuEscapeBody2;
		private UISprite tutuEscapeBody3;
		private Animator tutuAnimator;
		private UIWidget tutuSpeech;
		private UILabel tutuSpeechText;
		/// <summary>
		/// Starts at 2, so the first world-map speech shows Speech1, and each later call alternates
		/// between the two lines.
		/// </summary>
		private int bossSpeechType = 2;
		private StageGate stageGate;
		private string bossType;
		/// <summary>
		/// May be null. It runs only when the BossEscape tween finishes.
		/// </summary>
		private System.Action onAnimFinished;

		void Awake()
		{
			Transform tr = this.transform;
			this.castle = tr.Find("Stage/Castle").GetComponent<UISprite>();
			
			this.tutu = tr.Find("TuTu").gameObject;
			this.tutuEscapeBody1 = tr.Find("TuTu/Escape/Body1").GetComponent<UISprite>();
			this.tutuEscapeBody2 = tr.Find("TuTu/Escape/Body2").GetComponent<UISprite>();
			this.tutuEscapeBody3 = tr.Find("TuTu/Escape/Body3").GetComponent<UISprite>();
			this.tutuAnimator = this.tutu.GetComponent<Animator>();
			this.tutuSpeech = tr.Find("TuTu/Speech").GetComponent<UIWidget>();
			this.tutuSpeechText = tr.Find("TuTu/Speech/Text").GetComponent<UILabel>();
			
			// Animation events fired by TuTu's clips arrive here and are dispatched by their
			// string parameter.
			this.tutu.GetComponent<AnimationEventReceiver>().OnAnimationTrigger += this.OnAnimationTrigger;

			this.tutuSpeech.gameObject.SetActive(true);
			// Body3 stays hidden until the BossEscape event activates it for the fly-away tween.
			this.tutuEscapeBody3.gameObject.SetActive(false);
			this.tutuIdleSpineArea = tr.Find("TuTu/Idle").gameObject;
		}
		
		public void Init(StageGate stageGate)
		{
			this.Init(stageGate, null);
		}
		
		public void Init(StageGate stageGate, System.Action onAnimFinished)
		{
			this.stageGate = stageGate;
			if (ZenleTiaUtils.IsNormalWorld())
			{
				this.bossType = SharedData.instance.bossStages[stageGate.stageNum.ToString()];
			}
			else
			{
				// Quest-world boss keys are offset by 10000, so quest stage 3 is looked up as
				// "10003".
				this.bossType = SharedData.instance.bossStages[(stageGate.stageNum + 10000).ToString()];
			}
			this.onAnimFinished = onAnimFinished;
			
			UpdateStage();
		}

		public void UpdateStage()
		{
			if (ZenleTiaUtils.IsQuestWorld())
			{
				this.tutuEscapeBody1.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
				this.tutuEscapeBody2.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
				this.tutuEscapeBody3.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
				// An alpha of 0.001 makes the speech bubble practically invisible while its object
				// stays active.
				this.tutuSpeech.alpha = 0.001f;

				// The collaboration map "5" and the sea and winter-island maps all swap in the
				// same quest atlas. Any other quest map keeps the castle's current atlas.
				if (SharedData.instance.collaboEventAvailable && QuestWorldManager.instance.questWorld != null && QuestWorldManager.instance.questWorld.questMapId == "5")
				{
					this.castle.atlas = AssetBundleManager.instance.LoadFrom<UIAtlas>("questworld", "QuestWorldUI2Atlas", true);
				}
				else if (ZenleTiaUtils.IsQuestWorldMapTypeSea() || ZenleTiaUtils.IsQuestWorldMapTypeWinterIsland())
				{
					this.castle.atlas = AssetBundleManager.instance.LoadFrom<UIAtlas>("questworld", "QuestWorldUI2Atlas", true);
				}
			}

			this.SetTuTuType();

			// CLEARED and CLOSED both use the icon01 artwork and OPEN uses icon02. The sea and
			// winter-island checks only replace the default world-map sprite name.
			switch (stageGate.GetOpenType())
			{
			case STAGE_OPEN_TYPE.CLEARED:
				this.castle.spriteName = "wm_bossstage_icon01";
				if (ZenleTiaUtils.IsQuestWorldMapTypeSea())
				{
					this.castle.spriteName = "qm_06_bossstage_icon01";
				}
				else if (ZenleTiaUtils.IsQuestWorldMapTypeWinterIsland())
				{
					this.castle.spriteName = "qm_08_bossstage_icon01";
				}
				this.SetClearedStage();
				this.ShowClearedGrade();
				break;
			case STAGE_OPEN_TYPE.OPEN:
				this.castle.spriteName = "wm_bossstage_icon02";
				if (ZenleTiaUtils.IsQuestWorldMapTypeSea())
				{
					this.castle.spriteName = "qm_06_bossstage_icon02";
				}
				else if (ZenleTiaUtils.IsQuestWorldMapTypeWinterIsland())
				{
					this.castle.spriteName = "qm_08_bossstage_icon02";
				}
				this.SetOpenedStage();
				break;
			case STAGE_OPEN_TYPE.CLOSED:
				this.castle.spriteName = "wm_bossstage_icon01";
				if (ZenleTiaUtils.IsQuestWorldMapTypeSea())
				{
					this.castle.spriteName = "qm_06_bossstage_icon01";
				}
				else if (ZenleTiaUtils.IsQuestWorldMapTypeWinterIsland())
				{
					this.castle.spriteName = "qm_08_bossstage_icon01";
				}
				this.SetClosedStage();
				break;
			}
			
		}

		void SetTuTuType()
		{
			// Clears the costume left by a previous UpdateStage call so repeated updates don't
			// stack idle figures.
			NGUITools.DestroyChildren(this.tutuIdleSpineArea.transform);
			GameObject go = CostumeInspector.instance.AttachCostumeObjectById(this.tutuIdleSpineArea, "wm_catch_tutu", "01", new Vector3(0f, 0f, 0f), new Vector3(100, 100, 1), null);
			// When no costume object comes back, the position adjustment is skipped and the area
			// stays empty.
			if (go != null)
			{
				go.transform.localPosition = new Vector3(0, -63.5f, 0);
			}
			this.tutuEscapeBody1.spriteName = "boss_worldmap_stage_clear_tutu_01_rotate_basic" ;
			this.tutuEscapeBody2.spriteName = "boss_worldmap_stage_clear_tutu_02_stand_basic";
			this.tutuEscapeBody3.spriteName = "boss_worldmap_stage_clear_tutu_03_back_basic";

			this.SetBossSpeech();
		}

		/// <summary>
		/// TuTu appears, playing its escape animation, only on the boss stage that was just cleared
		/// for the first time. Every other cleared gate hides TuTu.
		/// </summary>
		void SetClearedStage()
		{
			if (ZenleTiaUtils.IsNormalWorld())
			{
			if(!SharedData.instance.bossStageFirstCleared)
			{
				this.tutu.SetActive(false);
			}
			//select stage on worldmap
			else if(SharedData.instance.lastPlayedStage < SingletonGameobject<LocalInfo>.instance.User.maxClearedStage)
			{
				this.tutu.SetActive(false);
			}
			//currently played stage
			else if(this.stageGate.stageNum == SingletonGameobject<LocalInfo>.instance.User.maxClearedStage)
			{
				if(SharedData.instance.bossStages.ContainsKey(SingletonGameobject<LocalInfo>.instance.User.maxClearedStage.ToString()))
				{
					this.tutu.SetActive(true);
					this.tutuAnimator.Play("StageBossBattleEscape");
				}
				else
				{
					this.tutu.SetActive(false);
				}
			}
			else
			{
				this.tutu.SetActive(false);
			}
			
			// Depth 407 is set only in the normal world; the quest branch leaves the castle depth
			// unchanged.
			this.castle.depth = 407;
			}
            else
            {
                if (!SharedData.instance.bossStageFirstCleared)
                {
                    this.tutu.SetActive(false);
                    return;
                }

                //select stage on worldmap
                int targetStage = QuestWorldManager.instance.activeStageNum - 1;

                if (SharedData.instance.clearQuestWorld)
                {
                    targetStage++;
                }

                // lastPlayedStage is compared in the +10000 quest numbering, while
                // stageGate.stageNum is compared unshifted further down.
                if (SharedData.instance.lastPlayedStage < targetStage + 10000)
                {
                    this.tutu.SetActive(false);
                    return;
                }

                //currently played stage
                if (this.stageGate.stageNum == targetStage)
                {
                    if (SharedData.instance.bossStages.ContainsKey((targetStage + 10000).ToString()))
                    {
                        this.tutu.SetActive(true);
                        this.tutuAnimator.Play("StageBossBattleEscape");
                    }
                    else
                    {
                        this.tutu.SetActive(false);
                    }
                }
                else
                {
                    this.tutu.SetActive(false);
                }
            }
		}

		/// <summary>
		/// Both branches do the same thing: TuTu idles in front of the open castle at depth 407.
		/// </summary>
		void SetOpenedStage()
		{
			if (ZenleTiaUtils.IsNormalWorld())
			{
				this.tutu.SetActive(true);
				this.tutuAnimator.Play("StageBossBattleIdle");
				this.castle.depth = 407;
			}
            else
            {
                this.tutu.SetActive(true);
                this.tutuAnimator.Play("StageBossBattleIdle");
                this.castle.depth = 407;
            }
		}

		/// <summary>
		/// The grade object is created from the "world" bundle only when the gate has none, and is
		/// reused afterwards. Gates with no recorded grade have an existing grade object hidden.
		/// </summary>
		void ShowClearedGrade()
		{
			if (ZenleTiaUtils.IsNormalWorld())
			{
				if (WorldInitializer.instance.stageClearGradeDic.ContainsKey(stageGate.stageNum))
				{
					if (this.stageGate.grades == null)
					{
						this.stageGate.grades = NGUITools.AddChild(this.stageGate.gameObject, AssetBundleManager.instance.LoadFrom<GameObject>("world", "StageGrade", true));
					}
					this.stageGate.grades.SetActive(true);
					this.stageGate.SetGrade(WorldInitializer.instance.stageClearGradeDic[stageGate.stageNum]);
					this.stageGate.grades.transform.localPosition = new Vector3(0, 30, 0);
					// The first three children of the grade object are raised to depth 408, one
					// above the castle's 407, so they draw on top of it. The grade prefab
					// therefore needs at least three children.
					for (int i = 0; i < 3; i++)
					{
						this.stageGate.grades.transform.GetChild(i).GetComponent<UISprite>().depth = 408;
					}
				}
				else
				{
					if (this.stageGate.grades != null)
					{
						this.stageGate.grades.SetActive(false);
					}
				}
			}
			else if (stageGate.stageNum <= QuestWorldManager.instance.questWorld.clearGrades.Count)
			{
				int grade = QuestWorldManager.instance.questWorld.clearGrades[stageGate.stageNum - 1];
				if (grade > 0)
				{
					if (this.stageGate.grades == null)
					{
						this.stageGate.grades = NGUITools.AddChild(this.stageGate.gameObject, AssetBundleManager.instance.LoadFrom<GameObject>("world", "StageGrade", true));

					}
					this.stageGate.grades.SetActive(true);
					this.stageGate.SetGrade(grade);
					this.stageGate.grades.transform.localPosition = new Vector3(0, 30, 0);
					for (int i = 0; i < 3; i++)
					{
						this.stageGate.grades.transform.GetChild(i).GetComponent<UISprite>().depth = 408;
					}
				}
				else
				{
					if (this.stageGate.grades != null)
					{
						this.stageGate.grades.SetActive(false);
					}
				}
			}

		}

		/// <summary>
		/// TuTu waits in front of a closed castle only when it is the next boss stage after the
		/// active stage and the active stage is not itself a boss stage.
		/// </summary>
		void SetClosedStage()
		{
			if (ZenleTiaUtils.IsNormalWorld())
			{
			Zenletia.Model.WorldInfo checkMaxWorld = WorldInitializer.instance.FindWorldInfo(this.stageGate.stageNum);
			// Gates in a world beyond the player's active world hide TuTu and drop the castle to
			// depth 207, below the 407 used elsewhere.
			if(checkMaxWorld.num > SingletonGameobject<LocalInfo>.instance.User.activeWorld)
			{
				this.tutu.SetActive(false);
				this.castle.depth = 207;
				return;
			}
			
			int preBossStageNum = 0;
			// Scans forward from the stage after the active one for the first boss stage. For
			// example, with activeStage 8 and bosses at 10 and 20 the result is 10. If no boss is
			// found, preBossStageNum stays 0.
			for(int i = SingletonGameobject<LocalInfo>.instance.User.activeStage + 1 ; i <= SharedData.instance.lastStageNum ; ++i)
			{
				if(SharedData.instance.bossStages.ContainsKey(i.ToString()) == true)
				{
					preBossStageNum = i;
					break;
				}
			}
			if(!SharedData.instance.bossStages.ContainsKey(SingletonGameobject<LocalInfo>.instance.User.activeStage.ToString())
				&& preBossStageNum == this.stageGate.stageNum)
			{
				
				this.tutu.SetActive(true);
				this.tutuAnimator.Play("StageBossBattleIdle");
			}
			else
			{
				this.tutu.SetActive(false);
			}
			
			this.castle.depth = 407;
			}
            else
            {
                int preBossStageNum = 0;
                // The quest-world scan stops at stage 15 and checks keys in the +10000 numbering.
                // This branch never changes the castle depth.
                for (int i = QuestWorldManager.instance.activeStageNum + 1; i <= 15; ++i)
                {
                    if (SharedData.instance.bossStages.ContainsKey((i + 10000).ToString()) == true)
                    {
                        preBossStageNum = i;
                        break;
                    }
                }
                if (!SharedData.instance.bossStages.ContainsKey((QuestWorldManager.instance.activeStageNum + 10000).ToString())
                    && preBossStageNum == this.stageGate.stageNum)
                {

                    this.tutu.SetActive(true);
                    this.tutuAnimator.Play("StageBossBattleIdle");
                }
                else
                {
                    this.tutu.SetActive(false);
                }
            }
		}

		/// <summary>
		/// In the quest world the line depends only on whether the reward type is Exchange. On the
		/// world map, each call alternates between the two lines through bossSpeechType.
		/// </summary>
		void SetBossSpeech()
		{
			if (ZenleTiaUtils.IsQuestWorld())
			{
				if (QuestWorldManager.instance.questWorld.rewardType == (int)RewardType.Exchange)
				{
					this.tutuSpeechText.text = I2.Loc.ScriptLocalization.Get("Text.StageBossBattle.QuestWorld.Speech1");
				}
				else
				{
					this.tutuSpeechText.text = I2.Loc.ScriptLocalization.Get("Text.StageBossBattle.QuestWorld.Speech2");
				}
			}
			else
			{
				if (this.bossSpeechType != 1)
				{
					this.tutuSpeechText.text = I2.Loc.ScriptLocalization.Get("Text.StageBossBattle.World.Speech1");
					this.bossSpeechType = 1;
				}
				else
				{
					this.tutuSpeechText.text = I2.Loc.ScriptLocalization.Get("Text.StageBossBattle.World.Speech2");
					this.bossSpeechType = 2;
				}
			}
		}

		void OnAnimationTrigger(AnimationEvent e)
		{
			switch (e.stringParameter)
			{
			case "BossSpeech":
				this.SetBossSpeech();
				break;
			case "BossEscape":
				// Turning the Animator off stops it from driving TuTu's transforms, so the tween
				// can move Body3 freely.
				this.tutuAnimator.enabled = false;
				this.tutuEscapeBody1.gameObject.SetActive(false);
				this.tutuEscapeBody2.gameObject.SetActive(false);
				
				// 튜튜 높이 구하기
				float diff = (1f - this.tutuEscapeBody3.transform.position.y);
				float scrollViewHeight = 640f;
				float escapeY = scrollViewHeight * diff;
				float escapeDuration = 0.5f * diff; // 씬 벗어나는 시간
				
				TweenPosition tp = this.tutuEscapeBody3.GetComponent<TweenPosition>();
				tp.from = new Vector3(0, -11, 0);
				tp.to = new Vector3(0, escapeY, 0);
				tp.duration = escapeDuration;
				// Set replaces any handler already in the list, so repeated escapes don't pile up
				// callbacks.
				EventDelegate.Set(tp.onFinished, () => {
					
					// 보스 Stage 처음 클리어 플래그 해제
					SharedData.instance.bossStageFirstCleared = false;
					
					this.tutuEscapeBody3.gameObject.SetActive(false);
					this.tutuSpeech.gameObject.SetActive(false);
					
					if (this.onAnimFinished != null)
					{
						this.onAnimFinished();
					}
				});
				// The from, to and duration values are assigned before Body3 is activated.
				this.tutuEscapeBody3.gameObject.SetActive(true);
				
				SoundManager.instance.PlaySound("se_boss_tutu_clear_04", false);
				break;
			// Each of these events plays only sound effects and leaves the visuals unchanged.
			case "BossStageSound1":
				SoundManager.instance.PlaySound("se_boss_tutu_clear_01", false);
				SoundManager.instance.PlaySound("se_boss_tutu_clear_02", false);
				break;
			case "BossStageSound2":
				SoundManager.instance.PlaySound("se_boss_tutu_clear_02", false);
				break;
			case "BossStageSound3":
				SoundManager.instance.PlaySound("se_boss_tutu_clear_03", false);
				break;
			}
		}
	}
}
