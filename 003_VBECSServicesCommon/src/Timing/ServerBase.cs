/*
 * Base for timer-driven servers: Start runs the derived do_start on a background task with a
 * shared cancellation token. Stop or Dispose cancels that token and waits for the work to end. A
 * fault in the work raises FatalErrorOccured and cancels the token.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using VBECS.Shared.AppServices;

namespace VBECS.Services.Common.Timing
{
    public abstract class ServerBase : IServer
    {
        public abstract event EventHandler<EventArgs> TimeoutElapsed;
        public event EventHandler<ThreadExceptionEventArgs> FatalErrorOccured;

        private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();
        /// <summary>
        /// Inside a field initializer the current method is the ServerBase constructor, so the
        /// logger is named for ServerBase even in derived classes.
        /// </summary>
        protected readonly ILogger Logger = LogManager.Instance().LoggerLocator.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected ServerBase(int timeOut)
        {
            TimeOut = timeOut;
        }

        public void Start()
        {
            // _task holds the fault continuation, not the worker itself. If the worker ends
            // normally or by cancellation, the continuation is cancelled, and Dispose waiting on
            // it sees a TaskCanceledException.
            _task = Task.Factory.StartNew(() => do_start(_tokenSource.Token), _tokenSource.Token)
                        .ContinueWith(t =>
                        {
                            if (FatalErrorOccured != null)
                                FatalErrorOccured(this, t.Exception == null ? null : new ThreadExceptionEventArgs(t.Exception.InnerException));

                            _tokenSource.Cancel(); // No sense to continue in any case
                            _task = null;
                        }, TaskContinuationOptions.OnlyOnFaulted);
        }

        protected abstract void do_start(CancellationToken token);

        public void Stop()
        {
            // Stop disposes the server: the token is cancelled and disposed and _disposed is set,
            // so a later Stop or Dispose does nothing.
            Dispose(true);
        }

        public int TimeOut { get; private set; }

        private Task _task;

        private bool _disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _tokenSource.Cancel();

                    // Read once: the fault continuation may set _task to null while it is waited on.
                    Task task = _task;
                    if (task != null)
                    {
                        try
                        {
                            task.Wait();
                        }
                        catch (AggregateException exceptions)
                        {
                            exceptions.Handle(e => e is OperationCanceledException);
                        }

                        task.Dispose();
                        _task = null;
                    }
                    _tokenSource.Dispose();
                }

                _disposed = true;
            }
        }

        ~ServerBase()
        {
            Dispose(false);
        }
    }
}
