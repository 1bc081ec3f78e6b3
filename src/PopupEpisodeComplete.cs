/*
 * Plays the episode complete sequence: a Mecanim intro, then a reward box that opens, then a
 * continue button that grants unlimited life and closes the popup. Awake hides the animator
 * object, the information and interaction groups and the box, and it spawns the character with a
 * skin chosen from the current episode ID. OnShow starts complete_start, whose completion calls
 * OnAnimationComplete to open the box. The box's completion calls OnRewardOpenComplete, which
 * fades in the groups and shows the continue button. OnBtnContinue credits the reward, calls the
 * Set callback once and hides; disabling the popup destroys the spawned character.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DorteRia
{
    public class PopupEpisodeComplete : AbstractPopup
    {
        [SerializeField] public Button btnContinue;

        [SerializeField] public Animator popupAni;

        [SerializeField] public GameObject goActressContainer;
        [SerializeField] public Spine.Unity.SkeletonAnimation skAniReward;

        [SerializeField] public Text tfRewardCount;

        [SerializeField] public CanvasGroup cgInformation;
        [SerializeField] public CanvasGroup cgUserInteraction;

        private Action _onClose = null;
        private GameObject _character = null;
        private Spine.Unity.SkeletonAnimation _skAniCharacter = null;

        private int REWARD_UNLIMITED_MINUTE = 60;
        private int MIN_TO_SECOND_FACTOR = 60;

        public void Awake()
        {
            this.destroyAfterUse = true;

            // Rebind resets the animator to its default state before it is stopped and its object
            // hidden, so OnShow starts complete_start from that state.
            popupAni.Rebind();
            AnimationPlayer.StopMecanim(popupAni);
            popupAni.gameObject.SetActive(false);
            
            // The label uses the same minute constant that OnBtnContinue converts, so it reads 60
            // min.
            tfRewardCount.text = REWARD_UNLIMITED_MINUTE + " min";

            // Both groups stay hidden until OnRewardOpenComplete fades them in from alpha 0.
            cgInformation.gameObject.SetActive(false);
            cgUserInteraction.gameObject.SetActive(false);

            SetCharacter();
            SetReward();
        }

        protected override void OnShow()
        {
            base.OnShow();

            popupAni.gameObject.SetActive(true);
            AnimationPlayer.PlayMecanim(popupAni, "complete_start", OnAnimationComplete);

            AnimationPlayer.PlaySpine(_skAniCharacter, "SURPRISE", true);

            // The trailer progress bar is shown while the intro plays and is hidden again in
            // OnRewardOpenComplete.
            SingletonForGameObject<LobbyUIManager>.Instance.SetTweenVisible(true, SingletonForGameObject<LobbyUIManager>.Instance.uiBottomTrailerProgress, 0, 0.3f);

            btnContinue.onClick.AddListener(OnBtnContinue);
            btnContinue.gameObject.SetActive(false);
            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_lobby_chapter_complete);
        }

        public void OnAnimationComplete()
        {
            AnimationPlayer.PlayMecanim(popupAni, "complete_idle");

            skAniReward.gameObject.SetActive(true);
            // Order 13 puts the box above the character at 12 only while opening; after that it
            // drops to 10.
            skAniReward.gameObject.GetComponent<MeshRenderer>().sortingOrder = 13;
            AnimationPlayer.PlaySpine(skAniReward, "box_open", OnRewardOpenComplete);

            // The bar's reward marker is hidden as the box starts to open.
            SingletonForGameObject<LobbyUIManager>.Instance.uiBottomTrailerProgress.SetRewardVisible(false);
        }

        private void OnRewardOpenComplete()
        {
            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_level_mission_clear);
            
            skAniReward.gameObject.GetComponent<MeshRenderer>().sortingOrder = 10;
            AnimationPlayer.PlaySpine(skAniReward, "box_idle", true);

            btnContinue.gameObject.SetActive(true);
            // Alpha is set to zero before activation, so the groups appear through a 0.5 second
            // fade rather than all at once.
            cgInformation.alpha = 0;
            cgUserInteraction.alpha = 0;
            cgInformation.gameObject.SetActive(true);
            cgUserInteraction.gameObject.SetActive(true);
            cgInformation.DOFade(1, 0.5f);
            cgUserInteraction.DOFade(1, 0.5f);

            SingletonForGameObject<LobbyUIManager>.Instance.SetTweenVisible(false, SingletonForGameObject<LobbyUIManager>.Instance.uiBottomTrailerProgress, 0, 0.5f);
            SingletonForGameObject<SoundManager>.Instance.bgm.Play(E_BGM.st_bgm_lobby_default);
        }

        private void SetCharacter()
        {
            _character = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get(E_Resource.Jennifer), Utils.v3Zero, Utils.defaultRotation);
            _character.transform.SetParent(goActressContainer.transform);
            _character.transform.localPosition = Utils.v3Zero;
            _character.gameObject.GetComponent<MeshRenderer>().sortingOrder = 12;
            _character.gameObject.transform.localScale = 0.9f * Utils.v3One;

            int episode = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.episodeID;
            // The skin name is char_jennifer_ followed by the episode ID passed through the
            // three-digit formatter, so each episode selects its own skin.
            string skinId = Utility.UseStringBuilder("char_jennifer_{0}", Utils.GetIntFormatToThreeDigitString(episode));

            _skAniCharacter = _character.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>();
            
            // Setting the skin and resetting slots before Apply makes the new skin show on the
            // current pose; StopSpine then keeps the character still until OnShow loops SURPRISE.
            _skAniCharacter.skeleton.SetSkin(skinId); 
            _skAniCharacter.skeleton.SetSlotsToSetupPose();
            _skAniCharacter.AnimationState.Apply(_skAniCharacter.skeleton);
            AnimationPlayer.StopSpine(_skAniCharacter);

            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.pt_sfx_lobby_build_complete);
        }

        private void SetReward()
        {
            AnimationPlayer.StopSpine(skAniReward);
            skAniReward.gameObject.SetActive(false);
        }

        private void OnBtnContinue()
        {
            // The reward is credited only here, passing 60 × 60 = 3600 to AddUnlimitedLifeCount,
            // and not when the box opens.
            SingletonForGameObject<DataManager>.Instance.GetUserData().itemUserData.AddUnlimitedLifeCount(REWARD_UNLIMITED_MINUTE * MIN_TO_SECOND_FACTOR);

            AnimationPlayer.PlayMecanim(popupAni, "complete_end");

            // The callback is cleared after the call, so it runs at most once.
            if (_onClose != null)
            {
                _onClose();
                _onClose = null;
            }
            Hide();
        }

        protected override void DorteRiaOnDisable()
        {
            // SetCharacter created the character with Instantiate, so disabling the popup destroys
            // it before the base handling runs.
            Destroy(_character);
            base.DorteRiaOnDisable();
        }

        protected override void OnHide()
        {
            base.OnHide();
        }

        #region Set parameter.

        public void Set(Action onClose_)
        {
            _onClose = onClose_;
        }

        #endregion
    }
}
