/*
 * Level action that spawns prefab at target, chosen by placeUnderParent: either as a child of
 * target, or at target's world position and rotation with no parent.
 */
using UnityEngine;

namespace MaskRush.LevelActions
{
    [System.Serializable]
    internal class LevelInstantiateAction : LevelActionBase
    {
        [SerializeField]
        private GameObject prefab = null;

        [SerializeField]
        private Transform target = null;

        [SerializeField]
        private bool placeUnderParent = true;

        private string TargetName => placeUnderParent ? "Parent" : "Position";

        public override void Execute()
        {
            if (placeUnderParent)
            {
                // No world-space flag is passed, so the prefab's own position is applied relative
                // to target.
                Object.Instantiate(prefab, target);
            }
            else
            {
                Object.Instantiate(prefab, target.position, target.rotation);
            }
        }
    }
}
