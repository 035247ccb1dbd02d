/*
 * Component carrying one string and two string lists; TreeAnimationElements hands it to the pool
 * as the prefab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Sources.Scripts
{
    public class TrunkInfo : MonoBehaviour
    {

        public string BoughTrunkHollow;

        public List<string> PathLittleTrunk = new List<string>();
        public List<string> PathBigTrunk = new List<string>();

    }
}
