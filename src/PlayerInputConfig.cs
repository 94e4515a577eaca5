/*
 * Maps named gameplay actions onto an Input System action asset, storing only action names and
 * resolving them on demand. Each property calls FindAction on every read, so callers get the
 * asset's live action and nothing is cached here. Globals.Initialize calls Initialize once,
 * enabling the whole asset.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace MaskRush
{
    [CreateAssetMenu(menuName = "SO/PlayerInputConfig", fileName = "PlayerInputConfig")]
    internal class PlayerInputConfig : ScriptableObject
    {
        [SerializeField] private InputActionAsset inputActions;
        [SerializeField] private string inputActionJump;
        [SerializeField] private string inputActionSwitchToNext;
        [SerializeField] private string inputActionSwitchToPrev;
        [SerializeField] private string inputActionSwitchToA;
        [SerializeField] private string inputActionSwitchToB;
        [SerializeField] private string inputActionSwitchToC;

        /// <summary>
        /// FindAction accepts a bare action name or a map/action path; with its default arguments
        /// an unmatched name returns null instead of throwing.
        /// </summary>
        public InputAction ActionJump            => inputActions.FindAction(inputActionJump);
        public InputAction ActionSwitchToNext    => inputActions.FindAction(inputActionSwitchToNext);
        public InputAction ActionSwitchToPrev    => inputActions.FindAction(inputActionSwitchToPrev);
        public InputAction ActionSwitchToA       => inputActions.FindAction(inputActionSwitchToA);
        public InputAction ActionSwitchToB       => inputActions.FindAction(inputActionSwitchToB);
        public InputAction ActionSwitchToC       => inputActions.FindAction(inputActionSwitchToC);

        
        public void Initialize()
        {
            // Enables every action map in the asset at once, so the individual actions need no
            // separate Enable before use.
            inputActions.Enable();
        }
    }
}
