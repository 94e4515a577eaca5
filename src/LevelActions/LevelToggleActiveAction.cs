/*
 * Level action that deactivates every object in hideTargets and then activates every object in
 * showTargets, skipping null or destroyed entries in both lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MaskRush.LevelActions
{

    [System.Serializable]
    internal class LevelToggleActiveAction : LevelActionBase
    {
        [SerializeField]
        private List<GameObject> hideTargets = new List<GameObject>();

        [SerializeField]
        private List<GameObject> showTargets = new List<GameObject>();

        public override void Execute()
        {
            foreach (var go in hideTargets)
            {
                if (go)
                {
                    go.SetActive(false);
                }
            }

            // This pass runs after the hide pass, so an object listed in both lists ends up
            // active.
            foreach (var go in showTargets)
            {
                if (go)
                {
                    go.SetActive(true);
                }
            }
        }
    }
}
