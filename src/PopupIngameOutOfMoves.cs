/*
 * Runs the out-of-moves popup. Start records the home positions, fills up to four clear-condition
 * slots from the game state's collect targets, places pooled character and slate animations, and
 * starts ProcessPopup to bring everything on screen. Buying adds five moves, charges jewels and
 * closes without the retry board. Cancelling closes through ProcessPopupClose with _showRetryBoard
 * set, which builds a GameRetryBoard child. With too few jewels the button shakes and the jewel
 * shop opens, and this popup's visuals stay hidden until OnBuyJewel brings them back. Every close
 * path ends by invoking _onClose, so Set must be called first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using DorteRia.PlayOn.RunAway.Ingame;

namespace DorteRia
{
    public class PopupIngameOutOfMoves : AbstractPopup
    {
        /// <summary>
        /// Both slidePanel and the retry board prefab need a CanvasGroup, because their alpha is
        /// set and faded directly.
        /// </summary>
        [SerializeField]
        public GameObject slidePanel;
        [SerializeField]
        public Button btnAddMoves;
        [SerializeField]
        public Button btnClose;
        [SerializeField]
        public Transform conditionsContainer;
        [SerializeField]
        public Text textTopCoin;
        [SerializeField]
        public GameObject actressContainer;
        [SerializeField]
        public GameObject actorContainer;
        [SerializeField]
        public GameObject slateContainer;

        public UITopJewelBar uiTopJewelBar;
        public Text tfPrice;

        /// <summary>
        /// These four lists run in parallel, one entry per collect target. Start toggles containers
        /// 0 to 3 without checking their length, so each list needs at least four entries. The
        /// other lists are indexed up to collectTargets.Count, so the target count must not exceed
        /// their length.
        /// </summary>
        public List<GameObject> _listClearConditionContainer;
        public List<Image> _listClearConditionImages;
        public List<Text> _listClearConditionCounts;
        public List<GameObject> _listClearConditionChecks;

        private Action _onClose = null;
        private GameObject _actressAni = null;
        private GameObject _actorAni = null;
        private GameObject _slateAni = null;

        /// <summary>
        /// These home positions are captured in Start, before SetCharacters pushes the containers
        /// 600 units down and the jewel bar is pushed 100 up. OnBuyJewel and OnItemPopupOut snap
        /// the actress back to hers, and ProcessPopup and ProcessPopupClose tween the jewel bar
        /// relative to its own.
        /// </summary>
        private Vector3 _actressHomePos;
        private Vector3 _actorHomePos;
        private Vector3 _jewelHomePos;

        /// <summary>
        /// _retryPanel is non-null only after ProcessPopupClose has run with _showRetryBoard true.
        /// Hide branches on it to choose between the retry close animation and an immediate close.
        /// </summary>
        private GameObject _retryPanel = null;
        private GameRetryBoard _retryBoard = null;

        /// <summary>
        /// Close sets this flag to false and FailPopup sets it to true. ProcessPopupClose reads it
        /// to decide whether the actress leaves and whether the retry board appears.
        /// </summary>
        private bool _showRetryBoard = false;
        private SkeletonAnimation _skSlate;

        /// <summary>
        /// This is the strength of the shake used when jewels are short: 30 units along
        /// Utils.v3Left.
        /// </summary>
        private Vector3 _shakePos = 30f * Utils.v3Left;
        
        public void Start()
        {
            // With this set, the popup object is destroyed after use, which triggers
            // DorteRiaOnDestroy to return the pooled characters.
            destroyAfterUse = true;
            _actressHomePos = actressContainer.transform.localPosition;
            _actorHomePos = actorContainer.transform.localPosition;
            _jewelHomePos = uiTopJewelBar.panel.transform.localPosition;

            btnAddMoves.onClick.AddListener(OnClickAddMoves);
            btnClose.onClick.AddListener(OnClickCancel);

            // The panel starts hidden, at scale 0.6 and alpha 0. ProcessPopup activates it from
            // this same state and animates it to full size and opacity.
            slidePanel.SetActive(false);
            slidePanel.transform.localScale = 0.6f * Utils.v3One;
            slidePanel.GetComponent<CanvasGroup>().alpha = 0f;

            // Only the slots that have a target are shown. With two targets, for example, slots 0
            // and 1 are activated and slots 2 and 3 are hidden.
            for (int i = 0; i < 4; i++)
            {
                if(i < SingletonForGameObject<GameState>.Instance.collectTargets.Count)
                {
                    _listClearConditionContainer[i].SetActive(true);
                }
                else
                {
                    _listClearConditionContainer[i].SetActive(false);
                }
            }

            CollectData collectData;

            for(int i = 0; i < SingletonForGameObject<GameState>.Instance.collectTargets.Count; i++)
            {
                collectData = SingletonForGameObject<GameState>.Instance.collectTargets[i];
                _listClearConditionImages[i].sprite = collectData.GetTargetIcon();

                // A remaining count of zero or less means the target is met, so the check mark is
                // shown instead of the number.
                if(collectData.currentcount <= 0)
                {
                    _listClearConditionChecks[i].SetActive(true);
                    _listClearConditionCounts[i].gameObject.SetActive(false);
                }
                else
                {
                    _listClearConditionChecks[i].SetActive(false);
                    _listClearConditionCounts[i].gameObject.SetActive(true);
                    _listClearConditionCounts[i].text = collectData.currentcount.ToString();
                }
            }

            uiTopJewelBar.SetValue(SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.credit, false);
            // The jewel bar starts 100 units above its home position, and ProcessPopup slides it
            // back to the home y.
            uiTopJewelBar.panel.transform.localPosition = _jewelHomePos + 100f * Utils.v3Up;
            // The price shown here is the same spec value that OnClickAddMoves compares with the
            // player's credit and charges.
            tfPrice.text = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.price_five_move.ToString();

            SetCharacters();

            // ProcessPopup is started last, after SetCharacters has parked the containers below
            // their home positions, so the tweens move them up from there.
            StartCoroutine(ProcessPopup());
        }

        /// <summary>
        /// Showing the popup stops the background music and plays the out-of-moves sound. It also
        /// re-enables the add-moves button, which the purchase and short-jewel paths disable.
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();

            SingletonForGameObject<SoundManager>.Instance.bgm.Stop();

            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_level_out_of_moves);

            btnAddMoves.interactable = true;
        }

        /// <summary>
        /// This returns the objects currently held in the three character fields to
        /// CharacterFactory's pool.
        /// </summary>
        protected override void DorteRiaOnDestroy()
        {
            base.DorteRiaOnDestroy();

            btnAddMoves.onClick.RemoveAllListeners();
            btnClose.onClick.RemoveAllListeners();

            SingletonForGameObject<CharacterFactory>.Instance.ReleaseItem(_actressAni);
            SingletonForGameObject<CharacterFactory>.Instance.ReleaseItem(_actorAni);
            SingletonForGameObject<CharacterFactory>.Instance.ReleaseItem(_slateAni);
        }

        /// <summary>
        /// SetAtress fetches the main character from the factory, parents it at zero inside
        /// actressContainer, and draws it on the popup sorting layer. It then parks the container
        /// 600 units below its home position for the slide-in. The skin is chosen from
        /// UserData.FOCUSED_EPISODE. The slots are reset to the setup pose after SetSkin, and the
        /// state is applied so the new skin's attachments show, before NEGATIVE loops.
        /// </summary>
        private void SetAtress()
        {
            _actressAni = SingletonForGameObject<CharacterFactory>.Instance.GetCharacter(CharacterFactory.MAIN_CHARACTER_NAME);
            _actressAni.gameObject.SetActive(true);
            _actressAni.transform.SetParent(actressContainer.transform);
            _actressAni.transform.localPosition = Utils.v3Zero;
            _actressAni.gameObject.transform.localScale = Utils.v3One;
            _actressAni.gameObject.GetComponent<MeshRenderer>().sortingOrder = CharacterFactory.POPUP_LAYER;
            actressContainer.transform.localPosition = _actressHomePos - 600f * Utils.v3Up;

            var actressAni = _actressAni.gameObject.GetComponent<SkeletonAnimation>();
            string skinName = Utility.UseStringBuilder("char_jennifer_{0}", Utils.GetIntFormatToThreeDigitString(UserData.FOCUSED_EPISODE));
            actressAni.skeleton.SetSkin(skinName);
            actressAni.skeleton.SetSlotsToSetupPose();
            actressAni.AnimationState.Apply(actressAni.skeleton);
            AnimationPlayer.PlaySpine(actressAni, "NEGATIVE", true);
        }

        /// <summary>
        /// The partner is placed the same way as the actress, without a skin change. The slate is
        /// drawn one sorting layer above both characters. It is given ACTION at track 0, applied,
        /// and then stopped through AnimationPlayer.StopSpine, so it holds still until ProcessPopup
        /// plays ACTION after the panel has opened.
        /// </summary>
        private void SetCharacters()
        {
            SetAtress();

            _actorAni = SingletonForGameObject<CharacterFactory>.Instance.GetCharacter(Utility.UseStringBuilder("Partner_{0}", Utils.GetIntFormatToThreeDigitString(UserData.FOCUSED_EPISODE)));
            _actorAni.gameObject.SetActive(true);
            _actorAni.transform.SetParent(actorContainer.transform);
            _actorAni.transform.localPosition = Utils.v3Zero;
            _actorAni.gameObject.transform.localScale = Utils.v3One;
            _actorAni.gameObject.GetComponent<MeshRenderer>().sortingOrder = CharacterFactory.POPUP_LAYER;
            actorContainer.transform.localPosition = _actorHomePos - 600f * Utils.v3Up;

            var actorAni = _actorAni.gameObject.GetComponent<SkeletonAnimation>();
            actorAni.skeleton.SetSlotsToSetupPose();
            actorAni.AnimationState.Apply(actorAni.skeleton);
            AnimationPlayer.PlaySpine(actorAni, "NEGATIVE", true);

            _slateAni = SingletonForGameObject<CharacterFactory>.Instance.GetCharacter("POPUP_SLATE");
            _slateAni.gameObject.SetActive(true);
            _slateAni.transform.SetParent(slateContainer.transform);
            _slateAni.transform.localPosition = Utils.v3Zero;
            _slateAni.gameObject.transform.localScale = Utils.v3One;
            _slateAni.gameObject.GetComponent<MeshRenderer>().sortingOrder = CharacterFactory.POPUP_LAYER + 1;
                 
            _skSlate = _slateAni.gameObject.GetComponent<SkeletonAnimation>();
            _skSlate.skeleton.SetSlotsToSetupPose();
            _skSlate.state.SetAnimation(0, "ACTION", false);
            _skSlate.AnimationState.Apply(_skSlate.skeleton);
            AnimationPlayer.StopSpine(_skSlate);
        }

        private IEnumerator ProcessPopup()
        {
            // The characters tween to a fixed local y of -360, not to their recorded home
            // positions. All of the opening tweens last 0.4 seconds.
            actressContainer.transform.DOLocalMoveY(-360f, 0.4f).SetEase(Ease.OutSine);
            actorContainer.transform.DOLocalMoveY(-360f, 0.4f).SetEase(Ease.OutSine);
            uiTopJewelBar.panel.transform.DOLocalMoveY(_jewelHomePos.y, 0.4f).SetEase(Ease.OutSine);

            slidePanel.SetActive(true);
            slidePanel.transform.localScale = 0.6f * Utils.v3One;
            slidePanel.GetComponent<CanvasGroup>().alpha = 0f;
            slidePanel.GetComponent<CanvasGroup>().DOFade(1f, 0.3f);
            slidePanel.transform.DOScaleX(1f, 0.4f).SetEase(Ease.OutBack);
            slidePanel.transform.DOScaleY(1f, 0.4f).SetEase(Ease.OutBack);
                     
            // The slate plays 0.4 seconds in, once the panel has finished scaling. The crack sound
            // follows 0.6 seconds later, about 1.0 second after the popup opened.
            yield return YieldInstructionCache.WaitForSeconds(0.4f);

            AnimationPlayer.PlaySpine(_slateAni.GetComponent<SkeletonAnimation>(), "ACTION", false);

            yield return YieldInstructionCache.WaitForSeconds(0.6f);
            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_slate_crak);
        }

        private IEnumerator ProcessPopupClose()
        {
            // Everything shrinks or moves out over 0.4 seconds with InBack. When the retry board
            // is about to appear, the actress stays on screen next to it, and
            // ProcessRetryPopupClose moves her out later.
            slidePanel.transform.DOScaleX(0.6f, 0.4f).SetEase(Ease.InBack);
            slidePanel.transform.DOScaleY(0.6f, 0.4f).SetEase(Ease.InBack);
            uiTopJewelBar.panel.transform.DOLocalMoveY(_jewelHomePos.y + 100f, 0.4f).SetEase(Ease.InBack);
            if (!_showRetryBoard)
            {
                actressContainer.transform.DOLocalMoveX(-1000f, 0.4f).SetEase(Ease.InBack);
            }
            actorContainer.transform.DOLocalMoveX(1000f, 0.4f).SetEase(Ease.InBack);
            // Timeline: the pop-out sound plays at 0.1 seconds, the panel fades at 0.3 seconds,
            // and the retry board or Hide follows at 0.6 seconds.
            yield return YieldInstructionCache.WaitForSeconds(0.1f);

            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_pop_out);

            yield return YieldInstructionCache.WaitForSeconds(0.2f);
            slidePanel.GetComponent<CanvasGroup>().DOFade(0f, 0.3f);
            
            yield return YieldInstructionCache.WaitForSeconds(0.3f);

            if (_showRetryBoard)
            {
                // The board is instantiated at the prefab's own position and parented to this
                // popup, so it is destroyed together with the popup.
                _retryPanel = Instantiate(
                    SingletonForGameObject<ResourceManager>.Instance.Get(E_Resource.GameRetryBoard),
                    SingletonForGameObject<ResourceManager>.Instance.Get(E_Resource.GameRetryBoard).transform.position,
                    Utils.defaultRotation);
                _retryPanel.transform.SetParent(gameObject.transform);
                _retryBoard = _retryPanel.GetComponent<GameRetryBoard>();
                _retryBoard.OnShow();

                _retryPanel.SetActive(true);
                _retryPanel.transform.localScale = 0.6f * Utils.v3One;
                _retryPanel.GetComponent<CanvasGroup>().alpha = 0f;
                _retryPanel.GetComponent<CanvasGroup>().DOFade(1f, 0.3f);
                _retryPanel.transform.DOScaleX(1f, 0.4f).SetEase(Ease.OutBack);
                _retryPanel.transform.DOScaleY(1f, 0.4f).SetEase(Ease.OutBack);

                // The board receives this class's Hide and the _onClose callback. When the board
                // hides, Hide sees _retryPanel set and runs ProcessRetryPopupClose.
                _retryBoard.SetHide(Hide, _onClose);

                _retryBoard.OnItemPopupIn = OnItemPopupIn;
                _retryBoard.OnItemPopupOut = OnItemPopupOut;

                SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_pop_in);
                
                yield return YieldInstructionCache.WaitForSeconds(0.3f);

                // 0.3 seconds after the board appears, the slate is reset to its setup pose and
                // plays ACTION_IN. OnInComplete then loops ACTION_IDLE.
                _skSlate = _slateAni.GetComponent<SkeletonAnimation>();
                _skSlate.skeleton.SetSlotsToSetupPose();
                _skSlate.state.SetAnimation(0, "ACTION_IN", false);
                _skSlate.AnimationState.Apply(_skSlate.skeleton);
                AnimationPlayer.PlaySpine(_skSlate, "ACTION_IN", OnInComplete);
            }
            else
            {
                // At this point _retryPanel is still null, so Hide invokes _onClose and the base
                // Hide at once.
                Hide();
            }
        }

        /// <summary>
        /// Hide starts this when the retry board exists. The closing is not finished by the waits
        /// here. It is finished by OnComplete, which runs either at the end of the slate's
        /// ACTION_OUT when the player chose retry, or at the end of the slate's 0.4-second slide to
        /// x 300 otherwise.
        /// </summary>
        private IEnumerator ProcessRetryPopupClose()
        {
            _retryPanel.GetComponent<CanvasGroup>().DOFade(0f, 0.3f);
            _retryPanel.transform.DOScaleX(0.6f, 0.4f).SetEase(Ease.OutBack);
            _retryPanel.transform.DOScaleY(0.6f, 0.4f).SetEase(Ease.OutBack);
            actressContainer.transform.DOLocalMoveX(-1000f, 0.4f).SetEase(Ease.InBack);

            if(_retryBoard.isRetry)
            {
                AnimationPlayer.PlaySpine(_skSlate, "ACTION_OUT", OnComplete);
                SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_slate_crak);
            }
            else
            {
                slateContainer.transform.DOLocalMoveX(300f, 0.4f).SetEase(Ease.InBack).OnComplete(OnComplete);
            }

            yield return YieldInstructionCache.WaitForSeconds(0.1f);
            _retryPanel.GetComponent<CanvasGroup>().DOFade(0f, 0.3f);

            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_pop_out);

            yield return YieldInstructionCache.WaitForSeconds(0.3f);
        }

        /// <summary>
        /// OnComplete calls base.Hide rather than the override. The override would see _retryPanel
        /// still set and start ProcessRetryPopupClose again.
        /// </summary>
        private void OnComplete()
        {
            _onClose();
            base.Hide();
        }

        private void OnInComplete()
        {
            AnimationPlayer.PlaySpine(_skSlate, "ACTION_IDLE", true);
        }

        /// <summary>
        /// Both branches invoke _onClose without a null check, so Set must have been called before
        /// any close.
        /// </summary>
        public override void Hide()
        {
            if(_retryPanel)
            {
                StartCoroutine(ProcessRetryPopupClose());
            }
            else
            {
                _onClose();
                base.Hide();
            }
        }

        private void OnClickAddMoves()
        {
            int jewelCount = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.price_five_move;
            int hasJewelCount = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.credit;

            // Credit equal to the price is enough. For example, with price 9 and credit 9 the
            // purchase goes through and leaves 0.
            if (hasJewelCount >= jewelCount)
            {
                // Both buttons are disabled at once so a second tap during the close animation
                // cannot buy twice or start a second close.
                btnAddMoves.interactable = false;
                btnClose.interactable = false;

                AppEventUtil.OUTOFMOVE_CNT++;
                // Five moves are added, and RemainMove is made equal to the new CurrentMove.
                SingletonForGameObject<GameState>.Instance.CurrentMove += 5;
                SingletonForGameObject<GameState>.Instance.RemainMove = SingletonForGameObject<GameState>.Instance.CurrentMove;
                GameConfig.NUMBER_OF_MOVE_PURCHASED++;
                SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.ConsumeJewel(jewelCount);
                SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_feedback_positive);
                uiTopJewelBar.SetValue(SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.credit, true);

                // The in-game track is chosen from the parity of gid: an even gid plays playing_1,
                // an odd gid plays playing_2.
                SingletonForGameObject<SoundManager>.Instance.bgm.Play(SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.gid % 2 == 0 ? E_BGM.st_bgm_ingame_playing_1 : E_BGM.st_bgm_ingame_playing_2);

                // The same literal 41 is passed to the shop request and to both analytics events.
                Singleton<NetworkManager>.Instance.ShopHardCurrencyItem(41);

                SingletonForGameObject<AppEventManager>.Instance.JewelSpent(41, jewelCount, hasJewelCount);
                SingletonForGameObject<AppEventManager>.Instance.IngameItemUsed(41);

                // Close takes the path without the retry board, so the characters leave and Hide
                // follows.
                Close();
            }
            else
            {
                btnAddMoves.transform.DOShakePosition(.5f, _shakePos, 30, 0f, true);
                uiTopJewelBar.panel.transform.DOShakePosition(.5f, _shakePos, 30, 0f, true);

                SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_feedback_negative);

                btnAddMoves.interactable = false;

                // OpenJewelShop runs after the 0.5-second shake ends. Invoke looks the method up
                // by this string, so renaming the method breaks the call without a compile error.
                Invoke("OpenJewelShop", 0.5f);
            }
        }

        /// <summary>
        /// The shop opens only when the reachability status is NetVerified. Shop info is requested
        /// first when the stored info needs an update, with a cover shown meanwhile. Otherwise
        /// OnShopInfoComplete runs directly. When offline, the button is re-enabled and a
        /// disconnected popup is shown.
        /// </summary>
        private void OpenJewelShop()
        {
            if (SingletonForGameObject<IRVManager>.Instance.currentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
            {
                btnAddMoves.interactable = false;

                if (SingletonForGameObject<DataManager>.Instance.GetUserData().specVersionUserData.CheckShopInfoNeedUpdate())
                {
                    SingletonForGameObject<CoverManager>.Instance.ShowImmediately(CoverManager.E_Type.PURCHASE_INITIALIZE);

                    Singleton<NetworkManager>.Instance.ShopInfo(OnShopInfoComplete, OnShopInfoFail);
                }
                else
                {
                    OnShopInfoComplete();
                }
            }
            else
            {
                btnAddMoves.interactable = true;
                PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupNetworkDisconnected>(E_Resource.PopupNetworkDisconnected);
            }
        }

        /// <summary>
        /// This also runs on the direct path, where hiding the cover does nothing visible that this
        /// code shows. The panel, partner, slate and jewel bar are hidden while the shop is open,
        /// but the actress is not. The button is re-enabled so the player can try again after
        /// returning.
        /// </summary>
        private void OnShopInfoComplete()
        {
            SingletonForGameObject<CoverManager>.Instance.Hide(CoverManager.E_Type.PURCHASE_INITIALIZE);

            PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance
                .Show<PopupJewelShop>(E_Resource.PopupJewelShop)
                .Set(E_JEWEL_FOR_WHAT.MOVE, OnBuyJewel);

            slidePanel.SetActive(false);

            _actorAni.SetActive(false);
            _slateAni.SetActive(false);

            uiTopJewelBar.gameObject.SetActive(false);

            btnAddMoves.interactable = true;
        }

        private void OnShopInfoFail()
        {
            SingletonForGameObject<CoverManager>.Instance.Hide(CoverManager.E_Type.PURCHASE_INITIALIZE);
            btnAddMoves.interactable = true;
        }

        /// <summary>
        /// SetAtress fetches a fresh actress and overwrites _actressAni. It also parks the
        /// container 600 units down, so the next line places it straight at home instead of sliding
        /// it in. The jewel bar is refreshed with the credit after the purchase.
        /// </summary>
        private void OnBuyJewel()
        {
            SetAtress();
            actressContainer.transform.localPosition = _actressHomePos;
            slidePanel.SetActive(true);

            _actorAni.SetActive(true);
            _slateAni.SetActive(true);

            uiTopJewelBar.gameObject.SetActive(true);
            uiTopJewelBar.SetValue(SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.credit);
        }

        /// <summary>
        /// A life-loss sound plays, and then FailPopup leads to the retry board.
        /// </summary>
        private void OnClickCancel()
        {
            // Disabled at once so a second tap during the close animation cannot start another close.
            btnClose.interactable = false;
            btnAddMoves.interactable = false;
            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_level_heart_brake);
            FailPopup();
        }

        private void Close()
        {
            _showRetryBoard = false;
            StartCoroutine(ProcessPopupClose());
        }

        /// <summary>
        /// The coroutine runs up to its first yield before the analytics calls, so the close tweens
        /// have already started. An extra event is sent when currentLife is exactly 0.
        /// </summary>
        private void FailPopup()
        {
            _showRetryBoard = true;
            StartCoroutine(ProcessPopupClose());

            SingletonForGameObject<AppEventManager>.Instance.LifeSpent("Game Over");

            if(SingletonForGameObject<LifeManager>.Instance.currentLife == 0)
            {
                SingletonForGameObject<AppEventManager>.Instance.LifeNoMoreLives();
            }

        }

        public void Set(Action onClose_)
        {
            _onClose = onClose_;
        }

        /// <summary>
        /// The retry board is hidden through its CanvasGroup alpha rather than being deactivated,
        /// and the actress and slate are hidden too, while an item popup is shown.
        /// </summary>
        public void OnItemPopupIn()
        {
            _retryBoard.GetComponent<CanvasGroup>().alpha = 0f;
            _actressAni.gameObject.SetActive(false);
            _slateAni.gameObject.SetActive(false);
        }

        /// <summary>
        /// This restores the board's alpha and re-shows the slate. SetAtress then fetches a new
        /// actress, and she is placed directly at home.
        /// </summary>
        public void OnItemPopupOut()
        {
            _retryBoard.GetComponent<CanvasGroup>().alpha = 1f;

            _actressAni.gameObject.SetActive(true);
            _slateAni.gameObject.SetActive(true);
            SetAtress();
            actressContainer.transform.localPosition = _actressHomePos;
        }
    }
}
