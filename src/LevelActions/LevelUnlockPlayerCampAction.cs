/*
 * Level action that passes its configured PlayerCamp to the player's UnlockCamp call.
 */
using UnityEngine;

namespace MaskRush.LevelActions
{
    [System.Serializable]
    internal class LevelUnlockPlayerCampAction : LevelActionBase
    {
        [SerializeField]
        private PlayerCamp newCamp = PlayerCamp.None;

        public override void Execute()
        {
            Globals.Instance.Player.UnlockCamp(newCamp);
        }
    }
}
