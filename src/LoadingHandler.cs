/*
 * Shows and hides a loading canvas, either at once or with a half-second alpha fade run as a
 * coroutine; the fade-out deactivates the canvas when it ends.
 */
using UnityEngine;
using System.Collections;

namespace DorteRia
{
	public class LoadingHandler : MonoBehaviour
	{
		public CanvasGroup canvasLoading;


		/// <summary>
		/// A running fade is stopped first, so a FadeOut does not hide the loading screen shown here.
		/// </summary>
		public void ShowLoading(bool bUseFadeEffect_ = true)
		{
			StopAllCoroutines();
			if ( bUseFadeEffect_ ) {
				canvasLoading.gameObject.SetActive (true);
				StartCoroutine (FadeIn (canvasLoading));
			} else {
				canvasLoading.gameObject.SetActive (true);
				canvasLoading.alpha = 1.0f;
			}
		}

		public void HideLoading(bool bUseFadeEffect_ = true)
		{
			if ( bUseFadeEffect_ ) {
				// Activated because FadeOut starts at full alpha and only deactivates the canvas
				// after the fade.
				canvasLoading.gameObject.SetActive (true);
				StartCoroutine (FadeOut (canvasLoading));
			} else {
				canvasLoading.gameObject.SetActive (false);
			}
		}

		IEnumerator FadeIn(CanvasGroup targetCanvas_)
		{
			targetCanvas_.gameObject.SetActive (true);
			targetCanvas_.alpha = 0.0f;

			float t = 0.0f;
			float fadeInTime = 0.5f;
			while ( t < fadeInTime ) {
				t += Time.deltaTime;
				// Overshoot past fadeInTime is clamped by Mathf.Lerp, so the last frame lands at
				// alpha 1; at 60 fps the fade takes about 30 frames.
				targetCanvas_.alpha = Mathf.Lerp (0.0f, 1.0f, t / fadeInTime);
				yield return null;
			}
		}

		IEnumerator FadeOut(CanvasGroup targetCanvas_)
		{
			targetCanvas_.alpha = 1.0f;

			float t = 0.0f;
			float fadeOutTime = 0.5f;
			while ( t < fadeOutTime ) {
				t += Time.deltaTime;
				// Alpha falls from 1 to 0 over 0.5 seconds; the clamp keeps it from going below 0
				// on the last frame.
				targetCanvas_.alpha = 1.0f - Mathf.Lerp (0.0f, 1.0f, t / fadeOutTime);
				yield return null;
			}

			targetCanvas_.gameObject.SetActive (false);
		}
	}
}
