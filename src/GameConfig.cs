/*
 * Root settings asset bundling the build, player and input assets that Globals exposes.
 */
using UnityEngine;

namespace MaskRush
{
    [CreateAssetMenu(menuName = "SO/GameConfig", fileName = "GameConfig")]
    internal class GameConfig : ScriptableObject
    {
        public BuildConfig build;
        public PlayerConfig player;
        public PlayerInputConfig playerInput;
    }
}
