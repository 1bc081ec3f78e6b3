/*
 * Turns gameplay, economy, tutorial and popup milestones into analytics events: each public method
 * builds or reuses an event object, fills its public fields and calls makeAndFlushEvent. init must
 * run first. It keeps the object across scene loads, marks new members and, for them, starts a
 * tick chain that sends a first-session-time event every five seconds until the app is paused.
 * SendLaunchAppevent and AppsflyerManager's conversion callback share AppsflyerManager.hasReady,
 * so for a new member whichever of the two runs second sends the organic segmentation event. A few
 * events fire only once, guarded by flags kept in PlayerPrefs.
 */
using UnityEngine;

namespace DorteRia
{
    public class AppEventManager : SingletonForGameObject<AppEventManager>
    {
        #region members

        /// <summary>
        /// Set by CheckNewMember from GameConfig.IS_NEWMEMBER; OnApplicationPause stops the tick
        /// chain only when this is true.
        /// </summary>
        [HideInInspector]
        public bool isNewMember = false;

        /// <summary>
        /// Becomes true once UserFirstInput has sent its event.
        /// </summary>
        public bool hasFirstClick = false;

        public bool waitForOrganicStamp = false;

        /// <summary>
        /// Guards init so its work, including starting the tick chain, runs at most once per
        /// instance.
        /// </summary>
        public bool hasInit = false;

        /// <summary>
        /// Set on the first pause of a new member; OnTick then stops rescheduling itself, and
        /// nothing in this class clears it, so the first-session-time events end at that point.
        /// </summary>
        public bool hasPaused = false;

        #endregion


        /// <summary>
        /// Created only in CheckNewMember, for new members, and reused by every tick.
        /// </summary>
        private FirstSessionTimeAppEvent _fsAppevent;

        /// <summary>
        /// This and the event fields below are created lazily on first use and reused on later
        /// calls, while the remaining methods build a fresh event object per call.
        /// </summary>
        private LevelStartedAppEvent _lsAppevent;

        private LevelFailedAppEvent _lfAppevent;

        private LevelClearedAppEvent _lcAppevent;

        private LevelClearRatePercentageAppEvent _lcpAppEvent;

        private NotificationFeedbackAppEvent _nfAppevent;


        private MetaBuyFurnitureAppEvent _mbfAppevent;

        private MetaChangeFurnitureAppEvent _mcfAppevent;

        private MetaStageCompletedAppEvent _mscAppevent;


        private CutsceneStartAppEvent _cstAppevent;

        private CutsceneEndAppEvent _cedAppevent;

        private CutsceneSkippedAppEvent _ckpAppevent;

        /// <summary>
        /// Repeated calls return at once; the new-member check runs before the session time is
        /// recorded.
        /// </summary>
        public void init()
        {
            if (hasInit)
                return;

            // Keeps the manager's GameObject across scene loads.
            DontDestroyOnLoad(this);
            CheckNewMember();
            AppEventUtil.recordSessionTime();
            hasInit = true;
        }

        /// <summary>
        /// Runs the daily status check, then for a new member reports the starting items and takes
        /// part in the hasReady handshake with AppsflyerManager.OnConversionComplete: the first of
        /// the two to run only sets the flag and the second sends OrganicSegmentationAppEvent, so
        /// the event goes out once both launch and conversion data have been seen, in either order.
        /// </summary>
        public void SendLaunchAppevent()
        {
            DailyPlayerStatus();

            if (GameConfig.IS_NEWMEMBER)
            {
                // Reports three each of items 11 and 12 as earned, under the reason string given.
                IngameItemEarned(11, 3, "Initial Items When Unlocked");
                IngameItemEarned(12, 3, "Initial Items When Unlocked");

                if (AppsflyerManager.Instance.hasReady == true)
                {
                    AppEventManager.Instance.OrganicSegmentationAppEvent();
                }
                else
                {
                    AppsflyerManager.Instance.hasReady = true;
                }
            }
        }

        /// <summary>
        /// For a new member, stores the wall-clock time under "WDate" and schedules the first tick
        /// at the next whole multiple of five seconds of realtime since startup.
        /// </summary>
        void CheckNewMember()
        {
            if (GameConfig.IS_NEWMEMBER)
            {
                isNewMember = true;
                PlayerPrefs.SetString("WDate", System.DateTime.Now.ToString());

                // At 12.3 s since startup, multiply = ceil(2.46) = 3 and waitTime = (int)(15 -
                // 12.3) = 2, so the first tick comes at about 14.3 s; the cast truncates, so the
                // tick can land up to a second before the boundary. At exactly 10.0 s, multiply is
                // 2 and the wait is 0.
                int multiply = Mathf.CeilToInt(Time.realtimeSinceStartup / 5f);

                int waitTime = (int)(multiply * 5f - Time.realtimeSinceStartup);

                _fsAppevent = new FirstSessionTimeAppEvent();

                _fsAppevent.multiplyer = multiply;

                DG.Tweening.DOVirtual.DelayedCall(waitTime, OnTick);
            }
        }

