/*
 * Holds one player name together with a float value.
 */
namespace Assets.Sources.Scripts.Controll
{
    public struct DataLeaders
    {
        public string PlayerName;
        public float PlayerValue;
    }
}
