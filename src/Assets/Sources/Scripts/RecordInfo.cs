using UnityEngine;

namespace Assets.Sources.Scripts
{
    /// <summary>
    /// A record line on the tree with a player's name on the left or the right.
    /// </summary>
    public class RecordInfo : MonoBehaviour
    {
        public UIWidget WidgetRecord;
        public UILabel LeftLabel;
        public UILabel RightLabel;
        public Transform LineContainer;
        public int FontLargeSize;
    }
}
