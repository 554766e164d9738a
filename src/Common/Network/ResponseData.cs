using UnityEngine;

namespace Common.Network
{
    #region Server Response Data Class
    
    // Generic Response Data Class
    [System.Serializable]
    public class ResponseData<T>
    {
        /// <summary>
        /// Status code from the server; the time request treats only 100 as success.
        /// </summary>
        public int Status;
        public T Data;
    }

    // Default Response Data Class
    [System.Serializable]
    public class ResponseStatus
    {
        public int Status;
    }
    #endregion

}
