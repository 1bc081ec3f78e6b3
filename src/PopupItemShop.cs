/*
 * Shows a purchase popup for one item paid in jewels. A caller passes an item index and a close
 * callback to Set, which loads the item's spec, activates the matching preview object and prints
 * the jewel price. Start wires the two buttons and runs the scale-and-fade open animation; the
 * close path runs a shrink-and-fade coroutine and then Hide, which fires the stored callback once.
 * When the user cannot afford the item, the buy button shakes and, half a second later,
 * OpenJewelShop hands off to the jewel shop popup, hiding this panel until that shop calls back
 * through OnBuyItem.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DorteRia.PlayOn.RunAway.Ingame;

namespace DorteRia
{
    public class PopupItemShop : AbstractPopup
    {
        /// <summary>
        /// Root of the animated card; it is scaled between 0.6 and 1 and faded through its
        /// CanvasGroup, which must be present on this object.
        /// </summary>
        public GameObject   slidePanel;
        /// <summary>
        /// Preview objects, one per supported item; GetItemIndex picks the single entry that stays
        /// active.
        /// </summary>
        public GameObject[] goList;
        public Button       btnBuy;
        public Button       btnClose;
        public Text         tfPrice;

        /// <summary>
        /// Callback supplied through Set; Hide invokes it at most once and then clears it.
        /// </summary>
        private System.Action   _onClose;
        private int             _targetIdx;
        private ItemUserDataSpec _targetSpec;

        private GameObject      _bgBlocker;
        /// <summary>
        /// Shake strength for the buy button when jewels are short: 30 times Utils.v3Left.
        /// </summary>
        private Vector3         _shakePos = 30f * Utils.v3Left;

        public void Start()
        {
            // Sets the inherited destroyAfterUse flag to true, unlike PopupJewelShop, which sets
            // it to false and is shown again.
            destroyAfterUse = true;
            btnBuy.onClick.AddListener(this.OnBtnBuy);
            btnClose.onClick.AddListener(this.OnBtnClose);

            // Pre-open state: hidden, 60% scale, transparent. ProcessPopupOpen repeats these same
            // values, so both places must be changed together.
            this.slidePanel.SetActive(false);
            this.slidePanel.transform.localScale = .6f * Utils.v3One;
            this.slidePanel.GetComponent<CanvasGroup>().alpha = 0;

            StartCoroutine(ProcessPopupOpen());
        }

        protected override void OnShow()
        {
            base.OnShow();

            SoundManager.Instance.sfx.Play(E_SFX.st_sfx_common_pop_in);

            // Both buttons are re-enabled on every show because the buy and close paths disable
            // them.
            this.btnClose.interactable = true;
            this.btnBuy.interactable = true;
        }

        private void SetItemType()
        {
            // The price below and every purchase call in OnBtnBuy read this cached spec, so Set
            // must run before the buy button can be pressed.
            _targetSpec = DataManager.Instance.GetUserData().itemUserData.GetItemUserDatatSpecByIDX( _targetIdx );

            int nSize = this.goList.Length;
            // For an index not handled by GetItemIndex this is -1, which matches no slot, so every
            // preview object is hidden.
            int targetIdx = GetItemIndex();

            for(int i = 0; i < nSize; ++i)
            {
                if( i == targetIdx )
                {
                    this.goList[i].SetActive(true);
                }
                else
                {
                    this.goList[i].SetActive(false);
                }
            }

            this.tfPrice.text = _targetSpec.GetJewelPrice().ToString();
        }

        private IEnumerator ProcessPopupOpen()
        {
            this.slidePanel.SetActive(true);
            this.slidePanel.transform.localScale = .6f * Utils.v3One;
            this.slidePanel.GetComponent<CanvasGroup>().alpha = 0;
            
            // The fade takes 0.3 s while both scale axes overshoot back to 1 over 0.4 s with
            // OutBack; the coroutine then waits the full 0.4 s.
            this.slidePanel.GetComponent<CanvasGroup>().DOFade(1f, .3f);
            this.slidePanel.transform.DOScaleX(1f, .4f).SetEase(Ease.OutBack);
            this.slidePanel.transform.DOScaleY(1f, .4f).SetEase(Ease.OutBack);

            yield return YieldInstructionCache.WaitForSeconds(.4f);
        }

        private IEnumerator ProcessPopupClose()
        {
            // Shrinking starts first; after 0.1 s the pop-out sound plays and the panel plus the
            // Image on this object's first child fade over 0.3 s, so Hide runs about 0.4 s after
            // closing began. That first child must carry an Image.
            this.slidePanel.transform.DOScaleX(.6f, .4f).SetEase(Ease.InBack);
            this.slidePanel.transform.DOScaleY(.6f, .4f).SetEase(Ease.InBack);

            yield return YieldInstructionCache.WaitForSeconds(.1f);

            SoundManager.Instance.sfx.Play(E_SFX.st_sfx_common_pop_out);
            
            this.slidePanel.GetComponent<CanvasGroup>().DOFade(0f, .3f);
            this.gameObject.transform.GetChild(0).GetComponent<Image>().DOFade(0f, .3f);

            yield return YieldInstructionCache.WaitForSeconds(.3f);

            this.Hide();
        }

        public override void Hide()
        {
            // The callback is called and cleared before base.Hide, so a second Hide does not call
            // it again.
            if( this._onClose != null )
            {
                this._onClose();
                this._onClose = null;
            }               

            base.Hide();
        }

        public void OnBtnBuy()
        {
            SoundManager.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);

            // Credit balance before spending, passed to the JewelSpent event as the prior amount.
            var beforeJewel = DataManager.Instance.GetUserData().basicUserData.credit;

            // 비용 지불이 가능할때.
            if( DataManager.Instance.GetUserData().basicUserData.CheckJewelBuyable( this._targetSpec.GetJewelPrice() ) )
            {
                // Order of steps: jewels are deducted, the item is granted locally, LobbyUIManager
                // is notified, then the server purchase call and the analytics events follow.
                DataManager.Instance.GetUserData().basicUserData.ConsumeJewel( this._targetSpec.GetJewelPrice() );

                DataManager.Instance.GetUserData().itemUserData.OnBuyItemSet( this._targetSpec.item_idx );

                LobbyUIManager.Instance.OnConsumeJewel();

                Singleton<NetworkManager>.Instance.ShopHardCurrencyItem( _targetSpec.item_idx );

                // Only items whose group ID is 1 also log an earned-item event, with a fixed
                // quantity of 3.
                if(ItemDefinition.GetGroupIDByItemIDX(_targetSpec.item_idx) == 1)
                {
                    AppEventManager.Instance.IngameItemEarned(_targetSpec.item_idx, 
                                                              3, 
                                                              "Purchased with Jewels");                                                              
                }
                AppEventManager.Instance.JewelSpent(_targetSpec.item_idx, _targetSpec.GetJewelPrice (), beforeJewel);

                // Buttons are locked before closing so the purchase cannot be repeated during the
                // close animation.
                this.btnBuy.interactable = false;
                this.btnClose.interactable = false;

                this.OnBtnClose();
            }
            else
            {
                // Not enough jewels: the button shakes for 0.5 s with 30 vibrations, zero
                // randomness and snapping, and stays disabled until OpenJewelShop runs.
                this.btnBuy.gameObject.transform.DOShakePosition(.5f, this._shakePos, 30, 0, true);

                SoundManager.Instance.sfx.Play(E_SFX.st_sfx_common_feedback_negative);
                
                this.btnBuy.interactable = false;
                // Invoke finds the method by its name string, so renaming OpenJewelShop requires
                // changing this string too.
                Invoke("OpenJewelShop", .5f);
            }
        }
    private void OpenJewelShop () {
        // The shop opens only when the reachability check reports a verified connection; otherwise
        // the buy button is restored and a disconnection popup is shown.
        if( SingletonForGameObject<IRVManager>.Instance.currentNetStatus == InternetReachabilityVerifier.Status.NetVerified )
        {
            this.btnBuy.interactable = false;
            // If the stored shop data needs an update, a cover is shown and the flow continues in
            // OnShopInfoComplete or OnShopInfoFail once the server answers; otherwise the shop
            // opens at once.
            if( SingletonForGameObject<DataManager>.Instance.GetUserData().specVersionUserData.CheckShopInfoNeedUpdate() )
            {
                SingletonForGameObject<CoverManager>.Instance.ShowImmediately( CoverManager.E_Type.PURCHASE_INITIALIZE, true );
                Singleton<NetworkManager>.Instance.ShopInfo(OnShopInfoComplete, OnShopInfoFail);
            }
            else
            {
                OnShopInfoComplete();
            }
        }
        else
        {
            this.btnBuy.interactable = true;
            PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupNetworkDisconnected>( E_Resource.PopupNetworkDisconnected );
        }
    }

        private void OnShopInfoComplete () {
            // Opens the jewel shop for E_JEWEL_FOR_WHAT.LIFE with OnBuyItem as its close callback
            // and hides this panel meanwhile; PopupJewelShop runs that callback from OnHide, which
            // brings the panel back.
            SingletonForGameObject<CoverManager>.Instance.Hide( CoverManager.E_Type.PURCHASE_INITIALIZE );
            PopupJewelShop popupJewelShop 
                    = PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupJewelShop>( E_Resource.PopupJewelShop );
            popupJewelShop.Set( E_JEWEL_FOR_WHAT.LIFE, OnBuyItem);
            slidePanel.SetActive(false);
            this.btnBuy.interactable = true;
        }

        /// <summary>
        /// On failure only the cover and the buy button are restored; the jewel shop is not opened.
        /// </summary>
        private void OnShopInfoFail () {
            SingletonForGameObject<CoverManager>.Instance.Hide( CoverManager.E_Type.PURCHASE_INITIALIZE );
            this.btnBuy.interactable = true;
        }

        private void OnBuyItem () {
            this.slidePanel.SetActive(true);
        }

        public void OnBtnClose()
        {
            this.btnBuy.interactable = false;
            this.btnClose.interactable = false;
            SoundManager.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);

            StartCoroutine(ProcessPopupClose());
        }


        /// <summary>
        /// Entry point for callers: stores the target item and callback, then fills the view. The
        /// indexes handled below are 11, 12, 21, 22 and 23.
        /// </summary>
        public void Set(int itemIdx_, System.Action onClose_)
        {
            this._targetIdx = itemIdx_;
            this._onClose = onClose_;

            this.SetItemType();
   
            var isIngameItem = ItemDefinition.GetGroupIDByItemIDX( _targetIdx ) == 1;        
        }

        /// <summary>
        /// Maps item indexes to goList slots: 11→0, 12→1, 21→2, 22→3, 23→4; anything else gives -1.
        /// goList needs at least five entries for all of these to show.
        /// </summary>
        private int GetItemIndex()
        {
            switch (_targetIdx)
            {
                case 11: return 0;
                case 12: return 1;
                case 21: return 2;
                case 22: return 3;
                case 23: return 4;
            }

            return -1;
        }
    }
}
