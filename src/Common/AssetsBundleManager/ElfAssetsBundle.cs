/*
 * Loads the elf AssetBundle once from the platform-specific folder under streaming assets and
 * caches it statically. GetBundle triggers the load whenever nothing is cached yet.
 */
using UnityEngine;
using Common.FileIO;

namespace Common.AssetsBundleManager
{
    public class ElfAssetsBundle
    {
        private static AssetBundle bundle;

        public ElfAssetsBundle()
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
                    path = FileController.GetInstance().GetStreamingAssetsPath("AssetBundles_Android/elf");
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    path = FileController.GetInstance().GetStreamingAssetsPath("AssetBundles_iPhone/elf");
                }
                else
                {
                    path = FileController.GetInstance().GetStreamingAssetsPath("AssetBundles/elf");
                }
                AssetBundle loadedBundle = AssetBundle.LoadFromFile(path);
                // A failed load stores nothing, so GetBundle returns null and later calls retry
                // the load.
                if (loadedBundle == null)
                {
                    return;
                }
                bundle = loadedBundle;
            }
        }
    }
}
