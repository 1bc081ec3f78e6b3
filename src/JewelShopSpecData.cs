/*
 * Keeps the jewel shop catalogue from the server: a dictionary of product specs by id, plus the
 * ordered id list from the latest response. ParseProduct fills both, and the getters read them for
 * shop display and purchase lookups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
    public class JewelShopSpecData : MonoBehaviour
    {
        public bool hasInitialized;
        private Dictionary<int, JewelShopSpec> _productList = new Dictionary<int, JewelShopSpec>();
        /// <summary>
        /// Returns the id list, the same object as GetUserItemList, not the spec dictionary.
        /// </summary>
        public List<int> productList
        {
            get { return _userItemList; }
        }

        private List<int> _userItemList = new List<int>();

        public void ParseProduct(ShopInfoRes res_)
        {
            // On an error response both collections are left as they were.
            if (res_.error > 0)
            {
                return;
            }

            // The id list is rebuilt on every successful response, in server order.
            _userItemList.Clear();

            int len = res_.list.Length;
            for (int i = 0; i < len; i++)
            {
                var item = res_.list[i];
                _userItemList.Add(item.id);

                // A spec already cached for this id is kept, so later responses do not change its
                // price or jewel amount.
                if (_productList.ContainsKey(item.id))
                {
                    continue;
                }

                var spec = new JewelShopSpec();
                spec.ParseData(res_.list[i]);
                _productList[spec.id] = spec;
            }
        }

        public List<int> GetUserItemList()
        {
            return _userItemList;
        }

        public JewelShopSpec GetProductSpecByID(int id_)
        {
            if (_productList.ContainsKey(id_))
            {
                return _productList[id_];
            }

            return null;
        }

        public int GetIDByProductID(string strID_)
        {
            // Linear scan over all specs; returns -1 when no product_id matches.
            foreach (KeyValuePair<int, JewelShopSpec> x in _productList)
            {
                if (x.Value.product_id.Equals(strID_))
                {
                    return x.Value.id;
                }
            }

            return (-1);
        } 
    }
}
