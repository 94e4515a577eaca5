/*
 * Empty component with no fields or behavior.
 */
using UnityEngine;

namespace MaskRush
{
    internal class LevelGenerator : MonoBehaviour
    {
    }
}
