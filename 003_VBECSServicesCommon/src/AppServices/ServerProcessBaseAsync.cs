/*
 * Runs the derived work on a background task that receives a cancellation token. Disposal cancels
 * that token and blocks until the task has ended.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace VBECS.Services.Common.AppServices
{
    public abstract class ServerProcessBaseAsync : ServerProcessBase
    {
        private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();

        private Task _task;

        private bool _disposed = false;

        protected abstract void do_start(CancellationToken token);

        protected override void do_start()
        {
            // Start returns at once. The token is also given to StartNew, so a worker that throws
            // on it after cancellation ends as Canceled, not Faulted.
            _task = Task.Factory.StartNew(() => do_start(_tokenSource.Token), _tokenSource.Token);
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _tokenSource.Cancel();

                    if (_task != null)
                    {
                        try
                        {
                            _task.Wait();
                        }
                        catch (AggregateException exceptions)
                        {
                            // Waiting on a cancelled task throws a TaskCanceledException wrapped
                            // in an AggregateException. Handle swallows cancellation and rethrows
                            // any other inner exception.
                            exceptions.Handle(e => e is OperationCanceledException);
                        }

                        _task.Dispose();
                        _task = null;
                    }
                }

                _disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
