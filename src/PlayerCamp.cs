/*
 * Camps the player can unlock; None is the zero default.
 */
namespace MaskRush
{
    internal enum PlayerCamp
    {
        None = 0,
        CampA = 1,
        CampB = 2,
        CampC = 3,
    }
}
