using System;
using System.Collections;
using Assets.Sources.Scripts.Controll;
using UnityEngine;

namespace Assets.Sources.Scripts.Hollow
{
    ///<summary>
    /// Дупло
    ///</summary>
    public class HollowAnimation : MonoBehaviour
    {
        /// <summary>
        /// Frames are named DuploAcorn1 to DuploAcorn4; the loop in AcornAnimation runs from 1 to
        /// this count inclusive.
        /// </summary>
        private const int CountAcorn = 4; //количаство стадий анимации выпадения крашки
        /// <summary>
        /// Frames are named DuploSquirrel1 to DuploSquirrel7, played from 1 to this count
        /// inclusive.
        /// </summary>
        private const int CountSquirrelt = 7;//количаство стадий анимации выпадения белки
        public string PathAtlas; //путь к аталсу дупла
        public string PathPrefab;//путь к префабу дупла
        public Action SquirrelAnimationEnd; //ждем когда анимация закончится
        public Action SquirrelClick; //обработка клика
        public bool ElementUsed; //используется ли данный объект
        public HollowInfo HollowElementInfo;//информация о объекте
        private UIAtlas _atlasDuplo;//атлас аним дупла
        private IEnumerator _animation;// корутина аним
        /// <summary>
        /// Set when the element is handed out and cleared once it drops below the tree's top point;
        /// Update starts the acorn animation at that moment.
        /// </summary>
        private bool _acornShow;//объект появился, но еще не дошел до верхней точки дерева
        /// <summary>
        /// Null until Init runs, so Init must come before InitElement, HollowClick or Update use
        /// it.
        /// </summary>
        private Action _stopAnimation;//остановить аним

        private void SquirrelOnAnimationEnd()
        {
            if (SquirrelAnimationEnd != null)
                SquirrelAnimationEnd();
        }

        private void SquirrelOnClick()
        {
            if (SquirrelClick != null)
                SquirrelClick();
        }

        /// <summary>
        /// инициализация дупла - Загружаются нужные ресурсы и подписывается на событие клика по дуплу
        /// </summary>
        public void Init()
        {
            // Must run before the subscription below, because it replaces HollowElementInfo with
            // the component on the new prefab instance.
            LoadResources(); //загружаем атлас дупла и сущность
            // Each call adds another handler, so Init must run only once per object.
            HollowElementInfo.HollowButton.OnPressEvent += HollowClick;//при клике вызвать метод HollowClick
            _stopAnimation = () => //останавливаем анимацию, если она еще не закончена и скрывем заполненную анимацию дупла
            {
                if (_animation != null)
                {
                    StopCoroutine(_animation);
                    // Full is hidden only when an animation had been started; otherwise it keeps
                    // its current state.
                    HollowElementInfo.Full.enabled = false;
                }   
            };
        }

        /// <summary>
        /// инициализация объекта при его выдаче на дерево
        /// </summary>
        public void InitElement()
        {
            ElementUsed = true; //говорим что объект используется
            //если желудь собран или выдается автоматически
            if (MainController.Instance.AcornCollected == true || MainController.Instance.AutoAcorn == true)
            {
                // While the racket flies, no acorn is queued and the button is shown instead.
                if (!MainController.Instance.RacketFly())
                {
                    _acornShow = true; //то ставим что объект включился, но еще не на сцене
                    HollowElementInfo.HollowButton.gameObject.SetActive(false);//скрываем кнопку
                }
                else
                { 
                    _stopAnimation();//останавливаем анимации
                    HollowElementInfo.HollowButton.gameObject.SetActive(true);//показываем кнопку
                }
                    
            }
            else
            {
                _stopAnimation();//останавливаем анимации
                HollowElementInfo.HollowButton.gameObject.SetActive(true);//показываем кнопку
            }

        }


