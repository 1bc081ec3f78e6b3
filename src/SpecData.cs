/*
 * Owns the game specification objects and exposes each through a read-only property. ParseData
 * builds script, furniture and jewel shop data. Option data is built by the separate public
 * ParseOptionSpecData, which has to run first because furniture parsing reads max_episode from it.
 */
using UnityEngine;

namespace DorteRia
{
    public class SpecData
    {
		private OptionSpecData _optionSpecData;
		private ScriptSpecData _scriptSpecData;
		private FurnitureSpecData _furnitureSpecData;
		private JewelShopSpecData _jewelShopSpecData;

		public SpecData()
		{
		}

        public void ParseData()
		{
			// Script parsing reads the player's current episode, so user data must already be
			// loaded.
			ParseScriptSpecData();
			ParseFurnitureSpecData();
			ParseJewelShopSpecData();
		}

		private void ParseFurnitureSpecData()
		{
			_furnitureSpecData = new FurnitureSpecData();
			_furnitureSpecData.ParseData();
		}

		public FurnitureSpecData furnitureSpecData
		{
			get { return _furnitureSpecData; }
		}

		private void ParseScriptSpecData()
		{
			_scriptSpecData = new ScriptSpecData();
			_scriptSpecData.ParseData();
		}

		public ScriptSpecData scriptSpecData
		{
			get { return _scriptSpecData; }
		}

		public void ParseOptionSpecData()
		{
			_optionSpecData = new OptionSpecData();
			_optionSpecData.ParseData();
		}

        public OptionSpecData optionSpecData
		{
			get { return _optionSpecData; }
		}

		public void ParseJewelShopSpecData()
		{
            // Created empty; products are filled in later through its ParseProduct.
            _jewelShopSpecData = new JewelShopSpecData();
		}

        public JewelShopSpecData jewelShopSpecData
        {
			get { return _jewelShopSpecData; }
        }
    }
}
