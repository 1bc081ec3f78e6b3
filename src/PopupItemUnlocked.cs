/*
 * Shows a notice that an item or booster has been unlocked. Set stores the item index and a close
 * callback, activates the matching preview object and picks a title from the index. Start wires
 * the claim and close buttons and runs the open animation; both buttons lead to the same close
 * coroutine, which ends in Hide firing the callback once. The preview layout and animations follow
 * PopupItemShop, with slightly longer timings.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
    public class PopupItemUnlocked : AbstractPopup
    {
        public GameObject   slidePanel;
        public GameObject[] goList;
        public Button       btnClaim;
        public Button       btnClose;
        public Text         tfTitle;

        private System.Action   _onClose;
        private int _targetIdx;
        private ItemUserDataSpec _targetSpec;

        private GameObject _bgBlocker;
        private Vector3 _shakePos = 30f * Utils.v3Left;

        public void Start()
        {
            // Claim and close behave the same: onBtnClaim only forwards to OnBtnClose.
            btnClaim.onClick.AddListener(this.onBtnClaim);
            btnClose.onClick.AddListener(this.OnBtnClose);

            this.slidePanel.SetActive(false);
            this.slidePanel.transform.localScale = .6f * Utils.v3One;
            this.slidePanel.GetComponent<CanvasGroup>().alpha = 0;

            StartCoroutine(ProcessPopupOpen());
        }

        protected override void OnShow()
        {
            base.OnShow();

            SoundManager.Instance.sfx.Play(E_SFX.st_sfx_common_pop_in);

            this.btnClose.interactable = true;
            this.btnClaim.interactable = true;
        }

        private void SetItemType()
        {
            _targetSpec = DataManager.Instance.GetUserData().itemUserData.GetItemUserDatatSpecByIDX( _targetIdx );

            int nSize = this.goList.Length;
            // Unknown indexes give -1, so no preview object stays active.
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

            // The title depends only on _targetIdx; an index outside GetPopupTitle's cases leaves
            // the text empty.
            tfTitle.text = this.GetPopupTitle();
        }
    

        private IEnumerator ProcessPopupOpen()
        {
            this.slidePanel.SetActive(true);
            this.slidePanel.transform.localScale = .6f * Utils.v3One;
            this.slidePanel.GetComponent<CanvasGroup>().alpha = 0;
            
            // Fade 0.4 s and scale 0.5 s with OutBack; the wait matches the scale duration.
            this.slidePanel.GetComponent<CanvasGroup>().DOFade(1f, .4f);
            this.slidePanel.transform.DOScaleX(1f, .5f).SetEase(Ease.OutBack);
            this.slidePanel.transform.DOScaleY(1f, .5f).SetEase(Ease.OutBack);

            yield return YieldInstructionCache.WaitForSeconds(.5f);
        }

        private IEnumerator ProcessPopupClose()
        {
            // Shrinking starts, then after 0.1 s the sound and the 0.4 s fades begin, so Hide runs
            // 0.5 s after closing starts. The Image on this object's first child is faded too, so
            // that child must carry one.
            this.slidePanel.transform.DOScaleX(.6f, .5f).SetEase(Ease.InBack);
            this.slidePanel.transform.DOScaleY(.6f, .5f).SetEase(Ease.InBack);

            yield return YieldInstructionCache.WaitForSeconds(.1f);

            SoundManager.Instance.sfx.Play(E_SFX.st_sfx_common_pop_out);
            
            this.slidePanel.GetComponent<CanvasGroup>().DOFade(0f, .4f);
            this.gameObject.transform.GetChild(0).GetComponent<Image>().DOFade(0f, .4f);

            yield return YieldInstructionCache.WaitForSeconds(.4f);

            this.Hide();
        }

        public override void Hide()
        {
            // Cleared after its call so the callback runs only once per Set.
            if( this._onClose != null )
            {
                this._onClose();
                this._onClose = null;
            }               

            base.Hide();
        }

        public void onBtnClaim()
        {
            this.OnBtnClose();
        }

        public void OnBtnClose()
        {
            // Both buttons stay disabled for the rest of the animation so a second tap cannot
            // start another close coroutine; OnShow re-enables them.
            this.btnClaim.interactable = false;
            this.btnClose.interactable = false;
            SoundManager.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);

            StartCoroutine(ProcessPopupClose());
        }


        public void Set(int itemIdx_, System.Action onClose_)
        {
            this._targetIdx = itemIdx_;
            this._onClose = onClose_;

            this.SetItemType();
   
            var isIngameItem = ItemDefinition.GetGroupIDByItemIDX( _targetIdx ) == 1;        
        }

        /// <summary>
        /// Same mapping as PopupItemShop: 11, 12, 21, 22 and 23 go to slots 0 to 4; anything else
        /// gives -1.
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

        /// <summary>
        /// Indexes 11 and 12 count as items, 21 to 23 as boosters.
        /// </summary>
        private string GetPopupTitle()
        {
            switch( _targetIdx )
            {
                case 11:
                case 12:
                    return "Item Unlocked!";

                case 21:
                case 22:
                case 23:
                    return "Booster Unlocked!";

                default:
                    return string.Empty;
            }
        }
    }
}
