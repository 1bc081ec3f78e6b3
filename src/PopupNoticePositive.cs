/*
 * Shows a one- or two-button notice that slides in from the right, with its texts, buttons and
 * icon chosen by the PositiveNoticeType given to Set or SetNoticeType. Awake records the okay
 * button's position as the centre that SetButtons lays out from. Start wires the buttons and
 * starts the slide, and when the slide lands OnOpenComplete plays a sound and grows the chosen
 * icon from the zero scale SetNoticeType gave it. A Facebook notice closes on okay, while every
 * other type opens the app's store page instead.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

namespace DorteRia
{
    public class PopupNoticePositive : AbstractPopup
	{
		public GameObject panel;
		public Button btnOkay;
		public Button btnCancel;
		public Button btnClose;
		public Text tfTitle;
		public Text tfDescription;
		public Text tfOkayButton;
		public Text tfCancelButton;
		
		public GameObject goType;
		public GameObject goCheck;
		public GameObject goEMark;
		
		//FB : Great! / Cancel
		//Force U : Update! / Cancel
		//Normal U : Update! / Later

		//FB / Force U / Normal U / Error
		
		private System.Action _onClose;
		private GameObject _curerntImg;
		private PositiveNoticeType _noticeType; 

		private const string FACEBOOK_CONNECT_TITLE = "Facebook Connected!";
		private const string FACEBOOK_CONNECT_DESCRIPTION = "Your progress will be saved automatically.";
		private const string FORCE_UPDATE_TITLE = "Update required!";
		private const string FORCE_UPDATE_DESCRIPTION = "You must update your app to continue playing.";
		private const string NORMAL_UPDATE_TITLE = "Update Notice!";
		private const string NORMAL_UPDATE_DESCRIPTION = "New update is now available.";

		private Vector3 _midButtonPos;

		public void Awake()
		{
			// Taken from the editor layout in Awake; SetButtons places the buttons relative to
			// this point rather than to wherever they last were.
			_midButtonPos = btnOkay.gameObject.transform.localPosition;
		}

		public void Start()
		{
			btnOkay.onClick.AddListener(OnBtnOkay);

			btnCancel.onClick.AddListener(OnBtnClose);

			btnClose.onClick.AddListener(OnBtnClose);

			// The panel starts one screen width to the right and eases back to x 0 over 0.6
			// seconds, overshooting slightly with OutBack before it settles.
			panel.gameObject.transform.localPosition = new Vector3(Screen.width, 
			                                                       panel.gameObject.transform.localPosition.y, 0.0f);

			panel.gameObject.transform.DOLocalMoveX(0.0f, 0.6f).SetEase (
				Ease.OutBack).OnComplete (OnOpenComplete);
		}
	
		//----------------------------
		private void OnOpenComplete()
		{
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_feedback_positive);

			if(_noticeType == PositiveNoticeType.FACEBOOK_CONNECT)
			{
				// _curerntImg is only assigned in SetNoticeType, so a type must be set before the
				// slide finishes; the check grows to 1.0 and the exclamation mark to 1.56.
				_curerntImg.transform.DOScale(1.0f, 0.6f).SetEase (Ease.OutBack);
			}
			else
			{
				_curerntImg.transform.DOScale(1.56f, 0.6f).SetEase (Ease.OutBack);
			}
		}
		//---------------------------
		private void OnBtnOkay()
		{
			if(_noticeType == PositiveNoticeType.FACEBOOK_CONNECT)
			{
				Hide();
				
				if(_onClose != null)
				{
					_onClose();
				}
			}
			else
			{
				// For every type other than FACEBOOK_CONNECT, okay leaves the popup open and skips
				// _onClose; the store page uses the first bundle identifier.
				Application.OpenURL("market://details?id=" + AppBuilderInfo.bundleIdentifierList[0]);
			}
		}
		//----------------------------------
		private void OnBtnClose()
		{
			// Hide runs before _onClose, and cancel and close share this path.
			Hide();
			
			if(_onClose != null)
			{
				_onClose();
			}
		}
		//---------------------------
		public void Set(System.Action onClose_, PositiveNoticeType type_)
		{
			_onClose = onClose_;
			SetNoticeType(type_);
		}

		public void SetNoticeType(PositiveNoticeType type_)
		{
			_noticeType = type_;

			// Facebook shows goType's child 0 with the check, and the update types show child 1
			// with the exclamation mark; a forced update hides both close and cancel, so okay is
			// the only way out.
			switch(type_)
			{
				case PositiveNoticeType.FACEBOOK_CONNECT:
					SetButtons(true, "Great!");
					tfTitle.text = FACEBOOK_CONNECT_TITLE;
					tfDescription.text = FACEBOOK_CONNECT_DESCRIPTION;
					goType.transform.GetChild(0).gameObject.SetActive(true);
					goType.transform.GetChild(1).gameObject.SetActive(false);
					btnClose.gameObject.SetActive(true);
					_curerntImg = goCheck;
				break;

			case PositiveNoticeType.FORCE_UPDATE:
				SetButtons(true, "Update!");
				tfTitle.text = FORCE_UPDATE_TITLE;
				tfDescription.text = FORCE_UPDATE_DESCRIPTION;
				goType.transform.GetChild(0).gameObject.SetActive(false);
				goType.transform.GetChild(1).gameObject.SetActive(true);
				btnClose.gameObject.SetActive(false);
				_curerntImg = goEMark;
				break;

			case PositiveNoticeType.NORMAL_UPDATE:
				SetButtons(false, "Update!", "Later");
				tfTitle.text = NORMAL_UPDATE_TITLE;
				tfDescription.text = NORMAL_UPDATE_DESCRIPTION;
				goType.transform.GetChild(0).gameObject.SetActive(false);
				goType.transform.GetChild(1).gameObject.SetActive(true);
				btnClose.gameObject.SetActive(true);
				_curerntImg = goEMark;
				break;

			// Any other type is an error notice, shown with the exclamation mark.
			default:
				// This branch leaves goType's children and the close button as an earlier type set
				// them.
				SetButtons(true, "Close");
				tfTitle.text = "Unknown error";
				tfDescription.text = "Sorry, an unknown error occured.";
				_curerntImg = goEMark;
				break;
			}

			// Zero scale is the start point that OnOpenComplete tweens from.
			_curerntImg.transform.localScale = Utils.v3Zero;
		}

		private void SetButtons(bool hasOneButton_, string okayMsg_, string cancelMsg_ = "Cancel")
		{
			if(hasOneButton_)
			{
				btnOkay.gameObject.SetActive(true);
				btnCancel.gameObject.SetActive(false);
				btnOkay.gameObject.transform.localPosition = _midButtonPos;
			}
			else
			{
				btnOkay.gameObject.SetActive(true);
				btnCancel.gameObject.SetActive(true);
				// In two-button mode, okay moves 100 units along Utils.v3Left from the centre and
				// cancel moves the same distance the other way; the cancel label is written even
				// when the button is hidden.
				btnOkay.gameObject.transform.localPosition = _midButtonPos + 100.0f*Utils.v3Left;
				btnCancel.gameObject.transform.localPosition = _midButtonPos - 100.0f*Utils.v3Left;
			}

			tfOkayButton.text = okayMsg_;
			tfCancelButton.text = cancelMsg_;
		}
	}
}
