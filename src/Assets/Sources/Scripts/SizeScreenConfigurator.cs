using System.Collections.Generic;
using UnityEngine;

namespace Assets.Sources.Scripts
{
    /// <summary>
    /// Screen profile: the art folder and background size that fit the screen.
    /// </summary>
    public class ScreenProfile
    {
        public string Name;
        public string Path;
        public Vector2 SizeBg;
        public Vector2 MaxSize;
        public float ScaleSize;

        public ScreenProfile(string name, string path, float width, float height, float scaleSize)
        {
            Name = name;
            Path = path;
            SizeBg = new Vector2(width, height);
            MaxSize = SizeBg;
            ScaleSize = scaleSize;
        }
    }

    public static class SizeScreenConfigurator
    {
        /// <summary>
        /// Ordered by height; "Low" takes screens under 800 high and uses Standart's art.
        /// </summary>
        private static readonly List<ScreenProfile> Profiles = new List<ScreenProfile>
        {
            new ScreenProfile("Low", "Standart/", 480, 800, 0.4121f),
            new ScreenProfile("Standart", "Standart/", 480, 800, 0.4121f),
            new ScreenProfile("Medium", "Medium/", 540, 960, 0.4999f),
            new ScreenProfile("HD", "HD/", 720, 1280, 0.625f),
            new ScreenProfile("FullHD", "FullHD/", 1080, 1920, 1f),
            new ScreenProfile("iFullPadHD", "iFullPadHD/", 1536, 2048, 1.0626f),
            new ScreenProfile("iFull55HD", "iFull55HD/", 1242, 2208, 1.125f),
            new ScreenProfile("Large", "Large/", 1600, 2560, 1.25f)
        };

        public static ScreenProfile ScreenInfo { get; private set; }

        /// <summary>
        /// Takes the first profile whose height holds the screen's height; none: Large.
        /// </summary>
        public static void SetScreenInfo(Vector2 screenSize)
        {
            ScreenInfo = Profiles[Profiles.Count - 1];
            foreach (var profile in Profiles)
            {
                bool holds = profile.Name == "Low" ? screenSize.y < profile.SizeBg.y : screenSize.y <= profile.SizeBg.y;
                if (holds)
                {
                    ScreenInfo = profile;
                    return;
                }
            }
        }
    }
}
