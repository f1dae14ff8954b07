/*
 * Runs a DoWork handler once per start on a long-running task through AbortableTaskRunner, and
 * raises progress and completion on the SynchronizationContext captured when the run starts.
 * RunWorkerAsync resets the flags and starts the task; the task runs DoWork and builds the
 * completion args; a continuation then clears IsBusy and raises RunWorkerCompleted. CancelAsync
 * and Abort only set flags and cancel the token, so DoWork itself is never interrupted and must
 * check CancelationPending to end early.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Threading;
using System.Threading.Tasks;

namespace FSRadio
{
    /// <summary>
    /// BackgroundWorker 风格的封装，支持 Abort。
    /// 底层用 Task 实现；Abort 为协作式停止，不使用 Thread.Abort。
    /// </summary>
    public class AbortableBackgroundWorker
    {
        private readonly AbortableTaskRunner _runner;
        private SynchronizationContext _syncContext;

        /// <summary>
        /// These are public delegate fields, not events, so assigning with = replaces any earlier
        /// handler.
        /// </summary>
        public DoWorkEventHandler DoWork;
        public RunWorkerCompletedEventHandler RunWorkerCompleted;
        public ProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// Holds the argument of the latest RunWorkerAsync call; it is kept after that run ends.
        /// </summary>
        public object Args { get; private set; }

        public ThreadPriority Priority { get; set; }
        public bool WorkerReportsProgress { get; set; }
        public bool WorkerSupportsCancellation { get; set; }

        public bool IsBusy { get; private set; }
        /// <summary>
        /// Set by CancelAsync or Abort and cleared only by the next RunWorkerAsync; DoWork can poll
        /// it through its sender.
        /// </summary>
        public bool CancelationPending { get; private set; }

        public AbortableBackgroundWorker()
        {
            _runner = new AbortableTaskRunner();
            Priority = ThreadPriority.Normal;
        }

        /// <summary>
        /// 报告进度：ReportProgress(progressPercentage, userState)
        /// 尽量通过当前 SynchronizationContext 回到UI线程再触发事件（WinForms）。
        /// </summary>
        public void ReportProgress(int percentProgress, object userState = null)
        {
            // When reporting is off or nobody subscribes, progress is dropped silently.
            if (!WorkerReportsProgress) return;

            var handler = ProgressChanged;
            if (handler == null) return;

            var args = new ProgressChangedEventArgs(percentProgress, userState);

            // The handler and args are captured first, so the posted call uses the handler that
            // was assigned at report time.
            PostToContext(() => handler(this, args));
        }

        public void RunWorkerAsync(object argument = null)
        {
            // A call made while a run is in progress is ignored, and its argument is discarded.
            if (IsBusy) return;

            Args = argument;
            CancelationPending = false;
            // Captured on the calling thread so progress and completion later run on that thread;
            // from a thread without a context they run on a background thread.
            _syncContext = SynchronizationContext.Current;

            IsBusy = true;
            RunWorkerCompletedEventArgs completedArgs = null;

            _runner.Start(async token =>
            {
                // 设置线程优先级
                try { Thread.CurrentThread.Priority = Priority; } catch { }

                object result = null;
                Exception error = null;
                bool cancelled = false;

                try
                {
                    var handler = DoWork;
                    // A missing handler surfaces as the Error of the completion args instead of
                    // escaping the task.
                    if (handler == null) throw new InvalidOperationException("AbortableBackgroundWorker.DoWork is not assigned.");

                    var e = new DoWorkEventArgs(argument);
                    handler(this, e);

                    // The result is kept even when the run counts as cancelled, but
                    // RunWorkerCompletedEventArgs.Result throws on access when Cancelled or Error
                    // is set, so handlers should check those first.
                    result = e.Result;

                    // 兼容两种“取消”方式：
                    // 1) DoWork里设置 e.Cancel = true
                    // 2) CancelAsync() 或 Abort() 触发 token/stop
                    cancelled = e.Cancel || CancelationPending || token.IsCancellationRequested || _runner.Stop;
                }
                catch (OperationCanceledException)
                {
                    // A DoWork that throws OperationCanceledException is reported as cancelled,
                    // not as an error.
                    cancelled = true;
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    completedArgs = new RunWorkerCompletedEventArgs(result, error, cancelled);
                }

                // 让这个 Task 也能被 await（TaskRunner.StopAsync 会等这个）
                await Task.FromResult(0);
            }).ContinueWith(_ =>
            {
                // Task 结束后才IsBusy=false，再触发完成事件，这样完成事件里也能再次启动
                IsBusy = false;

                var completed = RunWorkerCompleted;
                // completedArgs stays null if the token was cancelled before the task delegate
                // ran, and then no completion event is raised.
                if (completed != null && completedArgs != null)
                {
                    PostToContext(() => completed(this, completedArgs));
                }
            }, TaskScheduler.Default);
        }

        /// <summary>
        /// 请求协作式取消（需 WorkerSupportsCancellation）。
        /// </summary>
        public void CancelAsync()
        {
            // Without WorkerSupportsCancellation, this call has no effect at all.
            if (!WorkerSupportsCancellation) return;

            CancelationPending = true;

            // 调用 TaskRunner.StopAsync 做协作式取消（不会阻塞UI）
            try { _runner.StopAsync(0); } catch { }
        }

        [SecurityPermission(SecurityAction.Demand, ControlThread = true)]
        public void Abort()
        {
            // Unlike CancelAsync, this ignores WorkerSupportsCancellation; the StopAsync task is
            // not awaited, so Abort returns at once.
            CancelationPending = true;

            // 不使用 Thread.Abort，使用协作式停止
            try { _runner.StopAsync(100); } catch { }
        }

        private void PostToContext(Action action)
        {
            if (action == null) return;

            var ctx = _syncContext;
            // Post queues the call asynchronously; without a context, the handler runs inline, on
            // DoWork's thread for progress or a thread-pool thread for completion.
            if (ctx != null)
                ctx.Post(_ => action(), null);
            else
                action();
        }
    }
}
