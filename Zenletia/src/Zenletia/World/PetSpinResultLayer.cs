/*
 * Shows the outcome of a pet spin for one product ID and a list of gained user pets, either as a
 * single-pet card with a retry button or as a six-slot grid with an optional seventh bonus pet.
 * Initialize takes four parameters. Show maps the product ID to an original and a retry product,
 * picks the layout, and the layout methods fill labels, textures and effects. Later steps run
 * through tween callbacks, Invoke calls made by method name, and animation events that all arrive
 * in OnAnimationTrigger and are told apart by their string. The retry collider stays disabled
 * until the single card's new-pet tween or power-up animation finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zenletia.Common;
using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// Layer built on LayerManager. GetRefObject binds the widgets, SetActiveStatus sets them to
    /// their hidden starting state, and the other methods step through the reveal sequence.
    /// </summary>
    public class PetSpinResultLayer : LayerManager
    {
        /// <summary>
        /// Root of the single-pet layout. Every field from here down to the retry coupon widgets is
        /// looked up under this object.
        /// </summary>
        private GameObject _result;
        private UISprite _grade;
        private UILabel _name;
        private UITexture _petIcon;
        private UILabel _petLevel;
        private GameObject _newPetLabel;
        private PetSkillDescriptionPanel _panelSkills;

        private GameObject _resultNewPet;
        private GameObject _effectNewPetStar2;
        private GameObject _resultNewPetHeart;
        private GameObject _resultNewPetStar;
        /// <summary>
        /// Plays the PetSpinPowerUp clip. Its animation events reach OnAnimationTrigger through the
        /// AnimationEventReceiver subscribed in GetRefObject.
        /// </summary>
        private Animator _petAnimator;
        private GameObject _spRare;

        private GameObject _resultPowerUp;
        private UITexture _resultPowerUpGainPetIcon;
        private UILabel _resultPowerUpGainPetLevel;
        private GameObject _resultPowerUpHeart;
        private GameObject _resultPowerUpThinLight;

        /// <summary>
        /// Only this collider is toggled, so the retry button stays visible but ignores taps while
        /// it is disabled.
        /// </summary>
        private BoxCollider _retryButtonCollider;
        private GameObject _retryPrice;
        private UISprite _retrySaleIcon;
        private UISprite _retryProductIcon;
        private UILabel _retryOriginalPrice;
        private UILabel _retrySalePrice;

        private GameObject _retryCoupon;
        private UISprite _retryCouponIcon;
        private UILabel _retryCouponText;

        /// <summary>
        /// Holds seven slots after GetRefObject. Indexes 0 to 5 are the children named 1 to 6, and
        /// index 6 is the hidden BonusPet slot. Later code reaches the bonus slot with Count - 1
        /// and the sixth slot with Count - 2.
        /// </summary>
        private List<GameObject> _superPetInfos = new List<GameObject>();
        /// <summary>
        /// Six grid pets plus one bonus pet. The sum 6 + 1 = 7 is the list count that selects the
        /// bonus-pet path rather than the fail path.
        /// </summary>
        private const int SUPER_PREMIUM_PET_COUNT = 6;
        private const int SUPER_PREMIUM_PET_BONUS_COUNT = 1;

        private GameObject _superResult;
        private GameObject _superResultTitle;
        private UILabel _getPetDesc;
        private GameObject _superOkButton;
        private GameObject _bonus;
        private GameObject _bonusDim;
        private Animator _bonusSpinAnim;
        private GameObject _bonusPetText;
        private GameObject _bonusSorryText;

        private GameObject _bonusPetInfo;
        private Animator _bonusPetInfoAnim;
        private UITexture _bonusPetInfoIcon;
        private UILabel _bonusPetInfoName;
        private UISprite _bonusPetInfoGrade;
        private UILabel _bonusPetInfoLevel;
        private GameObject _bonusPetInfoNewPet;
        private GameObject _bonusPetInfoNewPetText;
        private GameObject _bonusPetInfoPowerUp;
        private UITexture _bonusPetInfoPowerUpGainPetIcon;
        private UILabel _bonusPetInfoPowerUpGainPetLevel;
        private GameObject _bonusPetInfoRareIcon;

        /// <summary>
        /// Product whose price fills the first price label. Show sets it for each listed ID and
        /// leaves it null for any other ID.
        /// </summary>
        private Model.Product _originalProduct;
        /// <summary>
        /// Product that a retry buys. Show sets it only for the TP001 to TP004 IDs, so the retry
        /// code reads it only on those branches.
        /// </summary>
        private Model.Product _retryProduct;
        /// <summary>
        /// Show rewrites this to TP003 or TP004 for those families, so every later ID check sees
        /// the retry ID rather than the first-spin ID.
        /// </summary>
        private string _productID;
        private List<Model.UserPet> _gainUserPets;
        /// <summary>
        /// Not used for display; it is handed unchanged to PetSpinLayer when a retry is confirmed.
        /// </summary>
        private bool _isCalledStageReady;
        private GameObject okBtn;
        private GameObject retryBtn;

        public PetSpinResultLayer()
            : base()
        {

        }

        /// <summary>
        /// Parameters must come in this order: product ID string, List of UserPet, stage-ready
        /// flag, no-retry flag. A wrong type throws InvalidCastException, and fewer than four
        /// entries throw IndexOutOfRangeException. Show reads the widgets bound in GetRefObject, so
        /// they must already be bound when this reaches Show.
        /// </summary>
        public override void Initialize(params object[] param)
        {
            base.Initialize(param);
            _productID = (string)param[0];
            _gainUserPets = (List<Model.UserPet>)param[1];
            _isCalledStageReady = (bool)param [2];
            isNoRetry = (bool)param [3];

            Show();

        }

        /// <summary>
        /// Binds widgets by path under this transform. Transform.Find returns null for a path that
        /// does not exist, and the chained gameObject or GetComponent then throws, so renaming a
        /// child in the prefab requires the same change here.
        /// </summary>
        protected override void GetRefObject()
        {
            _result = this.transform.Find("Result").gameObject;

            _grade = _result.transform.Find("PetInfo/Grade").GetComponent<UISprite>();
            _name = _result.transform.Find("PetInfo/Name").GetComponent<UILabel>();
            _petIcon = _result.transform.Find("PetInfo/Pet/Icon").GetComponent<UITexture>();
            _petLevel = _result.transform.Find("PetInfo/Pet/Level").GetComponent<UILabel>();
            _resultNewPet = _result.transform.Find("PetInfo/Effect/NewPet").gameObject;
            _newPetLabel = _result.transform.Find("PetInfo/Effect/NewPet/NewPetText").gameObject;

            _effectNewPetStar2 = _result.transform.Find("PetInfo/Effect/NewPet/Star2").gameObject;
            _resultNewPetHeart = _result.transform.Find("PetInfo/Effect/NewPet/Heart").gameObject;
            _resultNewPetStar = _result.transform.Find("PetInfo/Effect/NewPet/Star").gameObject;
            _petAnimator = _result.transform.Find("PetInfo").GetComponent<Animator>();

            _spRare = _result.transform.Find("PetInfo/Effect/SpRare").gameObject;
            _resultPowerUp = _result.transform.Find("PetInfo/Effect/PowerUp").gameObject;
            _resultPowerUpGainPetIcon = _result.transform.Find("PetInfo/Effect/PowerUp/GainPet/GainPetIcon").GetComponent<UITexture>();
            _resultPowerUpGainPetLevel = _result.transform.Find("PetInfo/Effect/PowerUp/GainPet/GainPetLevel").GetComponent<UILabel>();
            _resultPowerUpHeart = _result.transform.Find("PetInfo/Effect/PowerUp/Heart").gameObject;
            _resultPowerUpThinLight = _result.transform.Find("PetInfo/Effect/PowerUp/ThinLight").gameObject;

            // All three AnimationEventReceivers feed the same handler, which looks only at the
            // event string. An event name therefore means the same thing whichever animator raises
            // it.
            _petAnimator.GetComponent<AnimationEventReceiver>().OnAnimationTrigger += OnAnimationTrigger;
            // The skill panel component is added at runtime to the Skill child instead of being
            // looked up on it.
            _panelSkills = _result.transform.Find("Skill").gameObject.AddComponent<PetSkillDescriptionPanel>();

            _retryButtonCollider = _result.transform.Find("Button/Retry").GetComponent<BoxCollider>();
            _retryPrice = _result.transform.Find("Button/Retry/Price").gameObject;
            _retrySaleIcon = _result.transform.Find("Button/Retry/Price/SaleIcon").GetComponent<UISprite>();
            _retryProductIcon = _result.transform.Find("Button/Retry/Price/Icon").GetComponent<UISprite>();
            _retryOriginalPrice = _result.transform.Find("Button/Retry/Price/OriginalPrice").GetComponent<UILabel>();
            _retrySalePrice = _result.transform.Find("Button/Retry/Price/SalePrice").GetComponent<UILabel>();

            _retryCoupon = _result.transform.Find("Button/Retry/Coupon").gameObject;
            _retryCouponIcon = _result.transform.Find("Button/Retry/Coupon/Icon").GetComponent<UISprite>();
            _retryCouponText = _result.transform.Find("Button/Retry/Coupon/Text").GetComponent<UILabel>();

            // super
            _superResult = this.transform.Find("SuperResult").gameObject;
            _superResultTitle = _superResult.transform.Find("Background/Congratulation").gameObject;

            // Expects six children under PetInfos named 1 to 6, stored in that order at indexes 0
            // to 5.
            for (int i = 0; i < SUPER_PREMIUM_PET_COUNT; i++) {
                GameObject s = _superResult.transform.Find("PetInfos/" + (i + 1)).gameObject;
                _superPetInfos.Add(s);
            }

            // The bonus slot starts hidden and is appended last, which gives it index 6.
            // EndBonusLastMove is what shows it.
            GameObject sb = _superResult.transform.Find("PetInfos/BonusPet").gameObject;
            sb.SetActive(false);
            _superPetInfos.Add(sb);

            _getPetDesc = _superResult.transform.Find("GetPetDesc").GetComponent<UILabel>();
            _superOkButton = _superResult.transform.Find("Ok").gameObject;
            _bonus = _superResult.transform.Find("Bonus").gameObject;
            _bonusDim = _superResult.transform.Find("Bonus/Dim").gameObject;
            _bonusSpinAnim = _superResult.transform.Find("Bonus/Spin").GetComponent<Animator>();
            _bonusPetText = _superResult.transform.Find("Bonus/BonusPetText").gameObject;
            _bonusSorryText = _superResult.transform.Find("Bonus/SorryText").gameObject;

            _bonusSpinAnim.GetComponent<AnimationEventReceiver>().OnAnimationTrigger += OnAnimationTrigger;

            // super anim
            _bonusPetInfo = _bonus.transform.Find("PetInfo").gameObject;
            _bonusPetInfoAnim = _bonus.transform.Find("PetInfo").GetComponent<Animator>();
            _bonusPetInfoIcon = _bonus.transform.Find("PetInfo/Pet/Icon").GetComponent<UITexture>();
            _bonusPetInfoName = _bonus.transform.Find("PetInfo/Name").GetComponent<UILabel>();
            _bonusPetInfoGrade = _bonus.transform.Find("PetInfo/Grade").GetComponent<UISprite>();
            _bonusPetInfoLevel = _bonus.transform.Find("PetInfo/Pet/Level").GetComponent<UILabel>();

            _bonusPetInfoNewPet = _bonus.transform.Find("PetInfo/Effect/NewPet").gameObject;
            _bonusPetInfoNewPetText = _bonus.transform.Find("PetInfo/Effect/NewPet/NewPetText").gameObject;

            _bonusPetInfoPowerUp = _bonus.transform.Find("PetInfo/Effect/PowerUp").gameObject;
            _bonusPetInfoPowerUpGainPetIcon = _bonus.transform.Find("PetInfo/Effect/PowerUp/GainPet/GainPetIcon").GetComponent<UITexture>();
            _bonusPetInfoPowerUpGainPetLevel = _bonus.transform.Find("PetInfo/Effect/PowerUp/GainPet/GainPetLevel").GetComponent<UILabel>();

            _bonusPetInfoRareIcon = _bonus.transform.Find("PetInfo/Effect/SpRare").gameObject;

            _bonusPetInfoAnim.GetComponent<AnimationEventReceiver>().OnAnimationTrigger += OnAnimationTrigger;

            // These are the same Ok and Retry children under Result, found from the layer root.
            // Show uses them only when retry is turned off.
            okBtn = this.transform.Find("Result/Button/Ok").gameObject;
            retryBtn = this.transform.Find("Result/Button/Retry").gameObject;
        }

        /// <summary>
        /// Starting state: both layouts hidden, new-pet and power-up effects off, and the retry
        /// collider disabled. Each layout path then switches on only the parts it needs.
        /// </summary>
        protected override void SetActiveStatus()
        {
            _result.SetActive(false);
            _resultNewPet.SetActive(false);
            _resultPowerUp.SetActive(false);
            _spRare.SetActive(false);
            _resultNewPetHeart.SetActive(false);
            _resultPowerUpHeart.SetActive(false);
            SetRetryButtonEnabled(false);

            _superOkButton.SetActive(false);
            _superResult.SetActive(false);
            _bonus.SetActive(false);
            _bonusPetText.SetActive(false);
            _bonusSorryText.SetActive(false);

            _bonusPetInfoNewPet.SetActive(false);
            _bonusPetInfoPowerUp.SetActive(false);
        }

        /// <summary>
        /// Set from the fourth Initialize parameter. When true, Show removes the retry button.
        /// </summary>
        bool isNoRetry;
        /// <summary>
        /// Resolves the products, fills one of the two layouts, applies the no-retry option, and
        /// finally calls the base Show with a transition table.
        /// </summary>
        void Show()
        {
            // Either ID of a pair resolves to the same pair. For example, TP002 and TP003 both
            // give original TP002 and retry TP003, and _productID becomes TP003, so every retry
            // from this layer asks for TP003.
            if (_productID == "TP002" || _productID == "TP003")
            {
                _originalProduct = SharedData.instance.products["TP002"];
                _retryProduct = SharedData.instance.products["TP003"];
                _productID = "TP003";
            }
            else if (_productID == "TP001" || _productID == "TP004")
            {
                _originalProduct = SharedData.instance.products["TP001"];
                _retryProduct = SharedData.instance.products["TP004"];
                _productID = "TP004";
            }
            else if (_productID == "TP005")
            {
                // Only the original product is set for this ID. It is not in the single-pet list
                // below, so it goes to the grid layout, which shows no retry price.
                _originalProduct = SharedData.instance.products["TP005"];
            }
            else if (_productID == "TP007")
            {
                _originalProduct = SharedData.instance.products["TP007"];
            }
            else if (_productID == "TP005")
            {
                _originalProduct = SharedData.instance.products["TP005"];
            }
            else if (_productID == "TP005")
            {
                _originalProduct = SharedData.instance.products["TP005"];
            }
            else if (_productID == "TP007")
            {
                _originalProduct = SharedData.instance.products["TP007"];
            }
            else if (_productID == "TP005")
            {
                _originalProduct = SharedData.instance.products["TP005"];
            }

            // Only these IDs get the single-pet layout; any other ID, including an unknown one,
            // goes to the multi-pet layout. MATCH_GIFT and ZENLETIA_BONUS_PACK fill no retry price,
            // because that block checks only the TP IDs.
            if (_productID == "TP002" || _productID == "TP003" || _productID == "TP001" || _productID == "TP004"
                || _productID == "MATCH_GIFT" || _productID == "ZENLETIA_BONUS_PACK")
            {
                SetPetInfo();
            }
            else
            {
                SetSuperPetInfo();
            }

            // With no retry, the OK button moves to the origin of its parent, which is where the
            // button group is laid out.
            if(isNoRetry)
            {
                retryBtn.SetActive(false);
                okBtn.transform.localPosition = Vector3.zero;
            }

            // The base Show overload reads the direction and duration keys. Here they ask for no
            // direction and a zero-length transition.
            Hashtable showTransitionInfo = new Hashtable();
            showTransitionInfo.Add("direction", Direction.NONE);
            showTransitionInfo.Add("duration", 0f);
            Show(null, showTransitionInfo, false);
        }

        /// <summary>
        /// Fills the single card from the first gained pet only; any later entries are not shown
        /// here. A null first entry closes the layer at once. An unknown pet id leaves the card
        /// active with its prefab contents. An empty list throws on index 0.
        /// </summary>
        void SetPetInfo()
        {
            _result.SetActive(true);
            if (_gainUserPets[0] != null)
            {
                Model.Pet pet = PetInspector.instance.GetPetInfo(_gainUserPets[0].pet, true);

                if (pet != null)
                {
                    // The grade sprite comes from the user pet's pet field, while the name key and
                    // skills use the looked-up pet's num.
                    _grade.spriteName = PetInspector.instance.GetGradeSpriteName(_gainUserPets[0].pet);
                    _name.text = I2.Loc.ScriptLocalization.Get("Text.Pet." + pet.num + ".Name");
                    _petIcon.mainTexture = PetInspector.instance.GetTextureLarge(pet.petString);
                    _petIcon.MakePixelPerfect();

                    Model.User user = LocalInfo.instance.User;

                    // PLATINUM is the only grade that shows the SpRare effect.
                    if (pet.grade == Model.PET_GRADE.PLATINUM)
                    {
                        _spRare.SetActive(true);
                    }
                    else
                    {
                        _spRare.SetActive(false);
                    }

                    // A level above 1 selects the power-up presentation. For example, at level 4
                    // the card first reads Lv.1 and the gained-pet badge reads Lv.3. The
                    // PowerUpPetLevel event then writes Lv.4, and the EndPowerUpAnim event shows
                    // hearts and enables retry.
                    if (_gainUserPets[0].level > 1)
                    {
                        SoundManager.instance.PlaySound("se_buddygacha_upgrade", false);
                        _resultPowerUp.SetActive(true);
                        _petLevel.text = "Lv.1";

                        _resultPowerUpGainPetLevel.text = string.Format("Lv.{0}", _gainUserPets[0].level - 1);
                        // The gained-pet badge reuses the main icon's texture, so the icon must be
                        // set before this line.
                        _resultPowerUpGainPetIcon.mainTexture = _petIcon.mainTexture;
                        _petAnimator.enabled = true;
                        _petAnimator.Play("PetSpinPowerUp");
                    }
                    else
                    {
                        SoundManager.instance.PlaySound("se_buddygacha_new", false);
                        _resultNewPet.SetActive(true);
                        _resultNewPetHeart.SetActive(true);
                        _petLevel.text = string.Format("Lv.{0}", _gainUserPets[0].level);

                        // Adds a new TweenScale to the label on each call. It shrinks the label
                        // from 2x to normal over 0.9 s with a bounce. Its finish callback is the
                        // only point on this branch that enables the retry collider.
                        TweenScale ts = _newPetLabel.AddComponent<TweenScale>();
                        ts.from = new Vector3(2.0f, 2.0f, 1.0f);
                        ts.to = Vector3.one;
                        ts.duration = 0.9f;
                        ts.method = UITweener.Method.BounceIn;
                        EventDelegate.Set(ts.onFinished, () =>
                        {
                            _effectNewPetStar2.SetActive(true);
                            SetRetryButtonEnabled(true);
                        });
                        ts.PlayForward();

                        // The icon's own TweenScale from the prefab plays alongside the label
                        // tween.
                        _petIcon.GetComponent<TweenScale>().PlayForward();
                    }

                    _panelSkills.Init(pet.num, 3);

                    // The result sound is picked by grade, separately from the new-pet or upgrade
                    // sound played above, so two sounds start on this frame.
                    if (pet.grade == Model.PET_GRADE.PLATINUM)
                    {
                        SoundManager.instance.PlaySound("result_global_ranking", false);
                    }
                    else
                    {
                        SoundManager.instance.PlaySound("se_buddygacha_result", false);
                    }

                    // 기본 코인 i 뽑기
                    if (_productID == "TP002" || _productID == "TP003")
                    {
                        // With at least one coupon, the button shows the coupon icon and the
                        // UseCoupon text formatted with the count; for example, 2 coupons fills
                        // the count with 2. The coin price view appears only at zero coupons.
                        if (user.normalPetSpinCoupon > 0)
                        {
                            _retryCoupon.SetActive(true);
                            _retryPrice.SetActive(false);
                            _retryCouponIcon.spriteName = "pc_s";
                            _retryCouponText.text = string.Format(I2.Loc.ScriptLocalization.Get("Text.Button.UseCoupon"), user.normalPetSpinCoupon);
                        }
                        else
                        {
                            _retryCoupon.SetActive(false);
                            _retryPrice.SetActive(true);
                            _retryProductIcon.spriteName = "coin_s_s";

                            // The sale test looks at the original product only. Without a sale,
                            // both labels use originalPrice. With a sale, the badge is set and
                            // both labels use salePrice. The int cast drops any fraction, so 99.9
                            // shows as 99.
                            if (_originalProduct.originalPrice == _originalProduct.salePrice)
                            {
                                _retryOriginalPrice.text = ((int)_originalProduct.originalPrice).ToString();
                                _retrySalePrice.text = ((int)_retryProduct.originalPrice).ToString();
                            }
                            else
                            {
                                _retrySaleIcon.spriteName = "ui_badge_bigsale";
                                _retryOriginalPrice.text = ((int)_originalProduct.salePrice).ToString();
                                _retrySalePrice.text = ((int)_retryProduct.salePrice).ToString();
                            }
                        }
                    }
                    // 기본 와이번 i 뽑기
                    else if (_productID == "TP001" || _productID == "TP004")
                    {
                        // Same layout rules as the branch above, using premium coupons, the ppc_s
                        // icon and the gem price icon.
                        if (user.premiumPetSpinCoupon > 0)
                        {
                            _retryCoupon.SetActive(true);
                            _retryPrice.SetActive(false);
                            _retryCouponIcon.spriteName = "ppc_s";
                            _retryCouponText.text = string.Format(I2.Loc.ScriptLocalization.Get("Text.Button.UseCoupon"), user.premiumPetSpinCoupon);
                        }
                        else
                        {
                            _retryCoupon.SetActive(false);
                            _retryPrice.SetActive(true);
                            _retryProductIcon.spriteName = "gem_s_s";

                            if (_originalProduct.originalPrice == _originalProduct.salePrice)
                            {
                                _retryOriginalPrice.text = ((int)_originalProduct.originalPrice).ToString();
                                _retrySalePrice.text = ((int)_retryProduct.originalPrice).ToString();
                            }
                            else
                            {
                                _retrySaleIcon.spriteName = "ui_badge_bigsale";
                                _retryOriginalPrice.text = ((int)_originalProduct.salePrice).ToString();
                                _retrySalePrice.text = ((int)_retryProduct.salePrice).ToString();
                            }
                        }
                    }
                }
            }
            else
            {
                // A null first pet ends the layer without showing anything.
                Close();
            }
        }

        /// <summary>
        /// Handles the PowerUpPetLevel event. For IDs other than TP005, it writes the real level on
        /// the single card and pops the label. For TP005, it writes the last pet's level on the
        /// bonus card, but only when the list holds exactly seven pets.
        /// </summary>
        void PowerUpPetLevel()
        {
            if (_productID != "TP005")
            {
                _petLevel.text = string.Format("Lv.{0}", _gainUserPets[0].level);
                _petLevel.GetComponent<TweenScale>().PlayForward();
            }
            else
            {
                if (_gainUserPets.Count == 7)
                {
					_bonusPetInfoLevel.text = string.Format("Lv.{0}", _gainUserPets[_gainUserPets.Count - 1].level);
                    _bonusPetInfoLevel.GetComponent<TweenScale>().PlayForward();
                }
            }
        }

        /// <summary>
        /// Toggles only the collider, so the button's look does not change.
        /// </summary>
        void SetRetryButtonEnabled(bool isEnabled)
        {
            _retryButtonCollider.enabled = isEnabled;
        }

        /// <summary>
        /// Retry flow for the two retry-capable families; any other ID only hides the effects and
        /// stops. The particles stay hidden while a popup is open. Every cancel callback turns the
        /// same ones back on, chosen by the same level &gt; 1 test used when the card was built.
        /// The confirm and all-max paths leave them hidden.
        /// </summary>
        private void RetryPetSpin()
        {
            if (_gainUserPets[0].level > 1)
            {
                _resultPowerUpHeart.SetActive(false);
                _resultPowerUpThinLight.SetActive(false);
            }
            else
            {
                _resultNewPetHeart.SetActive(false);
                _resultNewPetStar.SetActive(false);
            }

            if (_productID == "TP002" || _productID == "TP003")
            {
                // A retry is blocked only when there are no coupons and the coins fall short of
                // the retry product's sale price. For example, a price of 300 with 250 coins and 0
                // coupons shows the lack popup, while one coupon skips the coin test entirely.
                if (LocalInfo.instance.User.normalPetSpinCoupon == 0 && LocalInfo.instance.User.totalCoin < (int)_retryProduct.salePrice)
                {
                    SceneManager.instance.ShowPopup(PopupLayer.PopupType.CONFIRM,
                                                SceneManager.HidePrevLayerType.NONE,
                                                string.Format(I2.Loc.ScriptLocalization.Get("Text.CoinLack"), (int)_retryProduct.salePrice),
                        UIWidget.Pivot.Center,
                                                delegate()
                        {
                            // Confirming the lack popup opens the shop on its coin group without
                            // hiding this layer.
                            SceneManager.instance.ShowLayer("ShopLayer", SceneManager.HidePrevLayerType.NONE, Model.ProductGroup.COIN);
                        },
                        delegate()
                        {
                            if (_gainUserPets[0].level > 1)
                            {
                                _resultPowerUpHeart.SetActive(true);
                                _resultPowerUpThinLight.SetActive(true);
                            }
                            else
                            {
                                _resultNewPetHeart.SetActive(true);
                                _resultNewPetStar.SetActive(true);
                            }
                        }
                    );
                }
                else
                {
                    // When PetInspector reports petNormalSpinAllMax, PetAllPopupLayer opens for
                    // TP003 instead of a purchase confirm.
                    if (PetInspector.instance.petNormalSpinAllMax)
                    {
                        SceneManager.instance.ShowLayer("PetAllPopupLayer", SceneManager.HidePrevLayerType.NONE, "TP003");
                    }
                    else
                    {
                        string text;

                        // The confirm text names the price only when no coupon will be spent.
                        if (LocalInfo.instance.User.normalPetSpinCoupon == 0)
                        {
                            text = string.Format(I2.Loc.ScriptLocalization.Get("Text.Pet.Spin.Normal.RetryPurchase"), (int)_retryProduct.salePrice);
                        }
                        else
                        {
                            text = I2.Loc.ScriptLocalization.Get("Text.Pet.Spin.Normal.RetryPurchase.Free");
                        }

                        SceneManager.instance.ShowPopup(PopupLayer.PopupType.CONFIRM,
                                                SceneManager.HidePrevLayerType.NONE,
                                                text,
                        UIWidget.Pivot.Center,
                                                delegate ()
                            {
                                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Ingame")
                                {
                                    // The retry opens PetSpinLayer with HidePrevLayerType.ONE, the
                                    // retry ID TP003 and the stage-ready flag passed through
                                    // unchanged.
                                    SceneManager.instance.ShowLayer("PetSpinLayer", SceneManager.HidePrevLayerType.ONE, "TP003", _isCalledStageReady);
                                }
                                else
                                {
                                    SceneManager.instance.ShowLayer("PetSpinLayer", SceneManager.HidePrevLayerType.ONE, "TP003", _isCalledStageReady);
                                }
                            },
                            delegate()
                            {
                                if (_gainUserPets[0].level > 1)
                                {
                                    _resultPowerUpHeart.SetActive(true);
                                    _resultPowerUpThinLight.SetActive(true);
                                }
                                else
                                {
                                    _resultNewPetHeart.SetActive(true);
                                    _resultNewPetStar.SetActive(true);
                                }
                            }
                        );
                    }
                }
            }
            else if (_productID == "TP001" || _productID == "TP004")
            {
                // Same rules as the TP003 branch, checked against premium coupons and
                // totalDiamond, with the shop opening on its diamond group.
                if (LocalInfo.instance.User.premiumPetSpinCoupon == 0 && LocalInfo.instance.User.totalDiamond < (int)_retryProduct.salePrice)
                {
                    SceneManager.instance.ShowPopup(PopupLayer.PopupType.CONFIRM,
                                                SceneManager.HidePrevLayerType.NONE,
                                                string.Format(I2.Loc.ScriptLocalization.Get("Text.DiamondLack"), (int)_retryProduct.salePrice),
                        UIWidget.Pivot.Center,
                                                delegate()
                        {
                            SceneManager.instance.ShowLayer("ShopLayer", SceneManager.HidePrevLayerType.NONE, Model.ProductGroup.DIAMOND);
                        },
                        delegate()
                        {
                            if (_gainUserPets[0].level > 1)
                            {
                                _resultPowerUpHeart.SetActive(true);
                                _resultPowerUpThinLight.SetActive(true);
                            }
                            else
                            {
                                _resultNewPetHeart.SetActive(true);
                                _resultNewPetStar.SetActive(true);
                            }
                        }
                    );
                }
                else
                {
                    // Uses petPremiumSpinAllMax and TP004 in place of the normal-spin flag and
                    // TP003.
                    if (PetInspector.instance.petPremiumSpinAllMax)
                    {
                        SceneManager.instance.ShowLayer("PetAllPopupLayer", SceneManager.HidePrevLayerType.NONE, "TP004");
                    }
                    else
                    {
                        string text;

                        if (LocalInfo.instance.User.premiumPetSpinCoupon == 0)
                        {
                            text = string.Format(I2.Loc.ScriptLocalization.Get("Text.Pet.Spin.Premium.RetryPurchase"), (int)_retryProduct.salePrice);
                        }
                        else
                        {
                            text = I2.Loc.ScriptLocalization.Get("Text.Pet.Spin.Premium.RetryPurchase.Free");
                        }

                        SceneManager.instance.ShowPopup(PopupLayer.PopupType.CONFIRM,
                                                SceneManager.HidePrevLayerType.NONE,
                                                text,
                                                UIWidget.Pivot.Center,
                                                delegate()
                            {
                                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Ingame")
                                {
                                    SceneManager.instance.ShowLayer("PetSpinLayer", SceneManager.HidePrevLayerType.ONE, "TP004", _isCalledStageReady);
                                }
                                else
                                {
                                    SceneManager.instance.ShowLayer("PetSpinLayer", SceneManager.HidePrevLayerType.ONE, "TP004", _isCalledStageReady);
                                }
                            },
                            delegate() {
                                if (_gainUserPets[0].level > 1)
                                {
                                    _resultPowerUpHeart.SetActive(true);
                                    _resultPowerUpThinLight.SetActive(true);
                                }
                                else
                                {
                                    _resultNewPetHeart.SetActive(true);
                                    _resultNewPetStar.SetActive(true);
                                }
                            }
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Fills one grid slot per gained pet by index, so the list can use at most the seven
        /// slots. With seven pets, the seventh fills the still-hidden BonusPet slot. A pet whose
        /// info lookup fails keeps that slot's prefab contents.
        /// </summary>
        void SetSuperPetInfo()
        {
            SoundManager.instance.PlaySound("se_buddygacha_super_result", false);
            _superResult.SetActive(true);

            for (int i = 0; i < _gainUserPets.Count; i++)
            {
                Model.Pet pet = PetInspector.instance.GetPetInfo(_gainUserPets[i].pet, true);
                if (pet != null)
                {
                    UITexture icon = _superPetInfos[i].transform.Find("Icon").GetComponent<UITexture>();
                    UISprite grade = _superPetInfos[i].transform.Find("Grade").GetComponent<UISprite>();
                    UILabel name = _superPetInfos[i].transform.Find("Name").GetComponent<UILabel>();
                    icon.mainTexture = PetInspector.instance.GetTextureLarge(pet.petString);
                    name.text = I2.Loc.ScriptLocalization.Get("Text.Pet." + pet.num + ".Name");
                    grade.spriteName = PetInspector.instance.GetGradeSpriteName(pet.num);
                }
            }

            // The description first counts 6. ShowSuperAnimPetInfo rewrites it with 7 when the
            // bonus card is shown.
            _getPetDesc.text = string.Format(I2.Loc.ScriptLocalization.Get("Text.Pet.Spin.SuperPremium.GetDesc"), SUPER_PREMIUM_PET_COUNT);

            // 7개가 submit 됬다면 보너스
			if (_gainUserPets != null && _gainUserPets.Count >= 7)
			{
				// Invoke finds the method by this name string, so renaming ShowSuperAnimBonusSpin
				// requires changing the string too. The bonus sequence starts 0.3 s after the grid
				// is shown.
				Invoke("ShowSuperAnimBonusSpin", 0.3f);
			}
			else
			{
				// With fewer than seven pets there is no bonus sequence: the title is placed at y
				// = 120 and OK appears immediately.
				_superResultTitle.transform.localPosition = new Vector3(0f, 120f, 0f);
				_superOkButton.SetActive(true);
			}
        }

        /// <summary>
        /// Chains the start of the bonus sequence: the title's position tween, then the Bonus group
        /// with a 0.5 s dim fade from alpha 0 to 0.706, then the bonus spin animator. Everything
        /// after that is driven by animation events arriving in OnAnimationTrigger.
        /// </summary>
        void ShowSuperAnimBonusSpin()
        {
            TweenPosition superResultTitleTP = _superResultTitle.GetComponent<TweenPosition>();
            EventDelegate.Set(superResultTitleTP.onFinished, () => {
                _bonus.SetActive(true);

                TweenAlpha bonusDimTA = _bonusDim.GetComponent<TweenAlpha>(); 
                bonusDimTA.from = 0f;
                bonusDimTA.to = 0.706f;
                bonusDimTA.duration = 0.5f;
                EventDelegate.Set(bonusDimTA.onFinished, () => {
                    // The callback clears itself on its first run because the same dim tween is
                    // played in reverse later. ShowBonusLastMoveHideDim sets no callback of its
                    // own, so without this clear that reverse would enable the spin animator
                    // again.
                    bonusDimTA.onFinished.Clear();
                    _bonusSpinAnim.enabled = true;
                });
                bonusDimTA.PlayForward();
            });
            superResultTitleTP.PlayForward();
        }

        void EndSuperAnimBonusSpin()
        {
        }

        void ShowSuperAnimEggBreak()
        {
            SoundManager.instance.PlaySound("");
            Invoke("EndSuperAnimEggBreak", 1.0f);

            // 6 + 1: only a seven-pet list leads to the bonus card, and any other count leads to
            // the fail path.
            if (_gainUserPets.Count == SUPER_PREMIUM_PET_COUNT + SUPER_PREMIUM_PET_BONUS_COUNT)
            {
                Invoke("ShowSuperAnimPetInfo", 0.5f);
            }
            else
            {
                Invoke("ShowSuperAnimFail", 0.5f);
            }
        }

        /// <summary>
        /// Fail path: this only plays the sorry sound. The text swap and fade-out are handled by
        /// the ShowTutuFun and EndSuperAnimFail events.
        /// </summary>
        void ShowSuperAnimFail()
        {
            SoundManager.instance.PlaySound("se_buddygacha_super_sorry", false);
        }

        /// <summary>
        /// Replaces the bonus text with the sorry text in the same spot.
        /// </summary>
        void ShowTutuFun()
        {
            _bonusPetText.SetActive(false);
            _bonusSorryText.SetActive(true);
        }

        /// <summary>
        /// Fades the sorry text out over 0.5 s and reverses the dim after a 0.2 s delay. The OK
        /// button appears and scales in only when the dim reverse finishes.
        /// </summary>
        void EndSuperAnimFail()
        {
            TweenAlpha bonusSorryTA = _bonusSorryText.GetComponent<TweenAlpha>();
            bonusSorryTA.ResetToBeginning();
            bonusSorryTA.duration = 0.5f;
            bonusSorryTA.PlayReverse();

            TweenAlpha bonusDimTA = _bonusDim.GetComponent<TweenAlpha>();
            bonusDimTA.ResetToBeginning();
            bonusDimTA.delay = 0.2f;
            EventDelegate.Set(bonusDimTA.onFinished, () => {
                bonusDimTA.onFinished.Clear();
                _superOkButton.SetActive(true);
                _superOkButton.GetComponent<TweenScale>().PlayForward();
            });
            bonusDimTA.PlayReverse();
        }

        /// <summary>
        /// Shows the bonus card for the last gained pet, following the same rules as SetPetInfo. A
        /// level above 1 uses the power-up clip; otherwise the new-pet tween plays. For TP005, both
        /// branches end in EndSuperAnimPetInfo: the power-up branch through the EndPowerUpAnim
        /// event, and the new-pet branch through the tween callback.
        /// </summary>
        void ShowSuperAnimPetInfo()
        {
            _bonusPetInfoAnim.gameObject.SetActive(true);

            // Both callers reach this only with seven pets, so the last entry is index 6, the
            // bonus pet.
            Model.UserPet gainUserPet = _gainUserPets[_gainUserPets.Count - 1];
            if (gainUserPet != null)
            {
                SoundManager.instance.PlaySound("se_buddygacha_super_bonus_get", false);

                Model.Pet pet = PetInspector.instance.GetPetInfo(gainUserPet.pet, true);
                if (pet != null)
                {
                    _bonusPetText.SetActive(true);
                    _bonusPetInfoGrade.spriteName = PetInspector.instance.GetGradeSpriteName(gainUserPet.pet);
                    _bonusPetInfoName.text = I2.Loc.ScriptLocalization.Get("Text.Pet." + pet.num + ".Name");
                    _bonusPetInfoIcon.mainTexture = PetInspector.instance.GetTextureLarge(pet.petString);
                    _bonusPetInfoIcon.MakePixelPerfect();
                    if (pet.grade == Model.PET_GRADE.PLATINUM)
                    {
                        _bonusPetInfoRareIcon.SetActive(true);
                    }
                    else
                    {
                        _bonusPetInfoRareIcon.SetActive(false);
                    }

                    if (gainUserPet.level > 1)
                    {
                        SoundManager.instance.PlaySound("se_buddygacha_upgrade", false);
                        _bonusPetInfoPowerUp.SetActive(true);
                        // Example: at level 3 the card first shows Lv.1 and the gained-pet badge
                        // shows Lv.2. For TP005, PowerUpPetLevel later writes Lv.3 on this card.
                        _bonusPetInfoLevel.text = "Lv.1";
                        _bonusPetInfoPowerUpGainPetLevel.text = string.Format("Lv.{0}", gainUserPet.level - 1);
                        _bonusPetInfoPowerUpGainPetIcon.mainTexture = _bonusPetInfoIcon.mainTexture;
                        _bonusPetInfoAnim.enabled = true;
                        _bonusPetInfoAnim.Play("PetSpinPowerUp");
                    }
                    else
                    {
                        SoundManager.instance.PlaySound("se_buddygacha_new", false);
                        _bonusPetInfoNewPet.SetActive(true);
                        _bonusPetInfoLevel.text = string.Format("Lv.{0}", gainUserPet.level);

                        TweenScale newPetTS = _bonusPetInfoNewPetText.AddComponent<TweenScale>();
                        newPetTS.from = new Vector3(2.0f, 2.0f, 1.0f);
                        newPetTS.to = Vector3.one;
                        newPetTS.duration = 0.9f;
                        newPetTS.method = UITweener.Method.BounceIn;
                        EventDelegate.Set(newPetTS.onFinished, () =>
                        {
                            // Cleared first so that replaying the added tween cannot run this
                            // chain a second time.
                            newPetTS.onFinished.Clear();
                            _bonusPetInfoAnim.enabled = true;
                            EndSuperAnimPetInfo();
                        });
                        newPetTS.PlayForward();

                        _bonusPetInfoIcon.GetComponent<TweenScale>().PlayForward();
                    }

                    // The icon fade and both light fades are reset before playing, so they start
                    // from their first frame each time the card appears.
                    TweenAlpha bpiiTA = _bonusPetInfoIcon.GetComponent<TweenAlpha>();
                    bpiiTA.ResetToBeginning();
                    bpiiTA.PlayForward();

                    TweenAlpha bonusL1TA = _bonusPetInfo.transform.Find("Effect/Light/Light1").GetComponent<TweenAlpha>();
                    bonusL1TA.ResetToBeginning();
                    bonusL1TA.PlayForward();

                    TweenAlpha bonusL2TA = _bonusPetInfo.transform.Find("Effect/Light/Light2").GetComponent<TweenAlpha>();
                    bonusL2TA.ResetToBeginning();
                    bonusL2TA.PlayForward();

                    if (pet.grade == Model.PET_GRADE.PLATINUM)
                    {
                        SoundManager.instance.PlaySound("result_global_ranking", false);
                    }
                    else
                    {
                        SoundManager.instance.PlaySound("se_buddygacha_result", false);
                    }
                }
            }

            // Runs for any pet lookup result. The description becomes 6 + 1 = 7 even if the bonus
            // pet's info was not found.
            _bonusPetText.GetComponent<TweenPosition>().PlayForward();
            _getPetDesc.text = string.Format(I2.Loc.ScriptLocalization.Get("Text.Pet.Spin.SuperPremium.GetDesc"), SUPER_PREMIUM_PET_COUNT + SUPER_PREMIUM_PET_BONUS_COUNT);
        }

        /// <summary>
        /// Schedules ShowBonusLastMove by name 0.5 s later, so renaming that method requires
        /// changing this string.
        /// </summary>
        void EndSuperAnimPetInfo()
        {
            Invoke("ShowBonusLastMove", 0.5f);
        }

        /// <summary>
        /// Plays the bonus card's PetSpinBonusLastMove clip and slides the sixth grid slot (index
        /// Count - 2, which is 5 of 7) with its TweenPosition. The sequence continues through the
        /// ShowBonusLastMoveHideDim and EndBonusLastMove events.
        /// </summary>
        void ShowBonusLastMove()
        {
            SoundManager.instance.PlaySound("");
            _bonusPetInfoAnim.Play("PetSpinBonusLastMove");

            GameObject superPetInfo = _superPetInfos[_superPetInfos.Count - 2];
            if (superPetInfo != null)
            {
                superPetInfo.GetComponent<TweenPosition>().PlayForward();
            }
        }

        /// <summary>
        /// Hides the bonus text and reverses the dim after 0.2 s. The dim's earlier callback was
        /// cleared, so nothing else runs when this reverse ends.
        /// </summary>
        void ShowBonusLastMoveHideDim()
        {
            _bonusPetText.SetActive(false);

            TweenAlpha bonusDimTA = _bonusDim.GetComponent<TweenAlpha>();
            bonusDimTA.ResetToBeginning();
            bonusDimTA.delay = 0.2f;
            bonusDimTA.PlayReverse();
        }

        /// <summary>
        /// Hands over from the bonus card to the grid: the card is hidden, the BonusPet slot at
        /// index 6 is shown and faded in, its name label is written again from the last pet, and OK
        /// scales in.
        /// </summary>
        void EndBonusLastMove()
        {
            _bonusPetInfoAnim.gameObject.SetActive(false);
            _superPetInfos[_superPetInfos.Count - 1].SetActive(true);
            _superPetInfos[_superPetInfos.Count - 1].GetComponent<TweenAlpha>().PlayForward();

            Model.Pet pet = PetInspector.instance.GetPetInfo(_gainUserPets[_gainUserPets.Count - 1].pet, true);
            if (pet != null)
            {
                UILabel name = _superPetInfos[_superPetInfos.Count - 1].transform.Find("Name").GetComponent<UILabel>();
                name.text = I2.Loc.ScriptLocalization.Get("Text.Pet." + pet.num + ".Name");
            }

            _superOkButton.SetActive(true);
            _superOkButton.GetComponent<TweenScale>().PlayForward();
        }

        /// <summary>
        /// Shows the power-up hearts on the single card, turned on here after the power-up clip
        /// ends.
        /// </summary>
        void ShowHeartParticle()
        {
            _resultPowerUpHeart.SetActive(true);
        }

        /// <summary>
        /// Single dispatcher for the three AnimationEventReceivers subscribed in GetRefObject,
        /// chosen by the event's string parameter; strings without a case are ignored. Clip event
        /// names must match these case labels exactly.
        /// </summary>
        void OnAnimationTrigger(AnimationEvent e)
        {
            switch (e.stringParameter)
            {
                case "PowerUpPetLevel":
                    PowerUpPetLevel();
                    break;
                case "EndSuperAnimBonusSpin":
                    EndSuperAnimBonusSpin();
                    break;
                case "ShowSuperAnimPetInfo":
                    // The bonus-or-fail choice is made here with the 6 + 1 count: a seven-pet list
                    // shows the bonus card, and any other count takes the fail path.
                    if (_gainUserPets.Count == SUPER_PREMIUM_PET_COUNT + SUPER_PREMIUM_PET_BONUS_COUNT)
                    {
                        ShowSuperAnimPetInfo();
                    }
                    else
                    {
                        ShowSuperAnimFail();
                    }
                    break;
                case "ShowTutuFun":
                    ShowTutuFun();
                    break;
                case "EndSuperAnimFail":
                    EndSuperAnimFail();
                    break;
                case "EndPowerUpAnim":
                    // After a power-up clip, any ID other than TP005 finishes the single-card flow
                    // by showing hearts and enabling retry. TP005 moves on to the bonus last-move
                    // step instead.
                    if (_productID != "TP005")
                    {
                        ShowHeartParticle();
                        SetRetryButtonEnabled(true);
                    }
                    else
                    {
                        EndSuperAnimPetInfo();
                    }
                    break;
                case "ShowBonusLastMoveHideDim":
                    ShowBonusLastMoveHideDim();
                    break;
                case "EndBonusLastMove":
                    EndBonusLastMove();
                    break;
            }
        }

        /// <summary>
        /// Scans the user's owned pets and compares pet ids, returning true at the first match. A
        /// null or empty owned list returns false without reading gainUserPet.
        /// </summary>
        private bool CheckAlreadyOwned(Model.UserPet gainUserPet)
        {
            Model.User user = LocalInfo.instance.User;

            // 획득한 펫을 이미 갖고 있는지 체크
            if (user.ownPets == null || user.ownPets.Count == 0)
            {
                return false;
            }

            for (int i = 0, cnt = user.ownPets.Count; i < cnt; i++)
            {
                if (user.ownPets[i].pet == gainUserPet.pet)
                {
                    // 갖고 있다
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Hides the current layer through SceneManager. SetPetInfo calls this when the first
        /// gained pet is null.
        /// </summary>
        void Close()
        {
            SceneManager.instance.HideLayer();
        }
    }
}
