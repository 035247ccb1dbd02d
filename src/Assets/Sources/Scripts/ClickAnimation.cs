/*
 * Plays a one-shot frame sequence: it activates its object, shows each texture listed in Paths for
 * 0.05 s, then hides the texture and deactivates the object. For example, four paths give four
 * frames over about 0.2 s, and the fifth pass ends the sequence.
 */
using UnityEngine;
using System.Collections;
using Assets.Sources.Scripts.Controll;

namespace Assets.Sources.Scripts
{
    public class ClickAnimation : MonoBehaviour
    {

        public UITexture TextureClick;
        public string[] Paths;

        public void PlayClick()
        {
            gameObject.SetActive(true);
            StartCoroutine(ClickAnimationIe());
        }

        IEnumerator ClickAnimationIe()
        {
            int index = 0;
            while (true)
            {
                // A null or empty Paths ends the sequence on the first pass and deactivates the
                // object at once.
                if (Paths != null && Paths.Length > index)
                {
                    SetTexture(index);
                    index++;
                }
                else
                {
                    TextureClick.enabled = false;
                    gameObject.SetActive(false);
                    break;
                }
                yield return new WaitForSeconds(0.05f);
            }
        }

        void SetTexture(int index)
        {
            Texture texture = Resources.Load(MainController.Instance.PathSufix + Paths[index]) as Texture;
            // A path that fails to load is skipped, and the previous frame stays visible for that
            // step.
            if (texture != null)
            {
                TextureClick.mainTexture = texture;
                TextureClick.height = texture.height;
                TextureClick.width = texture.width;
                TextureClick.enabled = true;
            }
        }
    }
}
