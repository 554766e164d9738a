/*
 * Serves the setting menu's user name and audio preferences by reading and writing fields of the
 * shared DatacacheController's gameData. A single lazily created instance is returned by
 * GetInstance, which also fills in the data cache whenever it is null, so the accessors rely on
 * that cache being loaded.
 */
using UnityEngine;
using PrepareScene;
using Common.Datacache;
using Common.Tool;

namespace StartScene.SettingMenu
{
    public class DataController
    {
        // Dependency Inject
        public DatacacheController datacache;
        // Instance
        private static DataController instance;

        public DataController() { }

        public static DataController GetInstance()
        {
            if (instance == null)
            {
                instance = new DataController();
            }
            // This is checked on every call, not only on first creation, so a datacache field left
            // null is filled again from the data cache singleton.
            if (instance.datacache == null)
            {
                instance.datacache = DatacacheController.GetInstance();
            }
            return instance;
        }

        public string GetName()
        {
            return datacache.gameData.user.name;
        }

        public void SetUserName(string name)
        {
            datacache.gameData.user.name = name;
        }

        public bool IsMusicOn()
        {
            return datacache.gameData.preference.isMusicOn;
        }

        public bool IsSoundOn()
        {
            return datacache.gameData.preference.isSoundOn;
        }
    }
}
