/*
 * Asks the player to confirm leaving a level in progress. Start marks the popup destroyAfterUse,
 * wires the three buttons and animates the panel in; OnShow plays a sound and re-enables the
 * buttons. Quit sets GameState.isQuitRequested, plays sounds and reports a spent life, plus a
 * no-more-lives event when lives reach zero; Close and X only close. Both paths disable all
 * buttons and run ProcessPopupClose, which invokes the Set callback once, clears it and hides.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using DorteRia.DataStructure;

namespace DorteRia
{
    public class PopupGameQuit : AbstractPopup
    {
        public GameObject slidePanel;
        public Button btnQuit;
        public Button btnClose;
        public Button btnX;

        private System.Action _onClose;

        public void Start()
        {
            // The opening animation also starts here rather than in OnShow, alongside marking the
            // popup destroyAfterUse.
            destroyAfterUse = true;
            btnQuit.onClick.AddListener(OnClickQuit);
            btnClose.onClick.AddListener(OnClickClose);
            btnX.onClick.AddListener(OnClickClose);

            slidePanel.SetActive(false);
            slidePanel.transform.localScale = 0.6f * Utils.v3One;
            slidePanel.GetComponent<CanvasGroup>().alpha = 0f;

            StartCoroutine(ProcessPopupOpen());
        }

        protected override void OnShow()
        {
            base.OnShow();
            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_pop_in);

            // Re-enabled here because every button click disables all three to block repeated taps
            // during the close animation.
            btnQuit.interactable = true;
            btnClose.interactable = true;
            btnX.interactable = true;
        }

        IEnumerator ProcessPopupOpen()
        {
            slidePanel.SetActive(true);
            slidePanel.transform.localScale = 0.6f * Utils.v3One;
            slidePanel.GetComponent<CanvasGroup>().alpha = 0f;

            slidePanel.GetComponent<CanvasGroup>().DOFade(1f, 0.3f);
            slidePanel.transform.DOScaleX(1f, 0.4f).SetEase(Ease.OutBack);
            slidePanel.transform.DOScaleY(1f, 0.4f).SetEase(Ease.OutBack);
            yield return YieldInstructionCache.WaitForSeconds(0.4f);
        }

        /// <summary>
        /// The panel shrinks over 0.4 s; at 0.1 s the pop-out sound plays and the panel and
        /// backdrop fade over 0.3 s. The callback and Hide run at 0.4 s.
        /// </summary>
        IEnumerator ProcessPopupClose()
        {
            slidePanel.transform.DOScaleX(0.6f, 0.4f).SetEase(Ease.InBack);
            slidePanel.transform.DOScaleY(0.6f, 0.4f).SetEase(Ease.InBack);

            yield return YieldInstructionCache.WaitForSeconds(0.1f);

            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_pop_out);

            slidePanel.GetComponent<CanvasGroup>().DOFade(0f, 0.3f);
            gameObject.transform.GetChild(0).GetComponent<Image>().DOFade(0f, 0.3f);

            yield return YieldInstructionCache.WaitForSeconds(0.3f);

            // The callback is cleared after one use, so a second pass through this coroutine
            // cannot invoke it again.
            if (_onClose != null)
            {
                _onClose();
                _onClose = null;
            }
            Hide();
        }

        public void OnClickQuit()
        {
            btnQuit.interactable = false;
            btnClose.interactable = false;
            btnX.interactable = false;

            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);

            // Set immediately, before the close sequence and the Set callback run.
            SingletonForGameObject<GameState>.Instance.isQuitRequested = true;

            StartCoroutine(ProcessPopupClose());
            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_level_heart_brake);

            SingletonForGameObject<AppEventManager>.Instance.LifeSpent("Player Did Quit");
            // The no-more-lives event is reported only when currentLife reads exactly 0 after the
            // life-spent event.
            if(SingletonForGameObject<LifeManager>.Instance.currentLife == 0)
            {
                SingletonForGameObject<AppEventManager>.Instance.LifeNoMoreLives();
            }
        }

        public void OnClickClose()
        {
            btnQuit.interactable = false;
            btnClose.interactable = false;
            btnX.interactable = false;

            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);

            StartCoroutine(ProcessPopupClose());
        }

        public void Set(System.Action onClose_)
        {
            _onClose = onClose_;
        }
    }
}
