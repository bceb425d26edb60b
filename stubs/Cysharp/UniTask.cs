// Stand-in for Cysharp.Threading.Tasks (UniTask; not served by any registry): an awaitable struct that
// hands on to Task, with its async method builder, Forget, and awaiting the engine's AsyncOperation.
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        private readonly Task _task;

        internal UniTask(Task task) => _task = task;

        public static UniTask CompletedTask => default;

        /// <summary>
        /// Any number of awaits each get the wrapped Task's awaiter, while a real UniTask may be
        /// awaited only once.
        /// </summary>
        public TaskAwaiter GetAwaiter() => (_task ?? Task.CompletedTask).GetAwaiter();

        /// <summary>Runs without being awaited; a failure is logged.</summary>
        public void Forget() => Forget(_task);

        private static async void Forget(Task task)
        {
            try
            {
                if (task != null)
                    await task;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public struct AsyncUniTaskMethodBuilder
    {
        private AsyncTaskMethodBuilder _builder;

        public static AsyncUniTaskMethodBuilder Create() => new() { _builder = AsyncTaskMethodBuilder.Create() };

        public UniTask Task => new(_builder.Task);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine =>
            _builder.Start(ref stateMachine);

        public void SetStateMachine(IAsyncStateMachine stateMachine) => _builder.SetStateMachine(stateMachine);
        public void SetResult() => _builder.SetResult();
        public void SetException(Exception exception) => _builder.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine =>
            _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
            _builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public static class UnityAsyncExtensions
    {
        public static TaskAwaiter GetAwaiter(this AsyncOperation operation)
        {
            var completion = new TaskCompletionSource();
            operation.completed += _ => completion.TrySetResult();
            return completion.Task.GetAwaiter();
        }
    }
}
