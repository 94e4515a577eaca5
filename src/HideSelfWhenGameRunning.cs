using UnityEngine;

namespace MaskRush
{
    /// <summary>
    /// Reads the build setting that controls hiding debug info.
    /// </summary>
    public class HideSelfWhenGameRunning : MonoBehaviour
    {
        private void Start()
        {
            _ = Globals.Instance.BuildConfig.shouldHideDebugInfo;
        }
    }
}
