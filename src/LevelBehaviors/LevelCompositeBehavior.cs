/*
 * Behavior that forwards each lifecycle call (added, tick, removed) to its child behaviors in list
 * order, so several behaviors act as one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MaskRush.LevelBehaviors
{
    [System.Serializable]
    internal class LevelCompositeBehavior : LevelBehaviorBase
    {
        /// <summary>
        /// SerializeReference keeps each entry's concrete subclass, so a child can itself be
        /// another composite.
        /// </summary>
        [SerializeReference]
        private List<LevelBehaviorBase> behaviors = new List<LevelBehaviorBase>();

        public override void OnAdded()
        {
            foreach (var behavior in behaviors)
            {
                behavior.OnAdded();
            }
        }

        public override void OnTick(float deltaTime)
        {
            foreach (var behavior in behaviors)
            {
                behavior.OnTick(deltaTime);
            }
        }

        public override void OnRemoved()
        {
            foreach (var behavior in behaviors)
            {
                behavior.OnRemoved();
            }
        }
    }

}
