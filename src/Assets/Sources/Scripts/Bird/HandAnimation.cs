/*
 * Cycles a UITexture through three bird frames, 0.07 s each, so one wing loop takes 0.21 s. The
 * textures are loaded once, on the first Init or Fly, using the controller's path prefix. Fly
 * starts the loop only when none is running. StopAnimation stops the loop and clears its handle so
 * the next Fly starts a new one, and the frame showing at that moment stays on screen.
 */
using UnityEngine;
using System.Collections;

namespace Assets.Sources.Scripts.Bird
{
    public class HandAnimation : MonoBehaviour
    {

        public UITexture BirdHand;

        IEnumerator _animation;
        private Texture Bird1;
        private Texture Bird2;
        private Texture Bird3;
        private bool _inited;

        public void Init()
        {
            if (_inited)
            {
                return;
            }
            // Set before loading, so every later Init or Fly skips the load.
            _inited = true;
            LoadTexture();
        }

        void LoadTexture()
        {
            string sufix = Controll.MainController.Instance.PathSufix;
            Bird1 = Resources.Load(sufix + "4_GAME/Engine/Elements/Bird/Bird1") as Texture;
            Bird2 = Resources.Load(sufix + "4_GAME/Engine/Elements/Bird/Bird2") as Texture;
            Bird3 = Resources.Load(sufix + "4_GAME/Engine/Elements/Bird/Bird3") as Texture;
            // The widget is sized from the first frame only; the other two frames are drawn at
            // that size.
            BirdHand.width = Bird1.width;
            BirdHand.height = Bird1.height;
            BirdHand.mainTexture = Bird1;
        }


        public void Fly()
        {
            if (!_inited)
            {
                Init();
            }
            // Calling Fly again while the loop runs does not restart it.
            if (_animation == null)
            {
                _animation = FlapItsWings();
                StartCoroutine(_animation);
            }
        }

        public void StopAnimation()
        {
            if (_animation != null)
            {
                StopCoroutine(_animation);
                _animation = null;
            }
        }
        IEnumerator FlapItsWings()
        {
            while (true)
            {
                BirdHand.mainTexture = Bird1;
                yield return new WaitForSeconds(0.07f);

                BirdHand.mainTexture = Bird2;
                yield return new WaitForSeconds(0.07f);

                BirdHand.mainTexture = Bird3;
                yield return new WaitForSeconds(0.07f);
            }
        }
    }
}
