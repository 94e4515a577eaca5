/*
 * Carries the player's new camp; CampAwareObject swaps behaviour when it arrives.
 */
using System;

namespace MaskRush
{
    internal class PlayerCampChangeEvent : EventArgs
    {
        public readonly PlayerCamp NewCamp;

        public PlayerCampChangeEvent(PlayerCamp newCamp)
        {
            NewCamp = newCamp;
        }
    }
}
