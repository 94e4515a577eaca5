/*
 * Tracks a block's two joints. Each child LevelBlockJoint registers itself on Awake; on the second
 * registration the joints are sorted by x into JointLeft and JointRight, and the list is dropped.
 * GetDeltaY scans the children instead, so it also works on prefab assets, where Awake never runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MaskRush
{
    internal class LevelBlock : MonoBehaviour
    {
        internal LevelBlockJoint JointLeft { get; private set; }

        internal LevelBlockJoint JointRight { get; private set; }

        private List<LevelBlockJoint> _joints = new();

        internal void RegisterJoint(LevelBlockJoint joint)
        {
            _joints.Add(joint);
            if (_joints.Count == 2)
            {
                _SetupJoints();
                _joints = null;
            }
        }

        private void _SetupJoints()
        {
            _joints.Sort();
            JointLeft = _joints[0];
            JointRight = _joints[1];
        }

        public float GetDeltaY()
        {
            LevelBlockJoint[] joints = GetComponentsInChildren<LevelBlockJoint>();
            if (joints[0].transform.position.x > joints[1].transform.position.x)
            {
                (joints[0], joints[1]) = (joints[1], joints[0]);
            }

            // For example, a left joint at y 1 and a right joint at y 3 give 2; a negative result
            // means the block descends.
            return joints[1].transform.position.y - joints[0].transform.position.y;
        }
    }
}