        /// <summary>
        /// Sends one first-session-time event and schedules itself again after 5 s; once hasPaused
        /// is true it returns without rescheduling, which ends the chain.
        /// </summary>
        public void OnTick()
        {
            if (hasPaused == true)
                return;

            AppEventManager.Instance.SessioniTimeAppEventEveryFiveS();
            DG.Tweening.DOVirtual.DelayedCall(5f, OnTick);
        }

        /// <summary>
        /// Unity calls this with true on pause and false on resume.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            // Only a pause of a new member stops the tick chain; a resume leaves hasPaused as it
            // was.
            if (pauseStatus == true && AppEventManager.Instance.isNewMember == true)
                hasPaused = true;

            // This check ignores pauseStatus, so while hasLaunchedFromPush is set the push id is
            // reported on both pause and resume.
            if (LocalPushManager.Instance.hasLaunchedFromPush)
                AppEventManager.Instance.NotificationFeedback(LocalPushManager.Instance.pushID);
        }

        #region FirstSessioniTime Appevent

        /// <summary>
        /// Relies on _fsAppevent, which exists only after CheckNewMember has run for a new member.
        /// </summary>
        public void SessioniTimeAppEventEveryFiveS()
        {
            _fsAppevent.makeAndFlushEvent();
        }

        #endregion

        #region InitialLoadingTime Appevent

        public void InitialLoadingTime()
        {
            InitialLoadingTimeAppEvent appevent = new InitialLoadingTimeAppEvent();

            appevent.makeAndFlushEvent();
        }

        #endregion

        #region NotificationFeedback Appevent

        /// <summary>
        /// One event object is reused across calls, and the push id is passed to it on each flush.
        /// </summary>
        public void NotificationFeedback(int notiID_)
        {
            if (_nfAppevent == null)
                _nfAppevent = new NotificationFeedbackAppEvent();

            _nfAppevent.makeAndFlushEvent(notiID_);
        }

        #endregion

        #region LevelStarts Appevent

        public void LevelStarted()
        {
            if (_lsAppevent == null)
                _lsAppevent = new LevelStartedAppEvent();

            _lsAppevent.makeAndFlushEvent();
        }

        #endregion

        #region LevelCompleted Appevent

        public void LevelCompleted()
        {
            if (_lcAppevent == null)
                _lcAppevent = new LevelClearedAppEvent();

            _lcAppevent.makeAndFlushEvent();

        }

        #endregion

        #region LevelFailed Appevent

        public void LevelFailed()
        {
            if (_lfAppevent == null)
                _lfAppevent = new LevelFailedAppEvent();

            _lfAppevent.makeAndFlushEvent();
        }

        #endregion

        #region LevelClearRatePercentageAppEvent

        /// <summary>
        /// isClear_ is passed straight to the event.
        /// </summary>
        public void LevelClearRatePercentage(bool isClear_)
        {
            if (_lcpAppEvent == null)
                _lcpAppEvent = new LevelClearRatePercentageAppEvent();

            _lcpAppEvent.makeAndFlushEvent(isClear_);
        }

        #endregion


        #region EpisodeCompleted Appevent

        public void EpisodeCompleted()
        {
            EpisodeCompletedAppEvent appevent = new EpisodeCompletedAppEvent();

            appevent.makeAndFlushEvent();
        }

        #endregion

        #region UserFirstInput Appevent

        /// <summary>
        /// Sends the first-input event with the object name and then marks the first click; each
        /// call sends again.
        /// </summary>
        public void UserFirstInput(string objectname_)
        {
            InitUserInputAppEvent appevent = new InitUserInputAppEvent();

            appevent.makeAndFlushEvent(objectname_);

            hasFirstClick = true;
        }

        #endregion

        #region UserNameCollectorAsked Appevent

        public void UserNameAsked()
        {
            UserNameAskedAppEvent appevent = new UserNameAskedAppEvent();

            appevent.makeAndFlushEvent();
        }

        #endregion

        #region UserNameCollected Appevent

        public void UserNameInput(string name_)
        {
            UserNameInputAppEvent appevent = new UserNameInputAppEvent();

            appevent.makeAndFlushEvent(name_);
        }

        #endregion

        #region DailyPlayerStatus Appevent

