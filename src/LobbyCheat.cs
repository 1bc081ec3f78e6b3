/*
 * Debug controls for the lobby: one input field stores a level as the user's gid and updates the
 * play button, another starts a game at the typed level, and a button toggles both input objects.
 * StartScene must run once to wire the listeners. EndScene removes nothing.
 */
using UnityEngine;
using UnityEngine.UI;


namespace DorteRia
{
	[System.Serializable]
	public class LobbyCheat 
	{
  		public GameObject objInput;
		public InputField inputLevel;
		public Button button; 
		public GameObject objInput2;
		public InputField inputLevel2;

        public void StartScene()
		{
			button.onClick.AddListener(onBtnClick);
			inputLevel.onEndEdit.AddListener(onEditLevel);
			inputLevel2.onEndEdit.AddListener(onEditLevel2);
			// The toggle button starts inactive, so the input objects cannot be toggled until
			// other code reactivates it.
			button.gameObject.SetActive(false);
		}
		public void EndScene()
		{
		}

		void onBtnClick()
		{
			objInput.SetActive(!objInput.activeSelf);
			objInput2.SetActive(!objInput2.activeSelf);
		}

		/// <summary>
		/// An unparseable entry keeps the current gid.
		/// </summary>
		void onEditLevel(string content)
		{
			int level;
			if(!int.TryParse(content, out level))
				level = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.gid;
			SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.SetGIDForDebugger(level);
			SingletonForGameObject<LobbyUIManager>.Instance.uiBottomPlayBtn.SetValue(level);
		}
		
		/// <summary>
		/// As in onEditLevel, an unparseable entry falls back to the current gid, but the level
		/// goes straight to GameStart2 instead of being stored.
		/// </summary>
		void onEditLevel2(string content)
		{
			int level;
			if(!int.TryParse(content, out level))
				level = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.gid;
			SingletonForGameObject<Lobby>.Instance.GameStart2(level);
		}
	}
}
