/*
 * A level built from blocks placed in advance. PrepareWithStartingAnchor shifts the whole level so
 * the first block's left joint sits on the anchor. The last block's right joint marks the finish.
 * When the player comes within ThresholdDistanceBeforeFinish of it, prepareNext is called once
 * with that joint as the next anchor. The awaitable resolves true once the player passes the
 * finish, or false on cancellation.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace MaskRush
{
    internal class PresetLevel : LevelBase
    {
        [SerializeField] private List<LevelBlock> blocks;

        private AwaitableCompletionSource<bool> _completionSource;
        private CancellationToken? _cancellationToken;

        private float _finishX;

        private bool _isFinished;

        private System.Action<Transform> _prepareNextHandler;

        private void Start()
        {
            // Start runs after LevelFlow has called PrepareWithStartingAnchor right after
            // instantiation, so this reads the finish position after the shift.
            _finishX = blocks[^1].JointRight.PositionX;
        }

        private void Update()
        {
            if (_cancellationToken?.IsCancellationRequested == true)
            {
                _cancellationToken = null;
                _isFinished = true;
                // Dropping the handler keeps a cancelled level from loading the next one.
                _prepareNextHandler = null;
                _completionSource?.SetResult(false);
                _completionSource = null;
            }

            if (_prepareNextHandler is not null &&
                Globals.Instance.Player.PositionX + ThresholdDistanceBeforeFinish >= _finishX)
            {
                // The handler is cleared before it is invoked, so the next level is loaded only
                // once.
                var handler = _prepareNextHandler;
                _prepareNextHandler = null;
                handler?.Invoke(blocks[^1].JointRight.transform);
            }

            if (_isFinished)
            {
                return;
            }

            // The next level was already requested 20 units earlier by default, so it exists
            // before this completion resumes LevelFlow.
            if (Globals.Instance.Player.PositionX > _finishX)
            {
                _isFinished = true;
                _completionSource?.SetResult(true);
                _completionSource = null;
            }
        }

        public override void PrepareWithStartingAnchor(Transform startingAnchor, float minY, float maxY)
        {
            Vector3 translation = startingAnchor.position - blocks[0].JointLeft.transform.position;
            transform.Translate(translation);
        }

        public override Awaitable<bool> WaitForCompletion(System.Action<Transform> prepareNext,
            CancellationToken cancellationToken)
        {
            _prepareNextHandler = prepareNext;
            _cancellationToken = cancellationToken;
            _completionSource = new AwaitableCompletionSource<bool>();
            return _completionSource.Awaitable;
        }
    }
}
