/*
 * Positions and animates the roadmap's corner buttons and the input blocker for Roadmap. SetReady
 * caches the buttons' authored positions on its first call, then parks them off screen and blocks
 * input. ShowUIButton tweens them between those cached positions and their off-screen offsets.
 * Both the quit and home buttons exit through Roadmap.PrepareEndScene.
 */
namespace DorteRia {
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;

    /*
    로드맵 씬의 UI 컨트롤을 담당함
    */
    public class RoadmapUIManager : SingletonForGameObject<RoadmapUIManager> {
        public GameObject btnQuit;
        public GameObject btnHome;
        public GameObject btnFilmography;
        public GameObject btnChallenge;
        public GameObject inputBlocker; // 입력 막음

        private Transform quitTrans;
        private Transform filmoTrans;
        private Transform challengeTrans;
        private Vector3 quitPos = Utils.v3Zero;
        private Vector3 filmoPos = Utils.v3Zero;
        private Vector3 challengePos = Utils.v3Zero;

        private bool _hasInit = false;

        /// <summary>
        /// Listeners and authored positions are captured only on the first call, so repeated scene
        /// entries neither add duplicate listeners nor cache an off-screen position as home.
        /// </summary>
        public void SetReady()
        {
            if (_hasInit == false)
            {
                _hasInit = true;
                btnQuit.GetComponent<Button>().onClick.AddListener(OnBtnQuit);
                btnHome.GetComponent<Button>().onClick.AddListener(OnBtnHome);

                quitTrans = btnQuit.transform;
                filmoTrans = btnFilmography.transform;
                challengeTrans = btnChallenge.transform;

                quitPos = quitTrans.localPosition;
                filmoPos = filmoTrans.localPosition;
                challengePos = challengeTrans.localPosition;
            }
            SetReadyPosition();

            SetInputBlocker(true);
        }

        public void SetInputBlocker(bool isblocking_)
        {
            inputBlocker.SetActive(isblocking_);
        }

        /// <summary>
        /// Relies on the transforms cached by SetReady: quit is offset by -360 times v3Left, and
        /// filmography and challenge by 140 along v3Up.
        /// </summary>
        public void SetReadyPosition()
        {
            quitTrans.localPosition = quitPos + -360 * Utils.v3Left;
            filmoTrans.localPosition = filmoPos + 140 * Utils.v3Up;
            challengeTrans.localPosition = challengePos + 140 * Utils.v3Up;
        }

        /// <summary>
        /// Showing returns each button to its cached position, while hiding offsets quit by -360 on
        /// x and the others by +140 on y. Shown vertical buttons ease in with OutBack over 0.7 s
        /// after 0.5 s; hidden ones leave at once with OutCubic in 0.4 s. Quit always moves over
        /// 0.7 s after 0.2 s.
        /// </summary>
        public void ShowUIButton(bool isShow_)
        {
            float xOffset = isShow_ ? 0 : -360;
            float yOffset = isShow_ ? 0 : 140;
            float delay = 0.2f;
            float yDelay = isShow_ ? 0.5f : 0f;
            quitTrans.DOLocalMoveX(quitPos.x + xOffset, 0.7f).SetDelay(delay);
            filmoTrans.DOLocalMoveY(filmoPos.y + yOffset, isShow_ ? 0.7f : 0.4f).SetDelay(yDelay).SetEase(isShow_ ? Ease.OutBack : Ease.OutCubic);
            challengeTrans.DOLocalMoveY(challengePos.y + yOffset, isShow_ ? 0.7f : 0.4f).SetDelay(yDelay).SetEase(isShow_ ? Ease.OutBack : Ease.OutCubic);
        }

        /// <summary>
        /// Focuses the lobby episode so OnBlockOut builds its parameters from it, and exits without
        /// hiding the centered card's button.
        /// </summary>
        void OnBtnQuit()
        {
            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
            UserData.FOCUSED_EPISODE = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.lobbyEpisode;
            SingletonForGameObject<Roadmap>.Instance.PrepareEndScene(false);
        }

        /// <summary>
        /// Exits with isQuit and isHome set, which hides the centered card's button; the focused
        /// episode is left as it was.
        /// </summary>
        void OnBtnHome()
        {
            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_button_tap);
            SingletonForGameObject<Roadmap>.Instance.PrepareEndScene(true, true);
        }

        void OnBtnFilmography()
        {
        }

        void OnBtnChallenge()
        {
        }
    }
}
