/*
 * Pools tree branch sprites and hands out the special tree objects held by MainController. Init
 * builds up to 18 inactive branches split evenly across the trunk texture paths, shuffles them,
 * and caches the egg, hollow, acorn, bug and racketa controllers. GetElement returns a free branch
 * through a round-robin search, or for a special type resets and returns its single shared object.
 * DisableAll puts everything back to inactive.
 */
using System;
using System.Collections.Generic;
using Assets.Sources.Scripts.Controll;
using UnityEngine;

namespace Assets.Sources.Scripts
{
    public class PoolElementsTree : MonoBehaviour
    {
        /// <summary>
        /// Target branch count; integer division per texture can leave fewer than this in the pool.
        /// </summary>
        private const int CountElements = 18;
        private System.Random _random = new System.Random();
        private int _indexElement = 0;
        private AcornAnimation _acorn;
        private Egg.EggAnimation _egg;
        private Hollow.HollowAnimation _hollow;
        private BugAnimation _bug;
        private BugAnimation _bug2;
        private Racketa.RacketaAnimation _racketa;

        private List<ActiveInfo> Elements = new List<ActiveInfo>();

        public void Init(Transform parentPanel, TrunkInfo trunkPrefab)
        {
            for (var j = 0; j < trunkPrefab.PathLittleTrunk.Count; j++)
            {
                // Each path gets 18 divided by the path count, rounded down: 4 paths give 4 each
                // and 16 in total, 5 paths give 3 each and 15 in total. An empty path list creates
                // no branches.
                for (var i = 0; i < (CountElements/trunkPrefab.PathLittleTrunk.Count); i++)
                {
                    var bough = new GameObject("bough_" + i + "__"+ j);
                    bough.transform.parent = parentPanel;
                    // New branches start inactive, placed at twice the screen height in the
                    // panel's local units.
                    bough.transform.localPosition = new Vector3(0, 2*Screen.height, 0);
                    bough.transform.localScale = Vector3.one;
                    bough.SetActive(false);
                    var tex = bough.AddComponent<UITexture>();
                    tex.depth = 3;
                    string pathTexture = trunkPrefab.PathLittleTrunk[j];
                    LoadTexture(tex, pathTexture);
                    var activeInfo = bough.AddComponent<ActiveInfo>();
                    // ElementActive is the pool's own flag; GetElement and DisableAll keep it in
                    // step with the object's active state.
                    activeInfo.ElementActive = false;
                    Elements.Add(activeInfo);
                }

            }
            Sfuffle.Shuffle(Elements);

            // GetElement and DisableAll use these cached controllers, so Init must run after
            // MainController holds them.
            _egg = MainController.Instance.EggContainer;
            _hollow = MainController.Instance.HollowContainer;
            _acorn = MainController.Instance.AcornContainer;
            _bug = MainController.Instance. BugContainer;
            _bug2 = MainController.Instance.Bug2Container;
            _racketa = MainController.Instance.RacketaContainer;
        }

        private void LoadTexture(UITexture textureObject, string path)
        {
            // PathSufix is put in front of the path; if loading fails, the widget keeps no texture
            // and its default size.
            path = MainController.Instance.PathSufix + path;
            var texture = Resources.Load(path) as Texture;
            if (texture != null)
            {
                textureObject.mainTexture = texture;
                textureObject.height = texture.height;
                textureObject.width = texture.width;
                // A right pivot makes the widget's right edge its anchor point.
                textureObject.pivot = UIWidget.Pivot.Right;
            }
        }

        public GameObject GetElement(TreeAnimationElements.ElemetsType type = TreeAnimationElements.ElemetsType.Bough)
        {
            switch (type)
            {
                case TreeAnimationElements.ElemetsType.Bough:
                    // Checks at most Elements.Count branches, starting at the cursor and wrapping
                    // to 0. The cursor stays on the branch it returns, so the next call starts
                    // there and moves past it. With 3 branches, branch 0 in use and the cursor at
                    // 0, it returns branch 1 and the cursor stays at 1.
                    for (var j = 0; j < Elements.Count; j++)
                    {
                        if (!Elements[_indexElement].ElementActive)
                        {
                            Elements[_indexElement].ElementActive = true;
                            Elements[_indexElement].gameObject.SetActive(true);
                            return Elements[_indexElement].gameObject;
                        }
                        else
                        {
                            _indexElement++;
                            if (_indexElement >= Elements.Count)
                            {
                                _indexElement = 0;
                            }
                        }
                    }
                    break;
                // Each special type has one shared instance: InitElement resets it, and the same
                // object is returned every time.
                case TreeAnimationElements.ElemetsType.Egg:
                    _egg.InitElement();
                    return _egg.ElementInfoObject.gameObject;
                    
                case TreeAnimationElements.ElemetsType.Acorn:
                    _acorn.InitElement();
                    return _acorn.ElementInfoObject.gameObject;

                case TreeAnimationElements.ElemetsType.Bug:
                    _bug.InitElement();
                    return _bug.ElementInfoObject.gameObject;
                case TreeAnimationElements.ElemetsType.Bug2:
                    _bug2.InitElement();
                    return _bug2.ElementInfoObject.gameObject;

                case TreeAnimationElements.ElemetsType.Hollow:
                    _hollow.InitElement();
                    return _hollow.HollowElementInfo.gameObject;

                case TreeAnimationElements.ElemetsType.Racketa:
                    _racketa.InitElement();
                    return _racketa.ElementInfoObject.gameObject;
            }
            // Reached when every branch is in use, or for a type with no case.
            return null;
        }

        /// <summary>
        /// Returns every branch to the pool and hides all the special objects.
        /// </summary>
        public void DisableAll()
        {
            
            foreach (var element in Elements)
            {
                element.ElementActive = false;
                element.gameObject.SetActive(false);
            }
            _egg.ElementInfoObject.gameObject.SetActive(false);
            _hollow.HollowElementInfo.gameObject.SetActive(false);
            _acorn.ElementInfoObject.gameObject.SetActive(false);
            _bug.ElementInfoObject.gameObject.SetActive(false);
            _bug2.ElementInfoObject.gameObject.SetActive(false);
            _racketa.ElementInfoObject.gameObject.SetActive(false);

            _egg.ElementUsed = false;
            _acorn.ElementUsed = false;
            _bug.ElementUsed = false;
            _bug2.ElementUsed = false;
            _racketa.ElementUsed = false;
        }
        
    }
}
