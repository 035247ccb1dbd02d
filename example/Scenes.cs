/*
 * Builds the game's objects in code. Start resets Engine, sets the resolution, registers prefab
 * objects under Resources paths and registers BuildMain as the builder of MainScene, then makes
 * the loading scene. BuildMain runs when MainScene is loaded and creates the whole object tree
 * that MainController and its helpers read, wiring each script's fields directly. Local positions
 * are given in pixels and the root's scale turns them into world units where the screen is 2 high;
 * Host.ScreenPoint reverses that mapping.
 */
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Sources.Scripts;
using Assets.Sources.Scripts.Bird;
using Assets.Sources.Scripts.Controll;
using Assets.Sources.Scripts.Egg;
using Assets.Sources.Scripts.Foliages;
using Assets.Sources.Scripts.Help;
using Assets.Sources.Scripts.Hollow;
using Assets.Sources.Scripts.Loaging;
using Assets.Sources.Scripts.Racketa;
using Assets.Sources.Scripts.Window;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Builds the game's two scenes in code, as the engine loads them from the scene files: the
    /// loading scene, and MainScene with every object that the scripts refer to. Each scene is
    /// built under an inactive root, its fields set, then the root is activated.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Prefix of element texture paths, e.g. the Egg element's normal texture becomes
        /// "4_GAME/Engine/Elements/Egg/Egg".
        /// </summary>
        private const string Elements = "4_GAME/Engine/Elements/";

        /// <summary>
        /// The objects of the last MainScene built.
        /// </summary>
        public static MainController Game;
        /// <summary>
        /// Splash is set by BuildMain and Loading by Start; Host polls both to know when loading
        /// and the splash are over.
        /// </summary>
        public static LoadingWindow Splash;
        public static LoadingPage Loading;

        public static void Start(int width, int height)
        {
            // The engine is reset before any object is made, and the resolution is set before
            // Root, which reads Screen.height for its scale.
            Engine.Reset();
            Screen.SetResolution(width, height, true);
            RegisterPrefabs();
            // BuildMain is only registered here; it runs later, when MainScene is loaded.
            Application.RegisterScene("MainScene", BuildMain);

            GameObject root = Root();
            Loading = Add(root, "LoadingPage").AddComponent<LoadingPage>();
            Loading.LoaderProgres = Add(Loading.gameObject, "LoaderProgres").AddComponent<UITexture>();
            root.SetActive(true);
        }

        private static GameObject Root()
        {
            var root = new GameObject("UI Root");
            root.SetActive(false);
            // Scale 2 / height makes one world unit half the screen height, e.g. 0.0025 on an
            // 800-high screen, so a child at y = 400 pixels sits at world y 1.
            root.transform.localScale = Vector3.one * (2f / Screen.height);
            return root;
        }

        /// <summary>
        /// A child at a local position in pixels.
        /// </summary>
        private static GameObject Add(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
        {
            // The parent is set before the local position, so x, y and z are in the parent's
            // space; the scale is reset to one so only the root scales.
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            go.transform.localPosition = new Vector3(x, y, z);
            go.transform.localScale = Vector3.one;
            return go;
        }

        private static T Add<T>(GameObject parent, string name, float x = 0, float y = 0, float z = 0) where T : Component
        {
            return Add(parent, name, x, y, z).AddComponent<T>();
        }

        private static BoxCollider Collider(GameObject go, float width, float height)
        {
            var collider = go.AddComponent<BoxCollider>();
            // The collider has zero depth and a size given in the same pixel units as local
            // positions.
            collider.size = new Vector3(width, height, 0);
            return collider;
        }

        private static GameObject Asset(string path, string name)
        {
            // The object is created outside any root and registered with Resources under the path,
            // so later Resources.Load calls with that path return it.
            var go = new GameObject(name);
            Resources.Register(path, go);
            return go;
        }

        private static void RegisterPrefabs()
        {
            // The five simple elements share one layout built by Element.
            Element("Prefabs/Egg", "Egg");
            Element("Prefabs/Bug", "Bug");
            Element("Prefabs/Bug2", "Bug2");
            Element("Prefabs/Acorn", "Acorn");
            Element("Prefabs/Racketa", "Racketa");

            // The hollow has its own info component with empty and full sprites and a larger,
            // 160-pixel button.
            GameObject hollow = Asset("Prefabs/Hollow", "Hollow");
            var info = hollow.AddComponent<HollowInfo>();
            info.Empty = Add<UISprite>(hollow, "Empty");
            info.Full = Add<UISprite>(hollow, "Full");
            info.HollowButton = Button(hollow, 160);
            info.ClickContainer = Click(hollow, "Hollow");

            // The BackTree prefab is only an object with a child texture.
            Add<UITexture>(Asset("Prefabs/BackTree", "BackTree"), "Texture");

            GameObject foliage = Asset("Prefabs/Foliage", "Foliage");
            // The foliage texture sits on the prefab object itself, next to its info component.
            foliage.AddComponent<FoliageInfo>().TextureFoliage = foliage.AddComponent<UITexture>();
        }

        private static void Element(string path, string name)
        {
            GameObject element = Asset(path, name);
            var info = element.AddComponent<ElementInfo>();
            info.Element = element.AddComponent<UITexture>();
            // E.g. name "Bug" gives "4_GAME/Engine/Elements/Bug/Bug" and
            // "4_GAME/Engine/Elements/Bug/BugPressed".
            info.NormalPath = Elements + name + "/" + name;
            info.PressedPath = Elements + name + "/" + name + "Pressed";
            // The button is a square child of 120 pixels.
            info.ElementButton = Button(element, 120);
            info.ClickContainer = Click(element, name);
        }

        private static PressedButton Button(GameObject parent, float size)
        {
            var button = Add<PressedButton>(parent, "Button");
            // The collider is a size by size square on the child named "Button".
            button.ColliderElement = Collider(button.gameObject, size, size);
            return button;
        }

        private static ClickAnimation Click(GameObject parent, string name)
        {
            var click = Add<ClickAnimation>(parent, "Click");
            click.TextureClick = click.gameObject.AddComponent<UITexture>();
            // Three click frames, Click1 to Click3, under the element's own folder.
            click.Paths = new[] { Elements + name + "/Click1", Elements + name + "/Click2", Elements + name + "/Click3" };
            return click;
        }

        private static T ElementContainer<T>(GameObject parent, string name) where T : ElementAnimation
        {
            var element = Add<T>(parent, name + "Container");
            // The path matches one registered in RegisterPrefabs, which Start runs before
            // MainScene can be built.
            element.PrefabPath = "Prefabs/" + name;
            return element;
        }

        private static void BuildMain()
        {
            // Screen size is read once; all pixel positions below derive from these two values.
            float w = Screen.width;
            float h = Screen.height;
            GameObject root = Root();
            var game = Add<MainController>(root, "Game");
            // Game is assigned as soon as the controller exists, so Host always reads the last
            // MainScene built.
            Game = game;
            game.Panel = root.AddComponent<UIPanel>();
            game.MaxSizeWidget = Add<UIWidget>(root, "MaxSizeWidget");
            GameObject content = Add(root, "ContainerScale");
            game.ContainerScale = content;

            GameObject back = Add(content, "BackTrees");
            var tree = Add<TreeAnimationElements>(content, "Tree");
            game.TreeContainer = tree;
            tree.BackTreesContainer = back;
            for (int i = 1; i <= 2; i++)
            {
                var backTree = Add<TreeBackAnimation>(back, "BackTree" + i);
                // Both back trees load the same prefab from Resources, which needs RegisterPrefabs
                // to have run.
                backTree.Prefab = (GameObject)Resources.Load("Prefabs/BackTree");
                tree.BackTrees.Add(backTree);
            }

            GameObject clouds = Add(content, "Clouds");
            // Three clouds with speed coefficients 1, 0.7 and 0.5; only the first, the fastest, is
            // marked Big.
            float[] speeds = { 1f, 0.7f, 0.5f };
            for (int i = 0; i < speeds.Length; i++)
            {
                var cloud = Add<CloundAnimtaion>(clouds, "Cloud" + i);
                cloud.CloundTexture = Add<UITexture>(cloud.gameObject, "Texture");
                cloud.DeltaCoeff = speeds[i];
                cloud.Big = i == 0;
                game.Clounds.Add(cloud);
            }

            GameObject bottom = Add(content, "BgBotContainer");
            // The bottom background container starts inactive; both backgrounds are placed at y =
            // -h/2, the lower screen edge.
            bottom.SetActive(false);
            game.ContainerBgBot = bottom;
            game.BgBot = Add<BgResizer>(bottom, "BgBot", 0, -h / 2);
            game.BgBot.Path = "4_GAME/Bg/BgBot";
            game.ExtraBg = Add<BgResizer>(bottom, "ExtraBg", 0, -h / 2);
            game.ExtraBg.Path = "4_GAME/Bg/ExtraBg";
            game.ExtraBg.MaxizeForWidth = true;

            tree.TrunkPattern = Add<UITexture>(tree.gameObject, "TrunkPattern");
            tree.TrunkPattern.mainTexture = (Texture)Resources.Load("4_GAME/Engine/Tree/Trunk");
            tree.TrunkPrefab = Add<TrunkInfo>(tree.gameObject, "Trunk");
            tree.TrunkPrefab.PathLittleTrunk.AddRange(new[] { "4_GAME/Engine/Tree/Bough1", "4_GAME/Engine/Tree/Bough2", "4_GAME/Engine/Tree/Bough3" });
            tree.ContainerBough = Add(tree.gameObject, "Boughs").transform;
            tree.ContainerRecord = Add(tree.gameObject, "Records").transform;
            // The record template is built inactive; its labels sit at plus and minus w/4, e.g.
            // 120 pixels either side on a 480-wide screen.
            var record = Add<RecordInfo>(tree.gameObject, "Record");
            record.WidgetRecord = record.gameObject.AddComponent<UIWidget>();
            record.LineContainer = Add(record.gameObject, "Line").transform;
            record.LeftLabel = Add<UILabel>(record.gameObject, "LeftLabel", -w / 4);
            record.RightLabel = Add<UILabel>(record.gameObject, "RightLabel", w / 4);
            record.FontLargeSize = 60;
            record.gameObject.SetActive(false);
            tree.RecordPrefab = record;
            // Top and bottom points sit half a screen above and below the tree's origin.
            tree.PointTop = Add(tree.gameObject, "PointTop", 0, h / 2).transform;
            tree.PointBottom = Add(tree.gameObject, "PointBottom", 0, -h / 2).transform;
            tree.PointBoughLittle = Add(tree.gameObject, "PointBoughLittle", 80).transform;
            tree.PointRacket = Add(tree.gameObject, "PointRacket", 100).transform;
            tree.PointHollow = Add(tree.gameObject, "PointHollow", 150).transform;

            game.EggContainer = ElementContainer<EggAnimation>(tree.gameObject, "Egg");
            game.BugContainer = ElementContainer<BugAnimation>(tree.gameObject, "Bug");
            game.Bug2Container = ElementContainer<BugAnimation>(tree.gameObject, "Bug2");
            game.AcornContainer = ElementContainer<AcornAnimation>(tree.gameObject, "Acorn");
            game.RacketaContainer = ElementContainer<RacketaAnimation>(tree.gameObject, "Racketa");
            game.RacketaContainer.StarDistance = new Vector3(0, -0.3f, 0);
            game.RacketaContainer.DurationStar = 400;
            // Twenty-five inactive star textures are made up front under the rocket container;
            // State counts those active and on screen.
            for (int i = 1; i <= 25; i++)
            {
                var star = Add<UITexture>(game.RacketaContainer.gameObject, "Star" + i);
                star.mainTexture = (Texture)Resources.Load("4_GAME/Engine/Elements/Racketa/Star");
                star.gameObject.SetActive(false);
                game.RacketaContainer.Stars.Add(star);
            }
            game.HollowContainer = Add<HollowAnimation>(tree.gameObject, "HollowContainer");
            game.HollowContainer.PathAtlas = Elements + "Hollow/Duplo";
            // The hollow container takes its prefab path directly rather than through
            // ElementContainer, matching the path registered for Hollow.
            game.HollowContainer.PathPrefab = "Prefabs/Hollow";

            // The third argument is x: 1.2 * h / 2, e.g. 480 on an 800-high screen, which on a
            // 480-wide screen lies beyond the right edge at 240.
            var bird = Add<BirdAnimation>(content, "Bird", 1.2f * h / 2);
            game.BirdContainer = bird;
            bird.BirdBody = Add<UITexture>(bird.gameObject, "BirdBody");
            // The bird's button and its 150 by 120 collider share the body object, so taps land on
            // the body.
            bird.BirdButton = bird.BirdBody.gameObject.AddComponent<PressedButton>();
            bird.BirdButton.ColliderElement = Collider(bird.BirdBody.gameObject, 150, 120);
            bird.BirdHand = Add<HandAnimation>(bird.gameObject, "BirdHand");
            bird.BirdHand.BirdHand = bird.BirdHand.gameObject.AddComponent<UITexture>();
            bird.BirdFeathers = Add(bird.gameObject, "BirdFeathers");
            for (int i = 0; i < 3; i++)
            {
                var feather = Add<FeatherAnimation>(bird.BirdFeathers, "Feather" + i);
                feather.gameObject.AddComponent<UITexture>();
                feather.CenterBird = bird.transform;
                // The three feathers spread to x offsets of -0.1, 0 and 0.1, all rising by 0.1.
                feather.ExpantionDistance = new Vector3((i - 1) * 0.1f, 0.1f, 0);
                feather.FallDistance = new Vector3(0, -0.5f, 0);
                feather.RotateValue = 180;
                feather.DurationExpension = 200;
                feather.DurationFall = 1500;
                feather.DurationRotate = 1500;
                feather.DurationHide = 1500;
            }
            // The feathers' container starts inactive.
            bird.BirdFeathers.SetActive(false);

            var foliages = Add<FoliagesCreater>(content, "Foliages");
            game.FoliagesContainer = foliages;
            foliages.CountForCreate = 8;
            // Foliage clones come from the single Foliage prefab, tinted with one of the two
            // colours.
            foliages.PrefabsFoliages.Add((GameObject)Resources.Load("Prefabs/Foliage"));
            foliages.Colors.AddRange(new[] { new Color(0.4f, 0.6f, 0.2f, 1), new Color(0.8f, 0.6f, 0.1f, 1) });
            foliages.RotateAngleMin = 90;
            foliages.RotateAngleMax = 360;
            foliages.StartPositionMin = new Vector3(-0.3f, -1f, 0);
            foliages.StartPositionMax = new Vector3(0.3f, -0.9f, 0);
            foliages.EndPositionMinY = -0.3f;
            foliages.EndPositionMaxY = 0.3f;
            foliages.DurationUpMin = 300;
            foliages.DurationUpMax = 500;
            foliages.DurationDownMin = 800;
            foliages.DurationDownMax = 1200;
            foliages.ScaleMin = 0.5f;
            foliages.ScaleMax = 1f;

            var help = Add<HelpAnimationController>(content, "Help");
            game.HelpController = help;
            help.Left = Finger(help.gameObject, "FingerLeft", -w / 4, content.transform);
            help.Right = Finger(help.gameObject, "FingerRight", w / 4, content.transform);
            // The help object starts inactive and is listed in ElemensForInit.
            help.gameObject.SetActive(false);
            game.ElemensForInit.Add(help.gameObject);

            // The acorn icon and the score label share y = 0.4 h, e.g. 320 on an 800-high screen,
            // the icon w/4 left of centre.
            game.ScoreAcornInfo = Add<ScoreAcorn>(root, "ScoreAcorn", -w / 4, h * 0.4f);
            game.ScoreAcornInfo.AcornTexture = game.ScoreAcornInfo.gameObject.AddComponent<UITexture>();
            game.ScoreAcornInfo.PathFull = "4_GAME/Score/AcornFull";
            game.ScoreAcornInfo.PathEmpty = "4_GAME/Score/AcornEmpty";
            game.GameScore = Add<UILabel>(root, "GameScore", 0, h * 0.4f);

            game.DragDrop = Add<DragDropObjects>(root, "DragArea", 0, 0, 100);
            // The drag area's collider covers the whole screen; Host.Swipe touches inside it.
            game.DragDrop.DragCollider = Collider(game.DragDrop.gameObject, w, h);
            game.PauseLock = Add(root, "PauseLock", 0, 0, -60);
            game.PauseLock.AddComponent<ButtonPause>();
            // PauseLock gets its own full-screen collider and starts inactive; Host reports the
            // game as paused while it is active.
            Collider(game.PauseLock, w, h);
            game.PauseLock.SetActive(false);

            game.SoundFxContoll = Sounds(root);
            BuildWindows(root, game);

            // The splash is created last, after all other objects under the same root.
            Splash = Add<LoadingWindow>(root, "LoadingWindow", 0, 0, -200);
            Splash.Copy = Add<UITexture>(Splash.gameObject, "Copy");
            Splash.BgFirst = Add<UITexture>(Splash.gameObject, "BgFirst");
            Add<AdbController>(root, "Adb");
            Add<FPSDisplay>(root, "FPS");
            root.SetActive(true);
        }

        private static FingerAnimation Finger(GameObject parent, string name, float x, Transform scale)
        {
            var finger = Add<FingerAnimation>(parent, name, x);
            finger.Finger1 = Add<UITexture>(finger.gameObject, "Finger1");
            finger.Finger2 = Add<UITexture>(finger.gameObject, "Finger2");
            finger.FingerTraceContainer = Add(finger.gameObject, "Trace");
            // The trace texture lives on the Trace child, with height 300.
            finger.FingerTrace = finger.FingerTraceContainer.AddComponent<UITexture>();
            finger.FingerTrace.height = 300;
            // Each finger gets the content container's transform as ContainerScale.
            finger.ContainerScale = scale;
            return finger;
        }

        private static SoundController Sounds(GameObject root)
        {
            var sounds = Add<SoundController>(root, "Sounds");
            GameObject go = sounds.gameObject;
            // Three climb voice sources, ClimbVoice1 to ClimbVoice3, kept in a list.
            for (int i = 1; i <= 3; i++)
            {
                sounds.ClimbVoiceSource.Add(Add<AudioSource>(go, "ClimbVoice" + i));
            }
            sounds.Down1 = Add<AudioSource>(go, "Down1Sound");
            sounds.Down2 = Add<AudioSource>(go, "Down2Sound");
            sounds.MusicSource = Add<AudioSource>(go, "MusicLoop");
            sounds.FxSource = Add<AudioSource>(go, "FxLoop");
            sounds.TopSourse = Add<AudioSource>(go, "TopScoreSound");
            sounds.BirdSourse = Add<AudioSource>(go, "BirdSound");
            sounds.RacketaSourse = Add<AudioSource>(go, "RacketaSound");
            sounds.HollowSourse = Add<AudioSource>(go, "HollowSound");
            sounds.BugSourse = Add<AudioSource>(go, "BugSound");
            sounds.EggSourse = Add<AudioSource>(go, "EggSound");
            sounds.AccornInSourse = Add<AudioSource>(go, "AccornInSound");
            sounds.AccornOutSourse = Add<AudioSource>(go, "AccornOutSound");
            return sounds;
        }

        private static void BuildWindows(GameObject root, MainController game)
        {
            float w = Screen.width;
            float h = Screen.height;
            var windows = Add<WindowController>(root, "Windows", 0, 0, -100);
            // The lock collider covers the whole screen at z 50 inside the windows object.
            windows.LockCollider = Add(windows.gameObject, "LockCollider", 0, 0, 50);
            Collider(windows.LockCollider, w, h);
            windows.MainWindow = Add(windows.gameObject, "MainWindow");

            var final = Add<FinalWindow>(windows.MainWindow, "FinalWindow");
            game.FinalWindow = final;
            final.FinalWindowContainer = final.gameObject.AddComponent<WindowInfo>();
            // Only the final window is flagged as a game score window.
            final.FinalWindowContainer.GameScoreWindows = true;
            final.Score = Add(final.gameObject, "Score");
            final.ScoreRecord = Add(final.gameObject, "ScoreRecord");
            final.ScoreRecordValue = Add(final.gameObject, "ScoreRecordValue");
            game.FinalScore = Add<UILabel>(final.gameObject, "FinalScore");
            // RecordScore is placed under the Score child rather than on the window itself.
            game.RecordScore = Add<UILabel>(final.Score, "RecordScore");
            // The close button sits a quarter screen below centre; its textures come from Path
            // plus the Normal or Pressed name.
            var close = Add<ChangeTextureButtons>(final.gameObject, "CloseButton", 0, -h / 4);
            close.Path = "3_WINDOWS/Buttons/";
            close.Normal = "Close";
            close.Pressed = "ClosePressed";

            game.SettingWindow = Add<WindowInfo>(windows.MainWindow, "SettingWindow");
            var music = Add<MusicControll>(game.SettingWindow.gameObject, "Music", 0, h / 8);
            music.PathEnabled = "3_WINDOWS/Settings/MusicOn";
            music.PathDisabled = "3_WINDOWS/Settings/MusicOff";
            var fx = Add<FxControll>(game.SettingWindow.gameObject, "Fx", 0, -h / 8);
            fx.PathEnabled = "3_WINDOWS/Settings/FxOn";
            fx.PathDisabled = "3_WINDOWS/Settings/FxOff";

            game.AboutWindow = Add<WindowInfo>(windows.MainWindow, "AboutWindow");
            game.AboutWindow.gameObject.AddComponent<AboutControll>();
            // The about window's previous window is the settings window.
            game.AboutWindow.PrevWindow = game.SettingWindow;
            var more = Add<ButtonPlus>(game.AboutWindow.gameObject, "MoreGames", 0, -h / 4);
            more.Path = "3_WINDOWS/Buttons/";
            more.Normal = "More";
            more.Pressed = "MorePressed";
            // The more-games button adds a flicker texture name to the same path scheme as other
            // buttons.
            more.TextureFlickerPath = "MoreFlicker";

            // The controller's list holds the three windows in the order final, settings, about.
            windows.WindowsInfo.AddRange(new List<WindowInfo> { final.FinalWindowContainer, game.SettingWindow, game.AboutWindow });
        }
    }
}
