/*
 * Level action that invokes a UnityEvent whose listeners are set up in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;


namespace MaskRush.LevelActions
{
    [System.Serializable]
    internal class LevelUnityEventAction : LevelActionBase
    {
        [SerializeField]
        private UnityEvent unityEvent = new UnityEvent();

        public override void Execute()
        {
            unityEvent.Invoke();
        }
    }
}
