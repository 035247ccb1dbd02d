/*
 * Manages one chain of modal windows. WindowInfo.Show stores the visible window in the static
 * CurrentWindowShow and opens the shared MainWindow and LockCollider through Instance. Closing a
 * window returns to its PrevWindow if it has one; otherwise it hides the main window and lock
 * collider. Escape closes the current window, or, when none is visible, quits only on a second
 * press within two seconds. FinalWindow switches the score display between a normal and a record
 * layout.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Assets.Sources.Scripts;

namespace Assets.Sources.Scripts.Window
{
    public class FinalWindow : MonoBehaviour
    {
        public WindowInfo FinalWindowContainer;
        public GameObject Score;
        public GameObject ScoreRecord;
        public GameObject ScoreRecordValue;

        /// <summary>
        /// A record hides both Score and ScoreRecordValue and shows ScoreRecord; a normal result
        /// does the reverse.
        /// </summary>
        public void ShowScore(bool record = false)
        {
            if (record)
            {
                Score.SetActive(false);
                ScoreRecord.SetActive(true);
                ScoreRecordValue.SetActive(false); 
            }
            else
            {
                Score.SetActive(true);
                ScoreRecord.SetActive(false);
                ScoreRecordValue.SetActive(true);
            }
        }


    }

    public class WindowController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; WindowInfo.Show and Hide call through it, so no window may open or hide
        /// before this Awake runs.
        /// </summary>
        public static WindowController Instance;
        public static WindowInfo CurrentWindowShow;
        public GameObject MainWindow;
        public GameObject LockCollider;
        public List<WindowInfo> WindowsInfo = new List<WindowInfo>();

        private bool exitForBack;
        private IEnumerator _waiteDoubleBack;

        /// <summary>
        /// Instance is assigned first because each Hide(false, false) below calls Close through it;
        /// with no current window, Close then hides MainWindow.
        /// </summary>
        public virtual void Awake()
        {
            Instance = this;
            CurrentWindowShow = null;
            foreach (var windowInfo in WindowsInfo)
            {
                windowInfo.Init();
                windowInfo.Hide(false, false);
            }
            LockCollider.SetActive(false);
        }

        public void Show()
        {
            MainWindow.SetActive(true);
            LockCollider.SetActive(true);
        }

        /// <summary>
        /// Hide with hideByClose false goes on to Close, so either the previous window opens or the
        /// main window is hidden.
        /// </summary>
        public void CloseOnlyEditor()
        {
            if (CurrentWindowShow != null)
            {
                CurrentWindowShow.Hide(false, false);
            }
        }

        /// <summary>
        /// closeAll skips PrevWindow and hides everything.
        /// </summary>
        public void Close(bool closeAll = false)
        {
            if (closeAll)
            {
                MainWindow.SetActive(false);
                LockCollider.SetActive(false);
                return;
            }

            bool opened = OpenPrevWindow();
            if (!opened)
            {
                MainWindow.SetActive(false);
                LockCollider.SetActive(false);
            }
        }

        /// <summary>
        /// Showing PrevWindow makes it the current window through WindowInfo.Show.
        /// </summary>
        private bool OpenPrevWindow()
        {
            if (CurrentWindowShow == null) return false;
            if (CurrentWindowShow.PrevWindow != null)
            {
                CurrentWindowShow.PrevWindow.Show();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The first press arms a two-second window, restarting any one already running; a press
        /// within it quits.
        /// </summary>
        private void AppQuit()
        {
            if (exitForBack)
            {
                Application.Quit();
            }
            else
            {
                if (_waiteDoubleBack != null)
                {
                    StopCoroutine(_waiteDoubleBack);
                }
                _waiteDoubleBack = WaiteDoubleBack();
                StartCoroutine(_waiteDoubleBack);
            }
        }

        private IEnumerator WaiteDoubleBack()
        {
            exitForBack = true;
            yield return new WaitForSeconds(2f);
            exitForBack = false;
        }

        /// <summary>
        /// CurrentWindowShow is not cleared on hide, so activeSelf decides whether it still counts.
        /// </summary>
        public bool WindowIsActive()
        {
            if (CurrentWindowShow == null || !CurrentWindowShow.gameObject.activeSelf)
            {
                return false;
            }
            return true;
        }

        public virtual void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (!WindowIsActive())
                {
                    AppQuit();
                }
                else
                {
                    CloseOnlyEditor();
                }
            }
        }
    }
}
