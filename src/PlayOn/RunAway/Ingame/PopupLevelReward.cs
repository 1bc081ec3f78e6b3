/*
 * Shows the level reward: the amount comes from GameState, the top coin bar is raised 100 units
 * above its home, and the two characters slide in from opposite sides. The reward effect's START
 * animation drives everything after it: its completion handler switches to IDLE, brings the bar
 * down and starts ProcessPopupClose. That coroutine throws coins at the bar. The first landing
 * updates the bar's value and the last one slides the bar away. The close callback then runs and
 * the popup hides 1.3 s later. The borrowed Spine objects are released on destroy.
 */
using System;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia.PlayOn.RunAway.Ingame
{
	public class PopupLevelReward : AbstractPopup
	{
		public Text tfCoinAmount;

		public GameObject rewardContainer;

		public GameObject actressContainer;

		public GameObject actorContainer;

		public UITopCoinBar uiTopCoinBar;

		public GameObject goCoinIcon;

		private Action _onClose;

		private GameObject _rewardAni;

		private GameObject _actressAni;

		private GameObject _actorAni;

		private Vector3 _actressHomePos;

		private Vector3 _actorHomePos;

		/// <summary>
		/// Captured in DorteRiaAwake, before OnShow moves the bar; it is the base for the 100-unit
		/// raise.
		/// </summary>
		private Vector3 _topbarHomePos;

		protected override void DorteRiaAwake()
		{
			base.DorteRiaAwake();
			// Read here so the home position is known before OnShow shifts the panel.
			_topbarHomePos = uiTopCoinBar.panel.transform.localPosition;
		}

		public void Start()
		{
			destroyAfterUse = true;
			tfCoinAmount.text = SingletonForGameObject<GameState>.Instance.CurrentRewardCoin.ToString();
			SetTopUI();
			SetCharacters();
			StartCoroutine(ProcessPopup());
		}

		protected override void OnShow()
		{
			base.OnShow();
			SingletonForGameObject<SoundManager>.Instance.bgm.Stop();
			// The finale ending is played on the sfx channel after the bgm is stopped.
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_bgm_ingame_finale_end);
			// The bar starts at the stored coin total; OnCoinComplete adds this level's reward
			// later.
			uiTopCoinBar.SetValue(SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.coin, true);
			// Raised 100 units above home; the later tweens move it to absolute local y 0 and 100,
			// not relative to this home.
			uiTopCoinBar.panel.transform.localPosition = _topbarHomePos + 100f * Utils.v3Up;
		}

		private void SetTopUI()
		{
			RectTransform rectTransform = base.gameObject.GetComponent<RectTransform>();
			// Stretches the popup over its parent: anchors span 0 to 1 with a centred pivot, and
			// the zero offsets set last make the rect match the parent exactly, whatever the
			// earlier position and size values were.
			rectTransform.anchoredPosition = (Vector2)((Component)rectTransform.parent).GetComponent<RectTransform>().position;
			rectTransform.anchorMin = new Vector2(0f, 0f);
			rectTransform.anchorMax = new Vector2(1f, 1f);
			rectTransform.pivot = new Vector2(0.5f, 0.5f);
			rectTransform.sizeDelta = ((Component)base.gameObject.transform.parent).GetComponent<RectTransform>().rect.size;
			((Component)rectTransform).transform.SetParent((Transform)((Component)base.gameObject.transform.parent).GetComponent<RectTransform>());
			rectTransform.offsetMax = new Vector2(0f, 0f);
			rectTransform.offsetMin = new Vector2(0f, 0f);
		}

		private void SetCharacters()
		{
			_actressHomePos = actressContainer.transform.localPosition;
			_actorHomePos = actorContainer.transform.localPosition;
			_actressAni = SingletonForGameObject<CharacterFactory>.Instance.GetCharacter(CharacterFactory.MAIN_CHARACTER_NAME);
			_actressAni.gameObject.SetActive(true);
			_actressAni.transform.SetParent(actressContainer.transform);
			_actressAni.transform.localPosition = Utils.v3Zero;
			_actressAni.gameObject.transform.localScale = Utils.v3One;
			_actressAni.gameObject.GetComponent<MeshRenderer>().sortingOrder = CharacterFactory.POPUP_LAYER;
			// The actress and actor are offset by 600 * Utils.v3Left with opposite signs, so they
			// start on opposite sides; ProcessPopup tweens them to x -460 and 460.
			actressContainer.transform.localPosition = _actressHomePos - Utils.v3Left * 600f;
			Spine.Unity.SkeletonAnimation component = _actressAni.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>();
			string skinName = Utility.UseStringBuilder("char_jennifer_{0}", Utils.GetIntFormatToThreeDigitString(UserData.FOCUSED_EPISODE));
			component.skeleton.SetSkin(skinName);
			component.skeleton.SetSlotsToSetupPose();
			component.AnimationState.Apply(component.skeleton);
			AnimationPlayer.PlaySpine(component, "SURPRISE", true);
			_actorAni = SingletonForGameObject<CharacterFactory>.Instance.GetCharacter(Utility.UseStringBuilder("Partner_{0}", Utils.GetIntFormatToThreeDigitString(UserData.FOCUSED_EPISODE)));
			_actorAni.gameObject.SetActive(true);
			_actorAni.transform.SetParent(actorContainer.transform);
			_actorAni.transform.localPosition = Utils.v3Zero;
			_actorAni.gameObject.GetComponent<MeshRenderer>().sortingOrder = CharacterFactory.POPUP_LAYER;
			_actorAni.gameObject.transform.localScale = Utils.v3One;
			// Mirror of the actress offset above.
			actorContainer.transform.localPosition = _actorHomePos + Utils.v3Left * 600f;
			Spine.Unity.SkeletonAnimation component2 = _actorAni.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>();
			component2.skeleton.SetSlotsToSetupPose();
			component2.AnimationState.Apply(component2.skeleton);
			AnimationPlayer.PlaySpine(component2, "POSITIVE", true);
			_rewardAni = SingletonForGameObject<CharacterFactory>.Instance.GetCharacter("POPUP_GORGEOUS_EFF");
			_rewardAni.gameObject.SetActive(true);
			_rewardAni.transform.SetParent(rewardContainer.transform);
			_rewardAni.gameObject.GetComponent<MeshRenderer>().sortingOrder = 11;
			_rewardAni.transform.localPosition = Utils.v3Zero;
			_rewardAni.gameObject.transform.localScale = Utils.v3One;
			Spine.Unity.SkeletonAnimation component3 = _rewardAni.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>();
			component3.skeleton.SetSlotsToSetupPose();
			component3.AnimationState.Apply(component3.skeleton);
			// The START completion callback is what advances the popup; if it never fires, no
			// coins fly and the popup never hides.
			AnimationPlayer.PlaySpine(component3, "START", OnRewardComplete);
		}

		private IEnumerator ProcessPopup()
		{
			// The 0.7 s tweens run on their own; this coroutine ends on the next frame and nothing
			// waits on it.
			actressContainer.transform.DOLocalMoveX(-460f, 0.7f).SetEase(Ease.OutSine);
			actorContainer.transform.DOLocalMoveX(460f, 0.7f).SetEase(Ease.OutSine);
			yield return null;
		}

		private IEnumerator ProcessPopupClose()
		{
			// Integer division of the spec reward, e.g. 500 gives 5 coins. With 1 coin only the i
			// == 0 branch runs, so OnCoinsAllComplete is never hooked up; under 100 throws
			// nothing.
			int len = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.coin_reward_per_level_clear / 100;
			// Start and target are shifted from the coin icon and the bar, and every coin in one
			// run shares one random factor.
			Vector3 pos = goCoinIcon.transform.position - 10f * Utils.v3Left - 20f * Utils.v3Up;
			Vector3 dest = uiTopCoinBar.transform.position - 30f * Utils.v3Left - 20f * Utils.v3Up;
			float rndfactor = UnityEngine.Random.Range(0.4f, 0.6f);
			for (int i = 0; i < len; i++)
			{
				if (i == 0)
				{
					// The first coin's landing updates the bar value; the last one's slides the
					// bar out.
					SingletonForGameObject<CommonEffectManager>.Instance.AddSpinCoinThrow(pos, dest, rndfactor, OnCoinComplete);
				}
				else if (i == len - 1)
				{
					SingletonForGameObject<CommonEffectManager>.Instance.AddSpinCoinThrow(pos, dest, rndfactor, OnCoinsAllComplete);
				}
				else
				{
					SingletonForGameObject<CommonEffectManager>.Instance.AddSpinCoinThrow(pos, dest, rndfactor, null);
				}
				yield return YieldInstructionCache.WaitForSeconds(0.05f);
			}
			yield return YieldInstructionCache.WaitForSeconds(1f);
			// No null check, so Set must have been given a non-null action before this point.
			_onClose();
			yield return YieldInstructionCache.WaitForSeconds(1.3f);
			Hide();
		}

		private void OnCoinComplete()
		{
			// Shows the stored total plus this level's reward as soon as the first coin lands.
			uiTopCoinBar.SetValue(SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.coin + SingletonForGameObject<GameState>.Instance.CurrentRewardCoin, true);
		}

		private void OnCoinsAllComplete()
		{
			// Sends the bar back to local y 100, out of view again.
			uiTopCoinBar.panel.transform.DOLocalMoveY(100f, 0.3f).SetEase(Ease.InSine);
		}

		private void OnRewardComplete()
		{
			// After START finishes, the effect loops on IDLE while the bar drops to y 0 and the
			// coins fly.
			Spine.Unity.SkeletonAnimation component = _rewardAni.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>();
			AnimationPlayer.PlaySpine(component, "IDLE");
			uiTopCoinBar.panel.transform.DOLocalMoveY(0f, 0.3f).SetEase(Ease.OutSine);
			StartCoroutine(ProcessPopupClose());
		}

		protected override void DorteRiaOnDestroy()
		{
			// Returns the three objects borrowed in SetCharacters.
			SingletonForGameObject<CharacterFactory>.Instance.ReleaseItem(_actressAni);
			SingletonForGameObject<CharacterFactory>.Instance.ReleaseItem(_actorAni);
			SingletonForGameObject<CharacterFactory>.Instance.ReleaseItem(_rewardAni);
		}

		public void Set(Action onClose_)
		{
			_onClose = onClose_;
		}
	}
}
