/*
 * Builds platform-specific file paths and reads and writes JSON text, encrypting what goes to
 * persistent storage. Init must run first because every path method reads the Application paths
 * and platform it caches. Writes are queued through a coroutine that runs the encrypt-and-write
 * step on one background thread at a time, after waiting for or aborting the previous writer.
 * Persistent reads decrypt with the same key the writer encrypts with. On Android, StreamingAssets
 * can only be read through the UnityWebRequest coroutine.
 */
namespace Common.FileIO {
	using Common.Cipher;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Threading;
	using UnityEngine;
	using UnityEngine.Networking;

	// 檔案控制器
	public class FileController : MonoBehaviour {

		/// <summary>
		/// Holds the most recently started writer thread. Each write replaces it, and
		/// OnApplicationQuit aborts it.
		/// </summary>
		private Thread writingThread;
		private string streamingAssetsPath;
		private string persistentDataPath;
		private string dataPath;
		private RuntimePlatform platform;

		// 初始化
		public void Init() {
			// These values are cached on the main thread so that the writer thread can build paths
			// from them, since Unity's Application API is meant for the main thread.
			streamingAssetsPath = Application.streamingAssetsPath;
			dataPath = Application.dataPath;
			persistentDataPath = Application.persistentDataPath;
			platform = Application.platform;
		}

		// 取得此裝置實體
		public static FileController GetInstance() {
			return FindObjectOfType<FileController>();
		}

		//取得StreamingAssets的路徑
		public string GetStreamingAssetsPath(string fileName) {
			string path = streamingAssetsPath;
			// On iOS, StreamingAssets sits under dataPath/Raw. On Android it is a jar URL inside
			// the package, which File methods cannot open.
			if (platform == RuntimePlatform.IPhonePlayer) {
				path = dataPath + "/Raw";
			}

			if (platform == RuntimePlatform.Android) {
				path = "jar:file://" + dataPath + "!/assets/";
			}
			return Path.Combine(path, fileName);
		}

		//取得PersistentData的路徑
		public string GetPersistentDataPath(string fileName) {
			string path = streamingAssetsPath;
			// Only iOS and Android use persistentDataPath. Every other platform, the editor
			// included, reads and writes under the StreamingAssets folder.
			if (platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.Android) {
				path = persistentDataPath;
			}
			return Path.Combine(path, fileName);
		}

		// 檢查檔案是否存在
		public bool CheckFileExist(string pathToFile) {
			if (File.Exists(pathToFile)) {
				return true;
			}
			return false;
		}

		//讀取StreamingAssets中的json檔
		//IOS與PC版所使用
		public string LoadJsonFromStreamingAssets(string fileName) {
			string filePath = GetStreamingAssetsPath(fileName);
			string dataAsJson = string.Empty;
			// Android gets an empty string here, and callers there must use
			// LoadJsonFromStreamingAssetsWithAndroid instead.
			if (platform == RuntimePlatform.Android) {
				return string.Empty;
			}
			dataAsJson = File.ReadAllText(filePath);
			return dataAsJson;
		}

		//讀取StreamingAssets中的json檔
		//安裝在Android專用
		public IEnumerator LoadJsonFromStreamingAssetsWithAndroid<T>(string fileName, T resp) {
			// On other platforms this returns at once and leaves resp unchanged.
			if (platform != RuntimePlatform.Android) {
				yield break;
			}
			string filePath = GetStreamingAssetsPath(fileName);
			UnityWebRequest www = UnityWebRequest.Get(filePath);
			yield return www.SendWebRequest();
			// The response text is read once the request has finished.
			string dataAsJson = www.downloadHandler.text;
			// The parsed values are written into the caller's resp.
			JsonUtility.FromJsonOverwrite(dataAsJson, resp);
		}

