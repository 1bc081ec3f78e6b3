/*
 * Drives one episode card in the roadmap scroll list, where the zero-based item index idx stands
 * for episode idx + 1. SetCharacter loads the card's artwork once. SetDisplay then picks one of
 * four states from the user's episodeID and the spec's max_episode, and the Set...Episode methods
 * apply that state's mirroring, tints and overlay objects. The list calls SetScale to size and
 * spread the two figures as the card nears the center, and calls OnOtherItemSelected to slide it
 * aside. After a clear, OnClearEpisode and OnOpenEpisode animate cards into their final states,
 * and myStatus decides whether the watch button can start Roadmap.PrepareEndScene.
 */
namespace DorteRia {
    using System.Collections;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;

    public class MovieSelectItem : ScrollListItem {
        public GameObject actressContainer;
        public GameObject partnerContainer;
        public GameObject bgContainer;
        public GameObject goAward;
        public Button btnWatch;
        public GameObject goBtnEnter;
        public GameObject goBtnLock;
        public GameObject tfComingSoon;
        public SpriteRenderer awardBlocker;
        public GameObject goLock;
        public GameObject cursorContainer;

        /// <summary>
        /// OnBtnWatch invokes this directly after starting the scene exit, so a listener must be
        /// assigned before the watch button can be pressed.
        /// </summary>
        public System.Action OnSelected;

        // idx 라인 값에 따른 연출상태 결정(로드맵 마지막 확인시가 기준)
        // 미래와 과거로 나뉘는 가운데 지점에서 남녀가 반복되며 겹쳐 보여야하는 이슈로 '현재'이후는 모두 연출을 잠금(locked)
        private const int STATUS_CURRENT_EPI = 0;
        private const int STATUS_LOCKED_EPI = 1;
        private const int STATUS_CLEARED_EPI = 2;
        private const int STATUS_COMINGSOON_EPI = 3; // 코밍순 에피소드

        /// <summary>
        /// Holds one of the STATUS_ constants and starts as STATUS_CURRENT_EPI until SetDisplay
        /// runs. It decides button interactivity, whether a watch press is accepted, and which
        /// SetScale layout is used.
        /// </summary>
        private int myStatus = 0;
        private Color _greyColor = new Color(160, 160, 160);
        /// <summary>
        /// Mirrors a figure horizontally: the current and locked states mirror the actress, the
        /// cleared state mirrors the partner.
        /// </summary>
        private Vector3 _scaleReverseX = new Vector3(-1, 1, 1);

        /// <summary>
        /// Set once SetCharacter has loaded artwork and added the click listener, so neither
        /// happens twice for this item.
        /// </summary>
        private bool _hasInit = false;
        private Transform _actressTrans;
        /// <summary>
        /// Home local positions cached in Awake; SetScale offsets from them and EpisodeClearStep
        /// restores them.
        /// </summary>
        private Vector3 _actressPos;
        private SpriteRenderer _actressRenderer;
        private Transform _partnerTrans;
        private Vector3 _partnerPos;
        private SpriteRenderer _partnerRenderer;
        private Color _partnerLockColor;
        private Color _partnerUnlockColor;
        private CanvasGroup _buttonGroup;
        /// <summary>
        /// Set at the start of EpisodeClearStep so SetScale switches to the cleared layout before
        /// myStatus itself changes.
        /// </summary>
        private bool _onClearEffect;
        /// <summary>
        /// Set only by OnOpenEpisode; OnBtnWatch forwards it to PrepareEndScene as its isQuit
        /// argument.
        /// </summary>
        private bool _isNewEpisode;
        /// <summary>
        /// Local x captured in SetDisplay; OnOtherItemSelected moves relative to it, so SetDisplay
        /// must run first.
        /// </summary>
        private float homePosX;
        /// <summary>
        /// Particle instance created on first use by EpisodeClearStep or OnOpenEpisode, then reused
        /// and reparented under this card.
        /// </summary>
        private GameObject _eff;

