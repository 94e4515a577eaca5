/*
 * Behavior that activates its listed objects when it is added and deactivates the same objects
 * when it is removed; null or destroyed entries are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MaskRush.LevelBehaviors
{
    [System.Serializable]
    internal class LevelShowActionBehavior : LevelBehaviorBase
    {
        [SerializeField]
        private List<GameObject> showTargets = new List<GameObject>();

        public override void OnAdded()
        {
            foreach (var go in showTargets)
            {
                if (go)
                {
                    go.SetActive(true);
                }
            }


        }

        /// <summary>
        /// Mirrors OnAdded over the same list, so the objects end inactive even if they were active
        /// before the behavior was added.
        /// </summary>
        public override void OnRemoved()
        {
            foreach (var go in showTargets)
            {
                if (go)
                {
                    go.SetActive(false);
                }
            }
        }
    }

}
