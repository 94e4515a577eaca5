/*
 * Builds a level by chaining randomly picked block prefabs end to end, with each new block's left
 * joint placed on the previous block's right joint. Awake precomputes each prefab's vertical rise,
 * so sampling can keep the next joint inside the height band passed to PrepareWithStartingAnchor,
 * which also places the first block. Each frame, Update adds blocks until the chain reaches
 * ThresholdDistanceBeforeFinish ahead of the player, and it destroys blocks left behind.
 * WaitForCompletion's awaitable is resolved only on cancellation, with false, and prepareNext is
 * not used here.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace MaskRush
{
    internal class ComposedLevel : LevelBase
    {
        [SerializeField] private List<GameObject> warmupBlockPrefabs = new();
        [SerializeField] private List<GameObject> normalBlockPrefabs = new();

        /// <summary>
        /// While fewer than this many blocks have been spawned, only warmup prefabs are candidates;
        /// the count includes the first block placed by PrepareWithStartingAnchor.
        /// </summary>
        [SerializeField] private int warmupBlockCount = 14;
        [SerializeField] private float thresholdDistanceBeforeUnload = 5f;

        /// <summary>
        /// Entry i is the rise from left to right joint of the prefab at index i in the matching
        /// prefab list, so both lists must keep the same order and length after Awake.
        /// </summary>
        private readonly List<float> _warmupPrefabDeltaY = new();
        private readonly List<float> _normalPrefabDeltaY = new();

        private readonly Queue<LevelBlock> _blocks = new();
        /// <summary>
        /// Counts blocks ever spawned; unloading never lowers it.
        /// </summary>
        private int _instantiatedBlockCount;
        /// <summary>
        /// Right joint of the newest block, or the given anchor before any block exists; the next
        /// block's left joint is placed here.
        /// </summary>
        private Transform _nextStartingAnchor;
        private float _minY;
        private float _maxY;

        private AwaitableCompletionSource<bool> _completionSource;
        private CancellationToken? _cancellationToken;

        private bool _isFinished;

        private void Awake()
        {
            _BakePrefabInfoOfDeltaY(warmupBlockPrefabs, _warmupPrefabDeltaY);
            _BakePrefabInfoOfDeltaY(normalBlockPrefabs, _normalPrefabDeltaY);
        }

        public override void PrepareWithStartingAnchor(Transform startingAnchor, float minY, float maxY)
        {
            _nextStartingAnchor = startingAnchor;
            _minY = minY;
            _maxY = maxY;
            _EnqueueBlock();
        }

        public override Awaitable<bool> WaitForCompletion(System.Action<Transform> prepareNext,
            CancellationToken cancellationToken)
        {
            _cancellationToken = cancellationToken;
            _completionSource = new AwaitableCompletionSource<bool>();
            return _completionSource.Awaitable;
        }

        private void Update()
        {
            // Cancellation is checked before _isFinished so the awaitable is still resolved;
            // clearing the token and source keeps SetResult from running a second time.
            if (_cancellationToken?.IsCancellationRequested == true)
            {
                _cancellationToken = null;
                _isFinished = true;
                _completionSource?.SetResult(false);
                _completionSource = null;
                return;
            }

            if (_isFinished)
            {
                return;
            }

            float playerPositionX = Globals.Instance.Player.PositionX;
            // For example, with a threshold of 20 and the player at x 100, blocks are appended
            // until the newest right joint lies beyond x 120. The loop relies on each block's
            // right joint lying right of its left joint, so that the anchor advances.
            while (playerPositionX + ThresholdDistanceBeforeFinish >= _nextStartingAnchor.position.x)
            {
                _EnqueueBlock();
            }

            // The queue is ordered left to right, so checking only the front suffices. With an
            // unload distance of 5 and the player at x 100, blocks whose right joint is below x 95
            // are destroyed, oldest first.
            while (_blocks.Count > 0 &&
                   _blocks.Peek().JointRight.PositionX + thresholdDistanceBeforeUnload < playerPositionX)
            {
                _DequeueBlock();
            }
        }

        private void _EnqueueBlock()
        {
            LevelBlock block = _LoadBlock(_nextStartingAnchor);
            ++_instantiatedBlockCount;
            _blocks.Enqueue(block);
            // JointRight is set by the joints' own Awake calls, which for an active prefab run
            // inside Instantiate.
            _nextStartingAnchor = block.JointRight.transform;
        }

        private void _DequeueBlock()
        {
            LevelBlock block = _blocks.Dequeue();
            Destroy(block.gameObject);
        }

        private LevelBlock _LoadBlock(Transform startingPoint)
        {
            GameObject blockPrefab = _SamplePrefab();
            GameObject blockInstance = Instantiate(blockPrefab, transform);
            LevelBlock block = blockInstance.GetComponent<LevelBlock>();
            // This is the world offset from the block's left joint to the anchor. For example,
            // anchor (10, 2) and joint (12, 0) give (-2, 2). Translate without a Space argument
            // moves along the block's own axes, so the joint lands on the anchor when the block is
            // unrotated.
            Vector3 translation = startingPoint.position - block.JointLeft.transform.position;
            block.transform.Translate(translation);
            return block;
        }

        private GameObject _SamplePrefab()
        {
            var candidates = _FilterValidCandidates().ToList();
            // The int overload excludes the upper bound. If no prefab fits the band, candidates is
            // empty and indexing it throws.
            int index = Random.Range(0, candidates.Count);
            return candidates[index];
        }

        private void _BakePrefabInfoOfDeltaY(List<GameObject> prefabs, List<float> deltaYs)
        {
            deltaYs.Capacity = prefabs.Count;
            foreach (GameObject prefab in prefabs)
            {
                LevelBlock block = prefab.GetComponent<LevelBlock>();
                // GetDeltaY reads the joints on the prefab asset directly, because no instance
                // exists yet.
                float deltaY = block.GetDeltaY();
                deltaYs.Add(deltaY);
            }
        }

        private IEnumerable<GameObject> _FilterValidCandidates()
        {
            float startingY = _nextStartingAnchor.position.y;
            // The bounds are converted to allowed rises. For example, minY 0, maxY 5 and an anchor
            // at y 3 allow deltas from -3 to 2, which keeps the new right joint within 0 to 5.
            float lowerBoundRelativeToStartingY = _minY - startingY;
            float upperBoundRelativeStartingY = _maxY - startingY;

            if (_instantiatedBlockCount < warmupBlockCount)
            {
                return _FilterValidCandidates(warmupBlockPrefabs, _warmupPrefabDeltaY,
                    lowerBoundRelativeToStartingY, upperBoundRelativeStartingY);
            }

            // After warmup, warmup prefabs stay in the pool alongside normal ones.
            return _FilterValidCandidates(warmupBlockPrefabs, _warmupPrefabDeltaY,
                    lowerBoundRelativeToStartingY, upperBoundRelativeStartingY).Concat(
                    _FilterValidCandidates(normalBlockPrefabs, _normalPrefabDeltaY,
                        lowerBoundRelativeToStartingY, upperBoundRelativeStartingY));
        }

        private IEnumerable<GameObject> _FilterValidCandidates(List<GameObject> prefabs, List<float> deltaYs, float min,
            float max)
        {
            for (int i = 0; i < prefabs.Count; ++i)
            {
                float deltaY = deltaYs[i];
                // Both bounds are inclusive; a delta exactly equal to min or max is kept.
                if (deltaY < min || deltaY > max)
                {
                    continue;
                }

                yield return prefabs[i];
            }
        }
    }
}
