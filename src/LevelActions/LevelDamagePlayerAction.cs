/*
 * Level action that damages the player by the damage amount, using the fall-damage call when
 * isFallDamage is set and the contact-damage call otherwise.
 */
using UnityEngine;

namespace MaskRush.LevelActions
{
    [System.Serializable]
    internal class LevelDamagePlayerAction : LevelActionBase
    {
        [SerializeField]
        private int damage = 1;

        [SerializeField]
        private bool isFallDamage = false;

        public override void Execute()
        {
            if (isFallDamage)
            {
                Globals.Instance.Player.TryDealFallDamage(damage);
            }
            else
            {
                Globals.Instance.Player.TryDealContactDamage(damage);
            }
        }
    }
}
