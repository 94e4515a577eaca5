/*
 * Serializable base for a level action with one parameterless Execute.
 */
namespace MaskRush
{
    [System.Serializable]
    internal abstract class LevelActionBase
    {
        public abstract void Execute();
    }
}
