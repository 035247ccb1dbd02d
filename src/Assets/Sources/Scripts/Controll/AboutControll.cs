/*
 * Declares an empty MonoBehaviour component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Assets.Sources.Scripts.Controll
{
    public class AboutControll : MonoBehaviour
    {
    }
}
