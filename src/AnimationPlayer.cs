using System;
using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Plays Spine, Mecanim and particle animations; a callback fires once when the animation ends.
	/// </summary>
	public static class AnimationPlayer
	{
		/// <summary>
		/// Plays on track 0, replacing what ran there.
		/// </summary>
		public static void PlaySpine(SkeletonAnimation sk, string animName, bool loop = false)
		{
			sk.enabled = true;
			sk.AnimationState.SetAnimation(0, animName, loop);
		}

		/// <summary>
		/// Plays once; onComplete fires once, when the skeleton next finishes an animation (this one,
		/// or the one that replaced it on the track).
		/// </summary>
		public static void PlaySpine(SkeletonAnimation sk, string animName, Action onComplete)
		{
			sk.enabled = true;
			sk.AnimationState.SetAnimation(0, animName, false);
			if (onComplete == null)
			{
				return;
			}

			Spine.AnimationState.TrackEntryDelegate handler = null;
			handler = delegate(TrackEntry trackEntry_)
			{
				sk.AnimationState.Complete -= handler;
				onComplete();
			};
			sk.AnimationState.Complete += handler;
		}

		/// <summary>
		/// Freezes the skeleton on its current pose until the next PlaySpine.
		/// </summary>
		public static void StopSpine(SkeletonAnimation sk)
		{
			sk.enabled = false;
		}

		/// <summary>
		/// Plays the state from its start; onComplete fires when it ends, unless another state was
		/// played or the animator went away first.
		/// </summary>
		public static void PlayMecanim(Animator animator, string stateName, Action onComplete = null)
		{
			animator.enabled = true;
			animator.Play(stateName, -1, 0f);
			if (onComplete != null)
			{
				SingletonForGameObject<DorteRiaDK>.Instance.StartCoroutine(WaitForMecanim(animator, stateName, onComplete));
			}
		}

		/// <summary>
		/// Freezes the animator until the next PlayMecanim.
		/// </summary>
		public static void StopMecanim(Animator animator)
		{
			animator.enabled = false;
		}

		/// <summary>
		/// Plays the particle system; onComplete fires once it stops, unless it was destroyed first.
		/// </summary>
		public static void PlayParticleSystem(ParticleSystem ps, Action onComplete)
		{
			ps.Play();
			if (onComplete != null)
			{
				SingletonForGameObject<DorteRiaDK>.Instance.StartCoroutine(WaitForParticle(ps, onComplete));
			}
		}

		private static IEnumerator WaitForMecanim(Animator animator_, string stateName_, Action onComplete_)
		{
			while (animator_ != null && animator_.GetCurrentAnimatorStateInfo(0).IsName(stateName_)
				&& animator_.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
			{
				yield return null;
			}

			if (animator_ != null && animator_.GetCurrentAnimatorStateInfo(0).IsName(stateName_))
			{
				onComplete_();
			}
		}

		private static IEnumerator WaitForParticle(ParticleSystem ps_, Action onComplete_)
		{
			while (ps_ != null && ps_.isPlaying)
			{
				yield return null;
			}

			if (ps_ != null)
			{
				onComplete_();
			}
		}
	}
}
