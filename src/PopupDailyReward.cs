/*
 * Runs the daily reward popup: a panel scales up and a character slides in, the player can claim
 * the reward once, and a close sequence plays before the popup hides. Start records the
 * character's home position and calls Initialize, which fills the texts, spawns the character 600
 * units to the left and idles the gift box. ProcessPopupOpen then tweens the panel and the
 * character into place. OnBtnClaim checks the network, asks NetworkManager to record the reward,
 * opens the box and credits the user data. A later tap on claim, or the close button, runs
 * ProcessPopupClose, which calls the Set callback at most once and then hides.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DorteRia.PlayOn.RunAway.Ingame;

namespace DorteRia
{
    public class PopupDailyReward : AbstractPopup
    {
        [SerializeField] public GameObject slidePanel;

        [SerializeField] public Button btnClose;
        [SerializeField] public Button btnClaim;

        [SerializeField] public Text tfTitle;
        [SerializeField] public Text tfName;
        [SerializeField] public Text tfDescription;
        [SerializeField] public Text tfButton;

        [SerializeField] public GameObject goCheck;

        [SerializeField] public GameObject goReward_1;
        [SerializeField] public Text  rewardCnt_1;
        [SerializeField] public GameObject goEffect_1;
        
        [SerializeField] public GameObject goReward_2;
        [SerializeField] public Text  rewardCnt_2;
        [SerializeField] public GameObject goEffect_2;

        [SerializeField] public Spine.Unity.SkeletonAnimation skAniReward;

        [SerializeField] public RectTransform rewardTrans;
        [SerializeField] public CanvasGroup rewardGroup;

        [SerializeField] public GameObject goCharContainer;
        [SerializeField] public GameObject goBacklight;

        private Action _onClose;
        /// <summary>
        /// False until a claim passes the network check; once true, the claim button acts as a
        /// second close button.
        /// </summary>
        private bool _hasRewarded = false;

        private readonly Color _deactivatedColor = new Color32(119, 83, 130, 255);

        private GameObject _charAni;
        private Vector3 _actorHomePos;

        /// <summary>
        /// A claim passes REWARD_UNLIMITED_MINUTE times MIN_TO_SECOND_FACTOR, 30 × 60 = 1800, to
        /// AddUnlimitedLifeCount.
        /// </summary>
        private int REWARD_UNLIMITED_MINUTE = 30;
        private int MIN_TO_SECOND_FACTOR = 60;
        private int REWARD_ERASER_COUNT = 1;

        // Use this for initialization
        public void Start()
        {
            btnClose.onClick.AddListener(OnBtnClose);
            btnClaim.onClick.AddListener(OnBtnClaim);

            slidePanel.SetActive(false);

            // The panel starts hidden, at 60% scale and fully transparent; ProcessPopupOpen sets
            // these same values again before tweening to full scale and opacity.
            slidePanel.transform.localScale = 0.6f * Utils.v3One;
            slidePanel.GetComponent<CanvasGroup>().alpha = 0;

            // This is read before Initialize moves the container 600 units left, so it holds the
            // resting position that the open tween returns to.
            _actorHomePos = goCharContainer.transform.localPosition;

            Initialize();
            StartCoroutine(ProcessPopupOpen());
            destroyAfterUse = true;
        }

        private void Initialize()
        {
            // Min and max anchors get the same value, so the reward rect sits at one anchor point
            // and does not stretch with its parent.
            rewardTrans.anchoredPosition = Utils.v3Zero;
            rewardTrans.anchorMax = 0.5f * Utils.v2Plane;
            rewardTrans.anchorMin = 0.5f * Utils.v2Plane;

            rewardGroup.alpha = 0f;

            tfTitle.text = SingletonForGameObject<TableManager>.Instance.GetstringtableRow(150000).GetLocalString();
            // The player's name is shown with an exclamation mark; a successful claim overwrites
            // this field.
            tfName.text = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.name + "!"; 
            tfButton.text = SingletonForGameObject<TableManager>.Instance.GetstringtableRow(150003).GetLocalString();
            tfDescription.text = SingletonForGameObject<TableManager>.Instance.GetstringtableRow(150001).GetLocalString();
            
            skAniReward.gameObject.SetActive(true);
            skAniReward.gameObject.GetComponent<MeshRenderer>().sortingOrder = 11;
            AnimationPlayer.PlaySpine(skAniReward, "dailybox_idle", true);

            goEffect_1.SetActive(false);
            goEffect_2.SetActive(false);
            goCheck.SetActive(false);

            // The character comes from CharacterFactory and is returned in DorteRiaOnDestroy, so it
            // is released rather than destroyed.
            _charAni = SingletonForGameObject<CharacterFactory>.Instance.GetCharacter("Partner_001");
            _charAni.transform.SetParent(goCharContainer.transform);
            _charAni.transform.localPosition = Utils.v3Zero;
            _charAni.transform.localScale = Utils.v3One;
            _charAni.GetComponent<MeshRenderer>().sortingOrder = CharacterFactory.POPUP_LAYER;

            Spine.Unity.SkeletonAnimation skAniMale = _charAni.GetComponent<Spine.Unity.SkeletonAnimation>();
            // Resetting the slots, setting POSITIVE on track 0 and applying it poses the skeleton
            // at once, so the first rendered frame already shows that animation before the looping
            // playback starts.
            skAniMale.skeleton.SetSlotsToSetupPose();
            skAniMale.state.SetAnimation(0, "POSITIVE", false);
            skAniMale.AnimationState.Apply(skAniMale.skeleton);
            AnimationPlayer.PlaySpine(skAniMale, "POSITIVE", true);
            
            // This is the offset start position; ProcessPopupOpen slides only the x coordinate
            // back to _actorHomePos.x over 0.5 seconds.
            goCharContainer.transform.localPosition = (_actorHomePos + 600f * Utils.v3Left);
        }

        protected override void DorteRiaOnDestroy()
        {
            SingletonForGameObject<CharacterFactory>.Instance.ReleaseItem(_charAni);
        }

        protected override void OnShow()
        {
            base.OnShow();
            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_pop_in);
            
            btnClose.interactable = true;
            btnClaim.interactable = true;
        }

        /// <summary>
        /// The coroutine ends after 0.3 seconds, when the scale tweens finish; the 0.4 second fade
        /// and the 0.5 second slide keep running on their own.
        /// </summary>
        private IEnumerator ProcessPopupOpen()
        {
            slidePanel.SetActive(true);
            slidePanel.transform.localScale = 0.6f * Utils.v3One;
            slidePanel.GetComponent<CanvasGroup>().alpha = 0;

            slidePanel.GetComponent<CanvasGroup>().DOFade(1, 0.4f);
            slidePanel.transform.DOScaleX(1, 0.3f).SetEase(Ease.OutBack); 
            slidePanel.transform.DOScaleY(1, 0.3f).SetEase(Ease.OutBack);

            goCharContainer.transform.DOLocalMoveX(_actorHomePos.x, 0.5f).SetEase(Ease.OutSine);

            yield return YieldInstructionCache.WaitForSeconds(0.3f);
        }

        /// <summary>
        /// Runs as the completion callback of dailybox_open, so the reward effects appear only
        /// after the box has opened.
        /// </summary>
        private void OnOpenComplete()
        {
            goEffect_1.SetActive(true);
            goEffect_2.SetActive(true);
        }

        /// <summary>
        /// The steps overlap in time. At 0 the panel starts scaling down and the character starts
        /// sliding out to x = 1000. At 0.1 the box starts shrinking, the pop-out sound plays and
        /// the 0.25 second fades begin. After a further 0.3 seconds, at 0.4, the callback and Hide
        /// run, which is when the 0.4 second slide ends.
        /// </summary>
        private IEnumerator ProcessPopupClose()
        {
            slidePanel.transform.DOScaleX(0.6f, 0.3f).SetEase(Ease.InBack);
            slidePanel.transform.DOScaleY(0.6f, 0.3f).SetEase(Ease.InBack);

            goCharContainer.transform.DOLocalMoveX(1000f, 0.4f).SetEase(Ease.InBack);

            skAniReward.gameObject.GetComponent<Transform>().DOScale(Utils.v3Zero, 0.3f).SetDelay(0.1f);
            
            yield return YieldInstructionCache.WaitForSeconds(0.1f);
            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_pop_out);

            slidePanel.GetComponent<CanvasGroup>().DOFade(0f, 0.25f);
            // The first child's Image fades together with the panel.
            this.gameObject.transform.GetChild(0).GetComponent<Image>().DOFade(0f, 0.25f);

            yield return YieldInstructionCache.WaitForSeconds(0.3f);

            // The callback is cleared after the call, so it cannot fire twice.
            if (_onClose != null)
            {
                _onClose();
                _onClose = null;
            }
            Hide();
        }
        #region Event.

        private void OnBtnClose()
        {
            goEffect_1.SetActive(false);
            goEffect_2.SetActive(false);
            // Close and claim are disabled at once so a second tap cannot start a second close sequence.
            btnClose.interactable = false;
            btnClaim.interactable = false;
            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
            StartCoroutine(ProcessPopupClose());
        }

        private void OnBtnClaim()
        {
            // After a claim, pressing claim again only closes the popup.
            if(_hasRewarded)
            {
                OnBtnClose();
                return;
            }

            // Without a verified connection no reward is given and _hasRewarded stays false; the
            // disconnection popup is shown and this popup closes.
            if(SingletonForGameObject<IRVManager>.Instance.currentNetStatus != InternetReachabilityVerifier.Status.NetVerified)
            {
                PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupNetworkDisconnected>(E_Resource.PopupNetworkDisconnected);
                OnBtnClose();
                return;
            }

            // Set before the reward is sent and credited, so any later tap on claim goes to the
            // close branch above.
            _hasRewarded = true;

            Singleton<NetworkManager>.Instance.SetDailyReward();

            // OnOpenComplete runs when the open animation ends, while the reward group fades in
            // after a 0.4 second delay.
            AnimationPlayer.PlaySpine(skAniReward, "dailybox_open", OnOpenComplete);
            rewardGroup.DOFade(1.0f, 0.5f).SetDelay(0.4f);
            
            goBacklight.SetActive(false);

            goCheck.SetActive(true);


            this.tfButton.gameObject.SetActive(false);
            this.tfDescription.text = SingletonForGameObject<TableManager>.Instance.GetstringtableRow(150002).GetLocalString();
            this.tfName.text = "Great!";

            // 1800 (30 × 60) goes to unlimited life. Item 11 is then added with count 1, and the
            // same item and count are reported as earned.
            SingletonForGameObject<DataManager>.Instance.GetUserData().itemUserData.AddUnlimitedLifeCount(REWARD_UNLIMITED_MINUTE * MIN_TO_SECOND_FACTOR);
            SingletonForGameObject<DataManager>.Instance.GetUserData().itemUserData.OnGetItem(11, 1);
            SingletonForGameObject<AppEventManager>.Instance.IngameItemEarned(11, 1, "Daily Gift");
        }

        /// <summary>
        /// Stores the callback that ProcessPopupClose invokes once, just before hiding; a later
        /// call to Set replaces an earlier one.
        /// </summary>
        public void Set(Action onClose_)
        {
            _onClose = onClose_;
        }

        #endregion
    }
}
