/*
 * A Unity asset holding one build-wide flag for hiding debug information.
 */
using UnityEngine;

namespace MaskRush
{
    [CreateAssetMenu(menuName = "SO/BuildConfig", fileName = "BuildConfig")]
    internal class BuildConfig : ScriptableObject
    {
        public bool shouldHideDebugInfo = false;
    }
}
