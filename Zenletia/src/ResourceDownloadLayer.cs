/*
 * Shows progress while asset bundles download one after another. StartDownload sums each bundle's
 * progressSplitCount into a total number of progress units. DownloadAsset fetches the bundle at
 * currentUpdateAsset and calls itself from its completion callback until every bundle is done;
 * then the layer hides and the caller's callback runs. The percent label counts units finished
 * across all bundles, while the slider shows progress within the current unit. A failure shows a
 * popup and reloads the Intro scene.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using Zenletia.Common;
using Zenletia.Model;
using Zenletia.Support;
using UnityEngine;

public class ResourceDownloadLayer : MonoBehaviour
{
    public UISlider progressBar;
    public UILabel assetCountLabel;
    public UILabel downloadingTextLabel;

    private int currentUpdateAsset = 0;
    /// <summary>
    /// Units finished so far, including whole units of the bundle in progress.
    /// </summary>
    private int fakeAssetCount = 0;
    /// <summary>
    /// Units belonging to bundles already completed.
    /// </summary>
    private int accumulatedAssetCount = 0;
    private int totalUpdateAsset;
    private int fakeTotalUpdateAsset;
    private List<AssetBundleInfo> assetBundleInfos;
    private Action OnCompleteDownloadCallback;

    private string downloadingTextJa = "新しいデータを取得中です。";
    private string downloadingTextEn = "Downloading new resources.";
    private string downloadingTextCh = "正在取得新資訊。";

    public void StartDownload(List<AssetBundleInfo> bundleInfoList, Action callback)
    {
        // Picks an initial label from the stored language; UpdateAssetText then replaces it with
        // the localized text for the first bundle.
        switch (PlayerPrefs.GetString("LANGUAGE"))
        {
            case ("Japanese"):
                downloadingTextLabel.text = downloadingTextJa;
                break;
            case ("Chinese"):
                downloadingTextLabel.text = downloadingTextCh;
                break;
            default:
                downloadingTextLabel.text = downloadingTextEn;
                break;
        }

        this.OnCompleteDownloadCallback = callback;

        // A null or empty list hides the layer and calls back at once.
        if (bundleInfoList != null && bundleInfoList.Count > 0)
        {
            var fakeTotalCount = 0;
            bundleInfoList.ForEach(bundle =>
            {
                fakeTotalCount += bundle.progressSplitCount;
            });

            this.fakeTotalUpdateAsset = fakeTotalCount;
            this.totalUpdateAsset = bundleInfoList.Count;
            this.assetBundleInfos = bundleInfoList;

            this.UpdateAssetCount();
            this.UpdateAssetText();

            this.gameObject.SetActive(true);
            this.DownloadAsset();
        }
        else
        {
            this.gameObject.SetActive(false);
            this.OnCompleteDownloadCallback();
        }
    }

    private void UpdateAssetCount()
    {
        // Example: split counts of 3 and 2 give 5 units, so two finished units show 2/5 as "40%".
        var progress = (float)this.fakeAssetCount / this.fakeTotalUpdateAsset;
        this.assetCountLabel.text = (progress * 100f).ToString("N0") + "%";        
    }

     private void UpdateAssetText()
    {
        // The bounds check is needed because this also runs after the last bundle finishes.
        if (this.currentUpdateAsset < this.assetBundleInfos.Count)
        {
            string key = "Text.Resource." + this.assetBundleInfos[this.currentUpdateAsset].bundleName;
            SetAssetbundleLog("Assetbundle_Download", assetBundleInfos[this.currentUpdateAsset].bundleName, "Start");            
            this.downloadingTextLabel.text = ScriptLocalization.Get(key);
        }                
    }

    private void SetAssetbundleLog(string id, string name, string text)
    {
        // Logging stops once FIRST_ASSETBUNDLE is set, which happens after the first complete run.
        if (PlayerPrefs.HasKey("FIRST_ASSETBUNDLE"))
            return;

        Debug.LogError(id + " , " + name + " , " + text);
        TangentUnityController.Instance.LogEvent(id, name, text);
    }

    private void DownloadAsset()
    {
        AssetBundleManager.instance.DownloadAssetBundle(this.assetBundleInfos[this.currentUpdateAsset],
            // 다운받는 도중 다운로드 진행상황 변경시 처리.
            (currentProgress) =>
            {
                // Example: a bundle with progressSplitCount 3 at progress 0.5 gives 1.5, so the
                // slider shows half of the second unit and one whole unit is added to the
                // accumulated count.
                var splitProgress = currentProgress * this.assetBundleInfos[this.currentUpdateAsset].progressSplitCount;
                this.progressBar.value = splitProgress % 1f;
                this.fakeAssetCount = this.accumulatedAssetCount + Mathf.FloorToInt(splitProgress);
                this.UpdateAssetCount();
            },
            // 다운받은 모든 에셋번들이 완료했을 때 처리.
            (result) =>
            {
                this.accumulatedAssetCount += this.assetBundleInfos[this.currentUpdateAsset].progressSplitCount;
                this.currentUpdateAsset++;
                this.UpdateAssetText();
                // The layer hides and the callback runs before the completion log and the
                // FIRST_ASSETBUNDLE flag, so that last log is still recorded on the first run.
                if (this.currentUpdateAsset >= this.totalUpdateAsset)
                {
                    if (this.gameObject != null)
                    {
                        this.gameObject.SetActive(false);
                    }
                    this.OnCompleteDownloadCallback();
                    SetAssetbundleLog("Assetbundle_Complete", currentUpdateAsset.ToString(), "Complete");
                    PlayerPrefs.SetInt("FIRST_ASSETBUNDLE", 1);
                }
                else
                {
                    this.UpdateAssetCount();
                    this.DownloadAsset();
                }
            },
            // 도중에 실패했을 경우 처리.
            (state) =>
            {
                string exitMessage = null;
                if (PlayerPrefs.GetString("LANGUAGE").Equals(SystemLanguage.Japanese.ToString()))
                {
                    exitMessage = "通信エラーです。\nネットワークの接続状態を確認してください。";
                }
                else if (PlayerPrefs.GetString("LANGUAGE").Equals(SystemLanguage.Chinese.ToString()))
                {
                    exitMessage = "發生通訊錯誤。\n請確認網路連線狀態。";
                }
                else
                {
                    // Players whose language is neither Japanese nor Chinese get the app version,
                    // file name and byte counts in the message.
                    exitMessage = "Ver." + LocalInfo.instance.AppVersion + "\n" + state.FileName + "\n" + state.byteDownloaded + " byte/" + state.byteExpected + " byte\n\nDownloaded resource is incomplete.\nPlease retry.";
                
                }

                SetAssetbundleLog("Assetbundle_Checksum", assetBundleInfos[this.currentUpdateAsset].bundleName, "Error");

                SceneManager.instance.ShowPopup(PopupLayer.PopupType.GENERAL, SceneManager.HidePrevLayerType.NONE, exitMessage, UIWidget.Pivot.Center, () =>
                {
                    // Reloading Intro with skipIntroAnimation set restarts the whole intro flow,
                    // including the service and asset checks.
                    SharedData.instance.skipIntroAnimation = true;
                    SceneManager.instance.GoToScene("Intro");
                });
            });
    }
}
