/*
 * Booster slot on the retry board: SetIndex ties it to a booster position and its item spec, and
 * flagNum reports its selection as one bit. A click either goes to the base slot handling or
 * raises OnItemBuy.
 */
using System;
using UnityEngine;

namespace DorteRia
{
    public class BoosterItemSlot : BaseItemSlot
    {
        public BoosterItemSlot()
        {

        }

        public event Action<int> OnItemBuy;

        public int flagNum
        {
            get
            {
                int idx = (_isSelected) ? 1 : 0;
                // Index 2 selected gives 1 << 2 = 4; unselected gives 0 whatever the index.
                return idx << _itemIndex;
            }
        }

        public override void SetIndex(int idx_, int isUsed_)
        {
            _isSelected = false;
            _itemIndex = idx_;
            // Only a value of 1 marks the booster as usable for this level.
            _isUsed = isUsed_ == 1;
            var userData = SingletonForGameObject<DataManager>.Instance.GetUserData().itemUserData;
            _itemSpec = userData.GetItemUserDatatSpecByIDX(userData.GetBoosterIdx(_itemIndex));
            SetItemType();
            SetActivation();
        }

        public void OnRefresh()
        {
            SetActivation();
        }

        protected override void OnBtnItem()
        {
            if (_isUsed == false) return;
            // With none held (item_cnt 0 or less), the click asks listeners to open a purchase for
            // item_idx instead.
            bool isGoldItem = _itemSpec.item_cnt > 0;
            if (isGoldItem)
            {
                base.OnBtnItem();
            }
            else
            {
                if (OnItemBuy != null) OnItemBuy(_itemSpec.item_idx);
            }
        }
    } // end of class BoosterItemSlot
}
