/*
 * Runs a single level behaviour regardless of camp: added in Start, ticked every frame, never
 * removed.
 */
using UnityEngine;

namespace MaskRush
{
    internal class CampUnawareObject : MonoBehaviour
    {
        [SerializeReference] private LevelBehaviorBase behavior;

        private void Start()
        {
            behavior?.OnAdded();
        }

        private void Update()
        {
            behavior?.OnTick(Time.deltaTime);
        }
    }
}
