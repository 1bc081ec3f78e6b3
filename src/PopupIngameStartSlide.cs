/*
 * Plays the level-start slide. Start instantiates one ClearCondition per collect target, places
 * the actress and the partner below their containers' home positions, and starts ProcessSlide.
 * ProcessSlide drops the panel in from above and holds it, then sends the panel up and the
 * characters out to the sides. It finally calls Close, which invokes _onClose and hides the popup.
 * Hiding starts the in-game music, and destroying the popup releases the characters and clears the
 * conditions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;


namespace DorteRia
{
    public class PopupIngameStartSlide : AbstractPopup
    {    
        [SerializeField]
        public GameObject slidePanel;
        [SerializeField]
        public Transform conditionsContainer;
        [SerializeField]
        public GameObject actressContainer;
        [SerializeField]
        public GameObject actorContainer;

        /// <summary>
        /// These instances are kept so that DorteRiaOnDestroy can call Clear on each one.
        /// </summary>
        private List<GameObject> _listClearConditions = new List<GameObject>();
        private Action _onClose = null;
        
        private GameObject _actressAni = null;
        private GameObject _actorAni = null;
        private Vector3 _actressHomePos;
        private Vector3 _actorHomePos;
        
        public void Start()
        {
            destroyAfterUse = true;
            // One condition is created per target, with no upper limit, and each is parented with
            // worldPositionStays false so it keeps its prefab-local layout.
            foreach (var collectData in SingletonForGameObject<GameState>.Instance.collectTargets)
            {
                var go = GameObject.Instantiate(SingletonForGameObject<ResourceManager>.Instance.GetByStr("ClearCondition"));
                go.transform.SetParent(conditionsContainer, false);
                go.GetComponent<ClearCondition>().Init(collectData);
                _listClearConditions.Add(go);
            }

            SetCharacters();

            StartCoroutine(ProcessSlide());

            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_level_start);
        }

        private void SetCharacters()
        {
            // The home positions are recorded before both containers are moved 600 units down for
            // the slide-in.
            _actressHomePos = actressContainer.transform.localPosition;
            _actorHomePos = actorContainer.transform.localPosition;

            _actressAni = SingletonForGameObject<CharacterFactory>.Instance.GetCharacter(CharacterFactory.MAIN_CHARACTER_NAME);
            _actressAni.SetActive(true);
            _actressAni.transform.SetParent(actressContainer.transform);
            _actressAni.transform.localPosition = Utils.v3Zero;
            _actressAni.transform.localScale = Utils.v3One;
            _actressAni.GetComponent<MeshRenderer>().sortingOrder = CharacterFactory.POPUP_LAYER;
            actressContainer.transform.localPosition = _actressHomePos - 600f * Utils.v3Up;

            var actressAni = _actressAni.GetComponent<SkeletonAnimation>();
            string skinName = Utility.UseStringBuilder("char_jennifer_{0}", Utils.GetIntFormatToThreeDigitString(UserData.FOCUSED_EPISODE));
            actressAni.skeleton.SetSkin(skinName);
            actressAni.skeleton.SetSlotsToSetupPose();
            actressAni.AnimationState.Apply(actressAni.skeleton);
            AnimationPlayer.PlaySpine(actressAni, "SURPRISE", true);

            _actorAni = SingletonForGameObject<CharacterFactory>.Instance.GetCharacter(Utility.UseStringBuilder("Partner_{0}", Utils.GetIntFormatToThreeDigitString(UserData.FOCUSED_EPISODE)));
            _actorAni.SetActive(true);
            _actorAni.transform.SetParent(actorContainer.transform);
            _actorAni.transform.localPosition = Utils.v3Zero;
            _actorAni.transform.localScale = Utils.v3One;
            _actorAni.GetComponent<MeshRenderer>().sortingOrder = CharacterFactory.POPUP_LAYER;
            actorContainer.transform.localPosition = _actorHomePos - 600f * Utils.v3Up;

            var actorAni = _actorAni.gameObject.GetComponent<SkeletonAnimation>();
            actorAni.skeleton.SetSlotsToSetupPose();
            actorAni.AnimationState.Apply(actorAni.skeleton);
            AnimationPlayer.PlaySpine(actorAni, "POSITIVE", true);
        }

        private IEnumerator ProcessSlide()
        {
            // The panel starts Screen.height above the centre.
            slidePanel.transform.localPosition = new Vector3(0f, Screen.height, 0f);

            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_pop_in);

            actressContainer.transform.DOLocalMoveY(-360f, 0.5f).SetEase(Ease.OutSine);
            actorContainer.transform.DOLocalMoveY(-360f, 0.5f).SetEase(Ease.OutSine);

            // Timeline: the panel drops to -30 over 0.6 seconds, then drifts toward -60. At 1.5
            // seconds everything starts leaving, and Close runs at about 2.3 seconds.
            slidePanel.transform.DOLocalMoveY(-30f, 0.6f).SetEase(Ease.OutSine);
            
            yield return YieldInstructionCache.WaitForSeconds(0.6f);

            slidePanel.transform.DOLocalMoveY(-60f, 1f);
            
            yield return YieldInstructionCache.WaitForSeconds(0.9f);
            SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_common_pop_out);
            slidePanel.transform.DOLocalMoveY(Screen.height, 0.5f).SetEase(Ease.InSine);
            actressContainer.transform.DOLocalMoveX(-1000f, 0.4f).SetEase(Ease.InBack);
            actorContainer.transform.DOLocalMoveX(1000f, 0.4f).SetEase(Ease.InBack);
            yield return YieldInstructionCache.WaitForSeconds(0.8f);
            Close();
        }

        /// <summary>
        /// The pooled characters are returned before the base cleanup, and the condition objects
        /// are cleared afterwards.
        /// </summary>
        protected override void DorteRiaOnDestroy()
        {
            SingletonForGameObject<CharacterFactory>.Instance.ReleaseItem(_actressAni);
            SingletonForGameObject<CharacterFactory>.Instance.ReleaseItem(_actorAni);

            base.DorteRiaOnDestroy();

            foreach (var go in _listClearConditions)
            {
                go.GetComponent<ClearCondition>().Clear();
            }
            _listClearConditions.Clear();
        }
        
        private void Close()
        {
            _onClose();
            Hide();
        }

        protected override void OnHide()
        {
            base.OnHide();

            // The track follows the parity of the level: an even level such as 4 plays playing_1,
            // and an odd level plays playing_2.
            SingletonForGameObject<SoundManager>.Instance.bgm.Play(SingletonForGameObject<GameState>.Instance.CurrentLevel % 2 == 0 ? E_BGM.st_bgm_ingame_playing_1 : E_BGM.st_bgm_ingame_playing_2);
        }
        
        /// <summary>
        /// _onClose is invoked without a null check, so Set must be called before ProcessSlide
        /// ends.
        /// </summary>
        public void Set(Action onClose_)
        {
            _onClose = onClose_;
        }
    }
}
