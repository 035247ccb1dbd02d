namespace Assets.Sources.Scripts {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using GoogleMobileAds.Api;
    using UnityEngine;

    public class AdbController : MonoBehaviour {
        private const string _mopub = "mopub_mediation";
        private const string _admob = "admob";
        private const string _millenial = "mopub_mediation_millennial";
        private const string _iad = "iad";
        private const int WaitCountAdb = 2;
        private InterstitialAd _interstitial;
        private readonly List<TypeAdb> _adbs = new List<TypeAdb>();
        private readonly Dictionary<string, Action<string>> _requestInterstitial = new Dictionary<string, Action<string>>();
        private readonly Dictionary<string, Action<string>> _showInterstitial = new Dictionary<string, Action<string>>();
        private readonly List<string> _sortListAds = new List<string>();
        public static AdbController Instance;
        private int _indexMediate;
        private string _currentAdb;
        private int _indexWaiteAdb;
        private bool _started;

        #region UNITY FUNCTIONS

        private void Awake() {
            Instance = this;
            this.Init();
            this.StartCoroutine(this.WaiteStart());
        }

        /// <summary>
        /// Do not show a ads each old of start.
        /// </summary>
        private IEnumerator WaiteStart() {
            yield return new WaitForSeconds(3);
            this._started = true;
        }

        #endregion

        private string FindKeyByName(string nameAdb) {
            foreach (TypeAdb adb in this._adbs) {
                if (adb.NameAdb == nameAdb) {
                    return adb.KeyAdb;
                }
            }
            return string.Empty;
        }

        private void Init() {
            string url = string.Empty;
#if UNITY_ANDROID
             url = "http://www.gamestudio.example/adv/android/slickclimb_100.json";
#else
            url = "http://www.gamestudio.example/adv/ios/slickclimb_100.json";
#endif
            this.StartCoroutine(this.LoadJson(url));
            this._requestInterstitial.Add(_admob, (s) => this.RequestInterstitialAdmob(s));
            this._requestInterstitial.Add(_mopub, (s) => this.RequestInterstitialMopubs(s));
            this._requestInterstitial.Add(_millenial, (s) => this.RequestInterstitialMopubs(s));
            this._showInterstitial.Add(_millenial, (s) => ShowMopubs(s));
            this._showInterstitial.Add(_mopub, (s) => ShowMopubs(s));
            this._showInterstitial.Add(_admob, (s) => ShowAdmob(s));
        }

        private IEnumerator LoadJson(string url) {
            WWW www = new WWW(url);
            yield return www;
            if (www.error == null) {
                this.ParseJson(www.text);
            } else {
                Debug.Log("ERROR: " + www.error);
            }
        }

        private void ParseJson(string jsonString) {
            try {
                var json = new JSONObject(jsonString);

                Dictionary<string, JSONObject> data = new Dictionary<string, JSONObject>();

                for (int i = 0; i < json.list.Count; i++) {
                    if (!data.ContainsKey(json.keys[i])) {
                        data.Add(json.keys[i], json.list[i]);
                    }
                }

                var networkPhone = data["network_phone"];
                for (int i = 0; i < networkPhone.list.Count; i++) {
                    this._sortListAds.Add(networkPhone.list[i].str);
                }

                this.ParseBanners(data["banners"]);
            } catch {
                Debug.Log("Json problem");
            }
        }

        private void ParseBanners(JSONObject obj) {
            try {
                Dictionary<string, JSONObject> data = new Dictionary<string, JSONObject>();
                for (int i = 0; i < obj.list.Count; i++) {
                    if (!data.ContainsKey(obj.keys[i])) {
                        data.Add(obj.keys[i], obj.list[i]);
                    }
                }

                foreach (string typeAdb in this._sortListAds) {
                    if (data.ContainsKey(typeAdb)) {
                        var d = data[typeAdb];
                        for (int i = 0; i < d.list.Count; i++) {
                            try {
#if UNITY_ANDROID
                                if (d.keys[i] == "phone") {
                                    this._adbs.Add(new TypeAdb() { NameAdb = typeAdb, KeyAdb = d.list[i].str });
                                    break;
                                }
#else
                                if (d.keys[i] == "device_iPhone") {
                                    this._adbs.Add(new TypeAdb() { NameAdb = typeAdb, KeyAdb = d.list[i].str });
                                    break;
                                } else if (d.keys[i] == "device_iPad") {
                                    this._adbs.Add(new TypeAdb() { NameAdb = typeAdb, KeyAdb = d.list[i].str });
                                    break;
                                }
#endif
                            } catch {
                                Debug.Log("Incorrect mediate value");
                            }
                        }
                    }
                }
                this.NextMediate();
            } catch {
                Debug.Log("Json problem");
            }
        }

        #region admob

        private void RequestInterstitialAdmob(string keyAdb) {
            this._interstitial = new InterstitialAd(keyAdb);
            AdRequest request = new AdRequest.Builder().Build();
            this._interstitial.LoadAd(request);
            this._interstitial.AdClosed +=
                (sender, e) => {
                    this._interstitial.Destroy();
                    this.NextMediate();
                };
            this._interstitial.AdLoaded +=
                (sender, e) => this._currentAdb = _admob;
            this._interstitial.AdFailedToLoad +=
                (sender, e) => {
                    this.NextMediate();
                };
        }
        #endregion

        #region mopubs

        private void RequestInterstitialMopubs(string keyAdb) {
            MoPub.requestInterstitialAd(keyAdb);
            MoPubManager.onInterstitialLoadedEvent += this.OnInterstitialLoadedEvent;
            MoPubManager.onInterstitialFailedEvent += this.OnInterstitialFailedEvent;
            MoPubManager.onInterstitialDismissedEvent += this.OnInterstitialDismissedEvent;
        }

        private void OnInterstitialLoadedEvent() {
            this._currentAdb = this._adbs[this._indexMediate - 1].NameAdb;
        }
        private void OnInterstitialShownEvent() {
            this.NextMediate();
        }
        private void OnInterstitialFailedEvent() {
            this.NextMediate();
        }
        private void OnInterstitialExpiredEvent() {
        }
        private void OnInterstitialDismissedEvent() {
            this.NextMediate();
        }
        private void OnInterstitialClickedEvent() {
            this.NextMediate();
        }
        #endregion

        private void NextMediate() {
            this._currentAdb = string.Empty;
            MoPubManager.onInterstitialLoadedEvent -= this.OnInterstitialLoadedEvent;
            MoPubManager.onInterstitialFailedEvent -= this.OnInterstitialFailedEvent;
            MoPubManager.onInterstitialShownEvent -= OnInterstitialShownEvent;
            MoPubManager.onInterstitialDismissedEvent -= OnInterstitialDismissedEvent;
            MoPubManager.onInterstitialExpiredEvent -= OnInterstitialExpiredEvent;
            if (this._indexMediate >= this._adbs.Count) {
                return;
            }
            if (this._requestInterstitial.ContainsKey(this._adbs[this._indexMediate].NameAdb)) {
                this._requestInterstitial[this._adbs[this._indexMediate].NameAdb].Invoke(this._adbs[this._indexMediate].KeyAdb);
                this._indexMediate++;
            } else {
                this._indexMediate++;
                this.NextMediate();
            }
        }

        public void ShowInterstitial() {
            if (!this._started) {
                return;
            }
            if (this._indexWaiteAdb < WaitCountAdb) {
                this._indexWaiteAdb++;
                return;
            }
            this._indexWaiteAdb = 0;
            if (string.IsNullOrEmpty(this._currentAdb)) {
                this._indexMediate = 0;
                this.NextMediate();
            } else {
                if (this._showInterstitial.ContainsKey(this._currentAdb)) {
                    this._showInterstitial[this._currentAdb].Invoke(this.FindKeyByName(this._currentAdb));
                    this._indexMediate = 0;
                } else {
                    this.NextMediate();
                }
            }
        }

        private void ShowAdmob(string key) {
            if (this._interstitial.IsLoaded()) {
                this._interstitial.Show();
            }
        }

        private void ShowMopubs(string key) {
            MoPub.showInterstitialAd(key);
        }
    }
}
