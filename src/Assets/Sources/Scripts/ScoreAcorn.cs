using Assets.Sources.Scripts.Controll;
using UnityEngine;

namespace Assets.Sources.Scripts
{
    /// <summary>
    /// The acorn icon beside the score: full when an acorn is collected, else empty.
    /// </summary>
    public class ScoreAcorn : MonoBehaviour
    {
        public UITexture AcornTexture;
        public string PathFull;
        public string PathEmpty;

        public void Show(bool collected)
        {
            var texture = Resources.Load(MainController.Instance.PathSufix + (collected ? PathFull : PathEmpty)) as Texture;
            AcornTexture.mainTexture = texture;
            AcornTexture.width = texture.width;
            AcornTexture.height = texture.height;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
