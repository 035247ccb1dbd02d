/*
 * Stores the screen size in SizeScreenConfigurator on wake, then loads "MainScene" asynchronously
 * while a texture fill shows the progress.
 */
using System.Collections;
using UnityEngine;
using Assets.Sources.Scripts.Window;

namespace Assets.Sources.Scripts.Loaging
{
    public class LoadingPage : WindowController
    {
        public UITexture LoaderProgres;

        public override void Awake()
        {
            Vector2 screenInfo = new Vector2(Screen.width, Screen.height);

            SizeScreenConfigurator.SetScreenInfo(screenInfo);

            StartCoroutine(LoadLevel());
        }

        IEnumerator LoadLevel()
        {
            var async = Application.LoadLevelAsync("MainScene");
            // The fill follows async.progress each frame until loading reports done.
            while (!async.isDone)
            {
                ProgresLoading(async.progress);
                yield return null;
            }
        }

        void ProgresLoading(float progresLoading)
        {
            LoaderProgres.fillAmount = progresLoading;
        }

    }
}
