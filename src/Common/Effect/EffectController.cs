/*
 * Instantiates effect prefabs loaded from the effect asset bundle and parents them under a
 * configured scene object.
 */
using UnityEngine;
using Common.AssetsBundleManager;

namespace Common.Effect
{
    public class EffectController : MonoBehaviour
    {
        private static string dir = "Assets/BallBear/Prefab/Common/Effect/";
        public GameObject defaultParent;
        public static EffectController GetInstance()
        {
            // Searches the scene on every call and returns null when no EffectController is
            // present.
            return FindObjectOfType<EffectController>();
        }

        /// <summary>
        /// 取得特效物
        /// </summary>
        /// <param name="name">特效物件名</param>
        public GameObject GetEffect(string name)
        {   
            // A name that matches no asset makes LoadAsset return null, and the method then
            // returns null without instantiating anything.
            GameObject prefab = EffectAssetsBundle.GetBundle().LoadAsset<GameObject>(dir+name+".prefab");
            if(prefab == null)
            {
                return null;
            }
            GameObject effectGo = Instantiate(prefab);
            // worldPositionStays false keeps the prefab's local transform values relative to
            // defaultParent.
            effectGo.transform.SetParent(defaultParent.transform, false);
            return effectGo;
        }
    }
}
