/*
 * Dialogue board for scripted scenes. It shows the speaker name on a banner scaled to the name's
 * width, types each line out character by character, and slides Spine character models in and out.
 * The first line arrives through PrepareFirstScript and waits for the slide-in. OnSlideStart then
 * tweens the character in, and SetStartingScript prints the line and sets _isReady, which both
 * buttons require. Later lines come through SetScript. The next button either completes the line
 * being typed or asks ScriptManager for the next step, and the skip button tells ScriptManager to
 * finish the script.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;


namespace DorteRia
{
	[System.Serializable]
	public class UIBoardScript : SlidableUIBase
	{
  		public GameObject container;
		public GameObject characterContainer;
		public Button btnSkip;
		public Button btnTestNext;
		public Text tfName;
		public Text tfScript;
		public GameObject letterboxTop;
		public GameObject letterboxBottom;
		public Transform nameBanner;
		public GameObject nextArrow;

		private SkeletonAnimation _currentAni;
		
		/// <summary>
		/// Speaker whose model is shown. SetCharacterAni swaps the model only when this value
		/// changes, and FinishScript clears it so that the next line reloads a model.
		/// </summary>
		private string _currentAniName = string.Empty;
		
		private List<ScriptInfo> _currentScriptList;
		private List<string> _keyList = new List<string>();

		private int _nCurrentScriptIndex = 0;

		private bool _isTyping;
		private bool _isReady;
		/// <summary>
		/// Delay before the appear sound and the first character tween, set by SetCharacterDelay.
		/// </summary>
		private float _characterDelay;
		/// <summary>
		/// First line held by PrepareFirstScript until the slide-in starts; it is set to null once
		/// SetStartingScript has printed it.
		/// </summary>
		private ScriptInfo _waitingScript;
		private string _currentLine;
		private GameObject _character;
 
		/// <summary>
		/// The factor is assigned before the base call because base.SliderAwake uses it to compute
		/// the offset vector. The home position is local, while the offset is derived from the
		/// world position.
		/// </summary>
		public override void SliderAwake()
		{
			GAP_VECTOR_FACTOR = 2.1f;
			base.SliderAwake();
			
			_homePosition = panel.transform.localPosition;
			easingOutType = Ease.OutQuint;
			easingInType = Ease.InQuint;
			btnSkip.gameObject.SetActive(false);
			
		}

		/// <summary>
		/// SliderAwake runs on every start, so the offset and the home position are recomputed from
		/// the panel's current position each time.
		/// </summary>
		public void StartScene(bool show = true)
		{
			SliderAwake();
			
			_isTyping = false;
			// Listeners are added on every StartScene and removed by EndScene.
			btnSkip.onClick.AddListener(OnBtnSkip);
			btnTestNext.onClick.AddListener(OnBtnNext);
			
			SingletonForGameObject<ScriptManager>.Instance.Initialize(this);
			
			Show(show);
		}

		public void EndScene()
		{
			Show(false);
			btnSkip.onClick.RemoveListener(OnBtnSkip);
			btnTestNext.onClick.RemoveListener(OnBtnNext);
		}

		/// <summary>
		/// When sliding in, _isReady stays false until SetStartingScript runs at the end of the
		/// character tween, so taps during the slide are ignored.
		/// </summary>
		public override void OnSlideStart()
		{
			_isReady = false;
			
			if(isVisible == true)
			{
				Invoke("PlayAppearSound", _characterDelay);
				if(_waitingScript != null)
				{
					SetCharacterAni(_waitingScript.name, _waitingScript.resource_name, _waitingScript.action, true);
					// The Partner_003 model ends its tween at local x 40; every other model ends
					// at x 0.
					int xpos = 0;
					if(_waitingScript.resource_name.Equals("Partner_003"))
					{
						xpos = 40;
					}
					// The tween waits _characterDelay, the same delay as the appear sound, and
					// prints the waiting line when it completes.
					_character.transform.DOLocalMoveX(xpos, 0.5f, false).SetEase(Ease.OutQuart).OnComplete(SetStartingScript).SetDelay(_characterDelay);
					nextArrow.SetActive(false);
				}
			}
			else
			{
				btnSkip.gameObject.SetActive(false);
			}
		}

		void PlayAppearSound() {
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_pop_in);
		}

		/// <summary>
		/// The skip button appears only after the slide has ended. A board that has slid out is
		/// deactivated here.
		/// </summary>
		public override void OnSlideComplete()
		{
			isMoving = false;
			
			if(isVisible == true)
			{
				btnSkip.gameObject.SetActive(true);
			}
			else
			{
				Show(false);
			}
		}

		private void SetStartingScript()
		{
			SetScript(_waitingScript, true);
			_waitingScript = null;
			_isReady = true;

		}
		public override void Show( bool isShow_ )
		{
            gameObject.SetActive(isShow_);
		}

		public void SetCharacterDelay(bool isShow_, float delay_ = 0.0f)
		{
			_characterDelay = delay_;
		}

		/// <summary>
		/// Show runs first, so the board is active before LobbyUIManager starts the slide, even
		/// when hiding.
		/// </summary>
		public void ShowTweenVisible(bool isShow_, float duration_ = 0.8f)
		{
			Show(isShow_);
			SingletonForGameObject<LobbyUIManager>.Instance.SetTweenVisible(isShow_, this, duration_, 0.5f);
		}

		/**
         * SetScript : 한 문장 출력
         * @info_ : 출력할 한 문장
         * @isFirstLine_ : 첫 문장인지 여부확인용(애니메이션 출력 구별)
         */
		public void SetScript(ScriptInfo info_, bool isFirstLine_ = false)
		{
			// For this speaker the banner shows the player's stored name instead of the name in
			// the script.
			if(info_.name == "Jennifer")
			{
				tfName.text = string.Format("    {0}",SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.name).ToString();
			}
			else
			{
				tfName.text = string.Format("    {0}",info_.name);
			}

			Vector3 vec = Utils.v3One;
			// The banner widens with the name: a preferredWidth of 200 gives an x scale of 200 ×
			// 0.01 + 0.5 = 2.5.
			vec.x = tfName.preferredWidth * 0.01f + 0.5f;
			nameBanner.transform.localScale = vec;
			tfName.gameObject.SetActive(true);
			nextArrow.SetActive(false);
			tfScript.text = string.Empty;
			// On the first line OnSlideStart has already set the model, so it is not set again
			// here.
			if(!isFirstLine_)
			{
				SetCharacterAni(info_.name, info_.resource_name, info_.action, isFirstLine_);
			}
			
			_currentLine = info_.script;
			// Started by name so that OnBtnSkip and OnBtnNext can stop it with
			// StopCoroutine("PlayText").
			StartCoroutine("PlayText");
		}

		/// <summary>
		/// Appends one character per step, and the pause after each character depends on that
		/// character, so a line's typing time is the sum of these pauses.
		/// </summary>
		IEnumerator PlayText()
		{
			_isTyping = true;
			string text = _currentLine;
			int loopMax = text.Length;
			for (int i = 0; i < loopMax; i++)
			{
				char ch = text[i];
				tfScript.text += ch;
				// A space waits one frame, sentence-ending marks wait 0.2 s, a comma 0.1 s and any
				// other character 0.02 s. For example, "Hi, yo." takes 0.02 + 0.02 + 0.1 + 0.02 +
				// 0.02 + 0.2 = 0.38 s plus one frame.
				if (ch == ' ')
				{
					yield return null;
				}
				else if (ch == '.' || ch == '!' || ch == '?' || ch == '~')
				{
					yield return new WaitForSeconds(0.2f);
				}
				else if (ch == ',')
				{
					yield return new WaitForSeconds(0.1f);
				}
				else
				{
					yield return new WaitForSeconds(0.02f);
				}
			}
			_isTyping = false;
			nextArrow.SetActive(true);
		}

		/**
		 * PrepareFirstScript : 첫 문장 길이 측정을 위한 세팅
		 * @info_ : 출력할 첫 문장
		 */
		public void PrepareFirstScript(ScriptInfo info_)
		{
			// Fills the name field so that SetNameBanner can read its preferred width. The line
			// itself is printed later by SetStartingScript.
			_waitingScript = info_;
			tfName.text = string.Format("    {0}",info_.name);
			tfScript.text = string.Empty;
		}

		/// <summary>
		/// Uses the same width formula as SetScript but hides the name, leaving only the sized
		/// banner until the first line is printed.
		/// </summary>
		public void SetNameBanner()
		{
			Vector3 vec = Utils.v3One;
			vec.x = tfName.preferredWidth * 0.01f + 0.5f;
			nameBanner.transform.localScale = vec;

			tfName.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Tweens the model to x -600 and clears _currentAniName, so the next SetCharacterAni loads
		/// a model even if the speaker is the same.
		/// </summary>
		public void FinishScript()
		{
			_currentAniName = string.Empty;
			nextArrow.SetActive(false);
			if(_character != null)
				_character.transform.DOLocalMoveX(-600f, 0.5f,false).OnComplete(OnChracterOut).SetEase(Ease.InQuart);
		}

		/// <summary>
		/// Only the reference is dropped when the slide-out ends; the model is not deactivated
		/// here.
		/// </summary>
		private void OnChracterOut()
		{
			_character = null;
		}

		/// <summary>
		/// If a line is still being typed, skip first shows the whole line. In every case it then
		/// asks ScriptManager to finish the script.
		/// </summary>
		private void OnBtnSkip()
		{
			if(isMoving == true || _isReady == false)
				return;
			
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);

			if(_isTyping == true)
			{
				StopCoroutine("PlayText");
				_isTyping = false;
				tfScript.text = _currentLine;
			}
			nextArrow.SetActive(false);
			SingletonForGameObject<ScriptManager>.Instance.FinishScript(true);
		}

		/// <summary>
		/// A tap during typing completes the line; a tap after that plays the tap sound and
		/// advances to the next step.
		/// </summary>
		private void OnBtnNext()
		{
			if(isMoving == true || _isReady == false)
				return;
			
			if(_isTyping == true)
			{
				StopCoroutine("PlayText");
				_isTyping = false;
				tfScript.text = _currentLine;
				nextArrow.SetActive(true);
			}
			else
			{
				SingletonForGameObject<ScriptManager>.Instance.PlayNextStep();
				SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
			}
		}

        /**
         * SetCharacterAni : 스크립트 캐릭터 스파인 애니메이션 설정
         * @name_ : 네임뱅크에 올라가는 캐릭터 이름
         * @resourcename_ : 스크립트에 나오는 캐릭터 애니메이션 이름
         * @actionName_ : 캐릭터가 표현할 감정에 대한 애니메이션 이름
         * @isFirstLine_ : 첫 문장인지 확인
         */
		public void SetCharacterAni(string name_, string resourcename_, string actionName_, bool isFirstLine_)
		{
			// A model is fetched only when the speaker changes. A further line from the same
			// speaker keeps the model and its current animation, ignoring actionName_.
			if(_currentAniName != name_)
			{
				if(_character)
				{
					_character.gameObject.SetActive(false);
				}
				_currentAniName = name_;
				_character = SingletonForGameObject<CharacterFactory>.Instance.GetCharacter(resourcename_);
				_character.gameObject.SetActive(true);
				int xpos = 0;
				if(resourcename_.Equals("Partner_003"))
				{
					xpos = 40;
				}
				_character.transform.SetParent(characterContainer.transform);
				// On a first line the model starts at -(900 - xpos) times Utils.v3Left so that
				// OnSlideStart can tween it in; later lines place it at xpos times Utils.v3Left
				// directly.
				_character.transform.localPosition = isFirstLine_ ? (Utils.v3Zero - (900-xpos) * Utils.v3Left) : xpos*Utils.v3Left;
				_character.gameObject.GetComponent<MeshRenderer>().sortingOrder = 3;
				_character.gameObject.transform.localScale = 0.9f * Utils.v3One;
				SkeletonAnimation aniLeft = _character.gameObject.GetComponent<SkeletonAnimation>();

				// jennifer는 에피소드 별 스킨이 존재하는 캐릭터. Ani 내부에 스킨 파트가 없기에 여기서 설정해줌..
				string skinName = string.Format("char_jennifer_{0}", Utils.GetIntFormatToThreeDigitString(UserData.FOCUSED_EPISODE));
								
				if(name_ == "Jennifer")
				{
					// After SetSkin, resetting the slots to the setup pose and reapplying the
					// animation state makes the new skin's attachments show at once.
					aniLeft.skeleton.SetSkin(skinName);
					aniLeft.skeleton.SetSlotsToSetupPose();
					aniLeft.AnimationState.Apply(aniLeft.skeleton);
				}
				
				AnimationPlayer.PlaySpine(aniLeft, actionName_, true);
			}
		}

		/// <summary>
		/// Each call moves the bars 100 units from where they currently are, so show and hide calls
		/// have to alternate to return the bars to their starting places.
		/// </summary>
		public void SetLetterBox(bool isShow_, float delay_ = 0f, float duration_ = 0.5f)
		{
			if(isShow_)
			{
				letterboxTop.transform.DOLocalMoveY(letterboxTop.transform.localPosition.y-100.0f, duration_, false).SetEase(Ease.OutQuart).SetDelay(delay_);
				letterboxBottom.transform.DOLocalMoveY(letterboxBottom.transform.localPosition.y+100.0f, duration_, false).SetEase(Ease.OutQuart).SetDelay(delay_);
			}
			else
			{
				letterboxTop.transform.DOLocalMoveY(letterboxTop.transform.localPosition.y+100.0f, duration_, false).SetEase(Ease.InQuart).SetDelay(delay_);
				letterboxBottom.transform.DOLocalMoveY(letterboxBottom.transform.localPosition.y-100.0f, duration_, false).SetEase(Ease.InQuart).SetDelay(delay_);
			}
		}
	}
}
