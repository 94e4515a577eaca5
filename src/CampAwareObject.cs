/*
 * Runs one of three level behaviours on a scene object, chosen by the player's current camp. It
 * subscribes to camp-change events in Awake, applies the player's camp in Start, and on each
 * change removes the old behaviour before adding the new one. Update ticks whichever behaviour is
 * active. Errors in switching or ticking are logged against this object instead of propagating.
 */
using System;
using UnityEngine;

namespace MaskRush
{
    internal class CampAwareObject : MonoBehaviour
    {
        [SerializeField] private PlayerCamp currentCamp;
        [SerializeReference] private LevelBehaviorBase behaviorCampA;
        [SerializeReference] private LevelBehaviorBase behaviorCampB;
        [SerializeReference] private LevelBehaviorBase behaviorCampC;

        private LevelBehaviorBase _currentBehavior;

        private void Awake()
        {
            // Needs Globals.Instance to exist already, since the listener goes on its event bus.
            Globals.Instance.Events.AddListener<PlayerCampChangeEvent>(_OnPlayerCampChange);
        }

        private void Start()
        {
            // Reads Globals.Instance.Player, so a player must be registered before this Start
            // runs.
            _SafeSwitchCamp(Globals.Instance.Player.Camp);
        }
        
        private void Update()
        {
            try
            {
                // An exception here is logged every frame it recurs, without detaching the
                // behaviour.
                _currentBehavior?.OnTick(Time.deltaTime);
            }
            catch (Exception e)
            {
                Debug.LogError(e, gameObject);
            }
        }
        
        private void OnDestroy()
        {
            Globals.Instance.Events.RemoveListener<PlayerCampChangeEvent>(_OnPlayerCampChange);
        }
        
        private void _OnPlayerCampChange(PlayerCampChangeEvent evt)
        {
            _SafeSwitchCamp(evt.NewCamp);
        }

        private void _SafeSwitchCamp(PlayerCamp camp)
        {
            try
            {
                _SwitchCamp(camp);
            }
            catch (Exception e)
            {
                Debug.LogError(e, gameObject);
            }
        }
        
        private void _SwitchCamp(PlayerCamp camp)
        {
            // A repeated camp is ignored once its behaviour is in place, so OnAdded and OnRemoved
            // never run twice in a row for the same camp.
            if (currentCamp == camp && _currentBehavior != null)
                return;
            
            _currentBehavior?.OnRemoved();

            currentCamp = camp;
            // Any camp outside A to C throws here, after OnRemoved has already run and currentCamp
            // has changed.
            _currentBehavior = currentCamp switch
            {
                PlayerCamp.CampA => behaviorCampA,
                PlayerCamp.CampB => behaviorCampB,
                PlayerCamp.CampC => behaviorCampC,
                _ => throw new ArgumentOutOfRangeException(),
            };
            // An empty camp slot yields null, so nothing runs for that camp and a repeat of it is
            // not skipped by the guard above.
            _currentBehavior?.OnAdded();
        }
    }
}
