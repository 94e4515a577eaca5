/*
 * Level action that writes its configured message to the Unity console log.
 */
using UnityEngine;

namespace MaskRush.LevelActions
{
    [System.Serializable]
    internal class LevelLogAction : LevelActionBase
    {
        [SerializeField]
        private string message = null;

        public override void Execute()
        {
            Debug.Log(message);
        }
    }
}
