/*
 * Shows a reusable shop for buying jewels through in-app purchases. Awake records the home
 * positions of the character and jewel bar, caches each product slot's CanvasGroup and binds
 * product buttons from spec data. Show makes sure the purchaser is initialized; OnShow moves every
 * element off-screen or makes it invisible, places the main character, and runs an open coroutine
 * that slides the panel in and pops the slots one by one. Tapping a product starts a store
 * purchase; completion refreshes the jewel bar and runs the same close coroutine as the close
 * button. OnHide removes all purchase listeners and fires the callback given to Set once.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DorteRia
{
    public class PopupJewelShop : AbstractPopup
    {
        // UI object 
        public Button btnClose;
        public Text textMyCoin;
        public Text[] arrTextCoin;
        public Text[] arrTextSale;
        public Text[] arrTextPrice;
        public Button[] arrButtonPurchase;
        public GameObject[] arrProductSlot;

        public GameObject slidePanel;
        public GameObject goCharContainer;
        public UITopJewelBar uiTopJewelBar;

        /// <summary>
        /// False until the first OnShow; later shows rebind the slot buttons through RefreshPopup,
        /// because OnHide removes their listeners.
        /// </summary>
        private bool _isRecycle = false;
        private GameObject _charAni;
        /// <summary>
        /// Layout position of the character container, captured in Awake; the open and close
        /// animations move it 600 units away from this point on x and back.
        /// </summary>
        private Vector3 _actressHomePos;
        private List<CanvasGroup> _listCanvasGroup;
        /// <summary>
        /// Layout position of the jewel bar; it starts 100 units along Utils.v3Up from here and
        /// slides back to this y.
        /// </summary>
        private Vector3 _jewelHomePos;

        private E_JEWEL_FOR_WHAT _forWhat;
        private System.Action _onClose;
        /// <summary>
        /// Spec of the last product tapped, stored right after the purchase request is made.
        /// </summary>
        private JewelShopSpec _currentShopSpec;


        #region override

        protected override void DorteRiaAwake()
        {
            base.DorteRiaAwake();

            // Kept alive after hiding so the same instance can be shown again, which is why slot
            // buttons are rebound on later shows.
            destroyAfterUse = false;

            this._actressHomePos = goCharContainer.transform.localPosition;

            this._jewelHomePos = uiTopJewelBar.panel.transform.localPosition;

            // 캔버스 그룹 저장
            this._listCanvasGroup = new List<CanvasGroup>();

            int tLen = arrProductSlot.Length;
            for (int i = 0; i < tLen; ++i)
            {
                // Every product slot must carry a CanvasGroup; index i here matches
                // arrProductSlot[i] in OnShow and in the open coroutine.
                _listCanvasGroup.Add(arrProductSlot[i].GetComponent<CanvasGroup>());
            }

            // 버튼 연결
            btnClose.onClick.AddListener(this.OnBtnClose);

            this.SetSlots();
        }

        private void SetSlots () {
            // Binds at most as many products as there are coin labels: with 12 products and 6
            // labels only the first 6 are used. arrTextPrice and arrButtonPurchase must be at
            // least that long.
            List<int> shopIdxList = SingletonForGameObject<DataManager>.
                        Instance.GetSpecData().jewelShopSpecData.productList;
            int productLength = shopIdxList.Count;
            int cnt = productLength > arrTextCoin.Length ? arrTextCoin.Length : productLength;
            for ( int i = 0; i < cnt; i++ ) {
                JewelShopSpec spec = SingletonForGameObject<DataManager>.
                            Instance.GetSpecData().jewelShopSpecData.GetProductSpecByID( shopIdxList[i] );

                // Grouped digits in the current culture, e.g. 12000 shows as 12,000 where commas
                // are the group separator.
                arrTextCoin[i].text = string.Format( "{0:#,##0}", spec.jewel_amount );
                arrTextPrice[i].text = string.Format( "${0}", spec.price );
                // Each listener captures this per-iteration product ID, which OnClickPurchase maps
                // to a store product identifier.
                int nIndex = spec.id;
                arrButtonPurchase[i].onClick.AddListener( () => {
                    OnClickPurchase( nIndex );
                } );
            }
        }

        private void Start()
        {
            // Stretches the popup over its parent: anchors span the whole parent rect and offsets
            // are zeroed after reparenting, so the popup ends up exactly the parent's size.
            RectTransform rectTr = this.gameObject.GetComponent<RectTransform>();
            rectTr.anchoredPosition = rectTr.parent.GetComponent<RectTransform>().position;
            rectTr.anchorMin = Vector2.zero;
            rectTr.anchorMax = new Vector2( 1f, 1f );
            rectTr.pivot = new Vector2( 0.5f, 0.5f );
            rectTr.sizeDelta = this.gameObject.transform.parent.GetComponent<RectTransform>().rect.size;
            rectTr.transform.SetParent( this.gameObject.transform.parent.GetComponent<RectTransform>() );
            rectTr.offsetMax = Vector2.zero;
            rectTr.offsetMin = Vector2.zero;
        }

        public override void Show()
        {
            base.Show();
            // HAS_INITIALIZED is static and shared by all instances; until it is set,
            // initialization runs first and calls OnInitialize, with OnCompletePurchase registered
            // as the purchase handler.
            if( InAppPurchaser.HAS_INITIALIZED ) {
                OnInitialize();
            } else {
                SingletonForGameObject<InAppPurchaser>.
                        Instance.Initialize( OnInitialize, OnCompletePurchase );
            }
        }

        protected override void OnShow()
        {
            base.OnShow();

            // The first show skips the refresh because Awake already bound the slots.
            if (_isRecycle)
            {
                this.RefreshPopup();
            }
            else
            {
                _isRecycle = true;
            }

            this.uiTopJewelBar.SetValue(DataManager.Instance.GetUserData().basicUserData.credit, true);

            // 나타나기전 초기화
            btnClose.gameObject.SetActive(false);
            slidePanel.SetActive(false);
            // Starting state for the open animation: panel at -720 along Utils.v3Up, jewel bar 100
            // units above its home, slots hidden at 60% scale and transparent.
            slidePanel.transform.localPosition = -720 * Utils.v3Up;
            uiTopJewelBar.panel.transform.localPosition = _jewelHomePos + (100 * Utils.v3Up);

            int tLen = arrProductSlot.Length;
            for (int i = 0; i < tLen; ++i)
            {
                var slot = arrProductSlot[i];
                // 비활성화 & 트랜스폼 초기화
                slot.SetActive(false);
                slot.transform.localScale = .6f * Utils.v3One;
                this._listCanvasGroup[i].alpha = 0f;
            }

            this.SetCharacters();

            this.StartCoroutine(ProcessPopupOpen());
        }

        private void OnInitialize () {
            // Marks initialization done so later Show calls skip it, removes the purchase cover
            // and calls ShowSlideShow(false, 0); OnHide calls it again with true.
            InAppPurchaser.HAS_INITIALIZED = true;
            SingletonForGameObject<CoverManager>.Instance.
                                Hide( CoverManager.E_Type.PURCHASE_INITIALIZE );
            SingletonForGameObject<LobbyUIManager>.Instance.ShowSlideShow( false, 0 );
        }

        #endregion

        private void RefreshPopup()
        {
            this.SetSlots();
        }

        private void SetCharacters()
        {
            // 캐릭터 이펙트 가져오기
            this._charAni = SingletonForGameObject<CharacterFactory>.Instance.GetCharacter(CharacterFactory.MAIN_CHARACTER_NAME);

            // transform 셋팅
            this._charAni.transform.SetParent(this.goCharContainer.transform);
            this._charAni.transform.localPosition = Utils.v3Zero;
            this._charAni.transform.localScale = Utils.v3One;

            // 레이어 변경
            this._charAni.GetComponent<MeshRenderer>().sortingOrder = CharacterFactory.POPUP_LAYER;

            // Starts the character container away from its home position so the open coroutine can
            // slide it back on x.
            goCharContainer.transform.localPosition = (this._actressHomePos) - 600 * Utils.v3Left;

            var skeletonAni = _charAni.GetComponent<SkeletonAnimation>();

            // The skin name depends on UserData.FOCUSED_EPISODE, so the character's look follows
            // the focused episode.
            string skinName = Utility.UseStringBuilder( "char_jennifer_{0}", Utils.GetIntFormatToThreeDigitString( UserData.FOCUSED_EPISODE ) );
            skeletonAni.skeleton.SetSkin( skinName );
            // Resetting slots to the setup pose and applying the state makes the new skin's
            // attachments show at once instead of ones left from the previous skin.
            skeletonAni.skeleton.SetSlotsToSetupPose();
            skeletonAni.AnimationState.Apply( skeletonAni.skeleton );

            AnimationPlayer.PlaySpine( skeletonAni
                , "IDLE"
                , true
                );

            _charAni.SetActive(true);
        }
       
        private IEnumerator ProcessPopupOpen()
        {
            this.slidePanel.SetActive(true);

            // Moves the panel to world y 0 over 0.5 s; the wait matches that duration before the
            // bar and character move in.
            this.slidePanel.transform.DOMoveY(0, .5f).SetEase(Ease.OutSine);

            yield return YieldInstructionCache.WaitForSeconds(.5f);

            uiTopJewelBar.panel.transform.DOLocalMoveY(_jewelHomePos.y, .3f).SetEase(Ease.OutSine);
            goCharContainer.transform.DOLocalMoveX(_actressHomePos.x, .4f).SetEase(Ease.OutSine);

            // Slots start 0.1 s apart, each scaling to full size over 0.4 s and fading in over 0.2
            // s; with 6 slots the last one starts 0.5 s after the first.
            var len = arrProductSlot.Length;
            for (int i = 0; i < len; ++i)
            {
                var slot = arrProductSlot[i];
                slot.SetActive(true);
                slot.transform.DOScale(Utils.v3One, 0.4f).SetEase(Ease.OutBack);
                this._listCanvasGroup[i].DOFade(1, 0.2f);

                yield return YieldInstructionCache.WaitForSeconds(.1f);
            }

            yield return YieldInstructionCache.WaitForSeconds(.15f);

            // The close button appears only after every slot has started animating, so the shop
            // cannot be closed mid-open.
            btnClose.gameObject.SetActive(true);
        }


        // Do process close popup, animation, command, etc !
        private void OnBtnClose()
        {
            SoundManager.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);

            // Started by name, so the string must match the coroutine method's name.
            StartCoroutine("ProcessPopupClose");
        }

        protected override void OnHide()
        {
            // Restores the slideshow that OnInitialize turned off.
            SingletonForGameObject<LobbyUIManager>.Instance.ShowSlideShow( true, 0 );
            base.OnHide();

            // Removes every listener, including those added by SetSlots, so the next show binds
            // them fresh without duplicates.
            int len = arrButtonPurchase.Length;
            for (int i = 0; i < len; ++i)
            {
                arrButtonPurchase[i].onClick.RemoveAllListeners();
            }

            if( this._onClose != null )
            {
                this._onClose();
                this._onClose = null;
            }
        }

        private void OnClickPurchase( int nIndex_ ) {
            SoundManager.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
            string strProductID = string.Empty;
            
            // Maps product IDs 1 to 12 to store product identifiers; any other ID leaves
            // strProductID empty.
            switch( nIndex_ ) {
                case 1: strProductID = "st_price_tier_003"; break;
                case 2: strProductID = "st_price_tier_007"; break;
                case 3: strProductID = "st_price_tier_015"; break;
                case 4: strProductID = "st_price_tier_030"; break;
                case 5: strProductID = "st_price_tier_060"; break;
                case 6: strProductID = "st_price_tier_080"; break;
                case 7: strProductID = "st_price_tier_001"; break;
                case 8: strProductID = "st_price_tier_005"; break;
                case 9: strProductID = "st_price_tier_010"; break;
                case 10: strProductID = "st_price_tier_020"; break;
                case 11: strProductID = "st_price_tier_050"; break;
                case 12: strProductID = "st_price_tier_100"; break;
            }
            
            SingletonForGameObject<InAppPurchaser>.Instance.Purchase( strProductID, OnCompletePurchase );
            this._currentShopSpec = SingletonForGameObject<DataManager>.
                    Instance.GetSpecData().jewelShopSpecData.GetProductSpecByID( nIndex_ );
        }

        private void OnCompletePurchase( string strProductID_ ) {
            // Refreshes the jewel bar from the stored credit and closes the shop.
            this.uiTopJewelBar.SetValue(DataManager.Instance.GetUserData().basicUserData.credit, true);
            StartCoroutine( "ProcessPopupClose" );
        }

        private IEnumerator ProcessPopupClose()
        {
            // Hides the close button first so it cannot start this coroutine again while it runs.
            btnClose.gameObject.SetActive(false);

            this.slidePanel.SetActive(true);

            // The panel slides to world y -720 over 0.4 s and the character moves 600 units off on
            // x; after 0.1 s the jewel bar rises 100 units, and Hide runs 0.4 s after the start,
            // before the 0.5 s character move ends.
            slidePanel.transform.DOMoveY(-720, .4f).SetEase(Ease.InSine);
            goCharContainer.transform.DOLocalMoveX((_actressHomePos.x - 600), .5f).SetEase(Ease.OutSine);

            yield return YieldInstructionCache.WaitForSeconds(.1f);

            uiTopJewelBar.panel.transform.DOLocalMoveY(_jewelHomePos.y + 100, .3f).SetEase(Ease.OutSine);

            yield return YieldInstructionCache.WaitForSeconds(.3f);

            this.Hide();
        }

        /// <summary>
        /// Records the reason for opening and a callback that OnHide runs once; PopupItemShop
        /// passes OnBuyItem here to bring its panel back.
        /// </summary>
        public void Set( E_JEWEL_FOR_WHAT forWhat_, System.Action onClose_) {
            this._forWhat = forWhat_;
            this._onClose = onClose_;
        }
    }
}
