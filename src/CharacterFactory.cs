/*
 * Hands out one cached instance per character resource name. The instance is built from
 * ResourceManager on the first request and reused after that, and ReleaseItem parks it hidden
 * under the factory until it is asked for again.
 */
using UnityEngine;

using System.Collections.Generic;

namespace DorteRia
{
    public class CharacterFactory : SingletonForGameObject<CharacterFactory>
    {
        private Dictionary<string, GameObject> _characterDic = new Dictionary<string, GameObject>();
        private List<string> _keyList = new List<string>();

        public static string MAIN_CHARACTER_NAME = "Jennifer";
        public static int POPUP_LAYER = 11;

        public GameObject GetCharacter(string resourcename_)
        {
            GameObject character;

            // A cached character is returned in whatever active state and parent it was left in.
            if(_characterDic.ContainsKey(resourcename_) == true)
            {
                character = _characterDic[resourcename_];
            }
            else
            {
                // The name is converted to an E_Resource value, and the new instance, placed at
                // the origin, is stored under the name as given.
                E_Resource converted;
                Utility.TryConvertEnumToEnum(resourcename_, out converted);

                character = Instantiate(ResourceManager.Instance.Get(converted), Utils.v3Zero, Utils.defaultRotation);
                _characterDic[resourcename_] = character;
                _keyList.Add(resourcename_);
            }

            return character;
        }

        public void ReleaseItem(GameObject gameobject_)
        {
            if (gameobject_)
            {
                gameobject_.SetActive(false);
                // worldPositionStays false keeps the local position, rotation and scale values
                // under the factory.
                gameobject_.transform.SetParent(this.transform, false);
            }
        }
    }
}
