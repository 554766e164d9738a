/*
 * Loads the effect AssetBundle once from the platform-specific folder under streaming assets and
 * keeps it in a static field. GetBundle calls InitBundle every time, but loading only happens
 * while no bundle is cached.
 */
using UnityEngine;
using Common.FileIO;

namespace Common.AssetsBundleManager
{
    public class EffectAssetsBundle
    {
        private static AssetBundle bundle;

        public EffectAssetsBundle()
        {

        }

        public static AssetBundle GetBundle()
        {
            InitBundle();

            return bundle;
        }

        public static void InitBundle()
        {
            if (bundle == null)
            {
                string path;
                if (Application.platform == RuntimePlatform.Android)
                {
                    path = FileController.GetInstance().GetStreamingAssetsPath("AssetBundles_Android/effect");
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    path = FileController.GetInstance().GetStreamingAssetsPath("AssetBundles_iPhone/effect");
                }
                else
                {
                    path = FileController.GetInstance().GetStreamingAssetsPath("AssetBundles/effect");
                }
                AssetBundle loadedBundle = AssetBundle.LoadFromFile(path);
                // A failed load caches nothing, so GetBundle returns null and the next call tries
                // to load the file again.
                if (loadedBundle == null)
                {
                    return;
                }
                bundle = loadedBundle;
            }
        }
    }
}
