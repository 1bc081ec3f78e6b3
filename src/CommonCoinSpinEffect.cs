/*
 * Flies a pooled spinning-coin effect from a start point to a target along a three-point curve
 * while it scales up. On arrival it plays a sound and runs the caller's callback once, then hides
 * a frame later, which returns it to its pool.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace DorteRia
{
	public class CommonCoinSpinEffect : CommonEffectBase<CommonCoinSpinEffect>
	{

		// particle
		public GameObject goCoinSpin;

		Vector3[] _vecPath;
		float _delay;
		Action _OnComplete;
		Spine.Unity.SkeletonAnimation _skeletonSkin;

		public void ShowSpinCoin(Vector2 vecPosi_, Vector2 vecTarget_, Action OnComplete, float posFactor_)
		{
			Show ();

			_trans.position = vecPosi_;
			_OnComplete = OnComplete;
			
			if (_vecPath==null)
			{
				_vecPath = new Vector3[3];
			}

			// The middle point's x is the x distance times posFactor_, not an offset added to the
			// start; e.g. start (2,0), target (6,3), factor 0.5 gives a middle point at x 2.
			float posX = (vecTarget_.x - vecPosi_.x) * posFactor_;
			float posY = (vecTarget_.y - vecPosi_.y) * posFactor_;

			_vecPath[0] = new Vector3(vecPosi_.x, vecPosi_.y, 1.0f);
			_vecPath[1] = new Vector3(posX, vecPosi_.y, 1.0f);
			_vecPath[2] = new Vector3(vecTarget_.x, vecTarget_.y, 1.0f);
			
			_trans.gameObject.layer = LayerMask.NameToLayer("GameEffect");

			_skeletonSkin = _trans.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>();

			AnimationPlayer.PlaySpine(_skeletonSkin , "TURN");

			_trans.localScale = Utils.v3Plane;
			_trans.DOPath(_vecPath, 1.1f, PathType.CatmullRom, PathMode.Sidescroller2D).SetEase(Ease.InQuint).OnComplete(OnCoinComplete);

				_trans.DOScale(Utils.v3One * 0.75f, 1.0f);
		}

		void OnCoinComplete()
		{
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_item_focus);
			if (_OnComplete != null)
			{
				_OnComplete();
				// Cleared after the call so this pooled instance never reruns an earlier caller's
				// callback.
				_OnComplete = null;
			}

			StartCoroutine (HideCoroutine ());
		}

		IEnumerator HideCoroutine()
		{
			yield return  null;

			Hide();
		}
	}
}
