/*
 * Holds game balance values read from the config table by fixed row ids, and some fields carry
 * in-code defaults until ParseData runs. After the reads, SetCalculatedFactor derives
 * max_level_clear_reward from three of them. Other classes read max_level and max_episode from
 * here through DataManager, so this data must be parsed before theirs.
 */
using UnityEngine;

namespace DorteRia
{
    public class OptionSpecData
    {
        public int max_level;
        public int max_episode;
        /// <summary>
        /// These defaults apply only until ParseData overwrites them.
        /// </summary>
        public int max_furniture = 20;
        public int max_furniture_icon_exposure = 4;
        public int max_life = 5;
        public int life_time = 30 * 60;
        public int initial_coin;
        public int price_five_move = 90;
        public int coin_reward_per_extra_move = 1;
        public int max_coin_reward_move_amount = 1;
        public int coin_reward_per_level_clear = 90;
        /// <summary>
        /// Derived, not read from the table: stays 0 until SetCalculatedFactor runs.
        /// </summary>
        public int max_level_clear_reward;

        public int price_item_single_hammer;
        public int price_item_double_hammer;
        
        public int price_booster_firebome;
        public int price_booster_tv;
        public int price_booster_plane;
        
        public int price_full_lives;
        public int initial_jewel;

        public int initial_unlimited_life;

        public OptionSpecData()
        {
        }

        public void ParseData()
        {
            // Each field takes the value of one config row chosen by id, from 3 for max_level to
            // 21 for initial_unlimited_life; every assignment replaces the default above.
            max_level = SingletonForGameObject<TableManager>.Instance.GetconfigRow(3).value;
            max_episode = SingletonForGameObject<TableManager>.Instance.GetconfigRow(4).value;
            max_furniture = SingletonForGameObject<TableManager>.Instance.GetconfigRow(5).value;
            max_furniture_icon_exposure = SingletonForGameObject<TableManager>.Instance.GetconfigRow(6).value;
            max_life = SingletonForGameObject<TableManager>.Instance.GetconfigRow(7).value;
            life_time = SingletonForGameObject<TableManager>.Instance.GetconfigRow(8).value;
            initial_coin = SingletonForGameObject<TableManager>.Instance.GetconfigRow(9).value;
            price_five_move = SingletonForGameObject<TableManager>.Instance.GetconfigRow(10).value;
            coin_reward_per_extra_move = SingletonForGameObject<TableManager>.Instance.GetconfigRow(11).value;
            max_coin_reward_move_amount = SingletonForGameObject<TableManager>.Instance.GetconfigRow(12).value;
            coin_reward_per_level_clear= SingletonForGameObject<TableManager>.Instance.GetconfigRow(13).value;

            price_item_single_hammer = SingletonForGameObject<TableManager>.Instance.GetconfigRow(14).value;
            price_item_double_hammer = SingletonForGameObject<TableManager>.Instance.GetconfigRow(15).value;

            price_booster_firebome = SingletonForGameObject<TableManager>.Instance.GetconfigRow(16).value;
            price_booster_tv = SingletonForGameObject<TableManager>.Instance.GetconfigRow(17).value;
            price_booster_plane = SingletonForGameObject<TableManager>.Instance.GetconfigRow(18).value;

            price_full_lives = SingletonForGameObject<TableManager>.Instance.GetconfigRow(19).value;
            initial_jewel = SingletonForGameObject<TableManager>.Instance.GetconfigRow(20).value;
            initial_unlimited_life = SingletonForGameObject<TableManager>.Instance.GetconfigRow(21).value;
            
            // Must come after the reads, since it combines three values read above.
            SetCalculatedFactor();
        }

        private void SetCalculatedFactor()
        {
            // The per-clear reward plus max_coin_reward_move_amount times the per-move reward;
            // with the in-code defaults, 90 + 1 * 1 = 91.
            max_level_clear_reward = coin_reward_per_level_clear +
                (max_coin_reward_move_amount * coin_reward_per_extra_move);
        }
    }
}
