/*
 * Shows the pre-level popup with a title, clear-condition icons, booster slots, an animated
 * character and slate, and Play and Cancel buttons. Awake caches the user data and the backdrop.
 * Start, and RefreshPopup on later shows, picks the target level and fills the title, conditions
 * and boosters. OnShow places the character and slate and runs the open coroutine. Play runs the
 * slate's ACTION animation, whose completion starts the game with the summed booster flags and
 * then hides the popup. Cancel slides everything out and hides, and buying a booster cancels this
 * popup and opens the item shop.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DorteRia.DataStructure;

namespace DorteRia
{
    public class PopupGamePlay : AbstractPopup
    {
        public GameObject slidePanel;
        public Button buttonPlay;
        public Button buttonCancel;
        public Text txtTitle;

        public GameObject goCharContainer;
        public GameObject goSlateContainer;

        public GameObject[] goBoosterIcon;
        /// <summary>
        /// These three lists are parallel, indexed by condition slot; ShowClearCondition always
        /// touches indices 0 to 3 of the container list.
        /// </summary>
        public List<GameObject> _listClearConditionContainer = null;
        public List<Image> _listClearConditionImages = null;
        public List<Text> _listClearConditionCounts = null;

        private BasicUserData _user;

        private bool _isRecycle = false;

        /// <summary>
        /// Hide moves every entry from the use list into the pool list and deactivates it.
        /// </summary>
        List<ClearCondition> _iconUseList = null;
        List<ClearCondition> _iconPoolList = null;

        GameObject _charAni = null;
        GameObject _slateAni = null;
        Spine.Unity.SkeletonAnimation _slateSk;

        private Vector3 _actressHomePos;

        private Image _bgBlack;

        /// <summary>
        /// The user's gid while playable, otherwise the spec's max_level. For example, gid 101 with
        /// max_level 100 loads level 100 and titles the popup "Max Level".
        /// </summary>
        private int _currentTargetGID;

        public void Awake()
        {
            _user = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;

            _iconUseList = new List<ClearCondition>();
            _iconPoolList = new List<ClearCondition>();

            _actressHomePos = goCharContainer.transform.localPosition;

            _bgBlack = gameObject.transform.GetChild(0).GetComponent<Image>();

            Color color = _bgBlack.color;
            color.a = 0f;
            _bgBlack.color = color;
        }

        public void Start()
        {
            // For gid 12, this gives target 12 and the title "Scene #12".
            _currentTargetGID = CheckPlayable() ? _user.gid : SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_level;

            txtTitle.text = CheckPlayable() ? Utility.UseStringBuilder("{0}{1}", "Scene #", (_user.gid).ToString()) : "Max Level";

            buttonPlay.onClick.AddListener(OnClickPlay);
            buttonCancel.onClick.AddListener(OnClickCancel);

            SetClearConditions();
            SetBoosters();
        }

        protected override void OnShow()
        {
            base.OnShow();

            // The first show skips the refresh because Start fills the content; later shows
            // refresh to pick up a changed gid.
            if (_isRecycle)
            {
                RefreshPopup();
            }
            else
            {
                _isRecycle = true;
            }

            slidePanel.SetActive(false);
            slidePanel.transform.localScale = 0.6f * Utils.v3One;
            slidePanel.GetComponent<CanvasGroup>().alpha = 0f;

            _bgBlack.DOFade(0.6f, 0.5f);

            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_pop_in);
            // Re-enabled on each show because OnClickPlay disables it to block repeat taps.
            buttonPlay.interactable = true;

            SetCharacters();
            StartCoroutine(ProcessPopupOpen());
        }

        void SetCharacters()
        {
            _charAni = SingletonForGameObject<CharacterFactory>.Instance.GetCharacter(CharacterFactory.MAIN_CHARACTER_NAME);
            _charAni.transform.SetParent(goCharContainer.transform);
            _charAni.transform.localPosition = Utils.v3Zero;
            _charAni.transform.localScale = Utils.v3One;
            _charAni.GetComponent<MeshRenderer>().sortingOrder = CharacterFactory.POPUP_LAYER;

            // Starts the container 600 units along Utils.v3Left from home; ProcessPopupOpen tweens
            // its X back to the home X.
            goCharContainer.transform.localPosition = _actressHomePos - 600f * Utils.v3Left;

            var sk = _charAni.GetComponent<Spine.Unity.SkeletonAnimation>();

            var skinString = Utility.UseStringBuilder("char_jennifer_{0}", Utils.GetIntFormatToThreeDigitString(UserData.FOCUSED_EPISODE));

            sk.skeleton.SetSkin(skinString);
            sk.skeleton.SetSlotsToSetupPose();
            sk.AnimationState.Apply(sk.skeleton);

            AnimationPlayer.PlaySpine(sk, "IDLE", true);
            _charAni.SetActive(true);
            

            _slateAni = SingletonForGameObject<CharacterFactory>.Instance.GetCharacter("POPUP_SLATE");
            _slateAni.SetActive(true);

            _slateAni.transform.SetParent(goSlateContainer.transform);
            _slateAni.transform.localPosition = Utils.v3Zero;
            _slateAni.transform.localScale = Utils.v3One;

            // Recentred because ProcessPopupCancel slides the slate container 300 units along X.
            goSlateContainer.transform.localPosition = Utils.v3Zero;
            // One above the character's sorting order, so the slate draws in front of it.
            _slateAni.GetComponent<MeshRenderer>().sortingOrder = CharacterFactory.POPUP_LAYER + 1;

            _slateSk = _slateAni.GetComponent<Spine.Unity.SkeletonAnimation>();
            _slateSk.skeleton.SetSlotsToSetupPose();
            _slateSk.state.SetAnimation(0, "ACTION_IN", false);
            _slateSk.AnimationState.Apply(_slateSk.skeleton);
            AnimationPlayer.StopSpine(_slateSk);
            
        }

        void OnInComplete()
        {
            AnimationPlayer.PlaySpine(_slateSk, "ACTION_IDLE", true);
        }

        /// <summary>
        /// Timeline: the slate starts ACTION_IN, and one frame later the character returns home
        /// over 0.4 s. At the same moment, the panel scales from 60% to full over 0.3 s with
        /// OutBack and fades in over 0.25 s.
        /// </summary>
        IEnumerator ProcessPopupOpen()
        {
            AnimationPlayer.PlaySpine(_slateSk, "ACTION_IN", OnInComplete);
            yield return null;
            goCharContainer.transform.DOLocalMoveX(_actressHomePos.x, 0.4f).SetEase(Ease.OutSine);

            slidePanel.SetActive(true);
            slidePanel.transform.localScale = 0.6f * Utils.v3One;
            slidePanel.GetComponent<CanvasGroup>().alpha = 0f;
            slidePanel.GetComponent<CanvasGroup>().DOFade(1f, 0.25f);
            slidePanel.transform.DOScaleX(1f, 0.3f).SetEase(Ease.OutBack);
            slidePanel.transform.DOScaleY(1f, 0.3f).SetEase(Ease.OutBack);
            yield return YieldInstructionCache.WaitForSeconds(0.3f);
        }

        /// <summary>
        /// Animates the popup out but does not hide it; OnSlateComplete, registered in OnClickPlay,
        /// starts the game and hides.
        /// </summary>
        IEnumerator ProcessPopupPlay()
        {
            slidePanel.transform.DOScaleX(0.6f, 0.3f).SetEase(Ease.InBack);
            slidePanel.transform.DOScaleY(0.6f, 0.3f).SetEase(Ease.InBack);
            goCharContainer.transform.DOLocalMoveX(-1000f, 0.3f).SetEase(Ease.InBack);

            AnimationPlayer.PlaySpine(_slateSk, "ACTION_OUT", false);

            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_slate_crak);
            yield return YieldInstructionCache.WaitForSeconds(0.1f);
            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_pop_out);

            yield return YieldInstructionCache.WaitForSeconds(0.2f);

            slidePanel.GetComponent<CanvasGroup>().DOFade(0f, 0.25f);
            _bgBlack.DOFade(0f, 0.4f);
        }

        /// <summary>
        /// Everything moves out over 0.5 s. The pop-out sound and the 0.4 s fades start at 0.1 s,
        /// and Hide runs at 0.5 s, when the fades end.
        /// </summary>
        IEnumerator ProcessPopupCancel()
        {
            slidePanel.transform.DOScaleX(0.6f, 0.5f).SetEase(Ease.InBack);
            slidePanel.transform.DOScaleY(0.6f, 0.5f).SetEase(Ease.InBack);
            goCharContainer.transform.DOLocalMoveX(-1000f, 0.5f).SetEase(Ease.InBack);
            goSlateContainer.transform.DOLocalMoveX(300, 0.5f).SetEase(Ease.InBack);

            yield return YieldInstructionCache.WaitForSeconds(0.1f);

            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_pop_out);

            slidePanel.GetComponent<CanvasGroup>().DOFade(0f, 0.4f);
            _bgBlack.DOFade(0f, 0.4f);

            yield return YieldInstructionCache.WaitForSeconds(0.4f);

            Hide();
        }

        /// <summary>
        /// The loop walks from the end so RemoveAt never shifts an entry it has yet to visit.
        /// </summary>
        public override void Hide()
        {
            int j;
            int existUseLength = _iconUseList.Count;

            for (j = existUseLength - 1; j >= 0; j--)
            {
                _iconUseList[j].gameObject.SetActive(false);
                _iconPoolList.Add(_iconUseList[j]);
                _iconUseList.RemoveAt(j);
            }

            _iconUseList.Clear();

            base.Hide();
        }

        void RefreshPopup()
        {
            _currentTargetGID = CheckPlayable() ? _user.gid : SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_level;

            txtTitle.text = CheckPlayable() ? Utility.UseStringBuilder("{0}{1}", "Scene #", (_user.gid ).ToString()) : "Max Level";

            SetClearConditions();
            SetBoosters();
        }

        void SetClearConditions()
        {
            // Only the first game entry's clear_condition is shown; a missing level or an empty
            // game list leaves the condition slots as they were.
            var level = SingletonForGameObject<DataManager>.Instance.LoadLevelData(_currentTargetGID);

            if(level != null && level.game != null && level.game.Count > 0)
                ShowClearCondition(level.game[0].clear_condition);
        }

        void SetBoosters()
        {
            var level = SingletonForGameObject<DataManager>.Instance.LoadLevelData(_currentTargetGID);

            for (int j = 0, length = goBoosterIcon.Length; j < length; j++)
            {
                if (level != null && level.game != null && level.game.Count > 0)
                {
                    // Passes bit j of the level's booster mask. For example, boosters = 5 (binary
                    // 101) gives slot 0 a 1, slot 1 a 0 and slot 2 a 1.
                    goBoosterIcon[j].GetComponent<BoosterItemSlot>().SetIndex(j, (level.game[0].boosters >> j) % 2);
                    // Removing before adding keeps exactly one subscription per slot across
                    // repeated refreshes.
                    goBoosterIcon[j].GetComponent<BoosterItemSlot>().OnItemBuy -= OnItemBuy;
                    goBoosterIcon[j].GetComponent<BoosterItemSlot>().OnItemBuy += OnItemBuy;
                }
            }
        }


        private void OnItemBuy(int itemID_)
        {
            // Starts this popup's cancel animation, then opens the item shop for the bought item.
            OnClickCancel();

            PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupItemShop>(E_Resource.PopupItemShop).Set(itemID_, null);
        }

        void ShowClearCondition(string clearCondition)
        {

            // All four slots are hidden, then one is enabled per '-'-separated part. For example,
            // a two-part string fills slots 0 and 1 and leaves 2 and 3 hidden.
            for (var i = 0; i < 4; i++)
            {
                _listClearConditionContainer[i].SetActive(false);
            }
            var result = clearCondition.Split('-');
            for (var i = 0; i < result.Length; i++)
            {
                CollectData data = new CollectData();
                data.ParseData(result[i]);
                _listClearConditionContainer[i].SetActive(true);
                _listClearConditionCounts[i].text = data.targetcount.ToString();
                _listClearConditionImages[i].sprite = data.GetTargetIcon();
            }
        }

        void OnClickPlay()
        {
            // Copies LifeManager's unlimited-life state into GameConfig before the game starts.
            GameConfig.UNLIMITED_LIFE_MODE = SingletonForGameObject<LifeManager>.Instance.isUnlimitedMode;

            buttonPlay.interactable = false;
          
            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
            var sk = _slateAni.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>();
            sk.skeleton.SetSlotsToSetupPose();
            sk.AnimationState.Apply(sk.skeleton);
            // The slate skeleton is reset to its setup pose before ACTION so the animation starts
            // clean; its completion callback starts the game.
            AnimationPlayer.PlaySpine(sk, "ACTION", OnSlateComplete);
            StartCoroutine(ProcessPopupPlay());

           
        }

        /// <summary>
        /// Sums each slot's flagNum; for example, slots holding 1, 0 and 4 give 5.
        /// </summary>
        int GetBoosterFlag()
        {
            var length = goBoosterIcon.Length;
            var flagResult = 0;

            for (int i = 0; i < length; i++)
            {
                flagResult += goBoosterIcon[i].GetComponent<BoosterItemSlot>().flagNum;
            }

            return flagResult;
        }

        

        void OnSlateComplete()
        {
          
            // The game starts with the summed booster flags before the popup hides, so Hide
            // returns the icons to the pool afterwards.
            SingletonForGameObject<Lobby>.Instance.GameStart(GetBoosterFlag());
            Hide();
        }

        void OnClickCancel()
        {
            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);

            StartCoroutine(ProcessPopupCancel());
        }

        /// <summary>
        /// Reads fresh user data from DataManager rather than the cached _user. It returns false
        /// only when gid exceeds max_level, so a gid equal to max_level still counts as playable.
        /// </summary>
        public bool CheckPlayable()
        {
            var user = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;

            if (user.gid > SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_level)
                return false;

            return true;
        }
    }
}
