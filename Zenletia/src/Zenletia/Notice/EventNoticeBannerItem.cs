/*
 * Drives one expandable event notice banner: a small banner that is always shown, and a large
 * image or text panel that opens beneath it. Init fills the banner either from textures it is
 * given or from names loaded through the web image downloader. ChangeBannerStatus passes this
 * banner's index to the owning layer, while ShowLargeBanner and HideLargeBanner play the same
 * tweens forward or back. bannerActive guards both methods so repeated calls do nothing, and
 * GetHeight reports the collapsed or expanded size.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenletia.Support;
using Zenletia.Model;

namespace Zenletia.Notice
{
    public class EventNoticeBannerItem : MonoBehaviour 
    {
        public UITexture smallBanner;
        public UITexture largeBanner;

        public GameObject smallTextBannerBG;
        public GameObject largeTextBannerBG;

        public Text smallBannerText;
        public Text largeBannerText;

        public GameObject tween;

        public TweenScale tweenScale;
        public TweenPosition tweenPosition;
        public TweenColor tweenColor;

        public GameObject bannerArrow;

        public bool bannerActive;
        private string largeBannerStr;
        private int index;
        private EventNoticeBannerLayer eventNoticeLayer;
        private bool isImgBanner;

        /// <summary>
        /// Content text containing this marker is treated as an image name rather than as body
        /// text.
        /// </summary>
        private const string IMG_CONTENT_NAME = "contents_";
        private const string BANNER_URL = "http://patch.example/image/notice/common/";

        public void Init(int index, Texture2D smallBannerTexture, Texture2D largeBannerTexture, EventNoticeBannerLayer eventNoticeLayer)
        {
            this.index = index;
            this.eventNoticeLayer = eventNoticeLayer;
            bannerActive = false;

            smallBanner.mainTexture = smallBannerTexture;
            largeBanner.mainTexture = largeBannerTexture;

            largeBanner.pivot = UIWidget.Pivot.Top;

            isImgBanner = true;
        }

        public void Init(int index, string titleText, string contentText, EventNoticeBannerLayer eventNoticeLayer)
        {
            this.index = index;
            this.eventNoticeLayer = eventNoticeLayer;
            bannerActive = false;
            
            WebImageDownloader webImageDownloader = SingletonGameobject<MainController>.instance.webImageDownloader;

            // Both images are fetched from the fixed base path plus a localized texture name built
            // from the title or content string.
            smallBanner.mainTexture = webImageDownloader.GetImage(BANNER_URL + ZenleTiaUtils.GetLocalizeTextureName(titleText));
            smallBanner.gameObject.SetActive(true);
            smallTextBannerBG.SetActive(false);

            if (contentText.Contains(IMG_CONTENT_NAME))
            {
                largeBanner.mainTexture = webImageDownloader.GetImage(BANNER_URL + ZenleTiaUtils.GetLocalizeTextureName(contentText));
                largeBanner.pivot = UIWidget.Pivot.Top;
                isImgBanner = true;
            }
            else
            {
                isImgBanner = false;
                // Plain text content has literal backslash-n sequences turned into real line
                // breaks.
                largeBannerText.text = contentText.Replace("\\n", "\n");
            }
        }
        
        public void ChangeBannerStatus()
        {
            eventNoticeLayer.ChangeBannerStatus(index);
        }
        
        public void ShowLargeBanner()
        {
            if(bannerActive == false)
            {
                bannerActive = true;
                
                if (isImgBanner)
                {
                    largeBanner.gameObject.SetActive(true);
                }
                else
                {
                    largeTextBannerBG.SetActive(true);
                }
                tweenScale.PlayForward();
                tweenColor.PlayForward();
                tweenPosition.PlayForward();
                // Clearing onFinished drops any close callback left from an earlier hide, so
                // reopening mid-tween does not hide the panel when the forward tween ends.
                tweenScale.onFinished.Clear();
                bannerArrow.transform.localEulerAngles = new Vector3 (0, 0, 180);
            }
        }
        
        public void HideLargeBanner()
        {
            if(bannerActive)
            {
                bannerActive = false;
                tweenScale.PlayReverse();
                tweenColor.PlayReverse();
                tweenPosition.PlayReverse();
                // The panel and arrow are reset only after the reverse scale tween finishes,
                // through OnFinished.
                tweenScale.onFinished.Add (new EventDelegate (this, "OnFinished"));
            }
        }

        private void OnFinished()
        {
            if (isImgBanner)
            {
                largeBanner.gameObject.SetActive(false) ;
            }
            else
            {
                largeTextBannerBG.SetActive(false);
            }
            
            bannerArrow.transform.localEulerAngles = new Vector3 (0, 0, 0);
        }

        public int GetHeight ()
        {
            // 256 when collapsed, 775 (256 + 519) when open.
            return 256 + (bannerActive ? 519 :0 );
        }
    }
}
