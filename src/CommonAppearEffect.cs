/*
 * Plays a pooled one-shot appear particle at a given position: the particle's completion callback
 * switches the particle off, and two seconds later Hide hands the effect back to its pool.
 */
using UnityEngine;
using System.Collections;

namespace DorteRia
{
	public class CommonAppearEffect : CommonEffectBase<CommonAppearEffect> {
		
		// particle
		public GameObject goParticle;
		
		public void ShowAppear(Vector2 vecPosi_)
		{
			Show ();
			
			goParticle.SetActive(true);
			_trans.position = vecPosi_;
			
			
			AnimationPlayer.PlayParticleSystem(goParticle.GetComponent<ParticleSystem>(), OnParticleComplete);
		}
		
		#region particle animation

		void OnParticleComplete() 
		{
			goParticle.SetActive(false);
			
			StartCoroutine (HideCoroutine ());
		}
		
		IEnumerator HideCoroutine()
		{
			yield return YieldInstructionCache.WaitForSeconds(2.0f);
			
			Hide();
		}
		#endregion	
	}
}
