/*
 * Designer-tuned player settings asset covering health limits and starting value, which camps
 * start unlocked and active, and health regeneration and post-hurt timings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MaskRush
{
    [CreateAssetMenu(menuName = "SO/PlayerConfig", fileName = "PlayerConfig")]
    internal class PlayerConfig : ScriptableObject
    {
        public int maxHealth = 100;
        public int initialHealth = 100;
        /// <summary>
        /// Defaults to only CampA unlocked, matching the default initialCamp.
        /// </summary>
        public List<PlayerCamp> initialUnlockedCamps = new() { PlayerCamp.CampA };
        public PlayerCamp initialCamp = PlayerCamp.CampA;
        public float regenerateHealthRate = 10f;
        public float hurtStopRegenDuration = 5f;
        public float hurtProtectDuration = 3f;
    }
}
