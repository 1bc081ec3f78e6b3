/*
 * Retry popup shown after a failed level: it titles itself with the target level, lists that
 * level's clear conditions and lets the player pick boosters before retrying or cancelling. Awake
 * must run before Start, which resolves the target level, fills the conditions and wires the
 * booster slots once. OnShow counts the failure, fires analytics events and refreshes the slots
 * each time the popup appears. Retry writes the booster bitmask and a retry request into
 * GameState, while cancel only sets isRetry to false; both end in OnHide, which calls the action
 * given to SetHide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DorteRia
{
    public class GameRetryBoard : MonoBehaviour
    {
        public Button buttonPlay;
        public Button buttonCancel;

        public Text txtTitle;

        public Transform trfmLayoutGroup;

        public GameObject[] goBoosterIcon;
        /// <summary>
        /// Icons in use and icons kept for reuse; OnHide moves every used icon to the pool.
        /// </summary>
        System.Collections.Generic.List<ClearCondition> _iconUseList;
        System.Collections.Generic.List<ClearCondition> _iconPoolList;

        public List<GameObject> _listClearConditionContainer;
        public List<Image> _listClearConditionImages;
        public List<Text> _listClearConditionCounts;

        // 케이스 1 : move_count 초과로 Fail된 경우
        // 케이스 2 : 유저의 선택으로 Fail 된 경우
        public bool isRetry;

        /// <summary>
        /// Bitmask of selected boosters, one bit per slot index, built by GetBoosterFlag on retry.
        /// </summary>
        public int nFlag;

        /// <summary>
        /// Called when the item shop opens from a booster slot and again when the shop reports
        /// completion.
        /// </summary>
        public System.Action OnItemPopupIn;
        public System.Action OnItemPopupOut;

        /// <summary>
        /// _onClose is set by Set or SetHide and cleared after ProcessPopupClose runs it. _onHide
        /// must be set through SetHide before any OnHide, which calls it directly.
        /// </summary>
        System.Action _onClose;
        System.Action _onHide;

        BasicUserData _user;
        int _currentTargetGID;

        public void Awake()
        {
            _user = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;
            _iconUseList = new System.Collections.Generic.List<ClearCondition>();
            _iconPoolList = new System.Collections.Generic.List<ClearCondition>();
        }

        // Use this for initialization
        public void Start()
        {
            // Past the last level the board targets max_level and titles itself "Max Level": with
            // max_level 100 and gid 101, the target is 100.
            _currentTargetGID = (CheckPlayable())? _user.gid : SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_level;
            txtTitle.text = (CheckPlayable())? Utility.UseStringBuilder("{0}{1}", "Scene #", _user.gid.ToString()) : "Max Level";
            buttonPlay.onClick.AddListener(OnClickRety);
            buttonCancel.onClick.AddListener(OnClickCancel);
            SetClearConditions();
            SetBoosters();
        }

        public void OnShow()
        {
            SingletonForGameObject<SoundManager>.Instance.bgm.Stop();
            buttonPlay.interactable = true;
            // Fail counters and events are tied to each showing, so calling OnShow twice for one
            // failure counts it twice.
            GameConfig.LEVEL_FAIL_COUNT_STREAK++;
            GameConfig.SESSION_LEVEL_FAIL_COUNT++;
            SingletonForGameObject<AppEventManager>.Instance.LevelFailed();
            SingletonForGameObject<AppEventManager>.Instance.LevelClearRatePercentage(false);
            SingletonForGameObject<AppEventManager>.Instance.FirstTimeLevelFailed();
            SingletonForGameObject<AppEventManager>.Instance.FirstTimeNoMoreLives();

            var nCount = goBoosterIcon.Length;
            for(int i = 0; i < nCount; i++)
            {
                goBoosterIcon[i].GetComponent<BoosterItemSlot>().OnRefresh();
            }
        }

        public void SetHide(System.Action onHide_, System.Action onClose_)
        {
            _onHide = onHide_;
            _onClose = onClose_;
        }

        public void RefreshPopup()
        {
            // Refreshes the title and conditions only; booster slots keep the state set up in
            // Start.
            _currentTargetGID = (CheckPlayable()) ? _user.gid : SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_level;
            txtTitle.text = (CheckPlayable()) ? Utility.UseStringBuilder("{0}{1}", "Scene #", _user.gid.ToString()) : "Max Level";
            SetClearConditions();
        }

        System.Collections.IEnumerator ProcessPopupClose()
        {
            // Shrinks to 0.6 over 0.5 s and starts a 0.4 s fade at 0.3 s, then waits another
            // second so both tweens finish before the close and hide actions run.
            gameObject.transform.DOScaleX(0.6f, 0.5f).SetEase(Ease.InBack);
            gameObject.transform.DOScaleY(0.6f, 0.5f).SetEase(Ease.InBack);
            yield return YieldInstructionCache.WaitForSeconds(0.3f);
            gameObject.GetComponent<CanvasGroup>().DOFade(0, 0.4f);
            yield return YieldInstructionCache.WaitForSeconds(1f);
            if (_onClose != null)
            {
                _onClose();
                _onClose = null;
            }
            OnHide();
        }

        void OnClickRety()
        {
            // Disabled so a second tap cannot request another retry; OnShow turns it back on.
            buttonPlay.interactable = false;
            isRetry = true;

            nFlag = GetBoosterFlag();

            SingletonForGameObject<GameState>.Instance.isRetryRequested = true;
            SingletonForGameObject<GameState>.Instance.boosterFlag = nFlag;

            GameConfig.UNLIMITED_LIFE_MODE = SingletonForGameObject<LifeManager>.Instance.isUnlimitedMode;
            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);

            OnHide();
        }

        void OnClickCancel()
        {
            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
            isRetry = false;
            OnHide();
        }

        void OnHide()
        {
            // Walks backwards so RemoveAt does not shift items not yet visited.
            for (var i = _iconUseList.Count - 1; i >= 0; i--)
            {
                _iconUseList[i].gameObject.SetActive(false);
                _iconPoolList.Add(_iconUseList[i]);
                _iconUseList.RemoveAt(i);
            }
            _iconUseList.Clear();
            _onHide();
        }

        void SetClearConditions()
        {
            var resPacketLevelData = SingletonForGameObject<DataManager>.Instance.LoadLevelData(_currentTargetGID);
            if(resPacketLevelData != null && resPacketLevelData.game != null && resPacketLevelData.game.Count > 0)
            {
                ShowClearCondition(resPacketLevelData.game[0].clear_condition);
            }
        }

        void SetBoosters()
        {
            var resPacketLevelData = SingletonForGameObject<DataManager>.Instance.LoadLevelData(_currentTargetGID);
            var nCount = goBoosterIcon.Length;
            for (int i = 0; i < nCount; i++)
            {
                if (resPacketLevelData != null && resPacketLevelData.game != null && resPacketLevelData.game.Count > 0)
                {
                    // Bit i of the level's boosters value decides whether slot i is usable:
                    // boosters 5 (binary 101) enables slots 0 and 2 and disables slot 1.
                    goBoosterIcon[i].GetComponent<BoosterItemSlot>().SetIndex(i, (resPacketLevelData.game[0].boosters >> i) % 2);
                    // Each call adds another handler; Start is the only caller here, so each slot
                    // gets one.
                    goBoosterIcon[i].GetComponent<BoosterItemSlot>().OnItemBuy += OnItemBuy;
                }
            }
        }

        void OnItemBuy(int itemID_)
        {
            PopupSingletonForGameObject<PopupManager, AbstractPopup>.Instance.Show<PopupItemShop>(E_Resource.PopupItemShop).Set(itemID_, OnItemBuyComplete);
            if (OnItemPopupIn != null) OnItemPopupIn();
        }

        void OnItemBuyComplete()
        {
            if (OnItemPopupOut != null) OnItemPopupOut();
            var nCount = goBoosterIcon.Length;
            for (int i = 0; i < nCount; i++)
            {
                goBoosterIcon[i].GetComponent<BoosterItemSlot>().OnRefresh();
            }
        }

        void ShowClearCondition(string clearCondition)
        {
            // Hides four containers, so the container list needs at least four entries, and each
            // '-'-separated condition needs a container, image and count at the same index.
            for (int i = 0; i < 4; i++)
            {
                _listClearConditionContainer[i].SetActive(false);
            }
            string[] conditions = clearCondition.Split('-');
            for (int i = 0; i < conditions.Length; i++)
            {
                CollectData condition = new CollectData();
                condition.ParseData(conditions[i]);
                _listClearConditionContainer[i].SetActive(true);
                _listClearConditionCounts[i].text = condition.targetcount.ToString();
                _listClearConditionImages[i].sprite = condition.GetTargetIcon();
            }
        }

        public bool CheckPlayable()
        {
            var userData = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;
            // A gid equal to max_level is still playable; only a higher one is not.
            if(userData.gid > SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_level)
            {
                return false;
            }
            return true;
        }

        public void Set(System.Action onClose_)
        {
            _onClose = onClose_;
        }

        int GetBoosterFlag()
        {
            var nCount = goBoosterIcon.Length;
            int nFlag = 0;
            for (int i = 0; i < nCount; i++)
            {
                // Each slot contributes a distinct bit, so the sum equals a bitwise OR: slots 0
                // and 2 selected give 1 + 4 = 5.
                nFlag += goBoosterIcon[i].GetComponent<BoosterItemSlot>().flagNum;
            }

            return nFlag;
        }
    } // end of class GameRetryBoard
}
