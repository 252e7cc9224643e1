/*
 * Sorts the notice list from SharedData by orderId, then checks each notice's title and content
 * image in the downloader's cache and requests any that are missing. The banner table is built
 * once: right away if nothing had to be requested, or else in the download callback that brings
 * the pending count to zero. Failed downloads store bundled default textures, and a default item
 * is appended only when both a title default and a content default were stored. Items call
 * ChangeBannerStatus to open or close, and each change re-runs SetBGSize, which tweens the
 * background and frame to fit. BannerClose releases the images before closing.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenletia.World;
using Zenletia.Support;

namespace Zenletia.Notice
{
    /// <summary>
    /// Event notice popup: downloads title and content banners for each notice, falls back to
    /// bundled defaults on failure, and lists the banners in an expandable table.
    /// </summary>
    public class EventNoticeBannerLayer : WorldPopupLayer
    {
        public enum CloseType
        {
            Show,
            DontShow
        }
        private GameObject loading;
        public UITable bannerTable;
        private List<Zenletia.Model.EventNoticeBanner> bannerNotices;
        private List<EventNoticeBannerItem> bannerNoticeItemList = new List<EventNoticeBannerItem>();

        /// <summary>
        /// Holds only the fallback textures, keyed "title_default" and "contents_default", which
        /// failed-download callbacks fill in.
        /// </summary>
        private Dictionary<string, Texture2D> eventBanners = new Dictionary<string, Texture2D>();

        /// <summary>
        /// A content texture name containing this text marks a content image that must have
        /// downloaded before its notice is listed; other notices need only their title image.
        /// </summary>
        private const string IMG_CONTENT_NAME = "contents_";
        private const string BANNER_URL = "http://patch.example/image/notice/common/";

        /// <summary>
        /// Tweened by SetBGSize whenever the list is built or an item opens or closes.
        /// </summary>
        private TweenHeight bgTH;
        private TweenHeight frameTH;
        
        public override void Initialize (params object[] param)
        {
            base.Initialize(param);

            Show();
        }

        protected override void GetRefObject()
        {
            this.loading = transform.Find("Loading").gameObject;
            this.bgTH = transform.FindChild("Background").GetComponent<TweenHeight>();
            this.frameTH = transform.FindChild("Background/Frame").GetComponent<TweenHeight>();
        }

        protected override void Show()
        {
            base.Show();

            GetEventList();
        }


        private void GetEventList()
        {
            // This is the SharedData list itself, not a copy, so the sort below reorders it in
            // place.
            bannerNotices = SharedData.instance.bannerNotices;
            bannerNotices.Sort(delegate(Zenletia.Model.EventNoticeBanner item1, Zenletia.Model.EventNoticeBanner item2)
               {
                    // Sorts ascending by orderId; List.Sort is not stable, so notices with equal
                    // orderId may appear in any order.
                    if (item1.orderId < item2.orderId) return -1;
                    else if (item1.orderId == item2.orderId) return 0;
                    else return 1;
               }
            );
            CheckHasBanner ();
        }

        private int leftBannerDownloadCount;
        private void CheckHasBanner()
        {
            // Two images per notice. The count drops once for each image already cached and once
            // for each download callback, so the list is built once, when it reaches zero.
            leftBannerDownloadCount = bannerNotices.Count * 2;
            // Set when at least one request was started; the callbacks then build the list, so it
            // is not also built here. For example, with 2 notices and only the first title cached,
            // the count goes from 4 to 3, three requests start, and the last callback brings it to
            // 0.
            bool requestBanner = false;
            for (int i=0; i< bannerNotices.Count; i++)
            {
                if (LoadWebImage(bannerNotices[i].titleTextureName, BannerType.Title))
                {
                    leftBannerDownloadCount--;
                }
                else
                {
                    requestBanner = true;
                }

                if (LoadWebImage(bannerNotices[i].contentTextureName, BannerType.Contents))
                {
                    leftBannerDownloadCount--;
                }
                else
                {
                    requestBanner = true;
                }
            }


            // 전부 다운로드가 끝났으면 기본 이벤트 베너 넣어줌.
            if (leftBannerDownloadCount <= 0 && !requestBanner)
            {
                // With no notices the count starts at 0 and nothing is requested, so the popup
                // builds an empty list at once.
                AttachEventNoticeBannerItem();
            }
        }
        
        private enum BannerType
        {
            Title=0,
            Contents
        }
        
        private bool LoadWebImage(string url, BannerType bannerType)
        {
            WebImageDownloader webImageDownloader = SingletonGameobject<MainController>.instance.webImageDownloader;
            // The same localized full URL is both the request address and the cache key, so
            // AttachEventNoticeBannerItem has to build it the same way to find the image.
            string fullUrl = BANNER_URL + ZenleTiaUtils.GetLocalizeTextureName(url);
            if (webImageDownloader.HasImage(fullUrl))
            {
                return true;
            }
            else
            {
                webImageDownloader.Request(fullUrl, null, (texture) =>{
                    // Decremented on failure as well as success, so failed downloads still let the
                    // count reach zero.
                    leftBannerDownloadCount--;

                    if(texture == null)
                    {
                        // A failed download stores the localized default texture under the generic
                        // key, so at most one default banner is added.
                        string resourceName = bannerType == BannerType.Title ? "title_default" : "contents_default";
                        Texture2D defaultBanner = AssetBundleManager.instance.LoadFrom<Texture2D>("notice", ZenleTiaUtils.GetLocalizeTextureName(resourceName));
                        if (defaultBanner != null)
                        {
                            // The indexer overwrites, so repeated failures of the same type
                            // replace the entry instead of throwing.
                            eventBanners[resourceName] = defaultBanner;
                        }
                    }

                    if(leftBannerDownloadCount <= 0)
                    {
                        AttachEventNoticeBannerItem();
                    }
                });
                return false;
            }
        }

        private void AttachEventNoticeBannerItem()
        {
            if (bannerNotices != null && bannerNotices.Count > 0)
            {
                GameObject prefab = AssetBundleManager.instance.LoadFrom<GameObject>("notice", "EventNoticeBannerItem");
                GameObject child;
                int i;
                WebImageDownloader webImageDownloader = SingletonGameobject<MainController>.instance.webImageDownloader;
                for (i = 0; i < bannerNotices.Count; i++)
                {
                    string smallBannerUrl = BANNER_URL + ZenleTiaUtils.GetLocalizeTextureName(bannerNotices[i].titleTextureName);
                    string largeBannerUrl = BANNER_URL + ZenleTiaUtils.GetLocalizeTextureName(bannerNotices[i].contentTextureName);
                    
                    // Notices whose title image, or content image when it is one, did not download
                    // are skipped.
                    if(!webImageDownloader.HasImage(smallBannerUrl) || (bannerNotices[i].contentTextureName.Contains(IMG_CONTENT_NAME) && !webImageDownloader.HasImage(largeBannerUrl)))
                    {
                        continue;
                    }

                    child = NGUITools.AddChild(bannerTable.gameObject, prefab);
                    EventNoticeBannerItem item = child.GetComponent<EventNoticeBannerItem>();
                    // The item index is its list position, not the notice index, so
                    // ChangeBannerStatus lines up with bannerNoticeItemList.
                    item.Init(bannerNoticeItemList.Count, bannerNotices[i].titleTextureName, bannerNotices[i].contentTextureName, this);
                    bannerNoticeItemList.Add(item);
                }

                // 디폴트 베너
                if (eventBanners.ContainsKey("title_default") && eventBanners.ContainsKey("contents_default"))
                {
                    // The default item goes after all downloaded items and uses the Init overload
                    // that takes textures instead of names.
                    child = NGUITools.AddChild(bannerTable.gameObject, prefab);
                    EventNoticeBannerItem item = child.GetComponent<EventNoticeBannerItem>();
                    item.Init(bannerNoticeItemList.Count, eventBanners["title_default"], eventBanners["contents_default"], this);
                    bannerNoticeItemList.Add(item);
                }

                // 첫번째 베너를 열어둠.
                if (bannerNoticeItemList.Count > 0)
                {
                    // The first listed item opens when the popup is built, and ChangeBannerStatus
                    // later toggles it like any other item.
                    bannerNoticeItemList[0].ShowLargeBanner();
                }
            }

            // The loading indicator is hidden even when no item could be listed.
            loading.SetActive(false);
            SetBGSize();
        }

        private void SetBGSize()
        {
            int fullHeight = 53;
            for (int j = 0; j < bannerNoticeItemList.Count; j++)
            {
                // GetHeight is read after opening or closing, so open items add their larger
                // height.
                fullHeight += bannerNoticeItemList[j].GetHeight();
            }

            // Starts from 53, adds each item's height and 20 between items, then caps at 1038; for
            // example, one open and one closed banner gives 53+775+256+20 = 1104, which is capped
            // to 1038.
            fullHeight += (bannerNoticeItemList.Count - 1) * 20;

            // Each tween starts from the sprite's current height, so resizing continues from where
            // the panel stands.
            this.bgTH.from = bgTH.GetComponent<UISprite>().height;
            this.bgTH.to = fullHeight > 1038 ? 1038 : fullHeight;
            this.bgTH.duration = 0.2f;
            
            this.frameTH.from = frameTH.GetComponent<UISprite>().height;
            // The frame stays 30 shorter than the background.
            this.frameTH.to = bgTH.to - 30;
            this.frameTH.duration = 0.2f;
            
            // Resetting and then enabling restarts both tweens from their new from values.
            bgTH.ResetToBeginning();
            frameTH.ResetToBeginning();
            
            bgTH.enabled = true;
            frameTH.enabled = true;
        }

        public void ChangeBannerStatus(int index)
        {
            // Acts as an accordion: the tapped item toggles and all other items close.
            for(int i=0; i<bannerNoticeItemList.Count; i++)
            {
                EventNoticeBannerItem item = bannerNoticeItemList[i];
                // Unity's overloaded null check lets destroyed items be skipped without stopping
                // the loop.
                if(item.gameObject == null) continue;
                if(index == i)
                {
                    if(item.bannerActive)
                    {
                        item.HideLargeBanner();
                    }
                    else
                    {
                        item.ShowLargeBanner();
                    }
                }
                else
                {
                    item.HideLargeBanner();
                }
            }
            
            // Resized after toggling because open and closed items report different heights.
            SetBGSize();
        }

        private void BannerClose()
        {
            // Both the downloaded images and the stored default textures are released before the
            // popup closes.
            SingletonGameobject<MainController>.instance.webImageDownloader.UnloadImages();
            eventBanners.Clear();
            Close();
        }
    }
}
