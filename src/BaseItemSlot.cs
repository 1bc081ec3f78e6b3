/*
 * Drives one item slot in a UI grid. Awake caches the count text, add icon and selected icon from
 * the three children of goInfo. SetItemType and SetActivation draw the slot from _itemIndex,
 * idxOffset, _isUsed and _itemSpec, and a click on btnItem toggles selection. This class never
 * assigns those four fields, and its virtual SetIndex is empty, so they have to be filled in
 * before either draw method runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
    public class BaseItemSlot : MonoBehaviour
    {
        //----------------------
        public Button btnItem;

        public GameObject goInfo;
        public GameObject goLocked;
        public GameObject goSelected;

        public GameObject[] arrItemPack;

        protected int _itemIndex;
        protected bool _isUsed;
        protected bool _isSelected;
        protected Transform _transInfo;
        protected Text _tfItemCount;
        protected GameObject _goAddIcon;
        protected GameObject _goSelectedIcon;
        
        protected ItemUserDataSpec _itemSpec;
        protected int idxOffset;
        //-------------------------------
        private void Awake()
        {
            _transInfo = goInfo.transform;
            // _tfItemCount is typed Text but holds a LocalizationText component, so that component
            // must derive from Text; goInfo's children are read by position 0, 1 and 2.
            _tfItemCount = _transInfo.GetChild(0).gameObject.GetComponent<LocalizationText>();
            _goAddIcon = _transInfo.GetChild(1).gameObject;
            _goSelectedIcon = _transInfo.GetChild(2).gameObject;

            btnItem.onClick.AddListener(OnBtnItem);
        }

        public virtual void SetIndex(int idx_, int isUsed_){}

        protected void SetItemType()
        {
            int len = arrItemPack.Length;

            for (int i = 0; i < len; i++)
            {
                if(_isUsed)
                    arrItemPack[i].SetActive(_itemIndex + idxOffset == i);
                else
                    arrItemPack[i].SetActive(false);
            }
        }

        protected void SetActivation()
        {
            goInfo.SetActive(_isUsed);
            goSelected.SetActive(false);
            goLocked.SetActive(!_isUsed);
            btnItem.gameObject.SetActive(_isUsed);
            _goSelectedIcon.SetActive(false);

            if (_isUsed)
            {
                // _itemSpec is read only in the used branch, so an unused slot may leave it null.
                bool hasItem = _itemSpec.item_cnt > 0;

                _goAddIcon.SetActive(!hasItem);
                _tfItemCount.gameObject.SetActive(hasItem);

                if (hasItem)
                {
					_tfItemCount.text = _itemSpec.item_cnt.ToString ();
                }
                    
            }
        }
		
        /// <summary>
        /// This reads _itemSpec without checking _isUsed; it is reached only through btnItem, which
        /// SetActivation hides on unused slots.
        /// </summary>
        protected virtual void OnBtnItem()
        {
            _isSelected = !_isSelected;
            goSelected.SetActive(_isSelected);
            // While selected, the count is hidden behind the selected icon; a count of zero stays hidden.
            _tfItemCount.gameObject.SetActive(!_isSelected && _itemSpec.item_cnt > 0);
            _goSelectedIcon.SetActive(_isSelected);
            _goAddIcon.SetActive(_itemSpec.item_cnt == 0);

			SingletonForGameObject<SoundManager>.Instance.sfx.Play (E_SFX.st_sfx_item_select);
        }
    }  
}
