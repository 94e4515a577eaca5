/*
 * Marks a block joint. It registers with its parent LevelBlock on Awake and compares by world x,
 * which orders the block's joints left to right.
 */
using System;
using UnityEngine;

namespace MaskRush
{
    internal class LevelBlockJoint : MonoBehaviour, IComparable<LevelBlockJoint>
    {
        public float PositionX => transform.position.x;

        private void Awake()
        {
            LevelBlock levelBlock = GetComponentInParent<LevelBlock>();
            levelBlock.RegisterJoint(this);
        }

        public int CompareTo(LevelBlockJoint other)
        {
            return PositionX.CompareTo(other.PositionX);
        }
    }
}
