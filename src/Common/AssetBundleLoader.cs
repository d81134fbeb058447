/*
 * Keeps one persistent loader that downloads asset bundles by URL and version through Unity's
 * cache and remembers them in a dictionary. A URL is stored with a null value as soon as its
 * download starts, so later requests for the same URL wait for that entry to fill instead of
 * downloading again. Each download starts a watchdog that shows a timeout popup and returns to the
 * title scene if the cache is not ready within 60 seconds. A download error does the same through
 * one shared error popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Common {
    public class AssetBundleLoader : MonoBehaviour {
        Dictionary<string, AssetBundle> m_dictCacheBundle = new Dictionary<string, AssetBundle>();
        public static AssetBundleLoader SharedInstance { get; private set; }

        Popup m_popError = null;

        readonly float SEC_TIME_OUT = 60.0f;

        void Awake() {
            // A second instance logs an error and is not made shared or persistent.
            if (null != SharedInstance) {
                Debug.LogError("[AssetBundleLoader] Awake Error!! : すでにインスタンスが存在します.このクラスはシングルトンです.");
                return;
            }

            SharedInstance = this;

            DontDestroyOnLoad(this.gameObject);
        }

        public void AllAssetUnload() {
            foreach (var cache in m_dictCacheBundle) {
                var bundle = cache.Value;
                if (bundle != null) {
                    // Unload(false) frees the bundles but keeps assets already loaded from them.
                    bundle.Unload(false);
                }
            }
            m_dictCacheBundle.Clear();
        }

        public void Download(string url, int version, Action<AssetBundle> didLoad) {
            StartCoroutine(DownloadProc(url, version, didLoad));
        }

        IEnumerator DownloadProc(string url, int version, Action<AssetBundle> didLoad) {
            // A watchdog starts on every call, so several can run at once; each stops as soon as
            // the cache is ready.
            StartCoroutine("CheckCacheReadyTimeout");

            while (!Caching.ready) {
                yield return null;
            }

            if (m_dictCacheBundle.ContainsKey(url)) {
                Debug.Log("[AssetBundleLoader] LOAD_CACHE  URL : " + url);
                // Waits while the coroutine that first requested this URL is still downloading.
                while (m_dictCacheBundle[url] == null) {
                    yield return null;
                }
                didLoad(m_dictCacheBundle[url]);
            } else {
                Debug.Log("[AssetBundleLoader] DOWNLOAD URL : " + url);
                m_dictCacheBundle.Add(url, null);
                using (WWW wwwBundle = WWW.LoadFromCacheOrDownload(url, version)) {
                    while (!wwwBundle.isDone && wwwBundle.error == null) {
                        yield return null;
                    }
                    if (wwwBundle.error != null) {
                        // Only the first failure shows a popup. m_popError is reset after the
                        // title scene loads, so further errors until then add no popups.
                        if (m_popError == null) {
                            Debug.LogError("[AssetBundleLoader] AssetDownloader Error!! AssetDownload Failed. : url=" + url + "/message=" + wwwBundle.error);
                            m_popError = Popup.Show("エラーが発生しました。\nタイトル画面に戻ります。", PopupType.OK);
                            m_popError.OnClickOk += () => {
                                StopAllCoroutines();
                                AllAssetUnload();
                                Caching.CleanCache();
                                SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() => {
                                    CLifeSceneManager.LoadScene("Title");
                                    m_popError = null;
                                });
                            };
                        }                        
                        yield break;
                    }

                    var bundle = wwwBundle.assetBundle;
                    m_dictCacheBundle[url] = bundle;
                    didLoad(bundle);
                }
            }
        }

        IEnumerator CheckCacheReadyTimeout() {
            float startTime = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - startTime < SEC_TIME_OUT) {
                if (Caching.ready) {
                    yield break;
                }

                yield return null;
            }

            Debug.LogWarning("[AssetBundleLoader] CheckCacheReadyTimeout : time out.");
            var p = Popup.Show("通信タイムアウト。\nタイトル画面に戻ります。", PopupType.OK);
            p.OnClickOk += () => {
                SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() => {
                    CLifeSceneManager.LoadScene("Title");
                    Caching.CleanCache();
                });
            };
            // Stops every coroutine on this loader, including any downloads still waiting, once
            // the timeout popup is up.
            StopAllCoroutines();
        }
    }
}
