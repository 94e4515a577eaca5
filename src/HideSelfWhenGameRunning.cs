using UnityEngine;

namespace MaskRush
{
    /// <summary>
    /// Hides its object once the game runs when the build setting shouldHideDebugInfo is on.
    /// </summary>
    public class HideSelfWhenGameRunning : MonoBehaviour
    {
        private void Start()
        {
            gameObject.SetActive(!Globals.Instance.BuildConfig.shouldHideDebugInfo);
        }
    }
}
