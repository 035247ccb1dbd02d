/*
 * A window that registers itself as the controller's current window when shown and hands off to
 * WindowController when hidden; calls made before Init are ignored.
 */
using UnityEngine;

namespace Assets.Sources.Scripts.Window
{
    public class WindowInfo : MonoBehaviour
    {
        public WindowInfo PrevWindow;
        private bool _inited;

        public bool GameScoreWindows;

        public void Init()
        {
            _inited = true;
        }

        /// <summary>
        /// The previous window is hidden with hideByClose true, so its Hide does not call Close and
        /// reopen or shut anything.
        /// </summary>
        public void Show()
        {
            if (!_inited) return;
            if (WindowController.CurrentWindowShow != null)
            {
                WindowController.CurrentWindowShow.Hide(false,true);
            }
            gameObject.SetActive(true);
            WindowController.CurrentWindowShow = this;
            WindowController.Instance.Show();
        }

        public void Hide(bool closeAll = false,bool hideByClose = false)
        {
            if (!_inited) return;
            // Score windows show an interstitial only when hidden while visible.
            if (GameScoreWindows)
                if (AdbController.Instance != null)
                {
                    if (gameObject.activeSelf)
                    {
                        AdbController.Instance.ShowInterstitial();
                    }
                }
            
            gameObject.SetActive(false);
            if (hideByClose) return;
            WindowController.Instance.Close(closeAll);
           
        }

    }
}