        /// <summary>
        /// Caches transforms, home positions and renderers that SetScale, the state methods and
        /// both animations read. The lock tint is half-transparent black and the unlock tint opaque
        /// white.
        /// </summary>
        private void Awake()
        {
            _actressTrans = actressContainer.transform;
            _partnerTrans = partnerContainer.transform;

            _actressPos = _actressTrans.localPosition;
            _partnerPos = _partnerTrans.localPosition;

            _actressRenderer = actressContainer.GetComponent<SpriteRenderer>();
            _partnerRenderer = partnerContainer.GetComponent<SpriteRenderer>();

            _partnerLockColor = Color.black;
            _partnerLockColor.a = 0.5f;
            _partnerUnlockColor = Color.white;
            _partnerUnlockColor.a = 1;
            // The watch button's CanvasGroup, whose alpha SetButtonDisplay restores to 1 for
            // playable cards.
            _buttonGroup = btnWatch.gameObject.GetComponent<CanvasGroup>();
        }

        /// <summary>
        /// Waits one frame, then assigns both figure sprites for episode idx + 1 from
        /// CaptureTextureManager and instantiates that episode's poster under bgContainer. The
        /// poster's resource name is built from the episode number formatted by
        /// Utils.GetIntFormatToThreeDigitString.
        /// </summary>
        private IEnumerator Snapshot()
        {
            yield return null;
            Sprite actress = SingletonForGameObject<CaptureTextureManager>.Instance.GetActressTextureByEpi(idx + 1);
            _actressRenderer.sprite = actress;

            Sprite partner = SingletonForGameObject<CaptureTextureManager>.Instance.GetActorTextureByEpi(idx + 1);
            _partnerRenderer.sprite = partner;

            string name = Utility.UseStringBuilder("poster_ep{0}", Utils.GetIntFormatToThreeDigitString(idx + 1));
            E_Resource resource_enum;

            // Every episode up to max_episode is expected to have a matching E_Resource poster
            // entry, because the converted value goes straight to ResourceManager.Get.
            Utility.TryConvertEnumToEnum<E_Resource>(name, out resource_enum);
            GameObject bgObject = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get(resource_enum), Utils.v3Zero, Utils.defaultRotation);
            bgObject.transform.SetParent(bgContainer.transform);
            // SetParent keeps the world transform, so scale and position are reset afterwards to
            // seat the poster at the container's origin at unit scale.
            bgObject.transform.localScale = Utils.v3One;
            bgObject.transform.localPosition = Utils.v3Zero;
        }

        public override void SetData(int idx_)
        {
            base.SetData(idx_);
        }

