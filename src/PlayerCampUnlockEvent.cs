/*
 * Empty marker event; EventBus accepts any type, so no EventArgs base is needed.
 */
namespace MaskRush
{
    internal class PlayerCampUnlockEvent
    {
        
    }
}
