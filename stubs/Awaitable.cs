// Stand-in for Unity's Awaitable, Awaitable<T>, their async method builders and
// AwaitableCompletionSource. Continuations run inline in the call that completes them, never
// through a SynchronizationContext, so frames and tests stay deterministic.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// Each Awaitable in this stub is a new object that can be awaited any number of times, and
    /// every queued continuation runs when it completes; Unity pools Awaitable instances and they
    /// must not be awaited more than once.
    /// </summary>
    [AsyncMethodBuilder(typeof(AwaitableAsyncMethodBuilder))]
    public class Awaitable
    {
        private Action _continuations;
        private Exception _exception;

        public bool IsCompleted { get; private set; }

        internal bool TryComplete(Exception exception)
        {
            if (IsCompleted)
            {
                return false;
            }
            IsCompleted = true;
            _exception = exception;
            Action continuations = _continuations;
            _continuations = null;
            continuations?.Invoke();
            return true;
        }

        internal void OnCompleted(Action continuation)
        {
            if (IsCompleted) continuation();
            else _continuations += continuation;
        }

        internal void ThrowIfFaulted()
        {
            if (_exception != null)
            {
                ExceptionDispatchInfo.Throw(_exception);
            }
        }

        public Awaiter GetAwaiter() => new(this);

        public readonly struct Awaiter : INotifyCompletion
        {
            private readonly Awaitable _awaitable;

            public Awaiter(Awaitable awaitable)
            {
                _awaitable = awaitable;
            }

            public bool IsCompleted => _awaitable.IsCompleted;
            public void OnCompleted(Action continuation) => _awaitable.OnCompleted(continuation);
            public void GetResult() => _awaitable.ThrowIfFaulted();
        }
    }

    [AsyncMethodBuilder(typeof(AwaitableAsyncMethodBuilder<>))]
    public class Awaitable<T>
    {
        internal readonly Awaitable Core = new();
        internal T Result;

        public Awaiter GetAwaiter() => new(this);

        public readonly struct Awaiter : INotifyCompletion
        {
            private readonly Awaitable<T> _awaitable;

            public Awaiter(Awaitable<T> awaitable)
            {
                _awaitable = awaitable;
            }

            public bool IsCompleted => _awaitable.Core.IsCompleted;
            public void OnCompleted(Action continuation) => _awaitable.Core.OnCompleted(continuation);

            public T GetResult()
            {
                _awaitable.Core.ThrowIfFaulted();
                return _awaitable.Result;
            }
        }
    }

    public class AwaitableCompletionSource
    {
        public Awaitable Awaitable { get; } = new();

        public void SetResult()
        {
            if (!TrySetResult())
            {
                throw new InvalidOperationException("Awaitable already completed");
            }
        }

        public bool TrySetResult() => Awaitable.TryComplete(null);
        public bool TrySetCanceled() => Awaitable.TryComplete(new OperationCanceledException());
    }

    public class AwaitableCompletionSource<T>
    {
        public Awaitable<T> Awaitable { get; } = new();

        public void SetResult(T value)
        {
            if (!TrySetResult(value))
            {
                throw new InvalidOperationException("Awaitable already completed");
            }
        }

        public bool TrySetResult(T value)
        {
            if (Awaitable.Core.IsCompleted)
            {
                return false;
            }
            Awaitable.Result = value;
            return Awaitable.Core.TryComplete(null);
        }

        public bool TrySetException(Exception exception) => Awaitable.Core.TryComplete(exception);
    }

    public struct AwaitableAsyncMethodBuilder
    {
        public static AwaitableAsyncMethodBuilder Create() => new() { Task = new Awaitable() };

        public Awaitable Task { get; private set; }

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine =>
            stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void SetResult() => Task.TryComplete(null);
        public void SetException(Exception exception) => Task.TryComplete(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            IAsyncStateMachine boxed = stateMachine;
            awaiter.OnCompleted(boxed.MoveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
            AwaitOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct AwaitableAsyncMethodBuilder<T>
    {
        private AwaitableCompletionSource<T> _source;

        public static AwaitableAsyncMethodBuilder<T> Create() => new() { _source = new AwaitableCompletionSource<T>() };

        public Awaitable<T> Task => _source.Awaitable;

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine =>
            stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void SetResult(T result) => _source.TrySetResult(result);
        public void SetException(Exception exception) => _source.TrySetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            IAsyncStateMachine boxed = stateMachine;
            awaiter.OnCompleted(boxed.MoveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
            AwaitOnCompleted(ref awaiter, ref stateMachine);
    }
}
