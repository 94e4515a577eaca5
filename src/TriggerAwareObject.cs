/*
 * Raises OnEnter once per collider for as long as it overlaps this trigger. The set records
 * colliders currently inside, and exit removes them, so a later entry fires again. The stay
 * callback repeats the same check, so a collider already overlapping is reported even if its enter
 * callback was never seen.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MaskRush
{
    internal class TriggerAwareObject : MonoBehaviour
    {
        public event System.Action<Collider2D> OnEnter;

        private readonly HashSet<Collider2D> _enteredColliders = new();

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (_enteredColliders.Add(other))
            {
                OnEnter?.Invoke(other);
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            _enteredColliders.Remove(other);
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            if (_enteredColliders.Add(other))
            {
                OnEnter?.Invoke(other);
            }
        }
    }
}
