/*
 * Lazily created singleton that fetches Unix time from the server in a coroutine. On a non-OK
 * status it shows the error menu with a retry callback and stops. On success it closes the menu
 * and stores the server time together with the unscaled game time, but GetNow returns the device's
 * UTC clock through GetLocalNow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Common.Api;
using Common.Network;
using Common.Error;

namespace Common.ServerTime
{
    public class ServerTimeController
    {
        int offest, now;

        private static ServerTimeController instance;

        public static ServerTimeController GetInstance()
        {
            if(instance == null)
            {
                instance = new ServerTimeController();
            }
            return instance;
        }

        public IEnumerator LoadNowFromServer(ErrorMenu errorMenu, MonoBehaviour caller, RetryFunction retryCallback)
        {
            ResponseData<GetTimeUnixData> resp = new ResponseData<GetTimeUnixData>();

            // The yield waits for the request coroutine to fill resp before its Status is read.
            yield return ApiRequst.GetInstance().GetTimeUnix(resp);

            if(resp.Status != (int)ApiStatus.OK)
            {
                errorMenu.ShowError(resp.Status, caller, retryCallback);

                yield break;
            }

            if (errorMenu.IsActive())
            {
                errorMenu.CloseError();
            }

            now = resp.Data.Unix;
            offest = (int)Time.unscaledTime;
            errorMenu.errorOccur = false;
        }

        public int GetNow()
        {
            return GetLocalNow();
        }

        public int GetLocalNow()
        {
            DateTime since = new DateTime(1970, 1, 1);
            DateTime now = DateTime.UtcNow;
            // Convert.ToInt32 rounds to the nearest whole second, with ties going to even, instead
            // of truncating: 10.5 s becomes 10 and 11.5 s becomes 12.
            return Convert.ToInt32((now - since).TotalSeconds);
        }
    }
}
