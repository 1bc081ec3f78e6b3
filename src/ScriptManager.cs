using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// Plays an episode's dialogue on the lobby's UIBoardScript: the board slides in with the first
	/// line, each next goes on a line, and after the last line or a skip the board slides out.
	/// </summary>
	public class ScriptManager : SingletonForGameObject<ScriptManager>
	{
		/// <summary>
		/// Dialogue keys as EpisodeScript splits them (a script row's range % 100): 0 the start, 99
		/// the end, any other value the furniture id the lines belong to.
		/// </summary>
		public const int SCRIPT_START = 0;
		public const int SCRIPT_END = 99;

		/// <summary>
		/// The board slides in after this delay, and the first speaker with it.
		/// </summary>
		private const float SLIDE_IN_DELAY = 0.8f;
		/// <summary>
		/// The board slides out once the speaker has left (UIBoardScript.FinishScript's 0.5 s).
		/// </summary>
		private const float SLIDE_OUT_DELAY = 0.5f;
		private const float SLIDE_SECONDS = 0.5f;

		private UIBoardScript _board;
		private List<ScriptInfo> _scriptList;
		private int _scriptIndex;
		private int _episodeID;
		private int _scriptType;
		private Action _onFinish;

		public void Initialize(UIBoardScript board_)
		{
			_board = board_;
		}

		/// <summary>
		/// onFinish_ runs when the dialogue has ended, read or skipped.
		/// </summary>
		public void PlayScript(int episodeID_, int scriptType_, Action onFinish_)
		{
			EpisodeScript episodeScript = SingletonForGameObject<DataManager>.Instance.GetSpecData().scriptSpecData.GetEpisodeScript(episodeID_);
			if (scriptType_ == SCRIPT_START)
				_scriptList = episodeScript.startScriptList;
			else if (scriptType_ == SCRIPT_END)
				_scriptList = episodeScript.endScriptList;
			else
				_scriptList = episodeScript.GetFurnitureScript(scriptType_);

			_episodeID = episodeID_;
			_scriptType = scriptType_;
			_scriptIndex = 0;
			_onFinish = onFinish_;
			Debug.Log(Utility.UseStringBuilder("[ScriptManager] cutscene {0}: {1} lines", GetCutsceneID(), _scriptList.Count));
			SingletonForGameObject<AppEventManager>.Instance.CutsceneStartAppEvent(GetCutsceneID());

			_board.PrepareFirstScript(_scriptList[0]);
			_board.SetNameBanner();
			_board.SetCharacterDelay(true, SLIDE_IN_DELAY);
			_board.ShowTweenVisible(true, SLIDE_IN_DELAY);
		}

		public void PlayNextStep()
		{
			_scriptIndex++;
			if (_scriptIndex < _scriptList.Count)
				_board.SetScript(_scriptList[_scriptIndex]);
			else
				FinishScript(false);
		}

		/// <summary>
		/// Ends the dialogue after its last line, or at once when skipped; the end of the start
		/// dialogue marks the episode's start passed.
		/// </summary>
		public void FinishScript(bool isSkip)
		{
			int cutsceneID = GetCutsceneID();
			if (isSkip)
				SingletonForGameObject<AppEventManager>.Instance.CutsceneSkippedAppEvent(cutsceneID);
			SingletonForGameObject<AppEventManager>.Instance.CutsceneEndAppEvent(cutsceneID, isSkip);
			if (_scriptType == SCRIPT_START)
				SingletonForGameObject<DataManager>.Instance.GetUserData().trailerUserData.SetPassedStart(_episodeID);

			_board.FinishScript();
			SingletonForGameObject<LobbyUIManager>.Instance.SetTweenVisible(false, _board, SLIDE_OUT_DELAY, SLIDE_SECONDS);

			Action onFinish = _onFinish;
			_onFinish = null;
			if (onFinish != null)
				onFinish();
		}

		/// <summary>
		/// The dialogue's range in the script table: episode * 100 + key.
		/// </summary>
		private int GetCutsceneID()
		{
			return _episodeID * 100 + _scriptType;
		}
	}
}
