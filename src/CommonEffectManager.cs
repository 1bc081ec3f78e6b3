/*
 * Keeps one queue-based pool per effect type and hands out instances from it. On awake it creates
 * 2 throw, 3 appear and 10 coin effects and hides each at once; the release callback set at
 * creation enqueues it on that Hide. Callers get a queued instance, or a new one when the queue is
 * empty, and each effect re-enqueues itself when it hides after playing.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Collections;

namespace DorteRia
{
	public class CommonEffectManager : SingletonForGameObject<CommonEffectManager> {

		// Test를 위해 Inspector에서 인스턴스 생성을 허용합니다
		public CommonCollectThrowEffect prefabCollectThrow;
		public CommonAppearEffect prefabAppear;
		public CommonCoinSpinEffect prefabCoinSpin;

		Queue<CommonCollectThrowEffect> _queueCollectThrowPool;
		Queue<CommonAppearEffect> _queueObjectAppearPool;
		Queue<CommonCoinSpinEffect> _queueCoinSpinEffect;

		protected override void DorteRiaAwake ()
		{
			base.DorteRiaAwake ();

			_queueCollectThrowPool = new Queue<CommonCollectThrowEffect> ();
			CreatePoolForCount<CommonCollectThrowEffect> (_queueCollectThrowPool,prefabCollectThrow,2);

			_queueObjectAppearPool = new Queue<CommonAppearEffect> ();
			CreatePoolForCount<CommonAppearEffect> (_queueObjectAppearPool,prefabAppear,3);

			_queueCoinSpinEffect = new Queue<CommonCoinSpinEffect> ();
			CreatePoolForCount<CommonCoinSpinEffect> (_queueCoinSpinEffect,prefabCoinSpin,10);
		}

		void CreatePoolForCount<T> (Queue<T> queue_,T prefab_, int nCount_) where T : CommonEffectBase<T>
		{
			for (int i = 0 ; i < nCount_ ; ++ i ) {
				CreateGameEffect<T> (queue_,prefab_).Hide ();
			}
		}

		// 객체 생성
		private T CreateGameEffect<T> (Queue<T> queue_,T prefab_) where T : CommonEffectBase<T>
		{
			T ge = Instantiate<T> (prefab_);
			// Must be registered before the first Hide, or hiding would not put the effect back in
			// this queue.
			ge.AddReleaseCallback (OnCompleteUse,queue_);
			ge.transform.parent = transform;
			return ge;
		}

		private void OnCompleteUse<T> (Queue<T> queue_, T gameEffect_) where T : CommonEffectBase<T>
		{
			queue_.Enqueue (gameEffect_);
		}

		private T GetGameEffectAtPool<T>(Queue<T> queue_, T prefab_) where T : CommonEffectBase<T>
		{
			if ( queue_.Count > 0 ) {
				// Once dequeued, the instance stays out of the queue until it hides again, so no
				// two callers share it.
				T t = queue_.Dequeue ();

				return t;
			} else {
				// An empty pool grows: the new instance is tied to the same queue and joins it
				// after its first Hide.
				return CreateGameEffect(queue_,prefab_);
			}
		}

		public void AddCollectThrow(Vector3 startPos_, Vector3 targetPos_)
		{
			CommonCollectThrowEffect effect = GetGameEffectAtPool (_queueCollectThrowPool, prefabCollectThrow);

			effect.ShowCollect(startPos_, targetPos_);
		}
		
		public void AddObjectAppear(Vector3 position_)
		{
			CommonAppearEffect effect = GetGameEffectAtPool (_queueObjectAppearPool, prefabAppear);
			
			effect.ShowAppear(position_);
		}
		
		public void AddSpinCoinThrow(Vector3 startPos_, Vector3 targetPos_, float rndfactor_,Action OnComplete_ = null)
		{
			CommonCoinSpinEffect effect = GetGameEffectAtPool (_queueCoinSpinEffect, prefabCoinSpin);
			
			effect.ShowSpinCoin(startPos_, targetPos_, OnComplete_, rndfactor_);
		}
	}
}
