/*
 * Toggles the sound-effects setting. The shared static State is read lazily from PlayerPrefs,
 * defaulting to on, is flipped on each click and is saved as 1 or 0. After each change, the
 * button's texture and collider are swapped between the enabled and disabled images. Every LoadBg,
 * including the one in Start, also calls the controller's FxToogle.
 */
using UnityEngine;

namespace Assets.Sources.Scripts.Controll
{
    public class FxControll : MonoBehaviour
    {
        const string KeyFx = "key_Fx";
        /// <summary>
        /// Static, so all instances and every GetValue caller share one value; it stays null until
        /// it is first read.
        /// </summary>
        public static bool? State;

        public int Depth;
        public string PathEnabled;
        public string PathDisabled;

        private UITexture _texture;
        private BoxCollider _collider;

        void Awake()
        {
            _texture = gameObject.GetComponent<UITexture>();
            if (_texture == null)
            {
                _texture = gameObject.AddComponent<UITexture>();
            }
            _texture.depth = Depth;

            _collider = gameObject.GetComponent<BoxCollider>();
            if (_collider == null)
            {
                _collider = gameObject.AddComponent<BoxCollider>();
            }

            // GetValue already fills State, and this assignment stores the same value again.
            State = GetValue();
        }

        public void Start()
        {
            LoadBg();
        }

        void SaveValue()
        {
            int value = State.Value ? 1 : 0;
            PlayerPrefs.SetInt(KeyFx, value);
            // PlayerPrefs.Save writes the change to disk at once rather than waiting for the
            // application to quit.
            PlayerPrefs.Save();
        }

        void OnClick()
        {
            // Awake has already set State, so the negation works on a real value; a null State
            // would stay null.
            State = !State;
            SaveValue();
            LoadBg();
        }


        void LoadBg()
        {
            if (_texture != null)
            {
                string path = State.Value ? PathEnabled : PathDisabled;
                path = MainController.Instance.PathSufix + path;
                Texture texture = Resources.Load(path) as Texture;
                _texture.mainTexture = texture;
                _texture.height = texture.height;
                _texture.width = texture.width;

                // The collider matches the texture's pixel size, with depth 0.
                _collider.size = new Vector3(_texture.width, _texture.height);
            }

            MainController.Instance.SoundFxContoll.FxToogle();
        }

        public static bool GetValue()
        {
            if (State == null)
            {
                // Any stored value other than 1 counts as off.
                State = PlayerPrefs.GetInt(KeyFx, 1) == 1;
            }

            return State.Value;
        }
    }
}
