/*
 * Plays a list of level prefabs in sequence. AsyncPlayLevels instantiates the first level at the
 * starting anchor and awaits each level's completion in turn. The callback it hands a level loads
 * the next level at the anchor the level supplies, and levels two steps behind the current one are
 * destroyed. Every level gets the same vertical band derived from the starting anchor. A player
 * death cancels a linked token source, so the current wait returns false and play stops.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace MaskRush
{
    internal class LevelFlow : MonoBehaviour
    {
        [SerializeField] private List<GameObject> levelPrefabs;

        [SerializeField] private Transform levelRoot;

        [SerializeField] private Transform levelStartingAnchor;

        [SerializeField] private float maxRelativeY = 5f;
        [SerializeField] private float minRelativeY = -1f;

        /// <summary>
        /// The band is absolute. With the defaults and the anchor at y 0, it runs from -1 to 5.
        /// </summary>
        private float MinY => levelStartingAnchor.position.y + minRelativeY;
        private float MaxY => levelStartingAnchor.position.y + maxRelativeY;

        private readonly List<LevelBase> _levels = new();
        private CancellationTokenSource _cancellationTokenSource;

        private void Awake()
        {
            Globals.Instance.Events.AddListener<PlayerDeathEvent>(_OnPlayerDeath);
        }

        private void OnDestroy()
        {
            Globals.Instance.Events.RemoveListener<PlayerDeathEvent>(_OnPlayerDeath);
        }

        public async Awaitable AsyncPlayLevels(bool hasTutorial, CancellationToken cancellationToken)
        {
            // Linking lets either the caller's token or _OnPlayerDeath cancel the wait of the
            // current level.
            _cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            if (!hasTutorial)
            {
                // This removes the first prefab from the serialized list for this object's
                // lifetime, and only when at least two prefabs exist.
                _LeaveOutTutorial();
            }

            _LoadLevel(0, levelStartingAnchor);
            for (int i = 0; i < levelPrefabs.Count; ++i)
            {
                // For example, on reaching level 2, level 0 is destroyed while levels 1 and 2 stay
                // loaded.
                if (i >= 2)
                {
                    _UnloadLevel(i - 2);
                }

                // Level i exists here only if the previous level invoked its prepareNext callback.
                LevelBase level = _levels[i];
                var completed = await level.WaitForCompletion(nextStartingPoint =>
                {
                    // The last level loads nothing further.
                    if (i < levelPrefabs.Count - 1)
                    {
                        _LoadLevel(i + 1, nextStartingPoint);
                    }
                }, _cancellationTokenSource.Token);
                // A false result means the run was cancelled, e.g. by player death, and no more
                // levels are played; a cancelled caller's token throws.
                if (!completed)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    return;
                }
            }

            // Once every level completes, the source is cleared, so later deaths have nothing to
            // cancel.
            _cancellationTokenSource = null;
        }

        /// <summary>
        /// Death, like the caller's token, cancels the current level's wait, which ends the loop.
        /// </summary>
        private void _OnPlayerDeath(PlayerDeathEvent playerDeathEvent)
        {
            _cancellationTokenSource?.Cancel();
        }

        private void _LeaveOutTutorial()
        {
            if (levelPrefabs.Count < 2)
            {
                return;
            }

            levelPrefabs.RemoveAt(0);
        }

        private void _LoadLevel(int index, Transform anchor)
        {
            GameObject levelObject = Instantiate(levelPrefabs[index], levelRoot);
            // Levels are loaded in index order, so at most one slot is added. With an empty list
            // and index 0, a null slot is appended and then filled.
            if (_levels.Count <= index)
            {
                _levels.Add(null);
            }

            LevelBase level = levelObject.GetComponent<LevelBase>();
            _levels[index] = level;
            level.PrepareWithStartingAnchor(anchor, MinY, MaxY);
        }

        private void _UnloadLevel(int index)
        {
            if (_levels[index] != null)
            {
                // Destroying the level object also removes blocks that a ComposedLevel spawned
                // under its own transform.
                Destroy(_levels[index].gameObject);
            }

            _levels[index] = null;
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawRay(levelStartingAnchor.position + minRelativeY * Vector3.up, Vector3.right * 1000f);
            Gizmos.DrawRay(levelStartingAnchor.position + maxRelativeY * Vector3.up, Vector3.right * 1000f);
        }
    }
}
