/*
 * Shows a time-freeze clock overlay. Awake caches managers, finds child objects, hides the break
 * gauge and deactivates the whole overlay. Initialize brings it back and plays a sound.
 * SetClockTimer must write a number into the label before the StartClockTimer coroutine runs: the
 * coroutine counts that number down once per second, then breaks the gauge and resumes play.
 * AutoIncrementSliderValue fills the gauge slider from zero each time it is enabled.
 */
using UnityEngine;
using Zenletia.Game;
using Zenletia.Support;

namespace Zenletia.Game
{
    public class FreezedClock : MonoBehaviour
    {
        /// <summary>
        /// 게임오버 타임 프리징 확성화 여무
        /// </summary>
        [HideInInspector] public bool gameFreezerPurchased = false;

        GameManager gameManager = null;
        TimeManager timeManager = null;

        GameObject sliderGauge = null;
        GameObject breakGauge = null;
        GameObject clock = null;
        Animator animator = null;

        UILabel timeLabel = null;

        bool isPlay = true;

        void Awake()
        {
            // Both managers come from the BoardController singleton, so it must exist before this
            // Awake runs.
            gameManager = SingletonGameobject<BoardController>.instance.GameManager;
            timeManager = SingletonGameobject<BoardController>.instance.TimeManager;

            sliderGauge = transform.FindChild( "Gauge" ).gameObject;
            if ( sliderGauge != null )
                sliderGauge.AddComponent<AutoIncrementSliderValue>();

            clock = transform.FindChild( "Clock" ).gameObject;
            breakGauge = transform.FindChild( "BreakGauge" ).gameObject;

            timeLabel = transform.FindChild( "Clock/Time" ).GetComponent<UILabel>();

            // 처음부터 깨짐 게이지는 활성화 시키면 안됨...             
            breakGauge.SetActive( false );

            // 타임 프리징 전체 게임 오브젝트 비활성화...
            this.gameObject.SetActive( false );

            // 초기 애니 처리
            animator = GetComponent<Animator>();
        }

        void OnCompleteAnimation()
        {
        }

        /// <summary>
        /// 초기화
        /// </summary>
        public void Initialize()
        {
            this.gameObject.SetActive( true );

            animator.enabled = true;
            gameFreezerPurchased = LocalInfo.instance.User.gameFreezerPurchased;

            SoundManager.instance.PlaySound( "se_item_timestop", false );
        }

        /// <summary>
        /// 타임 깨기
        /// </summary>
        void BreakGauge()
        {
            SoundManager.instance.PlaySound( "se_item_timestop_end", false );

            animator.enabled = false;
            clock.SetActive( false );
            sliderGauge.SetActive( false );
            breakGauge.SetActive( true );
        }

        /// <summary>
        /// 초기 설정
        /// </summary>
        public void SetClockTimer( int second )
        {
            if ( timeLabel != null )
                timeLabel.text = second.ToString();
        }

        /// <summary>
        /// 타임 측정
        /// </summary>
        public System.Collections.IEnumerator StartClockTimer()
        {
            // The starting count is read back from the label, so it must hold an integer. With
            // "3", the labels 3, 2, 1 and 0 are shown and four seconds are added before the loop
            // breaks at -1.
            int second = int.Parse( timeLabel.text );

            while ( true )
            {
                if ( second < 0 )
                    break;

                if ( isPlay )
                {
                    SetClockTimer( second );
                    second--;
                }

                yield return new WaitForSeconds( 1f );

                // isPlay is checked again after the wait, so a pause during that second skips
                // adding it to the passed time.
                if ( isPlay )
                    timeManager.AddPassedTime( 1f );
            }

            BreakGauge();
            gameFreezerPurchased = false;

            // 게임 재개
            if ( !SceneManager.instance.IsExistLayer() )
            {
                // With the plus-3-second item equipped, plusTime.Play is called instead of
                // resuming directly.
                if ( SharedData.instance.gameStart_Plus3SecItemEquipped )
                    gameManager.plusTime.Play();
                else
                    timeManager.SetPlay();
            }

        }

        public void PauseClockTimer()
        {
            // While paused, the coroutine still wakes every second but neither decrements nor adds
            // time.
            isPlay = false;
        }

        public void ResumeClockTimer()
        {
            isPlay = true;
        }
    }

    public class AutoIncrementSliderValue : MonoBehaviour
    {
        private UISlider mSlider;

        private void OnEnable()
        {
            // The slider restarts at zero on every enable. The component is fetched again after
            // Update cleared it.
            if ( mSlider == null )
                mSlider = GetComponent<UISlider>();

            if ( mSlider != null )
                mSlider.value = 0f;
        }

        private void Update()
        {
            if ( mSlider != null )
            {
                // At 1.5 per second the slider reaches 1 in about 0.67 seconds. Clearing mSlider
                // then stops further updates.
                mSlider.value += Time.deltaTime * 1.5f;

                if ( mSlider.value >= 1f )
                    mSlider = null;
            }
        }
    }
}
