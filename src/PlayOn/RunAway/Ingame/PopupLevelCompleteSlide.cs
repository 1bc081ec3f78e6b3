/*
 * Runs the level-clear celebration: Start shows the message panel, fills the coin label from the
 * spec reward, sets up the Spine characters, then starts ProcessSlide. SetCharacters borrows the
 * actress, partner and slate from CharacterFactory and parks both character containers 600 units
 * below their layout positions. ProcessSlide runs the step coroutines strictly in order, then
 * calls the callback given to Set at most once and hides the popup. DorteRiaOnDestroy hands the
 * three borrowed objects back to the factory.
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
	public class PopupLevelCompleteSlide : AbstractPopup
	{
		public GameObject slidePanel;

		public Text tfCoin;

		public GameObject messageContainer;

		public GameObject coinContainer;

		public GameObject actressContainer;

		public GameObject actorContainer;

		public GameObject slateContainer;

		/// <summary>
		/// Callback from Set; run once at the end of ProcessSlide and then cleared, so a null value
		/// just skips it.
		/// </summary>
		private Action _onClose;

		private GameObject _actressAni;

		private GameObject _actorAni;

		private GameObject _slateAni;

		/// <summary>
		/// Layout positions read before any offset is applied; they serve only as the base for the
		/// 600-unit downward start offset.
		/// </summary>
		private Vector3 _actressHomePos;

		private Vector3 _actorHomePos;

		private void Start()
		{
			destroyAfterUse = true;
			messageContainer.SetActive(true);
			coinContainer.SetActive(false);
			// Shows the spec's per-level reward as-is; SlideStep4 divides the same value by 100 to
			// get its throw count.
			tfCoin.text = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.coin_reward_per_level_clear.ToString();
			SetCharacters();
			StartCoroutine(ProcessSlide());
		}

		protected override void OnShow()
		{
			base.OnShow();
			// Stops the running track before starting the finale music.
			SingletonForGameObject<SoundManager>.Instance.bgm.Stop();
			SingletonForGameObject<SoundManager>.Instance.bgm.Play(E_BGM.st_bgm_ingame_finale);
		}

		private void SetCharacters()
		{
			// Home positions must be captured here, before the containers are pushed down on the
			// following lines.
			_actressHomePos = actressContainer.transform.localPosition;
			_actorHomePos = actorContainer.transform.localPosition;
			_actressAni = SingletonForGameObject<CharacterFactory>.Instance.GetCharacter(CharacterFactory.MAIN_CHARACTER_NAME);
			_actressAni.SetActive(true);
			_actressAni.transform.SetParent(actressContainer.transform);
			_actressAni.transform.localPosition = Utils.v3Zero;
			_actressAni.transform.localScale = Utils.v3One;
			// Characters draw at the popup layer; the slate below uses POPUP_LAYER + 1 so it
			// renders above them.
			_actressAni.GetComponent<MeshRenderer>().sortingOrder = CharacterFactory.POPUP_LAYER;
			// Start 600 units below home, e.g. home y -360 gives -960; SlideStep1 then tweens the
			// container to local y -360.
			actressContainer.transform.localPosition = _actressHomePos - 600f * Utils.v3Up;
			Spine.Unity.SkeletonAnimation component = _actressAni.GetComponent<Spine.Unity.SkeletonAnimation>();
			string skinName = Utility.UseStringBuilder("char_jennifer_{0}", Utils.GetIntFormatToThreeDigitString(UserData.FOCUSED_EPISODE));
			// Changing skins leaves old attachments until SetSlotsToSetupPose resets them; Apply
			// then pushes the current animation state onto the skeleton right away.
			component.skeleton.SetSkin(skinName);
			component.skeleton.SetSlotsToSetupPose();
			component.AnimationState.Apply(component.skeleton);
			AnimationPlayer.PlaySpine(component, "SURPRISE", true);
			// The partner is chosen per episode by object name and keeps its default skin.
			_actorAni = SingletonForGameObject<CharacterFactory>.Instance.GetCharacter(Utility.UseStringBuilder("Partner_{0}", Utils.GetIntFormatToThreeDigitString(UserData.FOCUSED_EPISODE)));
			_actorAni.SetActive(true);
			_actorAni.transform.SetParent(actorContainer.transform);
			_actorAni.transform.localPosition = Utils.v3Zero;
			_actorAni.transform.localScale = Utils.v3One;
			_actorAni.GetComponent<MeshRenderer>().sortingOrder = CharacterFactory.POPUP_LAYER;
			actorContainer.transform.localPosition = _actorHomePos - 600f * Utils.v3Up;
			Spine.Unity.SkeletonAnimation component2 = _actorAni.GetComponent<Spine.Unity.SkeletonAnimation>();
			component2.skeleton.SetSlotsToSetupPose();
			component2.AnimationState.Apply(component2.skeleton);
			AnimationPlayer.PlaySpine(component2, "POSITIVE", true);
			_slateAni = SingletonForGameObject<CharacterFactory>.Instance.GetCharacter("POPUP_SLATE");
			_slateAni.SetActive(true);
			_slateAni.transform.SetParent(slateContainer.transform);
			_slateAni.transform.localPosition = Utils.v3Zero;
			_slateAni.GetComponent<MeshRenderer>().sortingOrder = CharacterFactory.POPUP_LAYER + 1;
			_slateAni.transform.localScale = Utils.v3One;
			Spine.Unity.SkeletonAnimation component3 = _slateAni.GetComponent<Spine.Unity.SkeletonAnimation>();
			// ACTION is set on track 0 and applied so the slate shows a pose, then handed to
			// StopSpine; SlideStep1 plays ACTION again when the slate should animate.
			component3.state.SetAnimation(0, "ACTION", false);
			component3.skeleton.SetSlotsToSetupPose();
			component3.AnimationState.Apply(component3.skeleton);
			AnimationPlayer.StopSpine(component3);
		}

		/// <summary>
		/// Each step is yielded through StartCoroutine, so a step begins only after the previous
		/// one has finished.
		/// </summary>
		private IEnumerator ProcessSlide()
		{
			yield return StartCoroutine(SlideStep1());
			yield return StartCoroutine(SlideStep2());
			yield return StartCoroutine(SlideStep3());
			yield return StartCoroutine(SlideStep4());
			if (_onClose != null)
			{
				_onClose();
				// Cleared after the call so the callback cannot run twice.
				_onClose = null;
			}
			Hide();
		}

		private IEnumerator SlideStep1()
		{
			// Puts the panel at local y equal to the screen height so it starts out of view above
			// and falls to -60.
			slidePanel.transform.localPosition = new Vector3(0f, Screen.height, 0f);
			// All three tweens start together and last 0.5 s, which the following wait matches.
			actressContainer.transform.DOLocalMoveY(-360f, 0.5f).SetEase(Ease.OutSine);
			actorContainer.transform.DOLocalMoveY(-360f, 0.5f).SetEase(Ease.OutSine);
			slidePanel.transform.DOLocalMoveY(-60f, 0.5f).SetEase(Ease.OutSine);
			yield return new WaitForSeconds(0.5f);
			// The slate plays only once everything has arrived; the crack sound comes 0.5 s later.
			AnimationPlayer.PlaySpine(_slateAni.GetComponent<Spine.Unity.SkeletonAnimation>(), "ACTION", false);
			yield return YieldInstructionCache.WaitForSeconds(0.5f);
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_slate_crak);
		}

		private IEnumerator SlideStep2()
		{
			yield return null;
		}

		private IEnumerator SlideStep3()
		{
			SingletonForGameObject<IngameScene>.Instance.UIIngame.SetRewardMode();
			// Card flip: the message turns edge-on at 90° around Y, is swapped out, and the coin
			// panel starts edge-on at 270° and turns back to 0.
			messageContainer.transform.DORotate(new Vector3(0f, 90f, 0f), 0.5f);
			yield return YieldInstructionCache.WaitForSeconds(0.5f);
			messageContainer.SetActive(false);
			coinContainer.SetActive(true);
			coinContainer.transform.localRotation = Quaternion.AngleAxis(270f, Vector3.up);
			coinContainer.transform.DORotate(new Vector3(0f, 0f, 0f), 0.5f);
			yield return YieldInstructionCache.WaitForSeconds(0.5f);
		}

		private IEnumerator SlideStep4()
		{
			// The 0.2 s fade starts without waiting, so the coin panel vanishes as the throws
			// begin.
			ShortcutExtensions46.DOFade(coinContainer.GetComponent<CanvasGroup>(), 0f, 0.2f);
			// Integer division: a reward of 500 gives 5 throws, 250 gives 2, anything under 100
			// gives none. With 2 or fewer throws the exit tweens at i == 2 never start.
			int len = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.coin_reward_per_level_clear / 100;
			Vector3 pos = coinContainer.transform.position;
			for (int i = 0; i < len; i++)
			{
				// Each throw carries 100, matching the division by 100 above.
				SingletonForGameObject<GameSceneEffectManager>.Instance.AddRewardSpinThrow(pos, 0f, 100);
				// On the third throw the panel and characters start leaving, while the rest of the
				// throws keep firing 0.05 s apart.
				if (i == 2)
				{
					slidePanel.transform.DOLocalMoveY(Screen.height, 0.5f).SetEase(Ease.InQuad);
					actressContainer.transform.DOLocalMoveX(-1000f, 0.5f).SetEase(Ease.InSine);
					actorContainer.transform.DOLocalMoveX(1000f, 0.5f).SetEase(Ease.InSine);
					SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_pop_out);
				}
				yield return YieldInstructionCache.WaitForSeconds(0.05f);
			}
		}

		private IEnumerator SlideStep5()
		{
			yield return YieldInstructionCache.WaitForSeconds(1.1f);
		}

		/// <summary>
		/// Must be called before the sequence reaches its end, or there is no callback to run.
		/// </summary>
		public void Set(Action onClose_)
		{
			_onClose = onClose_;
		}

		/// <summary>
		/// Returns every object borrowed in SetCharacters to the factory.
		/// </summary>
		protected override void DorteRiaOnDestroy()
		{
			SingletonForGameObject<CharacterFactory>.Instance.ReleaseItem(_actressAni);
			SingletonForGameObject<CharacterFactory>.Instance.ReleaseItem(_actorAni);
			SingletonForGameObject<CharacterFactory>.Instance.ReleaseItem(_slateAni);
		}
	}
}
