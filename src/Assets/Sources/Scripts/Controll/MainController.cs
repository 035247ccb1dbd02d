/*
 * Runs a vertical climbing game: each physics step it reads a drag delta, turns it into a per-step
 * movement, adds that to an accumulated distance and scrolls the tree, background, clouds and
 * score to match. The distance is negative while climbing and is clamped so it never goes above
 * zero. Short coroutines, held in fields and started or stopped through delegates, act as timers
 * that end the run when the player stops or swipes too slowly. Click events from the scene's
 * animated elements are wired in at start and change speed, flags or input locks. A lost run falls
 * back down, shows the final window with the stored record, and clears the init flag so the next
 * step resets the round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Sources.Scripts.Egg;
using Assets.Sources.Scripts.Foliages;
using Assets.Sources.Scripts.Hollow;
using Assets.Sources.Scripts.Racketa;
using Assets.Sources.Scripts.Window;
using UnityEngine;
using Random = UnityEngine.Random;
using Assets.Sources.Scripts.Bird;
using Assets.Sources.Scripts.Help;

namespace Assets.Sources.Scripts.Controll
{
    /// <summary>
    /// Scene controller exposed through the static Instance set in Awake; the component order
    /// Awake, Start, then FixedUpdate matters because Start reads the screen profile Awake
    /// configures.
    /// </summary>
    public class MainController : MonoBehaviour
    {

        //PUBLIC
        public static readonly string AppVersion = "1.2.2";

        private const string Mailto = "climb.android@neocomgames.example";
        /// <summary>
        /// PlayerPrefs key under which the best score is stored as a decimal string.
        /// </summary>
        private const string KeyRecord = "KeyRecord";
        /// <summary>
        /// Seconds a lost climber takes to fall back, used in Lose to derive the fall speed.
        /// </summary>
        private const float TimeFallLose = 0.5f;
        /// <summary>
        /// Score gain beyond the last trigger point needed before another auto-acorn period starts.
        /// </summary>
        private const float DistanceAutoAcorn = 200f;


        /// <summary>
        /// Assigned in Awake with no guard, so a second instance would replace the first.
        /// </summary>
        public static MainController Instance;

        public string PathSufix;
        public UIPanel Panel;

        /// <summary>
        /// Raised from AnimationPrevStart when the lost climber reaches the ground, and only if
        /// something is subscribed.
        /// </summary>
        public event EventHandler FallAnimation;

        public GameObject PauseLock;

        public EggAnimation EggContainer;
        public HollowAnimation HollowContainer;
        public BugAnimation BugContainer;
        public BugAnimation Bug2Container;
        public RacketaAnimation RacketaContainer;
        public List<CloundAnimtaion> Clounds = new List<CloundAnimtaion>();
        public HelpAnimationController HelpController;
        public BirdAnimation BirdContainer;
        public AcornAnimation AcornContainer;
        public FoliagesCreater FoliagesContainer;

        public TreeAnimationElements TreeContainer;
        public GameObject ContainerScale;
        public ScoreAcorn ScoreAcornInfo;
        public List<GameObject> ElemensForInit = new List<GameObject>();
        public DragDropObjects DragDrop;
        public UIWidget MaxSizeWidget;

        public GameObject ContainerBgBot;
        public BgResizer BgBot;
        public BgResizer ExtraBg;

        public FinalWindow FinalWindow;
        public WindowInfo SettingWindow;
        public WindowInfo AboutWindow;

        public SoundController SoundFxContoll;

        public UILabel GameScore;
        public UILabel FinalScore;
        public UILabel RecordScore;

        [HideInInspector]
        public bool BigCloundLeftPosition;

        /// <summary>
        /// Set by an acorn click and reset each round; while set and no auto-acorn period runs, the
        /// score shows the acorn marker.
        /// </summary>
        public bool AcornCollected = false;
        /// <summary>
        /// True only during the six seconds of an AutoAcornTimer run; FixedUpdate skips the normal
        /// acorn display while it is set.
        /// </summary>
        public bool AutoAcorn = false;

        /// <summary>
        /// Rocket phase flags: the first covers the main flight, the second the slower tail after
        /// it; CheckDelta overrides input while either is set.
        /// </summary>
        private bool _racketaFly = false;
        private bool _racketaFlyEnd = false;

        private Vector2 _sizeScreen;
        /// <summary>
        /// Handle to the current tutorial-hint coroutine, replaced every time the hint is
        /// rescheduled so StopCoroutine always targets the live one.
        /// </summary>
        private IEnumerator _waiteTutorial;
        private static string MailSubject = "Problem/Question/Suggestion/";
        private string MailBody = string.Empty;

        /// <summary>
        /// Each coroutine handle is non-null only while its coroutine is scheduled; the start
        /// delegates check it so a second copy is never started.
        /// </summary>
        private IEnumerator _timerSwipe;
        private IEnumerator _timerTouch;
        private IEnumerator _backCoroutine;
        private IEnumerator _forwardCoroutine;
        private IEnumerator _playClimbVoice;
        private IEnumerator _autoAcornTimer;

        //DELEGATES
        private Action _stopForvardShift;
        /// <summary>
        /// Paired start and stop delegates built in InitDelegates; calling any of them before Start
        /// has run would throw because they are still null.
        /// </summary>
        private Action _stopBackShift;
        private Action _startForvardShift;
        private Action _startBackShift;
        private Action _startTimerTouch;
        private Action _startTimerSwipe;
        private Action _startAcornTimer;

        private Action _stopTimerTouch;
        private Action _stopTimerSwipe;
        private Action _stopPlayClimbVoice;
        private Action _startPlayClimbVoice;
        private Action _stopAcornTimer;

        /// <summary>
        /// Set and never read in this class.
        /// </summary>
        private bool _scratchFirst = true;
        /// <summary>
        /// Cleared when the lose window opens so the next FixedUpdate runs InitParameters and
        /// resets the round.
        /// </summary>
        private bool _inited = false;
        /// <summary>
        /// Fall speed per second used while _lose is set, computed in Lose.
        /// </summary>
        private float _speedLose;
        /// <summary>
        /// Accumulated vertical travel: zero at the ground, more negative the higher the climb;
        /// FixedUpdate resets it to 0 whenever it would become positive.
        /// </summary>
        private float _distanceValue;
        /// <summary>
        /// Negative distance the climber must pass before the run counts as started.
        /// </summary>
        private float _minValueForStart;
        /// <summary>
        /// Score at which the last auto-acorn period was triggered.
        /// </summary>
        private float _autoAcornValue = 0;

        //PRIVATE
        private bool _started;
        private bool _lose;

        /// <summary>
        /// Backward slide is applied only after this is set, which happens after a short delay
        /// without input or at once on a blocking-element click.
        /// </summary>
        private bool _backShift;
        /// <summary>
        /// Set after a short delay of non-climbing input; until then the previous movement is kept,
        /// capped by _maxForwardValue.
        /// </summary>
        private bool _forwardShift;
        /// <summary>
        /// Movement applied this step; negative moves up, positive slides down.
        /// </summary>
        private float _currentValue;
        private float _negativeSpeed;

        private float _maxForwardValue;
        private float _maxSwipeValue;
        private float _minSwipeValue;
        private float _minBackValue;

        private int _gameScore;

        /// <summary>
        /// True between reaching the ground after a loss and the lose window opening; it blocks
        /// further background movement.
        /// </summary>
        private bool _fall;
        /// <summary>
        /// While set, FixedUpdate returns early so nothing moves during the squirrel animation.
        /// </summary>
        private bool _squrellLock;

        private float? _distanceShiftBgBot;

        /// <summary>
        /// Captured lazily on the first AnimationPrevStart call and kept as the ground positions
        /// for the whole session.
        /// </summary>
        private float? _startPositionBgBot;
        private float? _startPositionTree;

        /// <summary>
        /// Set when the climber slides back onto the ground before starting; background scrolling
        /// stays off until new input arrives.
        /// </summary>
        private bool _stoped = false;
        /// <summary>
        /// Set only when the app is paused mid-run; FixedUpdate then stops the timers and does
        /// nothing until a screen click clears it.
        /// </summary>
        private bool _paused = false;

        public static System.Random RandomFunc = new System.Random();

        public LeadersBoardController Leaders;

        public static float RandomFloat(float min, float max)
        {
            // Works in thousandths with an exclusive upper bound: RandomFloat(2, 3) picks an
            // integer in 2000..2999 and returns 2.000 to 2.999; equal bounds return min.
            return RandomFunc.Next((int)(min * 1000), (int)(max * 1000)) / 1000f;
        }

        //METHODS

        private void FallOnCompleted()
        {
            // Copies the delegate to a local before testing it, so the null check and the call see
            // the same value.
            var handler = FallAnimation;
            if (handler != null) handler(this, EventArgs.Empty);
        }


        /// <summary>
        /// Sets up the screen profile and the panel's clip size before any Start method reads them.
        /// </summary>
        void Awake()
        {
            Instance = this;
            // Runs for the component's whole life, unloading unused assets every ten seconds.
            StartCoroutine(ClearResources());
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            _sizeScreen = new Vector2(Screen.width, Screen.height);
            SizeScreenConfigurator.SetScreenInfo(_sizeScreen);

            // Clip width and height are the smaller of the screen and the profile's background
            // size, plus 4; a 1080 wide screen with a 1200 background gives 1084.
            var customWidth = Screen.width > SizeScreenConfigurator.ScreenInfo.SizeBg.x ? SizeScreenConfigurator.ScreenInfo.SizeBg.x + 4 : Screen.width + 4;
            var customHeight = Screen.height > SizeScreenConfigurator.ScreenInfo.SizeBg.y ? SizeScreenConfigurator.ScreenInfo.SizeBg.y + 4 : Screen.height + 4;

            // The low profile shrinks the whole scene to 1/1.6 of its size (0.625) and turns
            // clipping off; this scale also feeds the score coefficient and the movement
            // thresholds.
            if (SizeScreenConfigurator.ScreenInfo.Name == "Low")
            {
                Panel.clipping = UIDrawCall.Clipping.None;
                ContainerScale.transform.localScale = Vector3.one/1.6f;
            }
            else
            {
                // Other profiles drop clipping only when the screen is smaller than the background
                // in both dimensions.
                if (Screen.width < SizeScreenConfigurator.ScreenInfo.SizeBg.x
                    && Screen.height < SizeScreenConfigurator.ScreenInfo.SizeBg.y)
                {
                    Panel.clipping = UIDrawCall.Clipping.None;
                }
            }

            Panel.baseClipRegion = new Vector4(0, 0, customWidth, customHeight);
            TreeContainer.RecordPrefab.LineContainer.localScale = SizeScreenConfigurator.ScreenInfo.ScaleSize *Vector3.one;
            SetLabelSize();

            PathSufix = SizeScreenConfigurator.ScreenInfo.Path;
            MaxSizeWidget.height = (int) SizeScreenConfigurator.ScreenInfo.SizeBg.y;
            MaxSizeWidget.width = (int) SizeScreenConfigurator.ScreenInfo.SizeBg.x;
        }

        public bool RacketFly()
        {
            if (_racketaFly || _racketaFlyEnd)
                return true;
            return false;
        }

        /// <summary>
        /// Both scale tables are indexed by the profile name, so a name missing from them throws
        /// here.
        /// </summary>
        void Start()
        {
            Leaders = gameObject.AddComponent<LeadersBoardController>();
            TreeContainer.TrunkPattern.transform.localScale = Vector3.one*_sizeScalePattern[SizeScreenConfigurator.ScreenInfo.Name];
            TreeContainer.BackTreesContainer.transform.localScale = Vector3.one*
                                                                    _sizeScaleBackTrees[
                                                                        SizeScreenConfigurator.ScreenInfo.Name];
            for (int i = 0; i < Clounds.Count; i++)
            {
                // Clouds share the back-tree scale table.
                Clounds[i].transform.localScale = Vector3.one * _sizeScaleBackTrees[SizeScreenConfigurator.ScreenInfo.Name];
            }

            ContainerBgBot.SetActive(true);

            foreach (GameObject obj in ElemensForInit)
            {
                obj.SetActive(true);
            }

            SoundFxContoll.MusicToogle();
            SoundFxContoll.FxToogle();
            // Delegates and event handlers are set before InitElements and before the first
            // FixedUpdate, which calls them.
            InitDelegates();

            // Hides the final window at startup; its two arguments are passed as they stand.
            FinalWindow.FinalWindowContainer.Hide(false, false);
            InitElements();
            if (_waiteTutorial != null)
                StopCoroutine(_waiteTutorial);
            // The first tutorial hint appears after 3.5 seconds; after that WaiteTutorial repeats
            // itself every 9 seconds.
            _waiteTutorial = WaiteTutorial(3.5f);
            StartCoroutine(_waiteTutorial);
            StartCoroutine(InitLeadresIe());
            TreeContainer.CreateRecords();
        }

        /// <summary>
        /// Waits half a second before giving the leaderboard the stored record string.
        /// </summary>
        IEnumerator InitLeadresIe()
        {
            yield return new WaitForSeconds(0.5f);
            Leaders.Init(GetRecord());
        }

        /// <summary>
        /// Scales each label's base font size by the profile and rounds it down to an even value;
        /// at scale 0.5 the game score becomes 99, then 98.
        /// </summary>
        void SetLabelSize()
        {
            TreeContainer.RecordPrefab.RightLabel.fontSize = FontSize((int)(TreeContainer.RecordPrefab.FontLargeSize * SizeScreenConfigurator.ScreenInfo.ScaleSize));
            TreeContainer.RecordPrefab.LeftLabel.fontSize = FontSize((int)(TreeContainer.RecordPrefab.FontLargeSize * SizeScreenConfigurator.ScreenInfo.ScaleSize));

            GameScore.fontSize = FontSize((int)(198 * SizeScreenConfigurator.ScreenInfo.ScaleSize));
            FinalScore.fontSize = FontSize((int)(288 * SizeScreenConfigurator.ScreenInfo.ScaleSize));
            RecordScore.fontSize = FontSize((int)(108 * SizeScreenConfigurator.ScreenInfo.ScaleSize));
        }

        private int FontSize(int size)
        {
            // An odd size drops by one: 199 becomes 198 and 200 stays 200.
            return (size % 2 == 0)
                ? size
                : size - 1;
        }

        void InitElements()
        {
            HollowContainer.Init();
            BugContainer.Init();
            Bug2Container.Init();
            EggContainer.Init();
            FoliagesContainer.Init();
            TreeContainer.Init();
            BirdContainer.Init();
            AcornContainer.Init();
            RacketaContainer.Init();
            foreach (TreeBackAnimation backTree in TreeContainer.BackTrees)
            {
                backTree.Init();
            }
        }

        private void EggClick()
        {
            // The egg's horizontal scale sign picks which way the bird flies.
            if (EggContainer.ElementInfoObject.transform.localScale.x > 0)
            {
                BirdContainer.BirdFly(EggContainer.ElementInfoObject.transform.position, true);
            }
            else
            {
                BirdContainer.BirdFly(EggContainer.ElementInfoObject.transform.position, false);
            }
        }

        /// <summary>
        /// Used by both bugs and the bird: it starts the backward slide at once and ignores drag
        /// input for 0.025 seconds.
        /// </summary>
        private void LockClick()
        {
            StartCoroutine(LockClickIe());
        }

        /// <summary>
        /// Starts the rocket flight and its star trail and cancels any pending lose timers, so a
        /// stalled climber is not lost mid-flight.
        /// </summary>
        private void RacketaClick()
        {
            StartCoroutine(StartFly());
            StartCoroutine(CreateStars());
            StopAllTimers();
        }

        IEnumerator LockClickIe()
        {
            _backShift = true;
            _lockClick = true;
            yield return new WaitForSeconds(0.025f);
            _lockClick = false;
        }

        /// <summary>
        /// Main flight lasts 3.5 seconds, then EndFly adds a 1.5 second slower tail.
        /// </summary>
        IEnumerator StartFly()
        {
            _racketaFly = true;
            yield return new WaitForSeconds(3.5f);
            _racketaFly = false;
            StartCoroutine(EndFly());
        }

        IEnumerator ClearResources()
        {
            while (true)
            {
                yield return new WaitForSeconds(10);
                Resources.UnloadUnusedAssets();
            }
        }

        IEnumerator EndFly()
        {
            _racketaFlyEnd = true;
            yield return new WaitForSeconds(1.5f);
            _racketaFlyEnd = false;
        }

        /// <summary>
        /// Emits one star every 0.02 seconds and stops by itself once the main flight flag clears.
        /// </summary>
        IEnumerator CreateStars()
        {
            while (true)
            {
                if (!_racketaFly)
                {
                    yield break;
                }
                yield return new WaitForSeconds(0.02f);
                RacketaContainer.ShowStar();
            }
        }

        /// <summary>
        /// Records the acorn and clears the lose timers.
        /// </summary>
        private void AcornClick()
        {
            AcornCollected = true;
            StopAllTimers();
        }

        /// <summary>
        /// Clears its own handle at the end so _startAcornTimer can start a new period later.
        /// </summary>
        IEnumerator AutoAcornTimer()
        {
            AutoAcorn = true;
            StartCoroutine(AutoAcornAnimation());
            yield return new WaitForSeconds(6f);
            _autoAcornTimer = null;
            AutoAcorn = false;
        }

        /// <summary>
        /// Blinks the acorn marker every 0.15 seconds until AutoAcorn turns off.
        /// </summary>
        IEnumerator AutoAcornAnimation()
        {
            while (true)
            {
                if (!AutoAcorn)
                {
                    yield break;
                }
                ScoreAcornInfo.Show(true);
                yield return new WaitForSeconds(0.15f);
                ScoreAcornInfo.Show(false);
                yield return new WaitForSeconds(0.15f);
            }
        }

        /// <summary>
        /// Ends the squirrel lock and loses the run; this is the only path that clears the lock.
        /// </summary>
        private void SquirrelAnimationEnd()
        {
            _squrellLock = false;
            Lose();
        }

        /// <summary>
        /// Locks movement while the squirrel animation plays; the run is lost when it ends.
        /// </summary>
        private void SquirrelClick()
        {
            StopAllTimers();
            _squrellLock = true;
        }

        /// <summary>
        /// Delayed flag setters: a pause in input longer than 0.1 seconds starts the slide, and 0.2
        /// seconds of weak swipes enables forward shifting.
        /// </summary>
        IEnumerator BackShift()
        {
            yield return new WaitForSeconds(0.1f);
            _backShift = true;
        }

        IEnumerator ForwardShift()
        {
            yield return new WaitForSeconds(0.2f);
            _forwardShift = true;
        }

        /// <summary>
        /// Lose timers: 0.6 seconds without touch, or 1.1 seconds of swipes too slow to climb, end
        /// the run unless a stop delegate cancels them first.
        /// </summary>
        IEnumerator WaiteTouch()
        {
            yield return new WaitForSeconds(0.6f);
            Lose();
        }

        IEnumerator WaiteSwipe()
        {
            yield return new WaitForSeconds(1.1f);
            Lose();
        }

        /// <summary>
        /// Each stop delegate cancels and nulls its handle, and each start delegate only starts
        /// when the handle is null, so the handle marks whether that timer is scheduled.
        /// </summary>
        private void InitDelegates()
        {
            _stopForvardShift = () =>
            {
                if (_forwardCoroutine != null)
                {
                    StopCoroutine(_forwardCoroutine);
                    _forwardCoroutine = null;
                }
            };

            _stopBackShift = () =>
            {
                if (_backCoroutine != null)
                {
                    StopCoroutine(_backCoroutine);
                    _backCoroutine = null;
                }
            };

            _stopTimerTouch = () =>
            {
                if (_timerTouch != null)
                {
                    StopCoroutine(_timerTouch);
                    _timerTouch = null;
                }
            };

            _stopTimerSwipe = () =>
            {
                if (_timerSwipe != null)
                {
                    StopCoroutine(_timerSwipe);
                    _timerSwipe = null;
                }
            };
            _stopPlayClimbVoice = () =>
            {
                if (_playClimbVoice != null)
                {
                    StopCoroutine(_playClimbVoice);
                    _playClimbVoice = null;
                    // The voice is also silenced here, but only when the repeat loop was running.
                    SoundFxContoll.StopClimbVoice();
                }
            };
            _stopAcornTimer = () =>
            {
                if (_autoAcornTimer != null)
                {
                    StopCoroutine(_autoAcornTimer);
                    _autoAcornTimer = null;
                }
            };

            _startAcornTimer = () =>
            {
                if (_autoAcornTimer == null)
                {
                    _autoAcornTimer = AutoAcornTimer();
                    StartCoroutine(_autoAcornTimer);
                }
            };

            _startBackShift = () =>
            {
                if (_backCoroutine == null)
                {
                    _backCoroutine = BackShift();
                    StartCoroutine(_backCoroutine);
                }
            };
            _startForvardShift = () =>
            {
                if (_forwardCoroutine == null)
                {
                    _forwardCoroutine = ForwardShift();
                    StartCoroutine(_forwardCoroutine);
                }
            };
            _startPlayClimbVoice = () =>
            {
                if (_playClimbVoice == null)
                {
                    _playClimbVoice = PlayClimbVoice();
                    StartCoroutine(_playClimbVoice);
                }
            };

            _startTimerTouch = () =>
            {
                if (_timerTouch == null)
                {
                    _timerTouch = WaiteTouch();
                    StartCoroutine(_timerTouch);
                }
            };

            _startTimerSwipe = () =>
            {
                if (_timerSwipe == null)
                {
                    _timerSwipe = WaiteSwipe();
                    StartCoroutine(_timerSwipe);
                }
            };

            // Wires scene element events to this controller; the ground animation finishing opens
            // the lose window.
            TreeContainer.AnimationFallCompleted += ShowLoseWindow;
            HollowContainer.SquirrelAnimationEnd += SquirrelAnimationEnd;
            HollowContainer.SquirrelClick += SquirrelClick;
            EggContainer.EggClick += EggClick;
            BugContainer.BugClick += LockClick;
            Bug2Container.BugClick += LockClick;
            BirdContainer.BirdClick += LockClick;
            RacketaContainer.RacketaClick += RacketaClick;
            AcornContainer.AcornClick += AcornClick;
            DragDrop.TouchBegan += TouchClickPlay;
        }

        private bool _lockClick = false;
        /// <summary>
        /// Turns this step's drag delta into _currentValue, then consumes the delta by nulling it.
        /// Negative deltas climb; a downward delta above _minBackValue loses a started run.
        /// </summary>
        private void CheckDelta()
        {
            if (_lose)
            {
                // While losing, input is ignored and the climber falls at _speedLose per second.
                _currentValue = Time.deltaTime * _speedLose;
            }
            else
            {
                if (_lockClick)
                    DragDrop.DeltaPosition = null;
                // Caps the upward drag per step at _maxSwipeValue: with a 1920 background at scale
                // 1, that is about 112.9, so -200 becomes -112.9.
                if (DragDrop.DeltaPosition != null && DragDrop.DeltaPosition < -_maxSwipeValue)
                    DragDrop.DeltaPosition = -_maxSwipeValue;
                // During rocket flight the input is replaced by a fixed climb of 70 times the cap
                // per second, and 35 times during the tail.
                if (_racketaFly)
                    DragDrop.DeltaPosition = -_maxSwipeValue*70*Time.deltaTime;
                if (_racketaFlyEnd)
                    DragDrop.DeltaPosition = -_maxSwipeValue * 35 * Time.deltaTime;

                if (DragDrop.DeltaPosition != null)
                {
                    if (DragDrop.DeltaPosition > _minBackValue)
                    {
                        if (_started)
                            Lose();
                    }
                    else
                    {
                        _stopBackShift();
                        float deltaPosition = 0;
                        // Only drags faster than _minSwipeValue per second climb, and they are
                        // reduced by half the slide speed. With a 1920 background, scale 1 and a
                        // 0.02 step, the threshold is about -22.6: a delta of -30 gives -30 + 9.6
                        // = -20.4 and climbs, while -10 gives 0.
                        if (DragDrop.DeltaPosition < -_minSwipeValue*Time.deltaTime)
                        {
                            deltaPosition = DragDrop.DeltaPosition.Value +
                                             ((Time.deltaTime*_negativeSpeed)/2f); 
                        }
                        // A zero result counts as too slow: the swipe timer runs and the previous
                        // movement is kept for a moment, capped at -_maxForwardValue, before
                        // forward shifting takes it over.
                        if (deltaPosition >= 0)
                        {
                            if (_started)
                                _startTimerSwipe();

                            if (!_forwardShift)
                            {
                                _startForvardShift();
                                if (Math.Abs(_currentValue) > _maxForwardValue)
                                    _currentValue = -_maxForwardValue;
                            }
                            else
                            {
                                _currentValue = deltaPosition;
                            }
                        }
                        else
                        {
                            // A real climb cancels every pending timer and resets both shift
                            // flags.
                            _backShift = false;
                            _forwardShift = false;
                            _currentValue = deltaPosition;
                            StopAllTimers();
                        }
                    }
                }
                else
                {
                    // With no input, the touch timer runs and the climber keeps its last movement
                    // until the delayed back-shift flag makes it slide down.
                    _stopForvardShift();
                    if (_started)
                        _startTimerTouch();
                    if (_backShift)
                    {
                        _currentValue = Time.deltaTime*_negativeSpeed;
                    }
                    else
                    {
                        _startBackShift();
                    }
                }
            }
            // Any input, even a losing one, re-enables background scrolling after _stoped was set.
            if (DragDrop.DeltaPosition != null)
            {
                _stoped = false;
            }
            DragDrop.DeltaPosition = null;
        }


        /// <summary>
        /// Per physics step: respect pause, reset the round if needed, skip during the squirrel
        /// lock, read input, then apply movement and update the score.
        /// </summary>
        void FixedUpdate()
        {
            if (_paused)
            {
                StopAllTimers();
                return;
            }

            // InitParameters always returns true; it does the round reset only when _inited is
            // false.
            if (!InitParameters())
            {
                return;
            }
            if (_squrellLock)
            {
                return;
            }

            DragDrop.InitUpdate();

            CheckDelta();

            // The run starts the first time the distance passes below the start threshold, which
            // also starts the repeating climb voice.
            if (!_started && _distanceValue < _minValueForStart)
            {
                _started = true;
                _startPlayClimbVoice();
            }

            // During rocket phases only a sixth of the forced movement is added to the distance,
            // so the scenery moves faster than the score.
            if (_racketaFly || _racketaFlyEnd)
            {
                _distanceValue += _currentValue / 6f;
            }
            else
            {
                _distanceValue += _currentValue;
            }
            

            // Ground scrolling runs until the fall to the ground is reached or the climber has
            // come to rest at the bottom.
            if (!_fall && !_stoped)
                AnimationPrevStart(_currentValue);


            if (_distanceValue < 0)
            {
                // Score is the climbed distance times the coefficient: with a 1920 background at
                // scale 1, a distance of -24000 gives 100.
                var score = (int) (-_distanceValue*GetScoreCoeff());
                SoundFxContoll.MusicVolumeByDistance(_distanceValue);
                if (_started)
                {
                    if (_gameScore < score)
                    {
                        // Every gain of more than 200 points beyond the last trigger starts a six
                        // second auto-acorn period.
                        if (score - _autoAcornValue > DistanceAutoAcorn)
                        {
                            _autoAcornValue = score;
                            _startAcornTimer();
                        }

                        _gameScore = score;
                        // A leaderboard entry stored at exactly this score is passed to the tree
                        // as a record marker.
                        if (Leaders.AllUsers.ContainsKey(score))
                        {
                            TreeContainer.SetRecord(Leaders.AllUsers[score]);
                        }
                        GameScore.text = StringFormating.FormatingValue(_gameScore);
                        Leaders.ReportProgress(_gameScore);
                        if(!AutoAcorn)
                            ScoreAcornInfo.Show(AcornCollected);
                    }

                    // The trunk, record lines and back trees scroll only once the climber is past
                    // the start threshold, where ground scrolling stops.
                    if (_distanceValue <= _minValueForStart)
                    {
                        TreeContainer.AnimationTree(new Vector3(0, _currentValue, 0));
                        TreeContainer.AnimationRecords(new Vector3(0, _currentValue, 0));
                        TreeContainer.AnimationTreesBack(new Vector3(0, _currentValue, 0));
                    }
                    TreeContainer.AnimationElement(new Vector3(0, _currentValue, 0));

                    for (int i = 0; i < Clounds.Count; i++)
                    {
                        Clounds[i].InitShift(new Vector3(0, _currentValue, 0));
                    }
                }
                else
                {
                    // Before the run starts, the score label follows the distance and is blanked
                    // at zero.
                    if (GameScore.text != score.ToString())
                    {
                        if (score != 0)
                        {
                            GameScore.text = score.ToString();
                            if(!AutoAcorn)
                                ScoreAcornInfo.Show(AcornCollected);
                        }
                        else
                        {
                            GameScore.text = string.Empty;
                            ScoreAcornInfo.Hide();
                        }
                    }
                }
            }
            else
            {
                // The distance is kept from going above the ground.
                _distanceValue = 0;
            }
        }


        private float? _scoreCoeff;

        /// <summary>
        /// Computed once and cached, so it uses the container scale set in Awake: 8 divided by the
        /// background height, divided by the scale.
        /// </summary>
        private float GetScoreCoeff()
        {
            if (_scoreCoeff == null)
            {
                _scoreCoeff = (8f/SizeScreenConfigurator.ScreenInfo.SizeBg.y)/ContainerScale.transform.localScale.y;
            }
            return _scoreCoeff.Value;
        }

        /// <summary>
        /// True while a run is active and not yet lost.
        /// </summary>
        public bool StartedGame()
        {
            return (_started && !_lose);
        }

        /// <summary>
        /// True once a started run is back inside the ground zone above the start threshold.
        /// </summary>
        public bool Fall()
        {
            return (_distanceValue >= _minValueForStart && _started);
        }

        private float _coeffScreen;
        /// <summary>
        /// Moves the ground background and trunk while the climber is inside the ground zone;
        /// further up it only pins them at the threshold.
        /// </summary>
        public void AnimationPrevStart(float deltaPosition)
        {
            if (_startPositionBgBot == null)
            {
                _startPositionBgBot = ContainerBgBot.transform.localPosition.y;
                _startPositionTree = TreeContainer.TrunkPattern.transform.localPosition.y;
            }

            if (_distanceValue >= _minValueForStart)
            {
                // The next background height after this step's movement.
                var nextStep = ContainerBgBot.transform.localPosition.y + deltaPosition;

                if (_lose)
                {
                    // When lost, the fall ends once the background has risen half the extra
                    // background's height above its start.
                    var delta = ExtraBg.OriginalSizeBg.y/2;

                    
                    if (nextStep >= _startPositionBgBot.Value + delta)
                    {
                        _fall = true;
                        // Resets the trunk texture region before the fall animation runs from the
                        // two end points.
                        TreeContainer.TrunkPattern.uvRect = new Rect(0, 0, 1, 1);
                        var endPoint1 = _startPositionBgBot.Value + delta;
                        var endPoint2 = _startPositionBgBot.Value;
                        TreeContainer.AnimationFall(endPoint1, endPoint2, _startPositionTree.Value);
                        if (FallAnimation != null)
                        {
                            FallOnCompleted();
                            // Back trees reset only when a FallAnimation subscriber exists,
                            // because this loop is inside that check.
                            foreach (TreeBackAnimation backTree in TreeContainer.BackTrees)
                            {
                                backTree.StartPosition();
                            }

                        }
                        SoundFxContoll.PlayDown2();
                        return;
                    }
                }
                else
                {
                    // Sliding back onto the ground before losing snaps everything to the start,
                    // clears distance and score, and halts scrolling until new input.
                    if (nextStep > _startPositionBgBot.Value)
                    {
                        ContainerBgBot.transform.localPosition = new Vector3(0, _startPositionBgBot.Value);
                        TreeContainer.TrunkPattern.transform.localPosition = new Vector3(0, _startPositionTree.Value);
                        _distanceValue = 0;
                        GameScore.text= string.Empty;
                        ScoreAcornInfo.Hide();

                        _stoped = true;
                        return;
                    }
                }
                ContainerBgBot.transform.localPosition = new Vector3(0, nextStep);
                TreeContainer.TrunkPattern.transform.localPosition += new Vector3(0, deltaPosition);
                return;
            }

            // Outside the ground zone the background is held no higher than the threshold value.
            if (ContainerBgBot.transform.localPosition.y > _minValueForStart)
            {
                ContainerBgBot.transform.localPosition = new Vector3(0, _minValueForStart);
                TreeContainer.TrunkPattern.transform.localPosition = new Vector3(0, _minValueForStart);
            }
        }

        /// <summary>
        /// Handler for the tree's fall animation: fills the final window, resets the score and
        /// forces a round reset on the next step.
        /// </summary>
        private void ShowLoseWindow()
        {
            _fall = false;
            FinalWindow.FinalWindowContainer.Show();
            // The score labels are hidden until the end of the frame, then re-enabled with their
            // anchors updated.
            FinalScore.enabled = false;
            RecordScore.enabled = false;
            FinalScore.text = _gameScore.ToString();
            RecordScore.text = ShowRecord(_gameScore);
            _gameScore = 0;
            _inited = false;
            StartCoroutine(EnableText());
        }

        IEnumerator EnableText()
        {
            yield return new WaitForEndOfFrame();
            FinalScore.enabled = true;
            RecordScore.enabled = true;
            FinalScore.ResetAndUpdateAnchors();
            RecordScore.ResetAndUpdateAnchors();
        }


        /// <summary>
        /// Compares the finished score with the stored record; a higher score updates the
        /// leaderboard entries, plays the top score sound and is saved. An unparsable stored value
        /// counts as 0.
        /// </summary>
        private string ShowRecord(int currentRecord)
        {
            string result = PlayerPrefs.GetString(KeyRecord, string.Empty);
            int record = 0;
            if (!string.IsNullOrEmpty(result))
            {
                try
                {
                    record = Convert.ToInt32(result);
                }
                catch
                {

                }
            }

            if (currentRecord > record)
            {
                FinalWindow.ShowScore(true);
                // Removes the old record and any entry at the new score before adding the player's
                // own entry, because a dictionary key can appear only once.
                if (Leaders.AllUsers.ContainsKey(record))
                {
                    Leaders.AllUsers.Remove(record);
                }

                if (Leaders.AllUsers.ContainsKey(currentRecord))
                {
                    Leaders.AllUsers.Remove(currentRecord);
                }

                // The player's entry uses colour markup around the label text.
                Leaders.AllUsers.Add(currentRecord, "[FFA07A]Me[-]");
                record = currentRecord;

                SoundFxContoll.TopScorePlay();
            }
            else
            {
                FinalWindow.ShowScore(false);
            }
            SetRecord(record);

            return StringFormating.FormatingValue(record);
        }

        /// <summary>
        /// Saves the record only when it beats the stored value; the leaderboard is always given
        /// the larger of the two.
        /// </summary>
        public void SetRecord(int record)
        {
            int recordFromPrefs = 0;
            try
            {
                // An empty or malformed stored string throws in the conversion; it is caught and
                // the stored record is treated as 0.
                recordFromPrefs = Convert.ToInt32(GetRecord());
            }
            catch
            {
                
            }
            if (recordFromPrefs < record)
            {
                PlayerPrefs.SetString(KeyRecord, record.ToString());
                PlayerPrefs.Save();
                Leaders.SetRecord(record);
            }
            else
            {
                Leaders.SetRecord(recordFromPrefs);
            }
        }

        public string GetRecord()
        {
            return PlayerPrefs.GetString(KeyRecord, string.Empty);
        }

        /// <summary>
        /// Recomputes movement thresholds from the screen and profile and resets the round state
        /// when _inited is false.
        /// </summary>
        private bool InitParameters()
        {
            if (_inited)
                return true;
            _coeffScreen = Screen.height/ContainerScale.transform.localScale.y;
            // Upward drag cap per step: background height over 17 times the container scale.
            _maxSwipeValue = SizeScreenConfigurator.ScreenInfo.SizeBg.y/17f*ContainerScale.transform.localScale.y;
            // Slide speed per second: half the background height times the container scale.
            _negativeSpeed = SizeScreenConfigurator.ScreenInfo.SizeBg.y/2f*ContainerScale.transform.localScale.y;
            // Cap on the kept movement during slow swipes: 10.67 on a 1920 high screen.
            _maxForwardValue = Screen.height/180f;
            _minSwipeValue = SizeScreenConfigurator.ScreenInfo.SizeBg.y/1.7f*ContainerScale.transform.localScale.y;
            // Downward drag above this loses the run: 6.4 on a 1920 high screen.
            _minBackValue = Screen.height/300f;
            // Start threshold is 1.5 screen-profile heights up: -2880 for a maximum height of
            // 1920.
            _minValueForStart = -SizeScreenConfigurator.ScreenInfo.MaxSize.y*1.5f;

            TreeContainer.TrunkPattern.transform.localPosition = new Vector3(0,
                -SizeScreenConfigurator.ScreenInfo.SizeBg.y / 2f + BgBot.OriginalSizeBg.y - 2, 0);

            // Trunk texture height covers twice the threshold in unscaled units: a -2880 threshold
            // at trunk scale 0.8 gives 7200.
            TreeContainer.TrunkPattern.height = (int)(2*Math.Abs((_minValueForStart/TreeContainer.TrunkPattern.transform.localScale.y)));

            GameScore.text = string.Empty;
            ScoreAcornInfo.Hide();

            TreeContainer.TrunkPattern.uvRect = new Rect(0, 0, 1, 1);

            AcornCollected = false;
            AutoAcorn = false;

            _started = false;
            _lose = false;
            _inited = true;

            SoundFxContoll.InitMusic();
            SoundFxContoll.AnimationMusic(0.5f);
            TreeContainer.HideAllRecords();

            _racketaFlyEnd = false;
            _racketaFly = false;

            for (int i = 0; i < Clounds.Count; i++)
            {
                Clounds[i].ChangeStartPosition();
            }
            // Stops any auto-acorn period left from the previous round and resets its trigger
            // point.
            _stopAcornTimer();
            _paused = false;
            _autoAcornValue = 0;
            return true;
        }

        private void StopAllTimers()
        {
            _stopTimerTouch();
            _stopBackShift();
            _stopForvardShift();
            _stopTimerSwipe();
        }

        /// <summary>
        /// Ends a run: resets the clouds, stops the voice and the timers, clears the score, and
        /// sets a fall speed so the drop to the ground takes about TimeFallLose seconds.
        /// </summary>
        private void Lose()
        {
            for (int i = 0; i < Clounds.Count; i++)
            {
                Clounds[i].ChangeStartPosition();
            }
            AutoAcorn = false;
            _stopPlayClimbVoice();
            // Four screen heights per half second: 15360 per second on a 1920 high screen.
            _speedLose = Screen.height*4/TimeFallLose;
            // Climbs higher than four screen heights are cut to that height, which plays a
            // separate sound, so the fall time stays bounded.
            if (_distanceValue < -Screen.height*4)
            {
                _distanceValue = -Screen.height*4;
                SoundFxContoll.PlayDown1();
            }

            StopAllTimers();
            GameScore.text = string.Empty;
            ScoreAcornInfo.Hide();
            _lose = true;
            // Activates the window controller's lock collider once the run is lost.
            WindowController.Instance.LockCollider.SetActive(true);
            TreeContainer.HideAllRecords();
        }

        /// <summary>
        /// Plays the climb voice, then waits a random 2 to 3 seconds, until the stop delegate
        /// cancels it.
        /// </summary>
        IEnumerator PlayClimbVoice()
        {
            while (true)
            {
                SoundFxContoll.PlayClimbVoice();
                var time = RandomFloat(2, 3);
                yield return new WaitForSeconds(time);
            }
        }

        /// <summary>
        /// Scale per screen profile for back trees and clouds; Start indexes it with the current
        /// profile name.
        /// </summary>
        private readonly Dictionary<string, float> _sizeScaleBackTrees = new Dictionary<string, float>
        {
            {"Low", 0.4121f},
            {"Standart", 0.4121f},
            {"Medium", 0.4999f},
            {"HD", 0.625f},
            {"FullHD", 1},
            {"iFull55HD", 1.125f}, 
            {"iFullPadHD", 1.0626f},
            {"Large", 1.25f}
        };

        /// <summary>
        /// Scale per screen profile for the trunk pattern.
        /// </summary>
        private readonly Dictionary<string, float> _sizeScalePattern = new Dictionary<string, float>
        {
            {"Low", 0.3298f},
            {"Standart", 0.3298f},
            {"Medium", 0.4f},
            {"HD", 0.5f},
            {"FullHD", 0.8f},
            {"iFull55HD", 0.9f}, 
            {"iFullPadHD", 0.85f},
            {"Large", 1f}
        };

        void TouchClickPlay(Vector3 position)
        {
            TutorialClickEvent();
        }

        /// <summary>
        /// Any touch hides the hint and pushes the next one 9 seconds away.
        /// </summary>
        void TutorialClickEvent()
        {
            HelpController.DisableAnimation();
            if (_waiteTutorial != null)
                StopCoroutine(_waiteTutorial);
            _waiteTutorial = WaiteTutorial(9);
            StartCoroutine(_waiteTutorial);
        }

        /// <summary>
        /// Pauses only during an active run; resuming a started run brings the hint back after half
        /// a second.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus && _started && !_lose)
            {
                _paused = pauseStatus;
                _stopPlayClimbVoice();
                PauseLock.SetActive(true);
            }
            if (!pauseStatus && _started)
            {
                if (_waiteTutorial != null)
                    StopCoroutine(_waiteTutorial);
                _waiteTutorial = WaiteTutorial(0.5f);
                StartCoroutine(_waiteTutorial);
            }
        }

        /// <summary>
        /// A screen click clears a pause and restarts the climb voice, which does nothing if it is
        /// already running.
        /// </summary>
        public void OnClickScreenEvent()
        {
            if (_paused)
            {
                _paused = false;
                PauseLock.SetActive(false);
            }
            _startPlayClimbVoice();
        }

        /// <summary>
        /// After the wait, shows the hint unless a window is open, then schedules itself again in 9
        /// seconds, storing the new handle so it can be stopped.
        /// </summary>
        IEnumerator WaiteTutorial(float time)
        {
            yield return new WaitForSeconds(time);
            if (!WindowController.Instance.WindowIsActive())
            {
                HelpController.StartAnimation();
            }
            _waiteTutorial = WaiteTutorial(9);
            StartCoroutine(_waiteTutorial);
        }

        public void PrivacyPolicy()
        {
            Application.OpenURL("http://neocomgames.example/privacy-policy/");
        }

        public void TermsOfUse()
        {
            Application.OpenURL("http://neocomgames.example/terms-of-use/");
        }

        public void About()
        {
            AboutWindow.Show();
        }

        public void Settings()
        {
            SettingWindow.Show();
        }

        public void Rating()
        {
            Leaders.ShowLeaderBoard();
        }

        public void FeedBack()
        {
            // Opens a mail draft whose subject carries the app version.
            Application.OpenURL("mailto:" + Mailto + "?subject=" + MailSubject + "(v."+AppVersion+")" + "&body=");
        }

        public void RateUs()
        {
            // Opens this app's store page.
            Application.OpenURL("market://details?id=com.neocomgames.slickclimb");
        }

        public void AllApp()
        {
            // Opens a store search for the publisher's apps.
            Application.OpenURL("market://search?q=pub:Prinoren Software Corporation");
        }
    }
    
}
