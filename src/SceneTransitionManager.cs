using System.Collections;
using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Changes between the lobby, the roadmap and the in-game scene behind the loading curtain:
	/// the current scene ends, the target starts with its param, and the curtain lifts once the
	/// target has set isSceneReady.
	/// </summary>
	public class SceneTransitionManager : SingletonForGameObject<SceneTransitionManager>
	{
		/// <summary>
		/// Set by the starting scene when it can be seen.
		/// </summary>
		public bool isSceneReady;

		/// <summary>
		/// LoadingHandler's fade time; the scenes are swapped once the curtain is fully down.
		/// </summary>
		private const float FADE_SECONDS = 0.5f;

		private LoadingHandler _loadingHandler;
		private bool _hasScene;
		private SceneType _currentScene;

		/// <summary>
		/// isImmediate_ shows and hides the curtain without its fade.
		/// </summary>
		public void ChangeScene(SceneType scene_, BaseSceneParam param_, bool isImmediate_ = false)
		{
			Debug.Log(Utility.UseStringBuilder("[SceneTransitionManager] change scene to {0}", scene_));
			StartCoroutine(ChangeSceneStep(scene_, param_, isImmediate_));
		}

		private IEnumerator ChangeSceneStep(SceneType scene_, BaseSceneParam param_, bool isImmediate_)
		{
			isSceneReady = false;
			LoadingHandler loading = GetLoadingHandler();
			loading.ShowLoading(!isImmediate_);
			if (!isImmediate_)
				yield return YieldInstructionCache.WaitForSeconds(FADE_SECONDS);

			if (_hasScene)
				EndScene(_currentScene);
			_currentScene = scene_;
			_hasScene = true;
			StartScene(scene_, param_);

			while (!isSceneReady)
				yield return null;

			loading.HideLoading(!isImmediate_);
			if (scene_ == SceneType.E_ROADMAP)
				SingletonForGameObject<Roadmap>.Instance.OnSceneReady();
		}

		private void EndScene(SceneType scene_)
		{
			switch (scene_)
			{
			case SceneType.E_LOBBY:
				SingletonForGameObject<Lobby>.Instance.EndScene();
				break;
			case SceneType.E_ROADMAP:
				SingletonForGameObject<Roadmap>.Instance.EndScene();
				SetRoadmapActive(false);
				break;
			case SceneType.E_INGAME:
				SingletonForGameObject<IngameScene>.Instance.EndScene();
				break;
			}
		}

		private void StartScene(SceneType scene_, BaseSceneParam param_)
		{
			switch (scene_)
			{
			case SceneType.E_LOBBY:
				SingletonForGameObject<Lobby>.Instance.StartScene(param_);
				break;
			case SceneType.E_ROADMAP:
				SetRoadmapActive(true);
				SingletonForGameObject<Roadmap>.Instance.StartScene(param_);
				break;
			case SceneType.E_INGAME:
				SingletonForGameObject<IngameScene>.Instance.StartScene(param_);
				break;
			}
		}

		/// <summary>
		/// The roadmap's objects are shown only while it is the current scene.
		/// </summary>
		private void SetRoadmapActive(bool isActive_)
		{
			SingletonForGameObject<Roadmap>.Instance.gameObject.SetActive(isActive_);
			SingletonForGameObject<RoadmapUIManager>.Instance.gameObject.SetActive(isActive_);
		}

		private LoadingHandler GetLoadingHandler()
		{
			if (_loadingHandler == null)
			{
				GameObject canvas = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get(E_Resource.CanvasLoading));
				canvas.transform.SetParent(transform, false);
				_loadingHandler = canvas.GetComponent<LoadingHandler>();
			}
			return _loadingHandler;
		}
	}
}
