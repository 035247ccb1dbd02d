/*
 * Drives the game from text commands. Start builds the scenes through Scenes.Start and advances
 * frames until the loading operation and then the splash are gone. Run splits each command line,
 * dispatches it through Execute and prints a one-line Report. Touch input is produced by writing
 * Input.touches before each Engine.Frame, so Swipe and Tap hold their touches for exactly the
 * frames they run. Report keeps counters of sounds, opened addresses, errors and quit, so each
 * line lists only what appeared since the last report; Start resets them before any Run. State
 * prints a full snapshot and leaves those counters alone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Sources.Scripts;
using Assets.Sources.Scripts.Controll;
using Assets.Sources.Scripts.Window;
using GooglePlayGames;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The host's part: starts the game, feeds touches and keys, runs frames and prints what
    /// happened.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Upper bound on frames for each wait loop in Start, so a load or splash that never
        /// finishes stops after 1000 frames.
        /// </summary>
        private const int MaxFrames = 1000;
        /// <summary>
        /// Counts of AudioSource.Played, Application.OpenedUrls and Engine.Errors already reported;
        /// Report prints only entries past these and then moves them up to the current counts.
        /// </summary>
        private static int _sounds;
        private static int _urls;
        private static int _errors;
        /// <summary>
        /// Set once Report has announced the quit, so that line is printed a single time.
        /// </summary>
        private static bool _quit;

        public static void Start(int width, int height)
        {
            Scenes.Start(width, height);
            // Counters go back to zero together with the freshly built scenes.
            _sounds = _urls = _errors = 0;
            _quit = false;
            // -1 is not a rounded percentage of the progress, so the first pass always prints.
            int shown = -1;
            // A line is printed only when the rounded percentage changes, e.g. progress 0.456
            // gives Math.Round(45.6) = 46, and further frames still at 46 print nothing.
            for (int i = 0; i < MaxFrames && Application.Loading != null; i++)
            {
                int percent = (int)Math.Round(Application.Loading.progress * 100);
                if (percent != shown)
                {
                    Console.WriteLine("loading MainScene: " + percent + "% (bar " + Scenes.Loading.LoaderProgres.fillAmount.ToString("0.0", CultureInfo.InvariantCulture) + ")");
                    shown = percent;
                }
                Engine.Frame();
            }
            Console.WriteLine("MainScene loaded");
            // Alpha is compared as its one-decimal text, so e.g. 0.52 and 0.54 both read "0.5" and
            // only the first prints.
            string alpha = null;
            // Frames run until the splash object goes inactive or MaxFrames is reached, whichever
            // comes first.
            for (int i = 0; i < MaxFrames && Scenes.Splash.gameObject.activeSelf; i++)
            {
                string now = Scenes.Splash.Copy.alpha.ToString("0.0", CultureInfo.InvariantCulture);
                if (now != alpha)
                {
                    Console.WriteLine("splash alpha " + now);
                    alpha = now;
                }
                Engine.Frame();
            }
            Console.WriteLine("splash hidden");
            Report();
            Console.WriteLine("the round waits for a swipe");
        }

        /// <summary>
        /// Runs one command line and prints what changed.
        /// </summary>
        public static void Run(string line)
        {
            // RemoveEmptyEntries makes repeated spaces harmless; a blank line yields no words and
            // returns without an echo.
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }
            Console.WriteLine("> " + line);
            // Only argument, format and index errors are caught: a missing word makes words[n]
            // throw, a bad number makes Parse throw, and Find throws ArgumentException; other
            // exceptions pass on to the caller.
            try
            {
                // Report runs only for commands that return true, so informational commands don't
                // print a change line.
                if (Execute(words))
                {
                    Report();
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("cannot run '" + line + "': " + e.Message);
            }
        }

        /// <summary>
        /// Runs a command; false for those that print their own answer.
        /// </summary>
        private static bool Execute(string[] words)
        {
            // The first word picks the command; later words are read by index, so a missing
            // argument surfaces as IndexOutOfRangeException in Run.
            switch (words[0])
            {
                case "wait":
                    // The argument is a float number of seconds passed to Engine.Run.
                    Engine.Run(Number(words[1]));
                    break;
                case "swipe":
                    // Pixels per frame default to Screen.height / 40, e.g. 20 on an 800-pixel-high
                    // screen.
                    Swipe(Number(words[1]), words.Length > 2 ? Number(words[2]) : Screen.height / 40f);
                    break;
                case "tap":
                    Tap(words[1]);
                    break;
                case "call":
                    // The message goes to the first active object that Find matches, then one
                    // frame runs.
                    Find(words[1]).SendMessage(words[2]);
                    Engine.Frame();
                    break;
                case "back":
                    // The key is released and then one frame runs to let scripts see it.
                    Input.ReleaseKey(KeyCode.Escape);
                    Engine.Frame();
                    break;
                case "pause":
                case "resume":
                    // Both words broadcast the same message; its argument is true only for pause.
                    Engine.Broadcast("OnApplicationPause", words[0] == "pause");
                    Engine.Frame();
                    break;
                case "player":
                    // The score is parsed as a long; a fourth word equal to "friend" marks the
                    // player as a friend, anything else or nothing does not.
                    PlayGamesPlatform.AddPlayer(words[1], long.Parse(words[2]), words.Length > 3 && words[3] == "friend");
                    Console.WriteLine("on the board: " + words[1] + " " + words[2]);
                    return false;
                case "state":
                    Console.Write(State());
                    return false;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Invariant culture makes "1.5" parse the same whatever the machine's locale.
        /// </summary>
        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// One finger on the drag area moving down by pixels a frame, then lifted.
        /// </summary>
        public static void Swipe(float seconds, float pixels)
        {
            // The finger stays at 10% across and 20% up the screen for every frame; only
            // deltaPosition carries the motion.
            var point = new Vector2(Screen.width * 0.1f, Screen.height * 0.2f);
            // At least 2 frames so there is always a Began and an Ended; e.g. with a frame time of
            // 0.02, 0.5 seconds gives 25 frames.
            int frames = Math.Max(2, (int)Math.Round(seconds / Engine.FrameTime));
            for (int i = 0; i < frames; i++)
            {
                // First frame Began, last Ended, Moved in between; with exactly 2 frames no Moved
                // frame occurs.
                TouchPhase phase = i == 0 ? TouchPhase.Began : i == frames - 1 ? TouchPhase.Ended : TouchPhase.Moved;
                // Delta is zero on Began and -pixels in y on every later frame, Ended included, so
                // the total downward motion is (frames - 1) * pixels.
                Vector2 delta = i == 0 ? Vector2.zero : new Vector2(0, -pixels);
                // The touch array is replaced each frame, so only one touch, finger 0, is ever
                // present during a swipe.
                Input.touches = new[] { new Touch { fingerId = 0, position = point, deltaPosition = delta, deltaTime = Engine.FrameTime, phase = phase } };
                Engine.Frame();
            }
        }

        /// <summary>
        /// A touch on the centre of the collider of the active object: begins one frame, ends the
        /// next.
        /// </summary>
        public static void Tap(string name)
        {
            GameObject go = Find(name);
            // The first enabled BoxCollider on the object or its active descendants, found
            // depth-first, supplies the point through its object's position; with none, the
            // object's own position is used.
            BoxCollider collider = Colliders(go).FirstOrDefault();
            Vector2 point = ScreenPoint(collider != null ? collider.transform.position : go.transform.position);
            // Finger id 1 keeps a tap apart from swipe's finger 0; Began and Ended fall on
            // consecutive frames at the same point.
            Input.touches = new[] { new Touch { fingerId = 1, position = point, deltaTime = Engine.FrameTime, phase = TouchPhase.Began } };
            Engine.Frame();
            Input.touches = new[] { new Touch { fingerId = 1, position = point, deltaTime = Engine.FrameTime, phase = TouchPhase.Ended } };
            Engine.Frame();
        }

        public static GameObject Find(string name)
        {
            // Matches the exact name or the name with the "(Clone)" suffix given to instantiated
            // copies; only active objects count and the first in Engine.Objects order wins.
            GameObject found = Engine.Objects.FirstOrDefault(o => o.activeInHierarchy && (o.name == name || o.name == name + "(Clone)"));
            if (found == null)
            {
                throw new ArgumentException("no active object " + name);
            }
            return found;
        }

        /// <summary>
        /// Depth-first and lazy: the object's own enabled collider comes first, then each active
        /// direct child's results in turn.
        /// </summary>
        private static IEnumerable<BoxCollider> Colliders(GameObject go)
        {
            var collider = go.GetComponent<BoxCollider>();
            if (collider != null && collider.enabled)
            {
                yield return collider;
            }
            foreach (GameObject child in Engine.Objects.Where(o => o.activeInHierarchy && o.transform.parent == go.transform))
            {
                foreach (BoxCollider inner in Colliders(child))
                {
                    yield return inner;
                }
            }
        }

        public static Vector2 ScreenPoint(Vector3 world)
        {
            // Inverts the root scale of 2 / Screen.height from Scenes.Root: one world unit is half
            // the screen height and the origin is the centre. E.g. on 480x800, world (0.5, -0.25)
            // gives (200 + 240, -100 + 400) = (440, 300).
            return new Vector2(world.x * Screen.height / 2 + Screen.width / 2f, world.y * Screen.height / 2 + Screen.height / 2f);
        }

        private static IEnumerable<string> OpenWindows()
        {
            // An open window is any active object carrying a WindowInfo, reported by object name.
            return Engine.Objects.Where(o => o.activeInHierarchy && o.GetComponent<WindowInfo>() != null).Select(o => o.name);
        }

        /// <summary>
        /// Prints what changed since the last report.
        /// </summary>
        private static void Report()
        {
            MainController game = Scenes.Game;
            var parts = new List<string>();
            parts.Add("score '" + game.GameScore.text + "'");
            // StartedGame wins over Fall; ", paused" is added whenever PauseLock is active.
            parts.Add((game.StartedGame() ? "climbing" : game.Fall() ? "falling" : "not climbing") + (game.PauseLock.activeSelf ? ", paused" : string.Empty));
            string windows = string.Join(", ", OpenWindows());
            parts.Add("windows: " + (windows.Length > 0 ? windows : "none"));
            if (AudioSource.Played.Count > _sounds)
            {
                // Skip lists only the sounds played since the last report, then the counter
                // catches up.
                parts.Add("sounds: " + string.Join(", ", AudioSource.Played.Skip(_sounds)));
                _sounds = AudioSource.Played.Count;
            }
            if (Application.OpenedUrls.Count > _urls)
            {
                parts.Add("opened: " + string.Join(", ", Application.OpenedUrls.Skip(_urls)));
                _urls = Application.OpenedUrls.Count;
            }
            if (Application.QuitCalled && !_quit)
            {
                parts.Add("the game quit");
                _quit = true;
            }
            if (Engine.Errors.Count > _errors)
            {
                // Only the number of new errors is printed, not their text.
                parts.Add(Engine.Errors.Count - _errors + " errors");
                _errors = Engine.Errors.Count;
            }
            string line = string.Join(" | ", parts);
            Console.WriteLine(line);
        }

        public static string State()
        {
            MainController game = Scenes.Game;
            var text = new System.Text.StringBuilder();
            text.AppendLine("score label: '" + game.GameScore.text + "'");
            text.AppendLine("final window: score '" + game.FinalScore.text + "', record '" + game.RecordScore.text + "'"
                + (game.FinalWindow.ScoreRecord.activeInHierarchy ? ", new record banner" : string.Empty));
            // The saved record comes from PlayerPrefs key KeyRecord, printed empty when unset.
            text.AppendLine("saved record: '" + PlayerPrefs.GetString("KeyRecord", string.Empty) + "'");
            text.AppendLine("open windows: " + string.Join(", ", OpenWindows()));
            text.AppendLine("acorn icon: " + (game.ScoreAcornInfo.gameObject.activeSelf ? game.ScoreAcornInfo.AcornTexture.mainTexture.name : "hidden"));
            TreeAnimationElements tree = game.TreeContainer;
            // Boughs from both sides are counted only when active and their position maps inside
            // the screen.
            int boughs = tree.TrunksLeft.Concat(tree.TrunksRight).Count(b => b.activeInHierarchy && OnScreen(b.transform.position));
            text.AppendLine("boughs on screen: " + boughs + "; rocket stars on screen: " + game.RacketaContainer.Stars.Count(s => s.gameObject.activeSelf && OnScreen(s.transform.position)));
            // Each active element object is listed with its screen point, and flagged when that
            // point lies outside the screen.
            foreach (GameObject element in Elements(game).Where(e => e.activeInHierarchy))
            {
                Vector2 point = ScreenPoint(element.transform.position);
                text.AppendLine("element " + element.name + " at " + point + (OnScreen(element.transform.position) ? string.Empty : " (off screen)"));
            }
            text.AppendLine("clouds y: " + string.Join(", ", game.Clounds.Select(c => c.transform.localPosition.y.ToString("0", CultureInfo.InvariantCulture)))
                + "; back trees y: " + string.Join(", ", Engine.Objects.Where(o => o.name == "BackTree(Clone)" && o.activeSelf).Select(o => o.transform.localPosition.y.ToString("0", CultureInfo.InvariantCulture))));
            // The left finger takes precedence when both hint fingers show.
            text.AppendLine("hint: " + (game.HelpController.Left.Finger1.enabled || game.HelpController.Left.Finger2.enabled ? "left finger" : game.HelpController.Right.Finger1.enabled || game.HelpController.Right.Finger2.enabled ? "right finger" : "off")
                + "; leaves flying: " + Engine.Objects.Count(o => o.name == "Foliage(Clone)" && o.activeSelf));
            SoundController sounds = game.SoundFxContoll;
            text.AppendLine("music: " + (MusicControll.GetValue() ? "on" : "off") + (sounds.MusicSource.isPlaying ? ", playing" : ", stopped")
                + ", volume " + sounds.MusicSource.volume.ToString("0.00", CultureInfo.InvariantCulture)
                + "; effects: " + (FxControll.GetValue() ? "on" : "off") + (sounds.FxSource.isPlaying ? ", loop playing" : ", loop stopped"));
            // A button with no texture prints just its name, since the null texture name becomes
            // empty text.
            text.AppendLine("buttons: " + string.Join(", ", Engine.Objects.Where(o => o.activeInHierarchy && o.GetComponent<Assets.Scripts.ChangeTextureButtons>() != null)
                .Select(o => o.name + " " + o.GetComponent<UITexture>().mainTexture?.name)) + "; drawn: " + string.Join(", ", GUI.Drawn));
            // Sounds are grouped by name with counts, e.g. two plays of one sound print it once
            // with " x2".
            text.AppendLine("sounds played: " + string.Join(", ", AudioSource.Played.GroupBy(s => s).Select(g => g.Key + " x" + g.Count())));
            text.AppendLine("addresses opened: " + string.Join(", ", Application.OpenedUrls));
            // Record lines, achievements and leaderboard names are printed only once game.Leaders
            // exists.
            if (game.Leaders != null)
            {
                // Each record line shows whichever label is active, the left one when it is, with
                // its screen point.
                text.AppendLine("record lines: " + string.Join(", ", Engine.Objects.Where(o => o.name == "Record(Clone)" && o.activeSelf)
                    .Select(o => o.GetComponent<RecordInfo>()).Select(r => (r.LeftLabel.gameObject.activeSelf ? r.LeftLabel.text : r.RightLabel.text) + " at " + ScreenPoint(r.transform.position))));
                text.AppendLine("achievements: " + (PlayGamesPlatform.Instance == null ? string.Empty : string.Join(", ", PlayGamesPlatform.Instance.Achievements)));
                text.AppendLine("leaderboard names: " + string.Join(", ", game.Leaders.AllUsers.Select(u => u.Key + " " + u.Value)));
            }
            return text.ToString();
        }

        /// <summary>
        /// The template element object of each container, plus the hollow's element and the bird
        /// body; State filters them to active ones.
        /// </summary>
        private static IEnumerable<GameObject> Elements(MainController game)
        {
            yield return game.EggContainer.ElementInfoObject.gameObject;
            yield return game.BugContainer.ElementInfoObject.gameObject;
            yield return game.Bug2Container.ElementInfoObject.gameObject;
            yield return game.AcornContainer.ElementInfoObject.gameObject;
            yield return game.RacketaContainer.ElementInfoObject.gameObject;
            yield return game.HollowContainer.HollowElementInfo.gameObject;
            yield return game.BirdContainer.BirdBody.gameObject;
        }

        private static bool OnScreen(Vector3 world)
        {
            Vector2 point = ScreenPoint(world);
            // Bounds are inclusive, so a point exactly on a screen edge counts as on screen.
            return point.x >= 0 && point.x <= Screen.width && point.y >= 0 && point.y <= Screen.height;
        }
    }
}
