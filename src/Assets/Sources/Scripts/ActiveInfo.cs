using UnityEngine;

namespace Assets.Sources.Scripts
{
    /// <summary>
    /// Marks a pooled bough as handed out.
    /// </summary>
    public class ActiveInfo : MonoBehaviour
    {
        public bool ElementActive;
    }
}