        /// <summary>
        /// Does nothing until SetData has set hasSetData, and leaves _hasInit false in that case so
        /// a later call can still initialize. Episodes within max_episode get artwork from the
        /// Snapshot coroutine, and later ones get the shared coming-soon poster. The watch listener
        /// is added only here, so the button does nothing until this has run.
        /// </summary>
        public void SetCharacter()
        {
            if (_hasInit == false && hasSetData == true)
            {
                if (idx + 1 <= SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_episode)
                {
                    StartCoroutine("Snapshot");    
                }
                else {
                    //이후 에피소드
                    GameObject bgObject = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get(E_Resource.poster_coming), Utils.v3Zero, Utils.defaultRotation);
                    bgObject.transform.SetParent(bgContainer.transform);
                    bgObject.transform.localScale = Utils.v3One;
                    bgObject.transform.localPosition = Utils.v3Zero;
                }
                btnWatch.onClick.AddListener(OnBtnWatch);
                _hasInit = true;
            }
        }

        /// <summary>
        /// Normally an episode below episodeID is cleared, one above max_episode is coming soon,
        /// the one equal to episodeID is current, and the rest are locked, checked in that order so
        /// cleared wins. When the scene comes from a clear, the cards for episodeID - 1 and
        /// episodeID keep their earlier look so the clear and unlock animations can start from it.
        /// Example with episodeID 5, max_episode 10 and fromClear: idx 3 is current, idx 4 locked,
        /// idx 0 to 2 cleared, idx 5 to 9 locked, and idx 10 onward coming soon.
        /// </summary>
        public void SetDisplay()
        {
            homePosX = gameObject.transform.localPosition.x;

            int episode = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.episodeID;
            int maxEpisode = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_episode;

            bool isExceptional = false;
            if (SingletonForGameObject<Roadmap>.Instance.fromClear)
            {
                if (idx + 1 == episode - 1)
                {
                    isExceptional = true;
                    myStatus = STATUS_CURRENT_EPI;
                    SetCurrentEpisode();
                }
                else if (idx + 1 == episode)
                {
                    myStatus = STATUS_LOCKED_EPI;
                    isExceptional = true;
                    // A card past max_episode shows as coming soon even here, which matches
                    // OnOpenEpisode skipping such cards.
                    if (idx + 1 > maxEpisode)
                    {
                        myStatus = STATUS_COMINGSOON_EPI;
                        SetComingSoonEpisode();
                    }
                    else {
                        SetLockedEpisode();
                    }
                }
            }
            if (!isExceptional)
            {
                if (idx + 1 < episode)
                    {
                        myStatus = STATUS_CLEARED_EPI;
                        SetClearedEpisode();
                    }
                    else if (idx + 1 > maxEpisode)
                    {
                        myStatus = STATUS_COMINGSOON_EPI;
                        SetComingSoonEpisode();
                    }
                    else if (idx + 1 == episode)
                    {
                        myStatus = STATUS_CURRENT_EPI;
                        SetCurrentEpisode();
                    }
                    else
                    {
                        myStatus = STATUS_LOCKED_EPI;
                        SetLockedEpisode();
                    }
            }

            SetButtonDisplay();
            SetButtonVisible(false); // 기본적으로 숨김
            
        }

        /// <summary>
        /// Cleared look: the actress is unmirrored and the partner mirrored, both fully lit, with
        /// the award and its blocker shown at full opacity and the enter icon in place of the lock.
        /// </summary>
        private void SetClearedEpisode()
        {
            actressContainer.transform.localScale = Utils.v3One;
            partnerContainer.transform.localScale = _scaleReverseX;

            _actressRenderer.color = _partnerUnlockColor;
            _partnerRenderer.color = _partnerUnlockColor;

            tfComingSoon.SetActive(false);
            awardBlocker.gameObject.SetActive(true);
            goAward.SetActive(true);
            goAward.GetComponent<CanvasGroup>().alpha = 1;

            goBtnEnter.SetActive(true);
            goBtnLock.SetActive(false);
            goLock.SetActive(false);
        }

        /// <summary>
        /// Current look: the actress is mirrored, both figures are fully lit, no award is shown and
        /// the enter icon is visible.
        /// </summary>
        private void SetCurrentEpisode()
        {
            // 0 : 신규(다음) 에피소드 시작 가능
            actressContainer.transform.localScale = _scaleReverseX;
            partnerContainer.transform.localScale = Utils.v3One;

            _actressRenderer.color = _partnerUnlockColor;
            _partnerRenderer.color = _partnerUnlockColor;

            tfComingSoon.SetActive(false);
            awardBlocker.gameObject.SetActive(false);
            goAward.SetActive(false);

            goBtnEnter.SetActive(true);
            goBtnLock.SetActive(false);
            goLock.SetActive(false);
        }

        /// <summary>
        /// Hides both figures and shows only the coming-soon label; the enter and lock icons are
        /// left as they were.
        /// </summary>
        private void SetComingSoonEpisode()
        {
            actressContainer.SetActive(false);
            partnerContainer.SetActive(false);

            tfComingSoon.SetActive(true);
            awardBlocker.gameObject.SetActive(false);
            goAward.SetActive(false);

            goLock.SetActive(false);
        }

        /// <summary>
        /// Same mirroring as the current state, but the actress is solid black and the partner
        /// half-transparent black, with the lock icons shown. OnOpenEpisode later tweens both
        /// colors to white.
        /// </summary>
        private void SetLockedEpisode()
        {
            // 1 : 잠금
            actressContainer.transform.localScale = _scaleReverseX;
            partnerContainer.transform.localScale = Utils.v3One;

            _actressRenderer.color = Color.black;
            _partnerRenderer.color = _partnerLockColor;

            tfComingSoon.SetActive(false);
            awardBlocker.gameObject.SetActive(false);
            goAward.SetActive(false);
            
            goBtnEnter.SetActive(false);
            goBtnLock.SetActive(true);
            goLock.SetActive(true);
        }

        protected override void OnItemSelected()
        {
            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
        }

        /// <summary>
        /// Slides this card 500 units from its home x over 0.5 s, cards after the centered one to
        /// the right and the rest to the left. Example with centerItemIdx_ 4: idx 6 goes to
        /// homePosX + 500 and idx 2 to homePosX - 500.
        /// </summary>
        protected override void OnOtherItemSelected(int centerItemIdx_)
        {
            int scale = idx > centerItemIdx_ ? 1 : -1;
            transform.DOLocalMoveX(homePosX + 500 * scale, 0.5f);
        }

        /// <summary>
        /// Negative values clamp to 0, with no upper clamp. Size grows linearly from 1 at 0 to 1.2
        /// at 1, and the figures sit at their home positions at 1, drifting up to 30 units along
        /// Utils.v3Left as the value falls. The drift direction flips between the cleared layout
        /// and the others because those mirror opposite figures.
        /// </summary>
        public void SetScale(float scale_)
        {
            if (scale_ < 0)
            {
                scale_ = 0;
            }

            float resultScale = 0.2f * scale_ + 1;
            // Every axis gets resultScale, then (resultScale - 1) times Utils.v3Depth is
            // subtracted. At scale_ 1 that is 1.2 minus 0.2 along v3Depth.
            transform.localScale = resultScale * Utils.v3One - (resultScale - 1) * Utils.v3Depth;

            int offset = (myStatus == STATUS_CLEARED_EPI || _onClearEffect) ? 0 : -10; // 한글화로 여백이 달라져서 이펙트의 가로 기준을 변경(0<STATUS_LOCKED) (매직넘버가 많음..)
            if (myStatus == STATUS_CLEARED_EPI || _onClearEffect)
            {
                // Example, cleared with scale_ 0: the actress sits 30 units against v3Left from
                // home and the partner 30 units along it; offset is 0 here.
                _actressTrans.localPosition = _actressPos - (1 - scale_) * 30 * Utils.v3Left + offset * Utils.v3Left;
                _partnerTrans.localPosition = _partnerPos + (1 - scale_) * 30 * Utils.v3Left;
            }
            else {
                // Example, not cleared with scale_ 0.5: the actress lands at home + 15 - 10 = 5
                // units along v3Left, and the partner 15 units against it.
                _actressTrans.localPosition = _actressPos + (1 - scale_) * 30 * Utils.v3Left + offset * Utils.v3Left;
                _partnerTrans.localPosition = _partnerPos - (1 - scale_) * 30 * Utils.v3Left;
            }
        }

        /// <summary>
        /// Hiding always applies, but a request to show is ignored for episodes past max_episode,
        /// so coming-soon cards never reveal a watch button.
        /// </summary>
        public void SetButtonVisible(bool isShow_)
        {
            if ((idx + 1) > SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_episode && isShow_)
            {
                return;
            }
            btnWatch.gameObject.SetActive(isShow_);
        }

        public Vector3 GetBtnPosition()
        {
            return btnWatch.gameObject.transform.position;
        }

        /// <summary>
        /// Ignored unless the card is cleared or current, so a newly opened card is refused until
        /// its unlock tween completes. Stores idx + 1 as the focused episode that
        /// Roadmap.OnBlockOut reads, starts the scene exit, hides the button and notifies
        /// OnSelected.
        /// </summary>
        private void OnBtnWatch()
        {
            if (myStatus != STATUS_CLEARED_EPI && myStatus != STATUS_CURRENT_EPI)
            {
                return;
            }
            UserData.FOCUSED_EPISODE = idx + 1;
            SingletonForGameObject<Roadmap>.Instance.PrepareEndScene(_isNewEpisode);

            SetButtonVisible(false);
            OnSelected();
        }

        /// <summary>
        /// The coroutine is started by name, so EpisodeClearStep must keep that exact name.
        /// </summary>
        public void OnClearEpisode()
        {
            StartCoroutine("EpisodeClearStep");
        }

        /// <summary>
        /// Completion callback shared by both particle plays; it deactivates _eff so the next play
        /// can reuse it.
        /// </summary>
        private void OnParticleComplete()
        {
            _eff.SetActive(false);
        }

        /// <summary>
        /// Cross-fades the figures from the current layout into the cleared one: a 0.3 s fade out,
        /// reset while invisible, then a fade back in with spotlight particles and the clear sound.
        /// One second later the award blocker fades from 0 to half opacity and the award group from
        /// 0 to 1, each over 1 s. myStatus becomes cleared only at the end, about 1.3 s after the
        /// start.
        /// </summary>
        private IEnumerator EpisodeClearStep()
        {
            _onClearEffect = true;

            _actressRenderer.DOFade(0, 0.3f);
            _partnerRenderer.DOFade(0, 0.3f);

            yield return YieldInstructionCache.WaitForSeconds(0.3f);

            // Positions and mirroring change while both renderers are fully faded, so the jump
            // away from the SetScale layout is not seen.
            _actressTrans.localPosition = _actressPos;
            _partnerTrans.localPosition = _partnerPos;
            actressContainer.transform.localScale = Utils.v3One;
            partnerContainer.transform.localScale = _scaleReverseX;

            _actressRenderer.DOFade(1, 0.3f);
            _partnerRenderer.DOFade(1, 0.3f);

            if (_eff == null)
            {
                _eff = GameObject.Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get(E_Resource.eff_spotlight), Utils.v3Zero, Utils.defaultRotation) as GameObject;
            }
            _eff.transform.SetParent(gameObject.transform);
            _eff.transform.localPosition = Utils.v3Zero;
            // Unlike OnOpenEpisode, this path sets the effect to scale 20 and rotates it -90
            // degrees about x.
            _eff.transform.localScale = 20 * Utils.v3One;
            _eff.transform.rotation = Quaternion.Euler(-90f,0,0);
            _eff.SetActive(true);
            AnimationPlayer.PlayParticleSystem(_eff.GetComponent<ParticleSystem>(), () => OnParticleComplete());

            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_level_mission_clear);

            yield return YieldInstructionCache.WaitForSeconds(1f);

            // Alpha is zeroed before activation so the blocker fades in from transparent instead
            // of showing at its stored alpha first.
            Color c = awardBlocker.color;
            c.a = 0f;
            awardBlocker.color = c;
            awardBlocker.gameObject.SetActive(true);
            awardBlocker.DOFade(0.5f, 1f);

            goAward.GetComponent<CanvasGroup>().alpha = 0;
            goAward.SetActive(true);
            goAward.GetComponent<CanvasGroup>().DOFade(1f, 1f);

            myStatus = STATUS_CLEARED_EPI;
            _onClearEffect = true;
        }

        /// <summary>
        /// Unlocks a locked card: fades the lock image out over 0.5 s and tweens both figures from
        /// their lock tints to white over 1 s, with firework particles and the clear sound. Cards
        /// past max_episode only hide their button and return. The partner tween's completion makes
        /// the card current, so the watch button stays non-interactive for that second.
        /// </summary>
        public void OnOpenEpisode()
        {
            int maxEpisode = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_episode;
 
            if ((idx + 1) > maxEpisode)
            {
                SetButtonVisible(false);
                return;
            }
            // Marks the card as newly opened; OnBtnWatch passes this to PrepareEndScene as isQuit.
            _isNewEpisode = true;
            goLock.GetComponent<Image>().DOFade(0f, 0.5f);

            _actressRenderer.DOColor(Color.white, 1f);
            _partnerRenderer.DOColor(Color.white, 1f).OnComplete(OnOpenEpisodeComplete);

            if (_eff == null)
            {
                _eff = GameObject.Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get(E_Resource.eff_firework_style), Utils.v3Zero, Utils.defaultRotation) as GameObject;
            }
            _eff.transform.SetParent(gameObject.transform);
            _eff.transform.localPosition = Utils.v3Zero;
            _eff.SetActive(true);
            AnimationPlayer.PlayParticleSystem(_eff.GetComponent<ParticleSystem>(), () => OnParticleComplete());

            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_level_mission_clear);
        }

        /// <summary>
        /// Final step of OnOpenEpisode: the card becomes current and its button interactive.
        /// </summary>
        private void OnOpenEpisodeComplete()
        {
            myStatus = STATUS_CURRENT_EPI;
            SetButtonDisplay();
        }

        /// <summary>
        /// Cleared and current both restore full button alpha, interactivity and the enter icon,
        /// and hide the locks. Any other state only turns interactivity off, leaving the icons as
        /// the state methods set them.
        /// </summary>
        private void SetButtonDisplay()
        {
            switch (myStatus)
            {
                case STATUS_CLEARED_EPI:
                    _buttonGroup.alpha = 1;
                    btnWatch.interactable = true;
                    goBtnEnter.SetActive(true);
                    goBtnLock.SetActive(false);
                    goLock.SetActive(false);
                    break;
                case STATUS_CURRENT_EPI:
                    _buttonGroup.alpha = 1;
                    btnWatch.interactable = true;
                    goBtnEnter.SetActive(true);
                    goBtnLock.SetActive(false);
                    goLock.SetActive(false);
                    break;
                default : // 잠김 or 준비중
                    btnWatch.interactable = false;
                    break;
            }
        }
    }
}
