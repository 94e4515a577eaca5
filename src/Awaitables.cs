using System;
using UnityEngine;

namespace MaskRush
{
    /// <summary>
    /// Combinators over Unity's Awaitable, which has no WhenAny and no completed instance of its own.
    /// </summary>
    internal static class Awaitables
    {
        /// <summary>
        /// A new awaitable that has already completed, so awaiting it continues at once.
        /// </summary>
        public static Awaitable CompletedAwaitable
        {
            get
            {
                var acs = new AwaitableCompletionSource();
                acs.SetResult();
                return acs.Awaitable;
            }
        }

        /// <summary>
        /// Completes when the first of the awaitables completes; the others are left running.
        /// </summary>
        public static Awaitable WhenAny(Awaitable[] awaitables)
        {
            var acs = new AwaitableCompletionSource();
            foreach (var awaitable in awaitables)
            {
                _CompleteWhenDone(awaitable, acs);
            }

            return acs.Awaitable;
        }

        /// <summary>
        /// A failure or a cancellation counts as finishing, as in Task.WhenAny; a failure is logged
        /// since nothing else observes it.
        /// </summary>
        private static async void _CompleteWhenDone(Awaitable awaitable, AwaitableCompletionSource acs)
        {
            try
            {
                await awaitable;
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }

            acs.TrySetResult();
        }
    }
}
