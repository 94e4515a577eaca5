/*
 * Serializable base for level behaviors, with add and remove hooks and an optional per-tick
 * callback.
 */
namespace MaskRush
{
    [System.Serializable]
    internal abstract class LevelBehaviorBase
    {
        public virtual void OnTick(float deltaTime)
        {
        }

        public abstract void OnAdded();
        public abstract void OnRemoved();
    }
}
