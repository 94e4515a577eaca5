/*
 * Level action that destroys every listed object in list order; null or already-destroyed entries
 * fail Unity's object truth test and are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MaskRush.LevelActions
{
    [System.Serializable]
    internal class LevelDestroyAction : LevelActionBase
    {
        [SerializeField]
        private List<GameObject> targets = new List<GameObject>();

        public override void Execute()
        {
            foreach (var target in targets)
            {
                if (target)
                {
                    GameObject.Destroy(target);
                }
            }
        }
    }
}
