/*
 * Runs the roadmap scene as a singleton. StartScene places the stage pieces off screen and centers
 * the episode list, OnSceneReady slides them in, and OnArrangeComplete turns the lights on and
 * either plays the clear effect or hands input to the player. PrepareEndScene reverses the
 * staging, and after a short delay OnBlockOut switches to the lobby with parameters built from the
 * focused episode's trailer progress. StartScene must run first, because fromClear and the list
 * centering read the scene parameter it stores.
 */
namespace DorteRia {
    using UnityEngine;
    using DG.Tweening;

    /*
    전체 로드맵 씬 관리
    초며과 SingletonForGameObject<DataManager>로부터 받아오는 데이터가 있기 때문에 이전 씬로부터 이동될 수 있도록 주의
     */

    public class Roadmap : SingletonForGameObject<Roadmap> {
        public Camera roadMainCamera;
        public Camera roadUICamera;

        public GameObject goBottomLight;
        public GameObject goSpotLight;
        public GameObject goDarkBlocker;
        public GameObject goCurtainTop;
        public GameObject goCurtainLeft;
        public GameObject goCurtainRight;
        public GameObject goBackgroundStage;
        public GameObject goListContainer;
        public GameObject goSwipehandler;

        private RoadmapSceneParam _sceneParam;
        private SwipeHandler _swipeHandler;
        private ScrollList _scrollList;
        private SpriteRenderer _blockerRenderer;
        private Color blockerColor = Color.black;
        /// <summary>
        /// The blocker's authored z and color, captured in DorteRiaAwake so StartScene can restore
        /// them after PrepareEndScene has moved and faded it.
        /// </summary>
        private float blockerDepth;
        private bool _isQuit = false;
        private bool _isHome = false;

        /// <summary>
        /// Reads the parameter stored by StartScene, so it works only after StartScene has run.
        /// </summary>
        public bool fromClear
        {
            get { return _sceneParam.fromClear; }
        }

        protected override void DorteRiaAwake()
        {
            base.DorteRiaAwake();
            _swipeHandler = goSwipehandler.GetComponent<SwipeHandler>();
            _scrollList = goSwipehandler.GetComponent<ScrollList>();
            _blockerRenderer = goDarkBlocker.GetComponent<SpriteRenderer>();
            
            Vector3 tempPos = goDarkBlocker.transform.localPosition;
            blockerDepth = tempPos.z;
            blockerColor = this._blockerRenderer.color;
        }

        /// <summary>
        /// Resets every staging object to its off-screen start so the scene can be entered again,
        /// then has RoadmapUIManager.SetReady park the buttons and block input before the list is
        /// centered.
        /// </summary>
        public void StartScene(BaseSceneParam param_)
        {
            _sceneParam = param_ as RoadmapSceneParam;
            SwitchLight(false);

            goDarkBlocker.transform.localPosition = blockerDepth * Utils.v3Depth;
            goCurtainTop.transform.localPosition = 140 * Utils.v3Up + Utils.v3Depth;
            goCurtainLeft.transform.localPosition = -300 * Utils.v3Left;
            goCurtainRight.transform.localPosition = 300 * Utils.v3Left;
            goBackgroundStage.transform.localPosition = -500 * Utils.v3Up + 9 * Utils.v3Depth;
            goListContainer.transform.localPosition = 1560 * Utils.v3Left + 50 * Utils.v3Depth;
            goListContainer.transform.localScale = Utils.v3One;

            _blockerRenderer.color = blockerColor;

            SingletonForGameObject<RoadmapUIManager>.Instance.SetReady();
            // After a clear the list centers one card earlier. Example: FOCUSED_EPISODE 5 gives
            // index 4 normally and index 3 from a clear, the card MovieSelectItem.SetDisplay marks
            // current in that case. Once episodeID exceeds max_episode, the normal index is used
            // either way.
            int centerItemIndex = SingletonForGameObject<Roadmap>.Instance.fromClear ? UserData.FOCUSED_EPISODE - 2 : UserData.FOCUSED_EPISODE - 1;
            if (SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.episodeID > SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_episode)
            {
                centerItemIndex = UserData.FOCUSED_EPISODE - 1;
            }
            _scrollList.SetReady(centerItemIndex);

            SingletonForGameObject<SceneTransitionManager>.Instance.isSceneReady = true;
        }

        public void EndScene()
        {
            _scrollList.HideCenterThreeItem();
        }