        /// <summary>
        /// Skips on install day (0 days since install) and for new members. Otherwise it compares
        /// the epoch-second timestamp saved under "dpst" with now and sends only when
        /// GetDaysSinceCertainTimeUTC reports at least one day.
        /// </summary>
        public void DailyPlayerStatus()
        {
            int lastsent = AppEventUtil.GetDaysSinceInstall();

            if (lastsent == 0)
                return;

            if (GameConfig.IS_NEWMEMBER)
                return;

            // With no saved timestamp, the default 0 is passed on.
            int lastDPSTDateInSecond = PlayerPrefs.GetInt("dpst", 0);

            int days = AppEventUtil.GetDaysSinceCertainTimeUTC(lastDPSTDateInSecond);

            if (days <= 0)
                return;

            DailyPlayerStatusAppEvent appevent = new DailyPlayerStatusAppEvent();

            appevent.makeAndFlushEvent();

            // The timestamp is stored only after a send, so calls that return early keep the old
            // reference time.
            PlayerPrefs.SetInt("dpst", Utils.GetCurrentTimeSecondFromEpoch());
        }
        #endregion

        #region IngameItemUsed Appevent

        public void IngameItemUsed(int itemIdx_)
        {
            IngameItemUsedAppEvent appevent = new IngameItemUsedAppEvent();

            appevent.makeAndFlushEvent(itemIdx_);
        }
        #endregion

        #region IngameItemEarned Appevent

        /// <summary>
        /// Count and source go into the event's fields before the flush, and the item index goes to
        /// makeAndFlushEvent.
        /// </summary>
        public void IngameItemEarned(int itemIdx_, int earnCnt_, string earnedBy_)
        {
            IngameItemEarnedAppEvent appevent = new IngameItemEarnedAppEvent();

            appevent.HOW_MANY_ITEMS = earnCnt_;

            appevent.EARNED_BY = earnedBy_;

            appevent.makeAndFlushEvent(itemIdx_);
        }

        #endregion

        #region JewelEarned Appevent

        /// <summary>
        /// prevAmount_ is stored as given; the balance before the change is not computed here.
        /// </summary>
        public void JewelEarned(int addAmount_, int prevAmount_, string earnedBy_)
        {
            JewelEarnedAppEvent appevent = new JewelEarnedAppEvent();

            appevent.HOW_MANY_JEWELS = addAmount_;

            appevent.PLAYER_JEWEL_BALANCE_BEFORE_EVENT = prevAmount_;

            appevent.EARNED_BY = earnedBy_;

            appevent.makeAndFlushEvent();
        }

        #endregion

        #region JewelSpent Appevent

        /// <summary>
        /// The item index goes to makeAndFlushEvent, and the amounts go into fields first.
        /// </summary>
        public void JewelSpent(int itemIdx_, int spentAmount_, int prevAmount_)
        {
            JewelSpentAppEvent appevent = new JewelSpentAppEvent();

            appevent.HOW_MANY_JEWELS = spentAmount_;

            appevent.PLAYER_JEWEL_BALANCE_BEFORE_EVENT = prevAmount_;

            appevent.makeAndFlushEvent(itemIdx_);
        }

        #endregion

        #region LifeSpent Appevent

        /// <summary>
        /// In unlimited-life mode no life is counted, so nothing is sent.
        /// </summary>
        public void LifeSpent(string action_)
        {
            if (SingletonForGameObject<LifeManager>.Instance.isUnlimitedMode)
                return;

            LifeSpentAppEvent appevent = new LifeSpentAppEvent();

            appevent.PLAYER_ACTION = action_;

            appevent.makeAndFlushEvent();
        }

        #endregion

        #region LifePurchased Appevent

        public void LifePurchased(int prevAmount_)
        {
            LifePurchasedAppEvent appevent = new LifePurchasedAppEvent();

            appevent.PLAYER_JEWEL_BALANCE_BEFORE_EVENT = prevAmount_;

            appevent.makeAndFlushEvent();
        }

        #endregion

        #region LifeNoMoreLives Appevent

        public void LifeNoMoreLives()
        {
            LifeNoMoreLivesAppEvent appevent = new LifeNoMoreLivesAppEvent();

            appevent.makeAndFlushEvent();
        }

        #endregion

        #region FirstTime_LevelFailed Appevent

        /// <summary>
        /// Sends only the first time: "lfa" is set to 1 after the send, and every later call
        /// returns early.
        /// </summary>
        public void FirstTimeLevelFailed()
        {
            int flag = PlayerPrefs.GetInt("lfa", 0);

            if (flag == 1)
                return;

            FirstTimeLevelFailedAppEvent appevent = new FirstTimeLevelFailedAppEvent();

            appevent.makeAndFlushEvent();

            PlayerPrefs.SetInt("lfa", 1);
        }

        #endregion

        #region FirstTime_LifeNoMoreLives Appevent

