/*
 * Base for pooled effects: the manager registers a release callback together with the owning
 * queue, and each Hide after that passes the queue and this instance back so the effect can be
 * reused.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace DorteRia
{
	public abstract class CommonEffectBase<T> : TransformMonoBehaviour where T : CommonEffectBase<T>
	{
		public delegate void OnCompleteUse(Queue<T> queue_, T t_);
		public Animator animator;
		
		OnCompleteUse _onCompleteUse;	// 사용완료 후 콜백
		Queue<T> _queuePool;

		protected GameObject _goContainer;
		public bool isDone = false;

		public void AddReleaseCallback(OnCompleteUse
			                               onCompleteUse_, Queue<T> queue_)
		{
			_onCompleteUse = onCompleteUse_;
			_queuePool = queue_;
		}

		public override void Hide ()
		{
			base.Hide ();
		
			// Effects never registered with a pool only hide.
			if ( _queuePool != null ) {
				_onCompleteUse.Invoke (_queuePool, (T)this);
			}
			
		}
		
	}
}
