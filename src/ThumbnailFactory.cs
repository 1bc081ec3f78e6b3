/*
 * Builds thumbnails of furniture prefabs, one per episode, furniture and variant, and caches them
 * by a combined integer key. On the first request it instantiates the furniture resource, shows
 * only the chosen variant's children and measures their bounds. It then scales and offsets the
 * copy to fit a 178 by 116 box under the given parent. Later requests only re-enable the cached
 * object. DisableFurniture hides or destroys a cached thumbnail, and ClearDic forgets all of them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DorteRia
{
    public class ThumbnailFactory : MonoBehaviour
    {
        private Dictionary<int, GameObject> _thumbnailDic = new Dictionary<int, GameObject>();
        private Dictionary<int, Bounds> _boundsDic = new Dictionary<int, Bounds>();
        
        /// <summary>
        /// Key = 1000 × episode + 10 × furniture + type; for example, episode 2, furniture 5, type
        /// 3 gives 2053. Keys stay distinct only while type_ is 0–9 and furnitureID_ is 0–99.
        /// </summary>
        private readonly int KEY_FACTOR_EPISODE = 1000;
        private readonly int KEY_FACTOR_FURNITURE = 10;

        private readonly int MAX_WIDTH = 178;
        private readonly int MAX_HEIGHT = 116;

        public GameObject SetFurnitureThumbnail(int episodeID_, int furnitureID_, int type_, Transform parent_)
        {
            int typeKey = KEY_FACTOR_EPISODE * episodeID_ + KEY_FACTOR_FURNITURE * furnitureID_ + type_;
            int furnitureKey = KEY_FACTOR_EPISODE * episodeID_ + KEY_FACTOR_FURNITURE * furnitureID_;

            GameObject furnitureThumbnail;

            // A cached thumbnail is only re-enabled: parent_ is ignored, and it keeps the parent,
            // position and scale set when it was built.
            if (_thumbnailDic.ContainsKey(typeKey) == true)
            {
                furnitureThumbnail = _thumbnailDic[typeKey];
                furnitureThumbnail.SetActive(true);
            }
            else
            {
                string resName = "Furniture_" + episodeID_ + "_" + furnitureID_;
                E_Resource converted;
                Utility.TryConvertEnumToEnum(resName, out converted);

                GameObject furnitureOrigin = ResourceManager.Instance.Get(converted);
                Transform furnitureTransform = furnitureOrigin.GetComponent<Transform>();

                // The copy starts at the original's position, so the world-space bounds measured
                // below line up with furnitureTransform.position.
                furnitureThumbnail = Instantiate(furnitureOrigin, furnitureOrigin.transform.position, Utils.defaultRotation);
                _thumbnailDic[typeKey] = furnitureThumbnail;

                Transform thumbnailTransform = furnitureThumbnail.GetComponent<Transform>();
                // Disabling this component stops the copy from running its long-click handling.
                furnitureThumbnail.GetComponent<LongClickButton>().enabled = false;

                Bounds bounds;

                // A first child named ICON_CHECKER marks a prefab whose thumbnail shows only the
                // variant's ICON child.
                if(string.Equals(thumbnailTransform.GetChild(0).name, "ICON_CHECKER") == true)
                {
                    bounds = SetIconType(thumbnailTransform, type_);
                }
                else
                {
                    bounds = SetType(thumbnailTransform, type_);
                }

                _boundsDic[typeKey] = bounds;

                // Setting parent keeps the world position; the localPosition written below
                // replaces it.
                thumbnailTransform.parent = parent_.transform;

                // Uniform fit: bounds of 356 × 116 give 0.5 for width and 1.0 for height, and the
                // smaller, 0.5, is used so both sides fit.
                float scaleForWidth = MAX_WIDTH / bounds.size.x;
                float scaleForHeight = MAX_HEIGHT / bounds.size.y;
                float scale = scaleForWidth > scaleForHeight ? scaleForHeight : scaleForWidth;

                // The original's pivot minus the bounds centre, scaled, puts the bounds centre at
                // the parent's origin.
                Vector3 offset = furnitureTransform.position - bounds.center;
                thumbnailTransform.localPosition = scale * offset;
                thumbnailTransform.localScale = scale * Utils.v3One;
            }


            // Runs for cached and new thumbnails alike.
            AnimationPlayer.StopMecanim(furnitureThumbnail.GetComponent<Animator>());

            return furnitureThumbnail;
        }

        /// <summary>
        /// Shows the variant child named for type_ among A, B and C, hides the other two, and
        /// always shows non-variant children; the result is the union of the shown parts' bounds.
        /// For type_ outside 1–3 the name is empty, so every variant child is hidden.
        /// </summary>
        private Bounds SetType(Transform transform_, int type_)
        {
            string name = GetName(type_);

            int i;
            int childCount = transform_.childCount;

            Bounds bounds, temp;
            temp = new Bounds();

            // The first bounds replace the default instead of being merged, so the union does not
            // stretch to the world origin where new Bounds() sits.
            bool init = false;

            for(i = 0; i < childCount; ++i)
            {
                Transform child = transform_.GetChild(i);
                RectTransform rectTransform = child.GetComponent<RectTransform>();

                if(child.name.Equals("A") == true || child.name.Equals("B") == true || child.name.Equals("C") == true)
                {
                    if(name.Equals(child.name) == true)
                    {
                        child.gameObject.SetActive(true);
                        bounds = CalculateBounds(child.gameObject.GetComponent<RectTransform>());

                        if(init == false)
                        {
                            temp = bounds;
                            init = true;
                        }
                        else
                        {
                            temp.Encapsulate(bounds);
                        }
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
                else
                {
                    child.gameObject.SetActive(true);
                    // A non-variant child counts with its own rect size times localScale, centred
                    // on its position with zero depth, so it needs a RectTransform.
                    bounds = new Bounds(child.position, Vector3.Scale(new Vector3(rectTransform.rect.width, rectTransform.rect.height, 0), rectTransform.localScale));

                    if (init == false)
                    {
                        temp = bounds;
                        init = true;
                    }
                    else
                    {
                        temp.Encapsulate(bounds);
                    }
                }
            }

            return temp;
        }

        /// <summary>
        /// Hides every child except the matching variant, including the ICON_CHECKER marker. Inside
        /// that variant, only a first child named ICON stays shown and supplies the bounds; if
        /// there is none, the default zero-size bounds at the origin are returned.
        /// </summary>
        private Bounds SetIconType(Transform transform_, int type_)
        {
            string name = GetName(type_);

            int i, j;
            int childCount = transform_.childCount;
            int eachAChildCount = 0;

            Bounds bounds;
            bounds = new Bounds();

            for (i = 0; i < childCount; ++i)
            {
                Transform child = transform_.GetChild(i);

                if (child.name.Equals("A") == true || child.name.Equals("B") == true || child.name.Equals("C") == true)
                {
                    if (name.Equals(child.name) == true)
                    {
                        child.gameObject.SetActive(true);

                        eachAChildCount = child.transform.childCount;
                        for (j = 0; j < eachAChildCount; ++j)
                        {
                            Transform item = child.transform.GetChild(j);

                            if (j == 0 && item.name.Equals("ICON") == true)
                            {
                                bounds = CalculateBounds(item.gameObject.GetComponent<RectTransform>());
                                item.gameObject.SetActive(true);
                            }
                            else
                            {
                                item.gameObject.SetActive(false);
                                continue;
                            }
                        }
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
                
            }

            return bounds;
        }

        /// <summary>
        /// Starts from a zero-size box at the rect's own position, so that point is always inside
        /// the result. It then merges each direct child's rect scaled by its localScale;
        /// grandchildren and the root's own rect size are not measured.
        /// </summary>
        private Bounds CalculateBounds(RectTransform transform_, float uiScaleFactor = 1)
        {
            Bounds totalBounds = new Bounds(transform_.position, Utils.v3Zero);

            int i;
            int childCount = transform_.childCount;
            for (i = 0; i < childCount; ++i)
            {
                RectTransform childTransform = transform_.GetChild(i).GetComponent<RectTransform>();
                Bounds b = new Bounds(childTransform.position, Vector3.Scale(new Vector3(childTransform.rect.width, childTransform.rect.height, 0), childTransform.localScale));

                totalBounds.Encapsulate(b);
            }

            return totalBounds;
        }

        /// <summary>
        /// Maps variant numbers 1, 2 and 3 to child names A, B and C, and anything else to empty,
        /// which matches no child.
        /// </summary>
        private string GetName(int type_)
        {
            switch(type_)
            {
                case 1:
                    return "A";
                case 2:
                    return "B";
                case 3:
                    return "C";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same key formula as SetFurnitureThumbnail; an unknown key is ignored.
        /// </summary>
        public void DisableFurniture(int episodeID_, int furnitureID_, int type_, bool destroy_)
        {
            int key = KEY_FACTOR_EPISODE * episodeID_ + KEY_FACTOR_FURNITURE * furnitureID_ + type_;

            GameObject furniture;
            if(_thumbnailDic.ContainsKey(key) == true)
            {
                furniture = _thumbnailDic[key];
            }
            else
            {
                return;
            }

            if(destroy_)
            {
                // The key is forgotten too, so a later SetFurnitureThumbnail for it builds a new one.
                Destroy(furniture);
                _thumbnailDic.Remove(key);
            }
            else
            {
                // A hidden thumbnail stays cached and is re-enabled by the next
                // SetFurnitureThumbnail for the same key.
                furniture.SetActive(false);
            }
        }

        /// <summary>
        /// Destroys the given object without touching either dictionary.
        /// </summary>
        public void DestroyFurniture(GameObject furniture_)
        {
            Destroy(furniture_);
        }

        /// <summary>
        /// Only drops the references; the thumbnails themselves are not destroyed, and later
        /// requests build new ones.
        /// </summary>
        public void ClearDic()
        {
            _thumbnailDic.Clear();
            _boundsDic.Clear();
        }
    }
}
