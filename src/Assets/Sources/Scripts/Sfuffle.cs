using System.Collections.Generic;

namespace Assets.Sources.Scripts
{
    public static class Sfuffle
    {
        private static readonly System.Random Random = new System.Random();

        /// <summary>
        /// Shuffles the list in place.
        /// </summary>
        public static void Shuffle<T>(List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.Next(i + 1);
                T item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }
    }
}
