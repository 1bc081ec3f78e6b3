/*
 * Copies one shop product from a server ShopInfoResData into named fields, renaming price_tier to
 * tier, name to product_name and jewel to jewel_amount.
 */
using UnityEngine;

namespace DorteRia
{
    public class JewelShopSpec
    {
        public int id;
        public int tier;
        public string product_name;
        public string product_id;
        public float price;
        public float price_ori;
        public int jewel_amount;

        public JewelShopSpec()
        {
        }

        public void ParseData(ShopInfoResData res_)
        {
            id = res_.id;
            tier = res_.price_tier;
            product_name = res_.name;
            price = res_.price;
            product_id = res_.product_id;
            price_ori = res_.price_ori;
            jewel_amount = res_.jewel;
        }
    }
}