        private void LoadResources()
        {
            // The path ends with the background size, e.g. SizeBg (1024, 768) gives PathSufix +
            // PathAtlas + "_1024_768".
            _atlasDuplo = Resources.Load(MainController.Instance.PathSufix + PathAtlas + "_" + SizeScreenConfigurator.ScreenInfo.SizeBg.x + "_" + SizeScreenConfigurator.ScreenInfo.SizeBg.y, typeof(UIAtlas)) as UIAtlas;
            
            // A missing atlas is only logged, and loading continues.
            if (_atlasDuplo == null)
                Debug.LogError(MainController.Instance.PathSufix + PathAtlas + "_" + SizeScreenConfigurator.ScreenInfo.SizeBg.x + "_" + SizeScreenConfigurator.ScreenInfo.SizeBg.y);

            var pathPrefab = Resources.Load(PathPrefab) as GameObject;
            if (pathPrefab != null)
            {
                var prefab = Instantiate(pathPrefab) as GameObject;
                prefab.transform.parent = transform;
                prefab.transform.localScale = Vector3.one;
                HollowElementInfo = prefab.GetComponent<HollowInfo>();
                HollowElementInfo.Empty.atlas = _atlasDuplo;
                HollowElementInfo.Full.atlas = _atlasDuplo;
                // Full stays hidden until one of the animations turns it on.
                HollowElementInfo.Full.enabled = false;
                string spriteName = "Duplo";
                HollowElementInfo.Empty.spriteName = spriteName;
                int width = 0;
                int height = 0;
                // Empty and Full share the size of the "Duplo" sprite, so the animation frames
                // cover the empty hollow exactly.
                GetSpriteSize(_atlasDuplo, spriteName, out width, out height);
                HollowElementInfo.Empty.width = width;
                HollowElementInfo.Empty.height = height;
                HollowElementInfo.Full.width = width;
                HollowElementInfo.Full.height = height;

                // The instance stays hidden until the pool hands it out.
                HollowElementInfo.gameObject.SetActive(false);
            }
        }
        private void GetSpriteSize(UIAtlas atlas, string nameSprite, out int width, out int height)
        {
            var spr = atlas.GetSprite(nameSprite);
            // The size includes padding, e.g. a 100x80 sprite with left 2, right 3, top 4 and
            // bottom 1 padding gives 105x85.
            height = spr.height + spr.paddingTop + spr.paddingBottom;
            width = spr.width + spr.paddingLeft + spr.paddingRight;
        }

        /// <summary>
        /// Анимация появления желудя в дупле
        /// </summary>
        /// <returns></returns>
        private IEnumerator AcornAnimation()
        {
            MainController.Instance.SoundFxContoll.PlayAccornIn();
            HollowElementInfo.Full.enabled = true;
            // Four frames at 0.05 s take about 0.2 s; the last frame stays visible because Full is
            // not disabled afterwards.
            for (var i = 1; i < CountAcorn + 1; i++)
            {
                HollowElementInfo.Full.spriteName = "DuploAcorn" + i;
                yield return new WaitForSeconds(0.05f);
            }
        }


        /// <summary>
        /// Анимация белки в дупле, по окончании сообщаем о завершении
        /// </summary>
        /// <returns></returns>
        private IEnumerator SquirrelAnimation()
        {
            HollowElementInfo.Full.enabled = true;
            HollowElementInfo.ClickContainer.PlayClick();
            // Seven frames at 0.15 s take about 1.05 s; after that Full is hidden and the end
            // event is raised.
            for (var i = 1; i < CountSquirrelt + 1; i++)
            {
                HollowElementInfo.Full.spriteName = "DuploSquirrel" + i;
                yield return new WaitForSeconds(0.15f);
            }
              HollowElementInfo.Full.enabled = false;
              SquirrelOnAnimationEnd();
        }

        private IEnumerator WaitePlaySqurrelSound()
        {
            // After 0.3 s, two squirrel frames have passed and the third is starting.
            yield return new WaitForSeconds(0.3f);
            MainController.Instance.SoundFxContoll.PlayHollow();
        }

        /// <summary>
        /// обработка клика по объекту
        /// </summary>
        private void HollowClick()
        {
            MainController.Instance.SoundFxContoll.PlayAccornIn();
            SquirrelOnClick();
            // Any running acorn or squirrel coroutine is stopped before _animation is replaced;
            // otherwise both would keep changing the sprite.
            _stopAnimation();
            // Hiding the button blocks further clicks while the squirrel plays.
            HollowElementInfo.HollowButton.gameObject.SetActive(false);//скрываем кнопку
            _animation = SquirrelAnimation();//запускаем анимацию белки
            StartCoroutine(_animation);
            StartCoroutine(WaitePlaySqurrelSound());
        }

        private void Update()
        {
            if (ElementUsed)//если объект используется
            {
                // While the racket flies, the element is neither released nor starts its acorn
                // animation.
                if (MainController.Instance.RacketFly())
                {
                    return;
                }
                // Beyond ±2 world units the element is released for reuse; exactly ±2 still counts
                // as in use.
                if (HollowElementInfo.gameObject.transform.position.y < -2f || HollowElementInfo.gameObject.transform.position.y > 2f)//если объект находится за пределами вида дерева, то
                {
                    ElementUsed = false;//то ставим что больше не используется
                }
                if (_acornShow)//если объект создали, но анимация желудя еще не запущена
                {
                    // Runs once per hand-out, because _acornShow is cleared right away.
                    if (HollowElementInfo.gameObject.transform.position.y < MainController.Instance.TreeContainer.PointTop.position.y)//если объект опустился ниже верхней точки дерева, то
                    {
                        _acornShow = false;//ставим что на сцене
                        _stopAnimation();//останавливаем все анимации
                        _animation = AcornAnimation(); //запускаем анимацию желудя
                        StartCoroutine(_animation);
                        // In auto mode the collected flag is left set.
                        if (MainController.Instance.AutoAcorn == false) MainController.Instance.AcornCollected = false;//сбрасываем собранный желудь
                    }
                }
            }
        }   
    }
}
