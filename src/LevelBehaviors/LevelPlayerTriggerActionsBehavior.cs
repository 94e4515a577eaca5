/*
 * Behavior that runs its action list in order each time a collider enters the trigger, provided
 * the GameObject of that collider's attached rigidbody is on the Player layer; it subscribes on
 * add and unsubscribes on remove.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MaskRush.LevelBehaviors
{
    [System.Serializable]
    internal class LevelPlayerTriggerActionsBehavior : LevelBehaviorBase
    {
        [SerializeField]
        private TriggerAwareObject trigger = null;

        [SerializeReference]
        private List<LevelActionBase> actions = new List<LevelActionBase>();


        public override void OnAdded()
        {
            trigger.OnEnter += _OnEnterTrigger;
        }

        public override void OnRemoved()
        {
            // The trigger object may already be destroyed when the behavior is removed, and
            // unsubscribing is skipped in that case.
            if (trigger)
            {
                trigger.OnEnter -= _OnEnterTrigger;
            }
        }

        private void _OnEnterTrigger(Collider2D collider)
        {
            if (collider.attachedRigidbody.gameObject.layer != LayerMask.NameToLayer("Player"))
            {
                return;
            }

            foreach (var action in actions)
            {
                action.Execute();
            }
        }
    }
}
