/*
 * Runs web requests on the coroutine of a singleton component, raising OnNetworkReady when a
 * request succeeds and then passing the finished request to the caller's callback. The instance
 * builds its own GameObject on first access, and OnDestroy clears the static reference so the next
 * access creates a new one.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.SimpleLocalization {
    [ExecuteInEditMode]
    public class Downloader : MonoBehaviour {
        private static Downloader _instance;

        public static Downloader Instance {
            get {
                if (_instance == null)
                    _instance = new GameObject("Downloader").AddComponent<Downloader>();

                return _instance;
            }
        }

        /// <summary>
        /// The empty default handler lets the event be raised without a null check.
        /// </summary>
        public static event Action OnNetworkReady = () => { };

        public void OnDestroy() {
            _instance = null;
        }

        public static void Download(string url, Action<WWW> callback) {
            Instance.StartCoroutine(Coroutine(url, callback));
        }

        private static IEnumerator Coroutine(string url, Action<WWW> callback) {
            var www = new WWW(url);

            yield return www;

            if (www.error == null)
                OnNetworkReady();

            callback(www);
        }

        private static string CleanupText(string text) {
            return text.Replace("\n", " ").Replace("\t", null);
        }
    }
}
