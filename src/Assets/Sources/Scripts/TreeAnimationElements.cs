/*
 * Drives the scrolling tree of a climbing scene. Each frame's movement delta shifts two columns of
 * pooled trunk pieces, scrolls the trunk texture through its UV rect, and moves the parallax
 * background trees and the record markers. A piece that moves past twice the top or bottom point
 * is recycled by InitElement and placed beyond its neighbour, becoming whatever
 * _currentTreeElement holds. InitBarrier picks that element each time downward travel adds up to
 * 1.5 screen heights, and any pick other than a bough is used only once. Init must run before
 * AnimationElement, and CreateRecords before SetRecord; while MainController reports a fall,
 * movement and recycling stop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Assets.Sources.Scripts.Controll;

namespace Assets.Sources.Scripts
{
    public class TreeAnimationElements : MonoBehaviour
    {
        public enum ElemetsType
        {
            Hollow = 1,
            Bough = 2,
            Egg = 3,
            Acorn =4,
            Bug = 5,
            Bug2 = 6,
            Racketa = 7
        }
        /// <summary>
        /// Forces a hollow once the InitBarrier loop has run more than this many iterations since
        /// the last hollow, counting failed draws and earlier calls too.
        /// </summary>
        private const int ValueForShowHollow = 10;
        private const int CountRecords = 4;

        public Vector3 Speed;

        public UITexture TrunkPattern;
        public TrunkInfo TrunkPrefab;
        public Transform ContainerBough;
        public Transform ContainerRecord;
        public RecordInfo RecordPrefab;
        public Transform PointTop;
        public Transform PointBottom;
        public Transform PointBoughLittle;
        public Transform PointRacket;
        public Transform PointHollow;
        /// <summary>
        /// Each later entry receives a smaller share of the movement, as computed in
        /// AnimationTreesBack.
        /// </summary>
        public List<TreeBackAnimation> BackTrees = new List<TreeBackAnimation>();
        public GameObject BackTreesContainer;

        public Action AnimationFallCompleted;
        /// <summary>
        /// Element the next recycled slot becomes; every value except Bough is consumed by one
        /// InitElement call, which resets it to Bough.
        /// </summary>
        private ElemetsType _currentTreeElement = ElemetsType.Bough;
        public List<GameObject> TrunksRight = new List<GameObject>();
        public List<GameObject> TrunksLeft = new List<GameObject>();
        private System.Random _random = new System.Random();

        private List<RecordInfo> _records = new List<RecordInfo>();

        private Storyboard _animatinFall;
        private PoolElementsTree _poolBoughs;

        /// <summary>
        /// Converts world movement into a UV shift for the trunk texture; it is computed on the
        /// first AnimationTree call that finds a texture and then kept.
        /// </summary>
        private float? RatioTrunkPattern = null;

        /// <summary>
        /// Set while falling so the pool is disabled only on the first frame of a fall.
        /// </summary>
        private bool _fall = false;


        private int _dontShowHollow = 0;
        /// <summary>
        /// Running sum of vertical movement since the last barrier; _barrierValue is the negative
        /// threshold, e.g. a 1920-pixel screen gives -2880.
        /// </summary>
        private float _currentValueBarrier;
        private float _barrierValue;
        /// <summary>
        /// Next record slot to reuse, wrapping to 0 after the last one; _left flips on every
        /// SetRecord call.
        /// </summary>
        private int _indexRecord = 0;

        private bool _left = true;

        /// <summary>
        /// True during the 15-second cooldown after a Racketa pick; OnDisable clears it.
        /// </summary>
        private bool _racketaUsed = false;



        /// <summary>
        /// Sets the barrier threshold and builds the pool, then puts each column's first piece at a
        /// random 1.20 to 1.79 times PointTop's height, because Random.Next(120, 180) excludes 180.
        /// InitElementIe then lays out the remaining pieces.
        /// </summary>
        public void Init()
        {
            _barrierValue = -Screen.height*1.5f;
            CreateElements();

            TrunksRight[0].transform.position = new Vector3(TrunksRight[0].transform.position.x,PointTop.position.y*_random.Next(120,180)/100f);
            TrunksLeft[0].transform.position = new Vector3(TrunksLeft[0].transform.position.x, PointTop.position.y * _random.Next(120, 180) / 100f);

            StartCoroutine(InitElementIe());
        }

        /// <summary>
        /// Lays out one slot per frame: slot 0 against itself, then each slot i above slot i-1. The
        /// loops must therefore run in ascending order.
        /// </summary>
        private IEnumerator InitElementIe()
        {
            yield return new WaitForEndOfFrame();
            InitElement(0,0,TrunksRight,true,1);
            yield return new WaitForEndOfFrame();
            InitElement(0, 0, TrunksLeft, false, 1);
          
            for (int i = 1; i < TrunksRight.Count;i++ )
            {
                InitElement(i - 1, i, TrunksRight, true,1);
                yield return new WaitForEndOfFrame();
            }

            for (int i = 1; i < TrunksLeft.Count; i++)
            {
                InitElement(i - 1, i, TrunksLeft, false,1);
                yield return new WaitForEndOfFrame();
            }

        }


        /// <summary>
        /// Matches by GameObject name, so pooled boughs need distinct names for InitElement to
        /// avoid giving one object to two slots.
        /// </summary>
        private bool InList(string nameElement)
        {
            foreach (var trunk in TrunksLeft)
            {
                if (trunk.name == nameElement)
                {
                    return true;
                }
            }

            foreach (var trunk in TrunksRight)
            {
                if (trunk.name == nameElement)
                {
                    return true;
                }
            }

            return false;
        }




        /// <summary>
        /// Draws 0 to 10 until it hits an element whose container is free. Acorn, Bug, Bug2 and the
        /// bird each own two of the eleven draws; Hollow, Egg and Racketa own one. A bird pick only
        /// calls BirdFly and leaves _currentTreeElement as it was. _dontShowHollow grows on every
        /// iteration and is reset only by a hollow, so the loop always ends. After ten iterations
        /// without a hollow, the eleventh forces one even if HollowContainer is in use.
        /// </summary>
        public void InitBarrier()
        {
            while (true)
            {
                _dontShowHollow += 1;
                if (_dontShowHollow > ValueForShowHollow)
                {
                    _currentTreeElement = ElemetsType.Hollow;
                    _dontShowHollow= 0;
                    return;
                }

                switch (_random.Next(0, 11))
                {
                    case 0:
                        if (!MainController.Instance.HollowContainer.ElementUsed)
                        {
                            _currentTreeElement = ElemetsType.Hollow;
                            _dontShowHollow = 0;
                            return;
                        }
                        break;
                    case 1:
                        // Egg also requires the bird container to be free.
                        if (!MainController.Instance.EggContainer.ElementUsed && !MainController.Instance.BirdContainer.ElementUsed)
                        {
                            _currentTreeElement = ElemetsType.Egg;
                            return;
                        }
                        break;
                    case 2:
                        if (!MainController.Instance.AcornContainer.ElementUsed)
                        {
                            _currentTreeElement = ElemetsType.Acorn;
                            return;
                        }
                        break;
                    case 3:
                        if (!MainController.Instance.BugContainer.ElementUsed)
                        {
                            _currentTreeElement = ElemetsType.Bug;
                            return;
                        }
                        break;
                    case 4:
                        if (!MainController.Instance.BirdContainer.ElementUsed)
                        {
                            MainController.Instance.BirdContainer.BirdFly();
                            return;
                        }
                        break;
                    case 5:
                        if (!MainController.Instance.BugContainer.ElementUsed)
                        {
                            _currentTreeElement = ElemetsType.Bug;
                            return;
                        }
                        break;
                    case 6:
                        if (!MainController.Instance.BirdContainer.ElementUsed)
                        {
                            MainController.Instance.BirdContainer.BirdFly();
                            return;
                        }
                        break;
                    case 7:
                        if (!MainController.Instance.Bug2Container.ElementUsed)
                        {
                            _currentTreeElement = ElemetsType.Bug2;
                            return;
                        }
                        break;
                    case 8:
                        if (!MainController.Instance.Bug2Container.ElementUsed)
                        {
                            _currentTreeElement = ElemetsType.Bug2;
                            return;
                        }
                        break;
                    case 9:
                        if (!MainController.Instance.AcornContainer.ElementUsed)
                        {
                            _currentTreeElement = ElemetsType.Acorn;
                            return;
                        }
                        break;

                    case 10:
                        // Racketa needs a free container and no running cooldown; picking it
                        // starts the cooldown.
                        if (!MainController.Instance.RacketaContainer.ElementUsed && !_racketaUsed)
                        {
                            StartCoroutine(NextRacketa());
                            _currentTreeElement = ElemetsType.Racketa;
                            return;
                        }
                        break;
                }
            }

        }

        /// <summary>
        /// Keeps _racketaUsed true for 15 seconds of scaled time.
        /// </summary>
        IEnumerator NextRacketa()
        {
            _racketaUsed = true;
            yield return  new WaitForSeconds(15);
            _racketaUsed = false;

        }

        /// <summary>
        /// Creates CountRecords hidden records sized to the screen with empty labels; SetRecord
        /// indexes into this list, so this must run first.
        /// </summary>
        public void CreateRecords()
        {
            for (int i = 0; i < CountRecords;i++ )
            {
                var record = Instantiate(RecordPrefab) as RecordInfo;
                record.WidgetRecord.width = Screen.width;
                record.WidgetRecord.height = Screen.height;
                record.transform.parent = ContainerRecord;
                record.transform.position = Vector3.zero;
                record.transform.localScale = Vector3.one;
                record.LeftLabel.gameObject.SetActive(false);
                record.LeftLabel.text = string.Empty;
                record.RightLabel.gameObject.SetActive(false);
                record.RightLabel.text = string.Empty;
                record.gameObject.SetActive(false);
                _records.Add(record);
            }
        }

        private System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();

        /// <summary>
        /// Round-trips the name through UTF-8; for well-formed text the result equals the input.
        /// </summary>
        private string Encoding(string userName)
        {
            byte[] encodedBytes = utf8.GetBytes(userName);
            return utf8.GetString(encodedBytes);
        }

        /// <summary>
        /// Reuses records round-robin and alternates sides. With four records, calls one to five
        /// land in slots 0, 1, 2, 3, 0 on the left, right, left, right and left. The record is
        /// deactivated while its labels change, then reactivated on the center line at PointTop's
        /// height.
        /// </summary>
        public void SetRecord(string nameUser)
        {
            _records[_indexRecord].gameObject.SetActive(false);
            _records[_indexRecord].LineContainer.gameObject.SetActive(true);
            if (_left)
            {
                _records[_indexRecord].RightLabel.gameObject.SetActive(false);
                _records[_indexRecord].LeftLabel.text = Encoding(nameUser);
                _records[_indexRecord].LeftLabel.gameObject.SetActive(true);
            }
            else
            {
                _records[_indexRecord].LeftLabel.gameObject.SetActive(false);
                _records[_indexRecord].RightLabel.text = Encoding(nameUser);
                _records[_indexRecord].RightLabel.gameObject.SetActive(true); 
            }

            _records[_indexRecord].gameObject.SetActive(true);
            _records[_indexRecord].gameObject.transform.position = new Vector3(0,PointTop.position.y,0);
            _indexRecord += 1;
            _left = !_left;
            if (_indexRecord >= _records.Count)
            {
                _indexRecord = 0;
            }
        }

        public void HideAllRecords()
        {
            foreach (var recordInfo in _records)
            {
                recordInfo.LeftLabel.gameObject.SetActive(false);
                recordInfo.RightLabel.gameObject.SetActive(false);
                recordInfo.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Moves every record, hidden ones included, by the same local delta as the trunks, so
        /// placed names scroll with the tree.
        /// </summary>
        public void AnimationRecords(Vector3 deltaPosition)
        {
            foreach (var recordInfo in _records)
            {
                recordInfo.gameObject.transform.localPosition += deltaPosition;
            }

        }

        /// <summary>
        /// Each column gets three bough pieces from a fresh pool; the column lists are appended to,
        /// not cleared.
        /// </summary>
        private void CreateElements()
        {
            if (_poolBoughs != null)
            {
                Destroy(_poolBoughs);
            }

            _poolBoughs = new PoolElementsTree();
            _poolBoughs.Init(ContainerBough,TrunkPrefab);
           
            for (int i = 0; i < 3; i++)
            {
                TrunksLeft.Add(_poolBoughs.GetElement(ElemetsType.Bough));
                TrunksRight.Add(_poolBoughs.GetElement(ElemetsType.Bough));
            }
        }

        /// <summary>
        /// Scrolls the trunk by shifting the texture's UV rect rather than moving the object. For
        /// example, a 512-pixel texture at y scale 2 gives a ratio of 1024, so a delta of -10
        /// raises uv y by about 0.0098. The remainder keeps the value between -1 and 1, and nothing
        /// happens until a texture is assigned.
        /// </summary>
        public void AnimationTree(Vector3 deltaPosition)
        {
            if (RatioTrunkPattern != null || TrunkPattern.mainTexture != null)
            {
                if (RatioTrunkPattern == null)
                {
                    RatioTrunkPattern = TrunkPattern.mainTexture.height*TrunkPattern.transform.localScale.y;
                }
                float currentValue = (TrunkPattern.uvRect.y - deltaPosition.y / RatioTrunkPattern.Value) %1;
                TrunkPattern.uvRect = new Rect(0, currentValue, 1, 1);
            }
        }

        /// <summary>
        /// Parallax: the first background tree gets 15% of the movement, the next 9%, then 5.4%,
        /// each divided by the container's y scale to convert into its local space.
        /// </summary>
        public void AnimationTreesBack(Vector3 deltaPosition)
        {
            float shiftRatio = 0.15f;
            foreach (var backTree in BackTrees)
            {
                backTree.AnimationInit(deltaPosition * shiftRatio / BackTreesContainer.transform.localScale.y);
                shiftRatio *= 0.6f;
            }
        }

        /// <summary>
        /// Stops the racketa cooldown and any unfinished layout coroutine, and clears the flag so
        /// the cooldown cannot stay stuck on after re-enabling.
        /// </summary>
        private void OnDisable()
        {
            StopAllCoroutines();
            _racketaUsed = false;
        }

        /// <summary>
        /// Per-frame step. During a fall it disables the pool once, resets barrier progress and
        /// moves nothing. Otherwise delta y is added toward the barrier, so upward movement undoes
        /// progress; at -10 per frame with a -2880 threshold, InitBarrier runs on the 289th frame.
        /// </summary>
        public void AnimationElement(Vector3 deltaPosition)
        {
            
                if (MainController.Instance.Fall())
                {
                    if (!_fall)
                    {
                        _currentValueBarrier = 0;
                        _poolBoughs.DisableAll();
                        _fall = true;
                    }
                    return;
                }
                _fall = false;
            
                _currentValueBarrier += deltaPosition.y;
                if (_currentValueBarrier < _barrierValue)
                {
                    _currentValueBarrier = 0;
                    InitBarrier();
                }

                // A negative delta means pieces move down, so recycled ones go above their
                // neighbour; a zero delta counts as upward.
                int directionTop = 0;
                if (deltaPosition.y < 0)
                {
                    directionTop = 1;
                }
                else
                {
                    directionTop = -1;
                }

                for (int i = 0; i < TrunksRight.Count; i++)
                {
                    var trunk = TrunksRight[i];
                    trunk.transform.localPosition += deltaPosition;
                    if (directionTop == 1)
                    {
                        if (trunk.transform.position.y < 2 * PointBottom.position.y)
                        {
                            // Slot i is placed above slot i-1, and slot 0 above the last slot, so
                            // each column works as a ring.
                            int index = i == 0 ? TrunksRight.Count - 1 : i - 1;
                            InitElement(index, i, TrunksRight, true, directionTop);
                        }
                    }
                    else
                    {
                        if (trunk.transform.position.y > 2 * PointTop.position.y)
                        {
                            // Mirror of the case above: slot i goes below slot i+1, and the last
                            // slot goes below slot 0.
                            int index = i == TrunksRight.Count - 1 ? 0 : i + 1;
                            InitElement(index, i, TrunksRight, true, directionTop);
                        }
                    }
                }

                for (int i = 0; i < TrunksLeft.Count; i++)
                {
                    var trunk = TrunksLeft[i];
                    trunk.transform.localPosition += deltaPosition;
                    if (directionTop == 1)
                    {
                        if (trunk.transform.position.y < 2 * PointBottom.position.y)
                        {
                            int index = i == 0 ? TrunksLeft.Count - 1 : i - 1;
                            InitElement(index, i, TrunksLeft, false, directionTop);
                        }
                    }
                    else
                    {
                        if (trunk.transform.position.y > 2 * PointTop.position.y)
                        {
                            int index = i == TrunksLeft.Count - 1 ? 0 : i + 1;
                            InitElement(index, i, TrunksLeft, false, directionTop);
                        }
                    }
                }
         }

        /// <summary>
        /// Chooses among PointHollow, the origin and PointHollow mirrored in x. InitElement keeps
        /// only the absolute x, so the outcome is either PointHollow's horizontal offset or the
        /// center line.
        /// </summary>
        private Vector3 GetPosition()
        {
            var position = Vector3.zero;
            switch (_random.Next(1,4))
            {
                case 1:
                    position = PointHollow.position;
                    break;
                case 2:
                    position = Vector3.zero;
                    break;
                case 3:
                    position = new Vector3(-PointHollow.position.x, PointHollow.position.y,0);
                    break;
            }
            return position;
        }

        /// <summary>
        /// Snaps the trunk texture and bottom background to their start, then tweens the background
        /// from 'from' to 'to' over 400 ms with an elastic ease-out. The trunk stays offset by
        /// shift, so it ends at startPositionTree. For example, with from 500, to 100 and start 0,
        /// shift is 100: the trunk goes from 400 to 0 while the background goes from 500 to 100.
        /// </summary>
        public void AnimationFall(float from, float to, float startPositionTree)
        {

            float shift = to - startPositionTree;
            TrunkPattern.transform.localPosition = new Vector3(0, from - shift, 0);
            MainController.Instance.ContainerBgBot.transform.localPosition = new Vector3(MainController.Instance.ContainerBgBot.transform.localPosition.x, from, 0);

            // Only one fall storyboard exists at a time; a new call discards the running one.
            if (_animatinFall != null) Destroy(_animatinFall);
            _animatinFall = gameObject.AddComponent<Storyboard>();
            var animFall = new DoubleAnimation() { Duration = TimeSpan.FromMilliseconds(400), From = from, To = to, BeginTime = TimeSpan.FromMilliseconds(0) };
            animFall.EasingFunction = new CustomElasticEase() { EasingMode = EasingMode.EaseOut };
            animFall.Tick += value =>
            {
                TrunkPattern.transform.localPosition = new Vector3(0, (float)value - shift, 0);
                MainController.Instance.ContainerBgBot.transform.localPosition = new Vector3(MainController.Instance.ContainerBgBot.transform.localPosition.x, (float)value, 0);
            };

            // Raises AnimationFallCompleted after the tween ends, if a handler is attached.
            _animatinFall.Completed += (sender, e) =>
            {
                if (AnimationFallCompleted != null)
                {
                    AnimationFallCompleted();
                }
            };


            _animatinFall.Children.Add(animFall);
            _animatinFall.Begin();
        }

        /// <summary>
        /// Recycles slot i of a column. It deactivates the old piece and clears its ActiveInfo
        /// flag, then, unless falling, fills the slot with the element in _currentTreeElement. The
        /// new piece is placed above slot index when directionTop is 1, or below it when -1.
        /// </summary>
        private void InitElement(int index,int i,List<GameObject> Trunks,bool right,int directionTop)
        {
            var position = Vector3.zero;
            // Right-column pieces get a negative x and left-column ones a positive x; left pieces
            // that take scale are mirrored in x.
            int xSign = right == true ? -1 : 1;
            var scale = Vector3.one;
            if (!right)
            {
                scale = new Vector3(-1, 1, 1);
            }

            Trunks[i].gameObject.SetActive(false);

            var activeInfo = Trunks[i].GetComponent<ActiveInfo>();

            if (activeInfo != null)
            {
                activeInfo.ElementActive = false;
            }
      

            // During a fall the slot stays hidden and keeps its old object.
            if (MainController.Instance.Fall())
            {
                return;
            }
            
            switch (_currentTreeElement)
            {
                case ElemetsType.Hollow:
                    position = GetPosition();
                    Trunks[i] = _poolBoughs.GetElement(ElemetsType.Hollow);
                    _currentTreeElement = ElemetsType.Bough;
                    Trunks[i].transform.localScale = Vector3.one;
                    break;
                case ElemetsType.Bough:
                    position = PointBoughLittle.position;
                    // Draws until the bough is in neither column or is this slot's own piece; the
                    // loop ends only once the pool returns such an element.
                    while (true)
                    {
                        var element = _poolBoughs.GetElement(ElemetsType.Bough);
                        if (!InList(element.name) || element == Trunks[i])
                        {
                            Trunks[i] = element;
                            break;
                        }
                    }
                    Trunks[i].transform.localScale = scale;
                    break;
                case ElemetsType.Egg:
                    position = PointBoughLittle.position;
                    Trunks[i] = _poolBoughs.GetElement(ElemetsType.Egg);
                    _currentTreeElement = ElemetsType.Bough;
                    Trunks[i].transform.localScale = scale;
                    break;
                case ElemetsType.Acorn:
                    position = PointBoughLittle.position;
                    Trunks[i] = _poolBoughs.GetElement(ElemetsType.Acorn);
                    _currentTreeElement = ElemetsType.Bough;
                    Trunks[i].transform.localScale = scale;
                    break;
                case ElemetsType.Bug:
                    position = GetPosition();
                    Trunks[i] = _poolBoughs.GetElement(ElemetsType.Bug);
                    _currentTreeElement = ElemetsType.Bough;
                    Trunks[i].transform.localScale = Vector3.one;
                    break;
                case ElemetsType.Bug2:
                    position = GetPosition();
                    Trunks[i] = _poolBoughs.GetElement(ElemetsType.Bug2);
                    _currentTreeElement = ElemetsType.Bough;
                    Trunks[i].transform.localScale = Vector3.one;
                    break;
                case ElemetsType.Racketa:
                    position = PointRacket.position;
                    Trunks[i] = _poolBoughs.GetElement(ElemetsType.Racketa);
                    _currentTreeElement = ElemetsType.Bough;
                    Trunks[i].transform.localScale = scale;
                    break;
            }

            Trunks[i].SetActive(true);

            // The new height is the neighbour's height plus or minus 1.00 to 1.19. The checks
            // below move a piece that lands short of 1.2 times the reference point. For example,
            // with PointTop at 5 and the neighbour at 3 going up, 4.1 is under 6, so the piece
            // moves to between 6.00 and 8.95.
            var positionCheck = new Vector3(xSign * Math.Abs(position.x), Trunks[index].transform.position.y + directionTop*_random.Next(100, 120) / 100f);

            if (directionTop < 0)
            {

                if (positionCheck.y > PointBottom.position.y * 1.2f)
                {
                    positionCheck = new Vector3(positionCheck.x, PointBottom.position.y * _random.Next(120, 180) / 100f);
                }
            }
            else
            {
                if (positionCheck.y < PointTop.position.y * 1.2f)
                {
                    positionCheck = new Vector3(positionCheck.x, PointTop.position.y * _random.Next(120, 180) / 100f);
                }
            }

            Trunks[i].transform.position = positionCheck;
        }
    }
}
