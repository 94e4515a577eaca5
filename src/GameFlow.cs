/*
 * Drives an endless loop of menu, round and menu, handing each stage to the UI flow and a freshly
 * instantiated level. Each pass waits for menu confirmation, transitions in, then races playing
 * through to the result against the abort confirmation, cancels whichever is still running and
 * transitions back, destroying the level. Every await uses the destroy token, so destroying this
 * object ends the loop through a cancellation exception that is logged.
 */
using System;
using UnityEngine;

namespace MaskRush
{
    internal class GameFlow : MonoBehaviour
    {
        [SerializeField] private UIFlow uiFlow;
        [SerializeField] private GameObject levelFlowPrefab;
        
        private LevelFlow _levelFlow;

        private async void Start()
        {
            try
            {
                while (true)
                {
                    // ui flow
                    var hasTutorial = await uiFlow.AsyncConfirmEnterGameAndCheckHasTutorial(destroyCancellationToken);
                    await _TransitFromMenuToGame(destroyCancellationToken);
                    // Linked to the destroy token, so either the round ending or this object being
                    // destroyed cancels both racing tasks; the using disposes it at the end of
                    // each pass.
                    using var roundCancellation =
                        System.Threading.CancellationTokenSource.CreateLinkedTokenSource(destroyCancellationToken);
                    var taskPlayGame = _AsyncPlayGame(hasTutorial, roundCancellation.Token);
                    var taskAbortGame = uiFlow.AsyncConfirmAbortGame(roundCancellation.Token);
                    // The round ends when either playing through to the result or the abort
                    // confirmation finishes first; the other is then cancelled.
                    await Awaitables.WhenAny(new[] { taskPlayGame, taskAbortGame });
                    roundCancellation.Cancel();
                    // Uses the destroy token, not the round token just cancelled, so the way back
                    // to the menu still runs.
                    await _TransitFromGameToMenu(destroyCancellationToken);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        private async Awaitable _TransitFromMenuToGame(System.Threading.CancellationToken cancellationToken)
        {
            await uiFlow.TransitFromMenuToGame(cancellationToken);
            // The level is parented under this object, and _AsyncPlayGame relies on _levelFlow
            // being set here first.
            _levelFlow = Instantiate(levelFlowPrefab, transform).GetComponent<LevelFlow>();
        }
        
        private async Awaitable _AsyncPlayGame(bool hasTutorial, System.Threading.CancellationToken cancellationToken)
        {
            await _levelFlow.AsyncPlayLevels(hasTutorial, cancellationToken);
            // The cast truncates toward zero, so a position of 12.9 reaches the result screen as
            // 12.
            var finalPosX = (int)Globals.Instance.Player.PositionX;
            await uiFlow.AsyncConfirmResult(finalPosX, cancellationToken);
        }

        private async Awaitable _TransitFromGameToMenu(System.Threading.CancellationToken cancellationToken)
        {
            await uiFlow.TransitFromGameToMenu(cancellationToken);
            
            // Runs only after the UI transition finishes; _levelFlow is assigned again on the next
            // entry.
            Destroy(_levelFlow.gameObject);
            _levelFlow = null;
        }
    }
}
