/*
 * Drives a bird element with two behaviours: a tappable body that briefly swaps texture and shows
 * feathers when pressed, and a six-second flight across the screen along a sine-shaped path. Init
 * must run before use; it attaches the collider, prepares the hand, loads textures and subscribes
 * to the button. BirdFly sets ElementUsed, and the flight Storyboard's Completed handler clears
 * it, so callers can tell while the bird is busy.
 */
namespace Assets.Sources.Scripts.Bird {
    using System;
    using System.Collections;
    using Assets.Sources.Scripts.Controll;
    using UnityEngine;
    using Random = System.Random;

    public class BirdAnimation : MonoBehaviour {
        public bool ElementUsed;
        public UITexture BirdBody;
        public HandAnimation BirdHand;
        public GameObject BirdFeathers;
        public Action BirdClick;
        public PressedButton BirdButton;

        private BoxCollider _birdCollider;
        private readonly Random _random = new Random();
        private Texture BirdTouch;
        private Texture Bird0;

        private Storyboard _animatinFly;

        public void Init() {
            this._birdCollider = this.BirdBody.gameObject.GetComponent<BoxCollider>();
            if (this._birdCollider == null) {
                this._birdCollider = this.BirdBody.gameObject.AddComponent<BoxCollider>();
            }

            this.BirdHand.Init();
            this.LoadTextures();
            this.BirdButton.OnPressEvent += this.BirdPressed;
        }

        private void LoadTextures() {
            string sufix = MainController.Instance.PathSufix;

            this.BirdTouch = Resources.Load(sufix + "4_GAME/Engine/Elements/Bird/BirdTouch") as Texture;
            this.Bird0 = Resources.Load(sufix + "4_GAME/Engine/Elements/Bird/Bird0") as Texture;

            this.BirdBody.mainTexture = this.Bird0;
            this.BirdBody.width = this.Bird0.width;
            this.BirdBody.height = this.Bird0.height;
        }

        private void BirdPressed() {
            MainController.Instance.SoundFxContoll.PlayBird();
            this.BirdFeathers.SetActive(true);
            // Disabling the collider blocks repeated presses until BirdClicked re-enables it about
            // 3.2 seconds later (0.2 s plus 3 s).
            this._birdCollider.enabled = false;
            this.BirdBody.mainTexture = this.BirdTouch;
            this.StartCoroutine(this.BirdClicked());
            // BirdClick runs right away, before the coroutine's first wait finishes.
            if (this.BirdClick != null) {
                this.BirdClick();
            }
        }

        private IEnumerator BirdClicked() {
            yield return new WaitForSeconds(0.2f);
            this.BirdBody.mainTexture = this.Bird0;

            yield return new WaitForSeconds(3);
            this._birdCollider.enabled = true;
            this.BirdFeathers.SetActive(false);
        }

        public void BirdFly() {
            this.BirdFly(Vector3.zero);
        }

        /// <summary>
        /// With no direction given, fromEgg is ignored and the bird crosses between x = -1.2 and x
        /// = 1.2, with Next(0, 2) returning 0 or 1 to pick the side; with a direction, the flight
        /// starts at fromEgg and ends at the chosen edge.
        /// </summary>
        public void BirdFly(Vector3 fromEgg, bool? directionRight = null) {
            this.ElementUsed = true;
            this.BirdBody.mainTexture = this.Bird0;
            var left = new Vector3(-1.2f, 0, 0);
            var right = new Vector3(1.2f, 0, 0);
            if (directionRight == null) {
                directionRight = this._random.Next(0, 2) == 1;
                if (directionRight.Value) {
                    this.AnimationFly(left, right);
                } else {
                    this.AnimationFly(right, left);
                }
            } else {
                if (directionRight.Value) {
                    this.AnimationFly(fromEgg, right);
                } else {
                    this.AnimationFly(fromEgg, left);
                }
            }
        }

        private void AnimationFly(Vector3 from, Vector3 to) {
            // Only one flight runs at a time: any previous Storyboard is destroyed before a new
            // one is added.
            if (this._animatinFly != null) {
                UnityEngine.Object.Destroy(this._animatinFly);
            }

            this._animatinFly = this.gameObject.AddComponent<Storyboard>();
            this.gameObject.transform.position = from;
            this.BirdHand.Fly();
            var animation = new Vector3Animation {
                Duration = TimeSpan.FromMilliseconds(6000),
                From = from,
                To = to,
                BeginTime = TimeSpan.FromMilliseconds(0)
            };
            animation.EasingFunction = new Linear();
            // With the Linear function, EaseIn returns progress unchanged, so motion along x is
            // uniform over the 6000 ms.
            animation.EasingFunction.EasingMode = EasingMode.EaseIn;
            animation.Tick += value => {
                this.transform.position = this.CalculatePosition((Vector3)value);
            };
            this._animatinFly.Completed += (o, e) => {
                this.ElementUsed = false;
                this.BirdHand.StopAnimation();
            };
            this._animatinFly.Children.Add(animation);
            this._animatinFly.Begin();
        }

        /// <summary>
        /// Adds a vertical sine wave of amplitude 1/8 with one period per unit of x, and forces z
        /// to 0; for example x = 0.25 gives an offset of sin(π/2)/8 = 0.125, while x = 0 or 0.5
        /// gives none.
        /// </summary>
        private Vector3 CalculatePosition(Vector3 value) {
            float y = (float)(Math.Sin(value.x * Math.PI * 2) / 8.0) + value.y;
            return new Vector3(value.x, y, 0);
        }
    }
}
