/*
 * Helpers for running work off or on the Caliburn.Micro UI thread while a busy indicator is shown.
 * Each busy-indicator method pairs startProcessingCore with finishProcessingCore around the work,
 * in a finally block or after a wait, so a ProcessingStartedMessage is always followed by a
 * ProcessingFinishedMessage and the disabled dialog is re-enabled even when the work throws.
 * Exceptions from dedicated worker threads are stored and rethrown with ExceptionDispatchInfo so
 * the original stack trace survives. RunSync blocks on async work, and CombineToBuckets orders
 * tasks by completion.
 */
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Controls.DialogManager;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace SpinFire.Common.Utilities
{
    public static class TaskUtilities
    {
        /// <summary>
        /// The explicit TaskScheduler.Default makes StartNew queue to the thread pool instead of
        /// inheriting TaskScheduler.Current from the caller.
        /// </summary>
        private static readonly TaskFactory defaultFactory = new TaskFactory(CancellationToken.None, TaskCreationOptions.None, TaskContinuationOptions.None, TaskScheduler.Default);

        /// <summary>
        /// Starting the delegate on the pool keeps its awaits from capturing the caller's
        /// synchronization context, and Unwrap yields the inner task. GetResult rethrows the
        /// original exception rather than an AggregateException.
        /// </summary>
        public static void RunSync(this Func<Task> task)
        {
            defaultFactory.StartNew(task).Unwrap().GetAwaiter().GetResult();
        }

        public static TResult RunSync<TResult>(this Func<Task<TResult>> task)
        {
            return defaultFactory.StartNew(task).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Returns the dialog that was disabled, or null when disableTopDialog is false or nothing
        /// was disabled, so the matching finish call can re-enable that same dialog.
        /// </summary>
        private static Dialog startProcessingCore(IEventAggregator events, string headerMessage, bool isIndeterminate = true, Action onCancel = null, bool disableTopDialog = true)
        {
            Dialog dialog = null;

            if (disableTopDialog)
                dialog = DialogManager.DisableTopDialog();

            events.PublishOnUIThread(new ProcessingStartedMessage(headerMessage, isIndeterminate, onCancel));

            return dialog;
        }

        private static void finishProcessingCore(IEventAggregator events, Dialog dialog = null)
        {
            events.PublishOnUIThread(new ProcessingFinishedMessage());

            // With no dialog passed, whatever dialog is on top at finish time is enabled instead.
            if (dialog == null)
                DialogManager.EnableTopDialog();
            else
                dialog.IsEnabled = true;
        }

        public static async void RunAsync(Task task)
        {
            await task;
        }

        public static TResult ExecuteOnUIThread<TResult>(this Func<TResult> func)
        {
            TResult result = default(TResult);
            // The result is read only after OnUIThread returns, so this relies on that call having
            // run func before it returns.
            Execute.OnUIThread(() =>
            {
                result = func();
            });

            return result;
        }

        public static async Task<TResult> ExecuteWithBusyIndicatorAsync<TResult>(IEventAggregator events, Func<TResult> action, string headerMessage, bool disableTopDialog = true)
        {
            // The returned dialog is discarded, so the finish call falls back to re-enabling the
            // current top dialog.
            startProcessingCore(events, headerMessage, disableTopDialog: disableTopDialog);

            try
            {
                return await Task.Run(action);
            }
            finally
            {
                finishProcessingCore(events);
            }
        }

        public static async Task ExecuteWithBusyIndicatorAsync(IEventAggregator events, Action action, string headerMessage, bool isIndeterminate = true, CancellationTokenSource cancellationTokenSource = null, bool disableTopDialog = true)
        {
            // The cancel callback sent with the started message lets the indicator call Cancel on
            // the caller's token source.
            Dialog dialog = startProcessingCore(events, headerMessage, isIndeterminate, cancellationTokenSource != null ? new Action(cancellationTokenSource.Cancel) : null, disableTopDialog);

            try
            {
                if (cancellationTokenSource != null)
                    await Task.Run(action, cancellationTokenSource.Token);
                else
                    await Task.Run(action);
            }
            finally
            {
                finishProcessingCore(events, dialog);
            }
        }

        public static async Task ExecuteDelayedActionWithBusyIndicatorAsync(IEventAggregator events, Action action, string headerMessage, bool isIndeterminate = true, CancellationTokenSource cancellationTokenSource = null, bool disableTopDialog = true, int actionDelay = 250, bool callOnUIThread = true)
        {
            await ExecuteWithBusyIndicatorAsync(events, () =>
            {
                // Runs on a pool thread inside the busy-indicator wrapper, so the delay lets the
                // indicator appear before the action starts.
                if (actionDelay > 0)
                    Thread.Sleep(actionDelay);
               
                Exception actionException = null;
                // A dedicated thread runs the action, and Join blocks the pool thread until it
                // ends; with callOnUIThread the dedicated thread waits for the UI thread to finish
                // the action.
                Thread actionThread = new Thread(() =>
                {
                    try
                    {
                        if (callOnUIThread)
                            Execute.OnUIThreadAsync(action).GetAwaiter().GetResult();
                        else
                            action();
                    }
                    catch (Exception ex)
                    {
                        actionException = ex;
                    }
                });
                actionThread.Start();
                actionThread.Join();

                // Rethrowing here makes the exception fault the Task.Run task and reach the caller
                // of this method.
                if (actionException != null)
                    ExceptionDispatchInfo.Capture(actionException).Throw();

            }, headerMessage, isIndeterminate, cancellationTokenSource, disableTopDialog);
        }

        public static async Task ExecuteDelayedActionWithBusyIndicatorAsync(IEventAggregator events, Func<Task> action, string headerMessage, bool isIndeterminate = true, CancellationTokenSource cancellationTokenSource = null, bool disableTopDialog = true, int actionDelay = 250, bool callOnUIThread = true)
        {
            // Unlike the Action overload, the disabled dialog is not kept, so finish re-enables
            // the current top dialog.
            startProcessingCore(events, headerMessage, isIndeterminate, cancellationTokenSource != null ? new Action(cancellationTokenSource.Cancel) : null, disableTopDialog);

            try
            {
                if (actionDelay > 0)
                    await Task.Delay(actionDelay);
                
                if (callOnUIThread)
                    await ExecuteOnUIThread(async () => await action());
                else
                    await action();
            }
            finally
            {
                finishProcessingCore(events);
            }
        }

        public static async Task ExecuteDelayedAsynchronousActionWithBusyIndicatorAsync(IEventAggregator events, Func<ManualResetEvent, Task> action, string headerMessage, bool isIndeterminate = true, CancellationTokenSource cancellationTokenSource = null, bool disableTopDialog = true, int actionDelay = 250, bool callOnUIThread = true)
        {
            await Task.Run(() =>
            {
                startProcessingCore(events, headerMessage, isIndeterminate, cancellationTokenSource != null ? new Action(cancellationTokenSource.Cancel) : null, disableTopDialog);

                if (actionDelay > 0)
                    Thread.Sleep(actionDelay);

                // Passed to the action so it can signal completion itself; the finally below also
                // sets it, so the wait ends at whichever signal comes first.
                var manualResetEvent = new ManualResetEvent(false);
                Exception actionException = null;

                // The async lambda becomes async void: the thread ends at its first await, and the
                // catch and finally run later when the awaited task finishes.
                Thread actionThread = new Thread(async () =>
                {
                    try
                    {
                        if (callOnUIThread)
                            await ExecuteOnUIThread(async () => await action(manualResetEvent));
                        else
                            await action(manualResetEvent);
                    }
                    catch (Exception ex)
                    {
                        actionException = ex;
                    }
                    finally
                    {
                        manualResetEvent.Set();
                    }
                });
                actionThread.Start();

                // Wait until the asynchronous action signals that it has finished
                manualResetEvent.WaitOne();

                // Runs once the event is set, which may be before the action's task has finished
                // if the action set the event early.
                finishProcessingCore(events);

                if (actionException != null)
                    ExceptionDispatchInfo.Capture(actionException).Throw();
            });
        }

        /// <summary>
        /// Any exception from action is swallowed on the UI thread and actionOnException runs
        /// instead, without being given the exception.
        /// </summary>
        public static Task ExecuteOnUIThreadSafeAsync(Action action, Action actionOnException)
        {
            return Execute.OnUIThreadAsync(() =>
            {
                try
                {
                    action();
                }
                catch
                {
                    actionOnException();
                }
            });
        }

        /// <summary>
        /// Returns one task per input, where results[k] completes with the k-th input task to
        /// finish. For example, with inputs A, B, C finishing in order C, A, B, results[0] yields
        /// C, results[1] A and results[2] B.
        /// </summary>
        public static Task<Task<TResult>>[] CombineToBuckets<TResult>(IEnumerable<Task<TResult>> tasks)
        {
            var taskList = tasks.ToList();
            var tcs = new TaskCompletionSource<Task<TResult>>[taskList.Count];
            var results = new Task<Task<TResult>>[tcs.Length];

            for (var i = 0; i < tcs.Length; i++)
            {
                tcs[i] = new TaskCompletionSource<Task<TResult>>();
                results[i] = tcs[i].Task;
            }

            // Starting at -1 makes the first Interlocked.Increment return 0, giving each
            // completion a distinct slot even when tasks finish concurrently.
            var index = -1;
            Action<Task<TResult>> completionContinuation = completed =>
                tcs[Interlocked.Increment(ref index)].TrySetResult(completed);

            // ExecuteSynchronously fills the slot on the completing thread, and the continuation
            // runs whether the task ran to completion, faulted or was cancelled.
            taskList.ForEach(t => t.ContinueWith(
                completionContinuation,
                CancellationToken.None,
                TaskContinuationOptions.ExecuteSynchronously,
                TaskScheduler.Default));

            return results;
        }
    }
}