		//讀取PersistentData中的json檔
		public string LoadJsonFromPersistentData(string fileName) {
			string filePath = GetPersistentDataPath(fileName);
			// A missing file returns an empty string without attempting to decrypt.
			if (File.Exists(filePath)) {
				string dataAsJson = File.ReadAllText(filePath);
				// This key must match the one used by WriteJsonToPersistentDataByThread, or the
				// stored text cannot be read back.
				string dataAsContent = StringCipher.GetInstance().Decrypt(dataAsJson, "FILE_CIPHER_KEY_PLACEHOLDER");
				return dataAsContent;
			}
			return string.Empty;

		}

		//檢查寫入的執行緒是否存在
		public bool IsWritingThreadActive() {
			if (this.writingThread == null) {
				return false;
			}
			return this.writingThread.IsAlive;
		}

		//把json檔內容寫入PersistentData中的json檔
		public void WriteJsonToPersistentData(string fileName, string content) {
			// Returns before the file is written. Use IsWritingThreadActive to check whether a
			// write is still in progress.
			StartCoroutine(WriteJsonToPersistentDataByCoroutine(fileName, content));
		}

		//把json檔內容寫入PersistentData中的json檔 by Coroutine
		public IEnumerator WriteJsonToPersistentDataByCoroutine(string fileName, string content) {
			//檢查寫入的執行緒是否存在
			if (this.writingThread == null) {
				//宣告寫入時執行緒
				this.writingThread = new Thread(() => {
					WriteJsonToPersistentDataByThread(fileName, content);
					Debug.Log("thread end");
				});

				//開始寫入
				this.writingThread.Start();
			}
			else {
				// The loop polls every 0.5 s of scaled time. After 21 polls (about 10.5 s) it
				// aborts the old thread, waits 0.5 s more and moves on. While Time.timeScale is 0,
				// this wait does not advance.
				int aliveTimes = 0;
				while (this.writingThread.IsAlive) {
					if (aliveTimes > 20) {
						this.writingThread.Abort();
						yield return new WaitForSeconds(0.5f);
						break;
					}
					aliveTimes++;
					Debug.Log("thread still alive : " + aliveTimes);
					yield return new WaitForSeconds(0.5f);
				}
				//建立新的Thread
				this.writingThread = new Thread(() => {
					WriteJsonToPersistentDataByThread(fileName, content);
					Debug.Log("thread end");
				});
				//寫入
				this.writingThread.Start();
			}
			yield break;
		}

		//把json檔內容寫入PersistentData中的json檔 by Thread
		public void WriteJsonToPersistentDataByThread(string fileName, string content) {
			// Encrypts first, so only the encrypted text ever reaches the disk.
			string encryptString = StringCipher.GetInstance().Encrypt(content, "FILE_CIPHER_KEY_PLACEHOLDER");
			string path = GetPersistentDataPath(fileName);
			// An existing file is overwritten with the encrypted text as it is.
			if (File.Exists(path)) {
				File.WriteAllText(path, encryptString);
			}
			else {
				// For a new file, any missing directory is created first. WriteLine then adds a
				// line terminator after the text.
				string directoryName = System.IO.Path.GetDirectoryName(path);
				if (!System.IO.Directory.Exists(directoryName)) {
					System.IO.Directory.CreateDirectory(directoryName);
				}
				StreamWriter writer = File.CreateText(path);
				writer.WriteLine(encryptString);
				writer.Close();
			}
		}

		//從PersistentData移除json檔
		public void RemoveFileFromPersistentData(string fileName) {
			Debug.Log("RemoveFileFromPersistentData");
			string path = GetPersistentDataPath(fileName);
			if (File.Exists(path)) {
				Debug.Log("Remove finish");
				File.Delete(path);
			}
		}

		// Called when the application is exiting.
		void OnApplicationQuit() {
			// Stop the embedded thread, cleanup, etc.
			Debug.Log("Abort thread");
			// Nothing to stop if no write has been started yet.
			if (this.writingThread == null) {
				return;
			}
			this.writingThread.Abort();
			if (this.writingThread.IsAlive) {
				Debug.Log("thread alive after abort ");
			}
		}

	}
}
