/*
 * Asks the user for a store review, with a Spine character beside a scaling panel. Start makes the
 * panel and blocker invisible and parks the character from CharacterFactory 600 units off its home
 * position; ProcessPopupOpen then waits 0.8 seconds and animates everything in. Either button
 * disables all three buttons, stores a reaction constant and runs ProcessPopupClose, which calls
 * _onClose once and hides. Hide writes the reaction to PlayerPrefsManager under "raa", and
 * destroying the popup returns the character to the factory.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using DG.Tweening.Core;
using System;

namespace DorteRia
{
	public class PopupReviewUs : AbstractPopup
	{
		public const int TRY_REVIEW = 1;
		public const int REFUSE_REVIEW = 2;

		public GameObject slidePanel;
		public Button btnClose;
		public Button btnReview;
		public Button btnLater;

		public Text tfName;
		public Image imgBlocker;
		public GameObject goCharContainer;

		private System.Action _onClose;
		private GameObject _charAni;

		private Vector3 _actorHomePos;
		private int _userReaction;
		
		//-------------------------------
		public void Start()
		{
			btnClose.onClick.AddListener(OnBtnClose);
			btnLater.onClick.AddListener(OnBtnClose);
			btnReview.onClick.AddListener(OnBtnOkay);
			
			slidePanel.SetActive(false);
			slidePanel.transform.localScale = 0.6f * Utils.v3One;
			slidePanel.GetComponent<CanvasGroup>().alpha = 0.0f;
			Color tColor = imgBlocker.color;
			tColor.a = 0.0f;
			imgBlocker.color = tColor;
			
			// Captured before Initialize shifts the container, so the open tween returns the
			// character to its editor position.
			_actorHomePos = goCharContainer.transform.localPosition;
			
			Initialize();
			
			StartCoroutine(ProcessPopupOpen());

			destroyAfterUse = true;
		}
		//-------------------------------
		private void Initialize()
		{
			_charAni = SingletonForGameObject<CharacterFactory>.Instance.GetCharacter("Partner_001");
			_charAni.transform.SetParent(goCharContainer.transform);
			_charAni.transform.localPosition = Utils.v3Zero;
			
			_charAni.transform.localScale = Utils.v3One;
			_charAni.GetComponent<MeshRenderer>().sortingOrder = CharacterFactory.POPUP_LAYER;
			
			SkeletonAnimation skeletonAnimation = _charAni.GetComponent<SkeletonAnimation>();
			skeletonAnimation.skeleton.SetSlotsToSetupPose();
			
			// POSITIVE is set once on track 0 and applied to the skeleton so the pose shows at
			// once; AnimationPlayer then plays it looping.
			skeletonAnimation.state.SetAnimation(0, "POSITIVE", false);
			
			skeletonAnimation.AnimationState.Apply(skeletonAnimation.skeleton);
			AnimationPlayer.PlaySpine(skeletonAnimation, "POSITIVE", true);
			
			goCharContainer.transform.localPosition = _actorHomePos + 600.0f * Utils.v3Left;
			// The greeting is the stored user name with "!" appended.
			tfName.text = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.name + "!";
		}
		//------------------------------
		protected override void DorteRiaOnDestroy()
		{
			SingletonForGameObject<CharacterFactory>.Instance.ReleaseItem(_charAni);
		}

		protected override void OnShow()
		{
			base.OnShow();
			
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_pop_in);
			// Re-enables the buttons that both click handlers disable.
			btnClose.interactable = true;
			btnReview.interactable = true;
			btnLater.interactable = true;
		}
		//--------------------------------
		private IEnumerator ProcessPopupOpen()
		{
			yield return YieldInstructionCache.WaitForSeconds(0.8f);

			imgBlocker.DOFade(0.6f, 0.2f);

			slidePanel.SetActive(true);
			slidePanel.transform.localScale = 0.6f * Utils.v3One;
			slidePanel.GetComponent<CanvasGroup>().alpha = 0.0f;
			slidePanel.GetComponent<CanvasGroup>().DOFade(1.0f, 0.4f);
			slidePanel.transform.DOScaleX(1.0f, 0.3f).SetEase(Ease.OutBack);
			slidePanel.transform.DOScaleY(1.0f, 0.3f).SetEase(Ease.OutBack);
			goCharContainer.transform.DOLocalMoveX(_actorHomePos.x, 0.5f).SetEase(Ease.OutSine);
			// This wait ends the coroutine after the 0.3 second scale tweens; the 0.5 second
			// character slide keeps running past it.
			yield return YieldInstructionCache.WaitForSeconds(0.3f);
			
			yield break;
		}

		private IEnumerator ProcessPopupClose(bool hasDelay_)
		{
			if(hasDelay_)
			{
				// The review path passes true, so the close animation starts a second after the
				// store page opens.
				yield return YieldInstructionCache.WaitForSeconds(1.0f);
			}

			slidePanel.transform.DOScaleX(0.6f, 0.3f).SetEase(Ease.InBack);
			slidePanel.transform.DOScaleY(0.6f, 0.3f).SetEase(Ease.InBack);
			// The character leaves to local x 1000, whatever its home position.
			goCharContainer.transform.DOLocalMoveX(1000.0f, 0.4f).SetEase(Ease.InBack);

			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_pop_out);
			slidePanel.GetComponent<CanvasGroup>().DOFade(0.0f, 0.25f);
			transform.GetChild (0).GetComponent<Image> ().DOFade (0.0f, 0.25f);
			yield return YieldInstructionCache.WaitForSeconds(0.3f);

			if(_onClose != null)
			{
				_onClose();
				// Clearing _onClose keeps a second pass through here from calling it again.
				_onClose = null;
			}

			Hide();
		}

		//----------------------------------
		private void OnBtnClose()
		{
			btnClose.interactable = false;
			btnReview.interactable = false;
			btnLater.interactable = false;

			// Close and later both record TRY_REVIEW, which is 1.
			_userReaction = TRY_REVIEW;

			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
			SingletonForGameObject<AppEventManager>.Instance.ReviewPopupLaterAppEvent();
			
			StartCoroutine(ProcessPopupClose(false));
		}
		//-----------------------------------
		private void OnBtnOkay()
		{
			btnClose.interactable = false;
			btnReview.interactable = false;
			btnLater.interactable = false;

			_userReaction = REFUSE_REVIEW;

			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
			SingletonForGameObject<AppEventManager>.Instance.ReviewPopupOkayAppEvent();
			
			StartCoroutine(ProcessPopupClose(true));
			Application.OpenURL("market://details?id=" + AppBuilderInfo.bundleIdentifierList[0]);
		}

		public override void Hide()
		{
			base.Hide();
			// If Hide runs before either button is pressed, _userReaction still holds its default
			// 0, and 0 is written.
			PlayerPrefsManager.SetInt("raa", _userReaction);

		}
		
		//--------------------------
		public void Set(System.Action onClose_)
		{
			_onClose = onClose_;
		}
	}
}
