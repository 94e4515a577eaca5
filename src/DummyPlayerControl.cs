/*
 * Connects input and position to the shared player. The switch action is polled each frame and
 * cycles the player's camp, jump presses are only logged, and this transform's position is copied
 * into the player every frame for the level scripts to read.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace MaskRush
{
    internal class DummyPlayerControl : MonoBehaviour
    {
        private InputAction _actionJump;
        private InputAction _actionSwitch;

        private void Awake()
        {
            _actionJump = Globals.Instance.Input.ActionJump;
            _actionJump.performed += OnJump;
            _actionSwitch = Globals.Instance.Input.ActionSwitchToNext;
        }

        private void Update()
        {
            if (_actionSwitch.WasPerformedThisFrame())
            {
                OnSwitch();
            }

            Globals.Instance.Player.SyncPosition(transform.position);
        }

        private void OnDestroy()
        {
            _actionJump.performed -= OnJump;
        }

        private void OnJump(InputAction.CallbackContext callbackContext)
        {
            Debug.Log("Player just pressed the jump button");
        }

        private void OnSwitch()
        {
            Globals.Instance.Player.SwitchToNextCamp();
        }
    }
}