        /// <summary>
        /// Besides its own "nla" flag, this needs currentLife to be 0 or less. A call while lives
        /// remain sends nothing and leaves the flag unset, so a later call can still send.
        /// </summary>
        public void FirstTimeNoMoreLives()
        {
            int flag = PlayerPrefs.GetInt("nla", 0);

            if (flag == 1)
                return;

            if (LifeManager.Instance.currentLife > 0)
                return;

            FirstTimeNoMoreLivesAppEvent appevent = new FirstTimeNoMoreLivesAppEvent();

            appevent.makeAndFlushEvent();

            PlayerPrefs.SetInt("nla", 1);
        }

        #endregion


        #region AdKitMetaBuyFurniture

        /// <summary>
        /// Reuses one cached event and overwrites all three of its fields before each flush;
        /// furnitureType_ goes into the field named TRAILER_FRUNITURE_ORDER.
        /// </summary>
        public void MetaBuyFurnitureAppEvent(int episodeID_, int furnitureID_, int furnitureType_)
        {
            if (_mbfAppevent == null)
                _mbfAppevent = new MetaBuyFurnitureAppEvent();

            _mbfAppevent.TRAILER_STAGE_NUMBER = episodeID_;
            _mbfAppevent.TRAILER_FURNITURE_ID = furnitureID_;
            _mbfAppevent.TRAILER_FRUNITURE_ORDER = furnitureType_;

            _mbfAppevent.makeAndFlushEvent();
        }

        #endregion

        #region AdKitMetaChangeFurniture

        public void MetaChangeFurnitureAppEvent(int episodeID_, int furnitureID_, int furnitureType_)
        {
            if (_mcfAppevent == null)
                _mcfAppevent = new MetaChangeFurnitureAppEvent();

            _mcfAppevent.TRAILER_STAGE_NUMBER = episodeID_;
            _mcfAppevent.TRAILER_FURNITURE_ID = furnitureID_;
            _mcfAppevent.TRAILER_FRUNITURE_ORDER = furnitureType_;

            _mcfAppevent.makeAndFlushEvent();
        }

        #endregion

        #region AdKitMetaStageCompletedAppEvent

        /// <summary>
        /// Both fields of the cached event are overwritten before each flush.
        /// </summary>
        public void MetaStageCompletedAppEvent(int episodeID_, int furnitureID_)
        {
            if (_mscAppevent == null)
                _mscAppevent = new MetaStageCompletedAppEvent();

            _mscAppevent.LAST_BOUGHT_FURNITURE_ID = furnitureID_;
            _mscAppevent.TRAILER_STAGE_NUMBER = episodeID_;

            _mscAppevent.makeAndFlushEvent();
        }

        #endregion


        #region AdKitCutsceneStartAppEvent

        public void CutsceneStartAppEvent(int id_)
        {
            if (_cstAppevent == null)
                _cstAppevent = new CutsceneStartAppEvent();

            _cstAppevent.makeAndFlushEvent(id_);
        }

        #endregion

        #region AdKitCutsceneEndAppEvent

        /// <summary>
        /// isSkip_ is passed along with the cutscene id.
        /// </summary>
        public void CutsceneEndAppEvent(int id_, bool isSkip_)
        {
            if (_cedAppevent == null)
                _cedAppevent = new CutsceneEndAppEvent();

            _cedAppevent.makeAndFlushEvent(id_, isSkip_);
        }

        #endregion

        #region AdKitCutsceneSkippedAppEvent

        public void CutsceneSkippedAppEvent(int id_)
        {
            if (_ckpAppevent == null)
                _ckpAppevent = new CutsceneSkippedAppEvent();

            _ckpAppevent.makeAndFlushEvent(id_);
        }

        #endregion


        #region OrganicSegmentationAppEvent

        /// <summary>
        /// Called from SendLaunchAppevent and AppsflyerManager.OnConversionComplete, which
        /// coordinate through hasReady; a new event object is built each time.
        /// </summary>
        public void OrganicSegmentationAppEvent()
        {
            OrganicSegmentationAppEvent appevent = new OrganicSegmentationAppEvent();

            appevent.makeAndFlushEvent();
        }

        #endregion


        #region ReviewPopupOpenAppEvent

        public void ReviewPopupOpenAppEvent()
        {
            ReviewPopupOpenedAppEvent appevent = new ReviewPopupOpenedAppEvent();

            appevent.makeAndFlushEvent();
        }

        #endregion

        #region ReviewPopupOkayAppEvent

        public void ReviewPopupOkayAppEvent()
        {
            ReviewPopupOkayAppEvent appevent = new ReviewPopupOkayAppEvent();

            appevent.makeAndFlushEvent();
        }

        #endregion

        #region ReviewPopupLaterAppEvent

        public void ReviewPopupLaterAppEvent()
        {
            ReviewPopupLaterAppEvent appevent = new ReviewPopupLaterAppEvent();

            appevent.makeAndFlushEvent();
        }

        #endregion
    }

}
