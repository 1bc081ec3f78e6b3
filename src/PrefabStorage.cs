/*
 * Instantiates prefabs by PrefabStorageType. Awake publishes the instance through inst and copies
 * the inspector list cItems into a lookup. Each GetItem overload instantiates the mapped prefab
 * and may also place it, rotate it or fetch a component from it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace DorteRia
{
    public class PrefabStorage : MonoBehaviour
    {
        public static PrefabStorage inst;


        [Serializable]
        public struct PrefabStorageItem
        {
            public GameObject           item;
            public PrefabStorageType    type;
            public string               category;
        }


        public List<PrefabStorageItem> cItems;

        /// <summary>
        /// Dictionary.Add in Awake throws on a repeated type, and lookups throw
        /// KeyNotFoundException for a type missing from cItems.
        /// </summary>
        readonly Dictionary<PrefabStorageType, GameObject> content  = new Dictionary<PrefabStorageType, GameObject>();

        /// <summary>
        /// Scratch slot overwritten by every positioned overload; it holds only the last object
        /// made.
        /// </summary>
        GameObject zObj;


        void Awake()
        {
            inst = this;
            content.Clear();

            foreach (PrefabStorageItem iItem in cItems)
            {
                content.Add(iItem.type, iItem.item);
            }
        }


        //
        // Instantiate item
        //
        public T GetItem<T>(PrefabStorageType type) where T : Component
        {
            // GetComponent returns null when the prefab has no T.
            return Instantiate(content[type]).GetComponent<T>();
        }

        public GameObject GetItem(PrefabStorageType type)
        {
            return Instantiate(content[type]);
        }

        public T GetItem<T>(PrefabStorageType type, Vector3 position) where T : Component
        {
            zObj = GetItem(type);
            zObj.transform.position = position;
            return zObj.GetComponent<T>();
        }

        public GameObject GetItem(PrefabStorageType type, Vector3 position)
        {
            zObj = GetItem(type);
            zObj.transform.position = position;
            return zObj;
        }

        /// <summary>
        /// The positioned overload sets the position first, and the rotation is applied after.
        /// </summary>
        public GameObject GetItem(PrefabStorageType type, Vector3 position, Quaternion rotation)
        {
            zObj = GetItem(type, position);
            zObj.transform.rotation = rotation;
            return zObj;
        }
    }
}
