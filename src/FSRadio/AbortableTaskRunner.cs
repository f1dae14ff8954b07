/*
 * Runs one asynchronous work delegate at a time on a long-running task with its own
 * CancellationTokenSource. StopAsync raises the Stop flag and cancels the token, then hands back a
 * task that finishes when the work ends or a timeout passes. Dispose cancels and releases the
 * token source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace FSRadio
{
    public sealed class AbortableTaskRunner : IDisposable
    {
        private CancellationTokenSource _cts;
        private Task _task;

        public bool Stop { get; private set; }

        // 任务存在且尚未完成时视为执行中
        public bool IsRunning
        {
            get { return _task != null && !_task.IsCompleted; }
        }

        public CancellationToken Token
        {
            get { return _cts == null ? CancellationToken.None : _cts.Token; }
        }

        /// <summary>
        /// 启动一个后台长任务。
        /// work 参数：接收 CancellationToken，返回一个 Task。
        /// 你的业务循环可检查 token.IsCancellationRequested 以配合停止。
        /// </summary>
        public Task Start(Func<CancellationToken, Task> work)
        {
            if (work == null) throw new ArgumentNullException("work");
            // A task that was stopped but has not exited yet still blocks a new Start.
            if (IsRunning) throw new InvalidOperationException("Task is already running.");

            Stop = false;
            _cts = new CancellationTokenSource();

            // Because the token is passed to StartNew, cancelling before the delegate begins marks
            // the task cancelled without running work. Unwrap makes _task finish only when the
            // Task returned by work finishes.
            _task = Task.Factory
                .StartNew(
                    () => work(_cts.Token),
                    _cts.Token,
                    TaskCreationOptions.LongRunning,
                    TaskScheduler.Default
                )
                .Unwrap();
            return _task;
        }

        /// <summary>
        /// 取消任务，
        /// 并异步等待任务在超时前退出，避免在UI线程里同步等待。
        /// </summary>
        public Task StopAsync(int timeoutMs)
        {
            Stop = true;

            if (_cts == null || _task == null)
                return Task.FromResult(0);

            try { _cts.Cancel(); } catch { }

            // 等待任务结束或者超时
            return Task.WhenAny(_task, Task.Delay(timeoutMs));
        }

        /// <summary>
        /// 便捷方法：默认最多等待 100ms。
        /// </summary>
        public Task StopAsync()
        {
            return StopAsync(100);
        }

        public void Dispose()
        {
            try
            {
                if (_cts != null) _cts.Cancel();
            }
            catch { }

            if (_cts != null)
            {
                _cts.Dispose();
                _cts = null;
            }
        }
    }
}
