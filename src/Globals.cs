/*
 * Process-wide access point holding the game config, the event bus and the registered player.
 * Initialize replaces Instance with a fresh object, which also brings a new event bus and no
 * player, and enables the input actions.
 */
using UnityEngine;

namespace MaskRush
{
    internal class Globals
    {
        public static Globals Instance;
        public GameConfig GameConfig { get; private set; }
        public BuildConfig BuildConfig => GameConfig.build;
        public PlayerConfig PlayerConfig => GameConfig.player;
        public PlayerInputConfig Input => GameConfig.playerInput;
        public EventBus Events { get; private set; } = new();
        /// <summary>
        /// Stays null until RegisterPlayer is called.
        /// </summary>
        public Player Player { get; private set; }

        public static void Initialize(GameConfig gameConfig)
        {
            Instance = new Globals{ GameConfig = gameConfig };
            Instance.Input.Initialize();
        }

        public void RegisterPlayer(Player player)
        {
            Player = player;
        }
    }
}