        /// <summary>
        /// The side curtains finish at 0.9 s, the stage at 0.5 s, the top curtain at 1.2 s and the
        /// list at 1.8 s (1 s delay plus 0.8 s), so OnArrangeComplete runs once everything is in
        /// place.
        /// </summary>
        public void OnSceneReady()
        {
            goCurtainLeft.transform.DOLocalMoveX(0f, 0.7f).SetDelay(0.2f);
            goCurtainRight.transform.DOLocalMoveX(0f, 0.7f).SetDelay(0.2f);
            goBackgroundStage.transform.DOLocalMoveY(0f, 0.5f);
            goListContainer.transform.DOLocalMoveX(0f, 0.8f).SetEase(Ease.OutBack).SetDelay(1f);
            goCurtainTop.transform.DOLocalMoveY(0f, 0.7f).SetDelay(0.5f).SetEase(Ease.OutBack);

            SingletonForGameObject<RoadmapUIManager>.Instance.ShowUIButton(true);

            SingletonForGameObject<SoundManager>.Instance.bgm.Play(E_BGM.st_bgm_prologue);
            // Invoke resolves the method by name, so OnArrangeComplete must keep this name.
            Invoke("OnArrangeComplete", 1.8f);
        }

        /// <summary>
        /// From a clear, OnInputReady is not called here, so input stays blocked while the clear
        /// effect plays; otherwise input opens at once.
        /// </summary>
        void OnArrangeComplete()
        {
            SwitchLight(true);
            
            if (_sceneParam.fromClear)
            {
                OnShowClearEffect();
            }
            else {
                OnInputReady();
            }
            
            
        }

        void OnShowClearEffect()
        {
            _scrollList.ShowClearEffect();
        }
        
        /// <summary>
        /// Unblocks the UI, re-enables swiping and shows the centered card's watch button.
        /// </summary>
        public void OnInputReady()
        {
            SingletonForGameObject<RoadmapUIManager>.Instance.SetInputBlocker(false);
            _swipeHandler.isAvailable = true;
            _scrollList.ShowCurrentButton();
        }

        /// <summary>
        /// Blocks input and swiping first so no second selection can start. The dark blocker then
        /// moves to the origin and fades to opaque over 1.2 s after a 0.4 s delay, while the
        /// curtains part outward, the top curtain rises and the list shrinks to 0.9. The lobby
        /// change is requested by OnBlockOut 0.4 s in, as the blocker fade begins.
        /// </summary>
        public void PrepareEndScene(bool isQuit_, bool isHome_ = false)
        {
            SingletonForGameObject<RoadmapUIManager>.Instance.SetInputBlocker(true);
            _swipeHandler.isAvailable = false;
            _isQuit = isQuit_;
            _isHome = isHome_;
            goDarkBlocker.transform.localPosition = Utils.v3Zero;
            SwitchLight(false);
            // MovieSelectItem passes its _isNewEpisode flag here and the home button passes true;
            // either way it hides the centered card's button.
            if (_isQuit)
            {
                _scrollList.HideCurrentButton();
            }
            goCurtainLeft.transform.DOLocalMoveX(-1000f, 1f).SetDelay(0.2f);
            goCurtainRight.transform.DOLocalMoveX(1000f, 1f).SetDelay(0.2f);
            goCurtainTop.transform.DOLocalMoveY(140, 0.4f).SetEase(Ease.OutCubic);
            _blockerRenderer.DOFade(1f, 1.2f).SetDelay(0.4f);
            goListContainer.transform.DOScale(0.9f, 1.5f).SetDelay(0.4f);
            goListContainer.transform.DOLocalMoveY(20f, 1.5f).SetDelay(0.4f);
            
            SingletonForGameObject<RoadmapUIManager>.Instance.ShowUIButton(false);
            _scrollList.OnEndScene();

            Invoke("OnBlockOut", 0.4f);
        }

        /// <summary>
        /// Builds the lobby parameters from the trailer data of UserData.FOCUSED_EPISODE, which the
        /// watch or quit button set beforehand. If that episode's start has not been passed, isQuit
        /// is true and state is TYPE1; otherwise isQuit is false and state is TYPE2. The BGM stops
        /// after the change is requested.
        /// </summary>
        void OnBlockOut()
        {
            var param = new SceneParamData();
            param.fromScene = SceneType.E_ROADMAP;
            param.isQuit = !SingletonForGameObject<DataManager>.Instance.GetUserData().trailerUserData.GetEpisodeTrailer(UserData.FOCUSED_EPISODE).hasPassedStart;
            var targetEP = SingletonForGameObject<DataManager>.Instance.GetUserData().trailerUserData.GetEpisodeTrailer(UserData.FOCUSED_EPISODE);
            param.state = targetEP.hasPassedStart ? SceneParamData.State.TYPE2 : SceneParamData.State.TYPE1;
            SingletonForGameObject<SceneTransitionManager>.Instance.ChangeScene(SceneType.E_LOBBY, param);
            SingletonForGameObject<SoundManager>.Instance.bgm.Stop();
        }

        /// <summary>
        /// Lights and the dark blocker never show together: turning the lights on hides the
        /// blocker, and turning them off shows it.
        /// </summary>
        void SwitchLight(bool isOn_)
        {
            goDarkBlocker.SetActive(!isOn_);
            goSpotLight.SetActive(isOn_);
            goBottomLight.SetActive(isOn_);
        }
    }
}
