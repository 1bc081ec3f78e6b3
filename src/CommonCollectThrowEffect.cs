/*
 * Throws a pooled collect effect along a curved path with a trail. On arrival it swaps the trail
 * for an arrival particle and plays a sound, then hides two seconds later, which returns it to its
 * pool.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace DorteRia
{
	public class CommonCollectThrowEffect : CommonEffectBase<CommonCollectThrowEffect> {

		// particle
		public GameObject goThrowTail;
		public GameObject goArriveParticle;

		Vector3[] _vecPath;


		public void ShowCollect(Vector2 vecPosi_, Vector2 vecTarget_)
		{
			Show ();

			goThrowTail.SetActive(true);
			goArriveParticle.SetActive(false);
			
			_trans.position = vecPosi_;
			
			if (_vecPath==null)
			{
				_vecPath = new Vector3[3];
			}

			float xFactor = (vecPosi_.x - vecTarget_.x) * 0.5f;
			// The middle point's x is random between the target x and half the x distance; e.g.
			// start x 10, target x 2 gives an x between 2 and 4.
			float xRnd = Random.Range(vecTarget_.x, xFactor);

			_vecPath[0] = new Vector3(vecPosi_.x, vecPosi_.y, 1.0f);
			_vecPath[1] = new Vector3(xRnd, vecPosi_.y, 1.0f);
			_vecPath[2] = new Vector3(vecTarget_.x, vecTarget_.y, 1.0f);

			_trans.DOPath(_vecPath, 1.0f, PathType.CatmullRom, PathMode.Sidescroller2D).SetEase(Ease.InQuad).OnComplete(OnShowCollectTail);
		}

		void OnShowCollectTail()
		{
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_item_focus);

			goThrowTail.SetActive(false);
			goArriveParticle.SetActive(true);

			StartCoroutine (HideCoroutine ());
		}



		IEnumerator HideCoroutine()
		{
			yield return YieldInstructionCache.WaitForSeconds(2.0f);
			
			Hide();
		}
	}
}
