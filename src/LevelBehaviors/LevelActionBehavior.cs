/*
 * Behavior that runs one action list in order when it is added and another when it is removed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MaskRush.LevelBehaviors
{

    [System.Serializable]
    internal class LevelActionBehavior : LevelBehaviorBase
    {
        /// <summary>
        /// SerializeReference lets one list hold different LevelActionBase subclasses, each keeping
        /// its own fields.
        /// </summary>
        [SerializeReference]
        private List<LevelActionBase> actionsOnEntered = new List<LevelActionBase>();

        [SerializeReference]
        private List<LevelActionBase> actionsOnExited = new List<LevelActionBase>();

        public override void OnAdded()
        {
            foreach (var action in actionsOnEntered)
            {
                action.Execute();
            }
        }

        public override void OnRemoved()
        {
            foreach (var action in actionsOnExited)
            {
                action.Execute();
            }
        }
    }
}
