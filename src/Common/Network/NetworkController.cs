/*
 * Wraps Unity web requests in coroutines that write their outcome into a caller-supplied
 * ResponseData, since an iterator cannot return a value. Callers get the shared instance from
 * GetIntance, run a method as a coroutine, then read dist.Status and dist.Data when it finishes.
 * CheckNet and CheckNetByBackupHost only probe whether a configured host is reachable. Get and
 * Post call the API host, retry after a network error and map HTTP and parse failures to status
 * codes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Base;
using Common.Api;

namespace Common.Network
{
	public class NetworkController
	{
		private static NetworkController instance;

		/// <summary>
		/// Total attempts per request, not extra retries: with 2, a request gets one retry after a
		/// one-second real-time pause.
		/// </summary>
		private int maxTryTimes = 2;

		/// <summary>
		/// Creates the instance on the first call; every later call returns that same object.
		/// </summary>
		public static NetworkController GetIntance()
		{
			if (instance == null)
			{
				instance = new NetworkController();
			}
			return instance;
		}

		public IEnumerator CheckNet(ResponseData<object> dist)
		{
			string checkNetHost = Config.GetCheckNetHost01();
			// The int cast happens before the modulo, so r steps through 0 to 3 as whole seconds
			// pass; at Time.time 9.7, 9 % 4 gives 1 and the second host is probed.
			int r = (int)Time.time % 4;
			if (r == 0)
				checkNetHost = Config.GetCheckNetHost01();
			else if (r == 1)
				checkNetHost = Config.GetCheckNetHost02();
			else if (r == 2)
				checkNetHost = Config.GetCheckNetHost03();
			else if (r == 3)
				checkNetHost = Config.GetCheckNetHost04();
			UnityWebRequest www = UnityWebRequest.Get(checkNetHost);
			www.timeout = 5;
			yield return www.SendWebRequest();
			if (www.isNetworkError && !www.isHttpError)
			{
				dist.Status = (int)NetworkErrorStatus.NetWorkError;
			}
			else
			{
				dist.Status = (int)ApiStatus.OK;
			}
		}

		public IEnumerator CheckNetByBackupHost(ResponseData<object> dist)
		{
			string checkNetHost = Config.GetCheckNetBackupHost();

			UnityWebRequest www = UnityWebRequest.Get(checkNetHost);
			www.timeout = 5;
			yield return www.SendWebRequest();
			if (www.isNetworkError)
			{
				dist.Status = (int)NetworkErrorStatus.NetWorkError;
			}
			else
			{
				dist.Status = (int)ApiStatus.OK;
			}
		}

		public IEnumerator Get<T>(string apiPath, ResponseData<T> dist, int timeout = 5)
		{
			int tryTimes = 0;
			string host = Config.GetApiHost();

			while (true)
			{
				UnityWebRequest www = UnityWebRequest.Get(host + apiPath);
				www.timeout = timeout;

				yield return www.SendWebRequest();

				Debug.Log("get-www.error " + www.error);
				Debug.Log("get-www.isHttpError " + www.isHttpError);
				Debug.Log("get-www.isNetworkError " + www.isNetworkError);

				// A network error is the only case that retries; HTTP errors go to the else branch
				// and end the loop.
				if (www.isNetworkError)
				{
					tryTimes++;
					if (tryTimes >= maxTryTimes)
					{
						dist.Status = (int)NetworkErrorStatus.NetWorkError;
						dist.Data = default(T);
						break;
					}
					yield return new WaitForSecondsRealtime(1);
				}
				else
				{
					string type = www.GetResponseHeader("Content-Type");
					Debug.Log("get-Type " + type);
					// An HTTP error whose body is declared as UTF-8 JSON is still parsed below, so
					// server error payloads reach the caller; any other content type becomes
					// SystemError.
					if (www.isHttpError && type != "application/json; charset=utf-8")
					{
						dist.Status = (int)ApiStatus.SystemError;
						dist.Data = default(T);
						break;
					}
					else
					{
						ResponseData<T> resp = JsonUtility.FromJson<ResponseData<T>>(www.downloadHandler.text);
						// JsonUtility leaves Status at 0 when the body has no matching field, so 0
						// is read as a body that does not fit ResponseData.
						if (resp.Status == 0)
						{
							dist.Status = (int)NetworkErrorStatus.DataFormatNoMatch;
							dist.Data = default(T);
							break;
						}
						dist.Data = resp.Data;
						dist.Status =resp.Status;
						break;
					}
				}
			}
		}

		public IEnumerator Post<T>(string apiPath, WWWForm form, ResponseData<T> dist, int timeout = 5)
		{
			int tryTimes = 0;
			string host = Config.GetApiHost();
			while (true)
			{
				UnityWebRequest www = UnityWebRequest.Post(host + apiPath, form);
				// Sends the form body with a fixed length instead of chunked encoding.
				www.chunkedTransfer = false;
				www.timeout = timeout;

				yield return www.SendWebRequest();

				Debug.Log("post-www.error " + www.error);
				Debug.Log("post-www.isHttpError " + www.isHttpError);
				Debug.Log("post-www.isNetworkError " + www.isNetworkError);

				if (www.isNetworkError)
				{
					tryTimes++;
					if (tryTimes == maxTryTimes)
					{
						dist.Status = (int)NetworkErrorStatus.NetWorkError;
						dist.Data = default(T);
						break;
					}
					yield return new WaitForSecondsRealtime(1);
				}
				else
				{
					string type = www.GetResponseHeader("Content-Type");
					Debug.Log("post-type " + type);
					if (www.isHttpError && type != "application/json; charset=utf-8")
					{
						dist.Status = (int)ApiStatus.SystemError;
						dist.Data = default(T);
						break;
					}
					else
					{
						ResponseData<T> resp = JsonUtility.FromJson<ResponseData<T>>(www.downloadHandler.text);
						if (resp.Status == 0)
						{
							dist.Status = (int)NetworkErrorStatus.DataFormatNoMatch;
							dist.Data = default(T);
							break;
						}
						dist.Data = resp.Data;
						dist.Status = resp.Status;
						break;
					}
				}
			}
		}
	}
}
