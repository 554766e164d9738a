/*
 * Lazily created singleton that reads and writes the user name in the shared DatacacheController's
 * game data. GetInstance fetches the datacache again whenever the public field is null.
 */
using UnityEngine;
using Common.Datacache;

namespace StartScene.NameMenu
{
    public class DataController
    {
        public DatacacheController datacache;
        private static DataController instance;
        public static DataController GetInstance()
        {
            if(instance == null)
            {
                instance = new DataController();
            }
            if(instance.datacache == null)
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
    }
}
