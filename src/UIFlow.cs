/*
 * Drives the UI as awaitable steps: each window prefab is spawned under uiRoot, its own wait call
 * is awaited, and then it is destroyed. Entry shows title then select and returns the select
 * window's tutorial answer. The HUD lives in _hud from TransitFromMenuToGame until
 * TransitFromGameToMenu, so the first must run before the second. An abort wait is a completion
 * source held in a field that the UIAbortGameEvent listener completes.
 */
using System.Threading;
using UnityEngine;

namespace MaskRush
{
    internal class UIFlow : MonoBehaviour
    {
        [SerializeField]
        private Transform uiRoot = null;
        [SerializeField]
        private GameObject titleWindowPrefab = null;
        [SerializeField]
        private GameObject selectWindowPrefab = null;
        [SerializeField]
        private GameObject hudWindowPrefab = null;
        [SerializeField]
        private GameObject pauseWindowPrefab = null;
        [SerializeField]
        private GameObject resultWindowPrefab = null;

        private HudWindow _hud;

        private AwaitableCompletionSource _acsConfirmAbortGame = null;


        private void Awake()
        {
            // Paired with the removal in OnDestroy, so the event system keeps no handler for a
            // destroyed component.
            Globals.Instance.Events.AddListener<UIAbortGameEvent>(_OnUIAbortGame);
        }

        private void OnDestroy()
        {
            Globals.Instance.Events.RemoveListener<UIAbortGameEvent>(_OnUIAbortGame);
        }

        public async Awaitable<bool> AsyncConfirmEnterGameAndCheckHasTutorial(CancellationToken cancellationToken)
        {
            GameObject windowGO = Instantiate(titleWindowPrefab, uiRoot);
            TitleWindow title = windowGO.GetComponent<TitleWindow>();
            await title.WaitForStart(cancellationToken);
            // The title window is destroyed once its wait returns, before the select window is
            // created.
            Destroy(windowGO);
            windowGO = Instantiate(selectWindowPrefab, uiRoot);
            SelectWindow select = windowGO.GetComponent<SelectWindow>();
            // The select window's answer becomes the result; the token is not passed to this wait.
            bool hasTutorial = await select.WaitForStartAndCheckHasTutorial();
            Destroy(windowGO);
            return hasTutorial;
        }

        public async Awaitable TransitFromMenuToGame(CancellationToken cancellationToken)
        {
            GameObject hudGO = Instantiate(hudWindowPrefab, uiRoot);
            // Kept for TransitFromGameToMenu, which destroys this HUD and clears the field.
            _hud = hudGO.GetComponent<HudWindow>();
            await Awaitables.CompletedAwaitable;
        }

        /// <summary>
        /// Completes when a UIAbortGameEvent arrives, or is cancelled by the token.
        /// </summary>
        public async Awaitable AsyncConfirmAbortGame(CancellationToken cancellationToken)
        {
            Debug.Log("AsyncConfirmAbortGame");
            // Also captured locally because _OnUIAbortGame clears the field, and the cancel
            // callback must still reach this source.
            var acs = _acsConfirmAbortGame = new AwaitableCompletionSource();
            // Disposing the registration when the wait ends stops a later cancellation from
            // touching the finished source.
            using (cancellationToken.Register(() => acs.TrySetCanceled()))
            {
                await acs.Awaitable;
            }
        }

        private void _OnUIAbortGame(UIAbortGameEvent obj)
        {
            // The field is cleared before TrySetResult so code resumed by the result can start a new
            // wait without it being nulled afterwards. With no wait pending, or a cancelled one, the
            // event does nothing.
            var acs = _acsConfirmAbortGame;
            _acsConfirmAbortGame = null;
            acs?.TrySetResult();
        }

        public async Awaitable TransitFromGameToMenu(CancellationToken cancellationToken)
        {
            // Relies on TransitFromMenuToGame having set _hud.
            Destroy(_hud.gameObject);
            _hud = null;
            await Awaitables.CompletedAwaitable;
        }

        public async Awaitable AsyncConfirmResult(int score, CancellationToken cancellationToken)
        {
            GameObject windowGO = Instantiate(resultWindowPrefab, uiRoot);
            ResultWindow result = windowGO.GetComponent<ResultWindow>();
            // A cancelled round closes the window, and this wait is left behind with it.
            using (cancellationToken.Register(() => Destroy(windowGO)))
            {
                await result.WaitForConfirm(score);
            }
            // After a normal confirmation the registration is already disposed, so this is the
            // window's only Destroy.
            Destroy(windowGO);
        }
    }
}
