/*
 * Contract for level types: LevelFlow places a level with PrepareWithStartingAnchor, then awaits
 * WaitForCompletion, which resolves false when cancelled.
 */
using System.Threading;
using UnityEngine;

namespace MaskRush
{
    internal abstract class LevelBase : MonoBehaviour
    {
        public abstract void PrepareWithStartingAnchor(Transform startingAnchor, float minY, float maxY);

        protected float ThresholdDistanceBeforeFinish = 20f;

        public abstract Awaitable<bool> WaitForCompletion(System.Action<Transform> prepareNext,
            CancellationToken cancellationToken);
    }
}
