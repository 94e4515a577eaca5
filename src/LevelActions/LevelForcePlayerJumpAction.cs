/*
 * Level action that broadcasts a LevelForcePlayerJumpEvent through the global event system.
 */
using UnityEngine;

namespace MaskRush.LevelActions
{
    internal class LevelForcePlayerJumpAction : LevelActionBase
    {
        public override void Execute()
        {
            Globals.Instance.Events.Broadcast(new LevelForcePlayerJumpEvent());
        }
    }
}
