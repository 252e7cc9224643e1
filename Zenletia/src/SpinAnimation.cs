/*
 * Plays a gacha reveal made of Spine animations and effect prefabs, then hands control back
 * through a callback. Show stores the layer name and pet summon type, and CheckLayerType turns
 * them into bundle, prefab, animation and effect names. CreateGachaBodySpine then spawns the
 * machine body under the spine area and plays its animation once. When that animation ends, its
 * End handler spawns the finish light, and the light's End handler starts a coroutine. The
 * coroutine clears the area, shows the last effect and calls the callback 1.5 seconds later. The
 * name fields are shared state read by every later step, so they must be set before anything is
 * spawned.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Zenletia.Model;

public class SpinAnimation : MonoBehaviour
{

    //Layer
    private UIPanel _rootPanel;
    private GameObject _spinRoot;
    private GameObject _spinSpineArea;

    private SkeletonAnimation _gachaBody;
    private SkeletonAnimation _gachaFinishLight;
    private Product _spinProduct;
    private PurchaseResult _purchaseResult;
    private System.Action _finishAnim;
    private PetSummonType _petSpinType;

    /// <summary>
    /// Offsets added to the root panel's sorting order, so the finish light (2) draws above the
    /// body (1).
    /// </summary>
    private enum SPINE_DEPTH
    {
        GACHA_NONE = 0,
        GACHA_BODY,
        GACHA_FINISH_LIGHT
    }

    private string _bundleName;
    private string _spineAnimName;
    private string _spinePrefabName;
    private string _spineEffectName;
    private string _finishLightName;
    private string _elecEffectName;
    private string _layerName;

    //Spine
    #region SPINE_ANIM_NAME
    private const string SPINE_ANIM_NAME_GACHA_FINISH_LIGHT = "03_tongs_finishlight";

    #endregion

    #region ELEC_EFFECT_NAME
    private const string ELEC_EFFECT_NAME_CHARACTER_SPECIAL = "effect_character_gacha2";
    private const string ELEC_EFFECT_NAME_BUDDY = "effect_Buddy_gacha2";
    private const string ELEC_EFFECT_NAME_NORMAL_BUDDY = "effect_item_gacha";
    #endregion

    #region SPINE_PREFAB_NAME
    private const string SPINE_PREFAB_NAME_CHARACTER_GACHA_FINISH_LIGHT = "zenletia_gacha_finishlight";
    private const string SPINE_PREFAB_NAME_SPECIAL_GACHA_FINISH_LIGHT = "mysterybox_gacha_finishlight";
    #endregion

    #region SPINE_ANIM_NAME

    private const string SPINE_ANIM_NAME_CHARACTER_GACHA_MUCHINE = "gacha muchine_spine";
    private const string SPINE_ANIM_NAME_SPECIAL_GACHA_MUCHINE = "special gacha muchine_spine";
    private const string SPINE_ANIM_NAME_BUDDY_CACHA_MUCHINE = "buddy gacha muchine";
    #endregion

    #region SPINE_PREFAB_NAME
    private const string SPINE_PREFAB_NAME_CHARACTER_GACHA_MUCHINE = "zenletia_gacha_body";
    private const string SPINE_PREFAB_NAME_SPECIAL_GACHA_MUCHINE = "mysterybox_gacha_body";
    private const string SPINE_PREFAB_NAME_BUDDY_CACHA_MUCHINE = "zenletia_gacha_body_buddy";
    #endregion

    #region SPINE_EFFECT_NAME
    private const string SPINE_EFFECT_NAME_CHARACTER_GACHA_MUCHINE = "effect_character_gacha1";
    private const string SPINE_EFFECT_NAME_SPECIAL_GACHA_MUCHINE = "effect_Specialshop_gacha";
    private const string SPINE_EFFECT_NAME_BUDDY_CACHA_MUCHINE = "effect_Buddy_gacha";
    #endregion

    void Awake()
    {
        GetRefObject();
        SetActiveStatus();
    }

    /// <summary>
    /// Caches the panel and the Spin and Spin/SpineArea children that the later steps draw into;
    /// these lookups assume the hierarchy contains those paths.
    /// </summary>
    private void GetRefObject()
    {
        Transform tf = transform;
        this._rootPanel = gameObject.GetComponent<UIPanel>();
        this._spinRoot = tf.Find("Spin").gameObject;
        this._spinSpineArea = tf.Find("Spin/SpineArea").gameObject;
    }

    private void SetActiveStatus()
    {
        this._spinRoot.SetActive(true);
    }

    /// <summary>
    /// Entry point; the name selection must run before the body is created, because creation reads
    /// every name field. The callback is invoked without a null check at the end of the sequence,
    /// so a non-null action is expected.
    /// </summary>
    public void Show(string layerName, System.Action finishAnim, PetSummonType petSummonType = PetSummonType.NONE)
    {
        this._layerName = layerName;
        this._finishAnim = finishAnim;
        this._petSpinType = petSummonType;
        CheckLayerType();
        CreateGachaBodySpine();
    }

    /// <summary>
    /// Fills the name fields from the layer name. A name matching no case sets nothing, so the
    /// fields keep the values from an earlier Show call, or stay null on the first one.
    /// </summary>
    private void CheckLayerType()
    {

        switch (this._layerName)
        {
            case "CostumeSpinLayer":
                this._bundleName = "costume";
                this._spineAnimName = SPINE_ANIM_NAME_CHARACTER_GACHA_MUCHINE;
                this._spinePrefabName = SPINE_PREFAB_NAME_CHARACTER_GACHA_MUCHINE;
                this._spineEffectName = SPINE_EFFECT_NAME_CHARACTER_GACHA_MUCHINE;
                this._finishLightName = SPINE_PREFAB_NAME_CHARACTER_GACHA_FINISH_LIGHT;
                this._elecEffectName = ELEC_EFFECT_NAME_CHARACTER_SPECIAL;
                break;
            case "MysterySpinLayer":
                this._bundleName = "world";
                this._spineAnimName = SPINE_ANIM_NAME_SPECIAL_GACHA_MUCHINE;
                this._spinePrefabName = SPINE_PREFAB_NAME_SPECIAL_GACHA_MUCHINE;
                this._spineEffectName = SPINE_EFFECT_NAME_SPECIAL_GACHA_MUCHINE;
                this._finishLightName = SPINE_PREFAB_NAME_SPECIAL_GACHA_FINISH_LIGHT;
                this._elecEffectName = ELEC_EFFECT_NAME_CHARACTER_SPECIAL;
                break;
            case "PetSpinLayer":
                this._bundleName = "costume";
                this._spineEffectName = SPINE_EFFECT_NAME_BUDDY_CACHA_MUCHINE;
                this._finishLightName = SPINE_PREFAB_NAME_CHARACTER_GACHA_FINISH_LIGHT;
                // The pet layer builds its names from the buddy bases plus a suffix. For example,
                // NORMAL gives animation "buddy gacha muchine_no_spine" and prefab
                // "zenletia_gacha_body_buddy_no".
                if (this._petSpinType == PetSummonType.NORMAL)
                {
                    this._spineAnimName = string.Format("{0}{1}", SPINE_ANIM_NAME_BUDDY_CACHA_MUCHINE, "_no_spine");
                    this._spinePrefabName = string.Format("{0}{1}", SPINE_PREFAB_NAME_BUDDY_CACHA_MUCHINE, "_no");
                    this._elecEffectName = ELEC_EFFECT_NAME_NORMAL_BUDDY;
                }
                else if (this._petSpinType == PetSummonType.PREMIUM)
                {
                    this._spineAnimName = string.Format("{0}{1}", SPINE_ANIM_NAME_BUDDY_CACHA_MUCHINE, "_spine");
                    this._spinePrefabName = string.Format("{0}{1}", SPINE_PREFAB_NAME_BUDDY_CACHA_MUCHINE, string.Empty);
                    this._elecEffectName = ELEC_EFFECT_NAME_BUDDY;
                }
                else
                {
                    // Reached for NONE (Show's default) and any other pet type, selecting the
                    // "_SP" variants.
                    this._spineAnimName = string.Format("{0}{1}", SPINE_ANIM_NAME_BUDDY_CACHA_MUCHINE, "_SP_spine");
                    this._spinePrefabName = string.Format("{0}{1}", SPINE_PREFAB_NAME_BUDDY_CACHA_MUCHINE, "_SP");
                    this._elecEffectName = ELEC_EFFECT_NAME_BUDDY;
                }
                break;
        }
    }

    private void CreateGachaBodySpine()
    {
        // Clears whatever a previous run left in the area before the new effect and body are
        // added.
        NGUITools.DestroyChildren(this._spinSpineArea.transform);
        GameObject effectOrigin = AssetBundleManager.instance.LoadFrom<GameObject>("effect", this._spineEffectName);
        NGUITools.AddChild(this._spinSpineArea, effectOrigin);
        GameObject spineOrigin = AssetBundleManager.instance.LoadFrom<GameObject>(this._bundleName, this._spinePrefabName);
        this._gachaBody = NGUITools.AddChild(this._spinSpineArea, spineOrigin).GetComponent<SkeletonAnimation>();
        MeshRenderer mesh = this._gachaBody.GetComponent<MeshRenderer>();
        // Copying the panel's sorting layer puts the Spine mesh in the same render layer as the
        // NGUI panel.
        mesh.sortingLayerName = this._rootPanel.sortingLayerName;
        // With a panel sorting order of 10, the body gets 11.
        mesh.sortingOrder = this._rootPanel.sortingOrder + (int)SPINE_DEPTH.GACHA_BODY;
        this._gachaBody.transform.localPosition = new Vector3(0, -640f, 0);
        this._gachaBody.transform.localScale = new Vector3(100f, 100, 1);
        // Plays the chosen animation once on track 0, so it ends instead of looping and the End
        // handler can advance the sequence.
        this._gachaBody.state.SetAnimation(0, this._spineAnimName, false);
        this._gachaBody.state.End += GachaBodyAnimationFinished;

        //★★★サウンド★★★
        SoundManager.instance.PlaySound("se_charactergacha_start");
        //★★★サウンド★★★
    }

    /// <summary>
    /// Runs when a track entry on the body ends. It checks the entry currently on that track and
    /// moves on only when its animation name matches the chosen body animation, ignoring null
    /// entries and other animations.
    /// </summary>
    private void GachaBodyAnimationFinished(Spine.AnimationState state, int trackIndex)
    {
        if (null == state.GetCurrent(trackIndex))
        {
            return;
        }

        if (null == state.GetCurrent(trackIndex).Animation)
        {
            return;
        }

        if (state.GetCurrent(trackIndex).Animation.Name == this._spineAnimName)
        {
            this.CreateGachaFinishLightSpine();
        }
    }

    /// <summary>
    /// Second stage: adds the finish light next to the body, in the same bundle, with the same
    /// position and scale so the two overlap.
    /// </summary>
    private void CreateGachaFinishLightSpine()
    {
        GameObject spineOrigin = AssetBundleManager.instance.LoadFrom<GameObject>(this._bundleName, this._finishLightName);
        this._gachaFinishLight = NGUITools.AddChild(this._spinSpineArea, spineOrigin).GetComponent<SkeletonAnimation>();
        MeshRenderer mesh = this._gachaFinishLight.GetComponent<MeshRenderer>();
        mesh.sortingLayerName = this._rootPanel.sortingLayerName;
        // With a panel sorting order of 10, the light gets 12, one above the body.
        mesh.sortingOrder = this._rootPanel.sortingOrder + (int)SPINE_DEPTH.GACHA_FINISH_LIGHT;
        this._gachaFinishLight.transform.localPosition = new Vector3(0, -640f, 0);
        this._gachaFinishLight.transform.localScale = new Vector3(100f, 100, 1);
        // This stage does not set an animation itself; it only waits for the light's End event to
        // reach the final stage.
        this._gachaFinishLight.state.End += GachaFinishLightAnimationFinished;

        //★★★サウンド★★★
        SoundManager.instance.PlaySound("se_charactergacha_get");
        //★★★サウンド★★★
    }

    /// <summary>
    /// Moves on only when the entry on the track is the "03_tongs_finishlight" animation; null
    /// entries and other names are ignored.
    /// </summary>
    private void GachaFinishLightAnimationFinished(Spine.AnimationState state, int trackIndex)
    {
        if (state.GetCurrent(trackIndex) == null)
        {
            return;
        }

        if (state.GetCurrent(trackIndex).Animation == null)
        {
            return;
        }

        if (state.GetCurrent(trackIndex).Animation.Name == SPINE_ANIM_NAME_GACHA_FINISH_LIGHT)
        {
            StartCoroutine(this.ShowGachaRewardSpine());
        }
    }

    /// <summary>
    /// Final stage: destroys the body and the light, shows the effect for the selected type, then
    /// waits 1.5 s before calling the stored callback.
    /// </summary>
    private IEnumerator ShowGachaRewardSpine()
    {
        NGUITools.DestroyChildren(this._spinSpineArea.transform);
        GameObject effect = AssetBundleManager.instance.LoadFrom<GameObject>("effect", this._elecEffectName);
        NGUITools.AddChild(this._spinSpineArea, effect);
        yield return new WaitForSeconds(1.5f);
        this._finishAnim();
    }
}
