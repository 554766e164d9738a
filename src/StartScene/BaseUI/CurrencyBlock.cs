using UnityEngine;
using UnityEngine.UI;
using Common.Datacache;

namespace StartScene.BaseUI
{
    /// <summary>
    /// The top bar's gold and diamond counts, read from the data cache.
    /// </summary>
    [System.Serializable]
    public class CurrencyBlock
    {
        public GameObject goldText;
        public GameObject diamondText;

        public void RefreshGold()
        {
            goldText.GetComponent<Text>().text = DatacacheController.GetInstance().GetGold().ToString();
        }

        public void RefreshDiamond()
        {
            diamondText.GetComponent<Text>().text = DatacacheController.GetInstance().GetDiamond().ToString();
        }
    }
}
