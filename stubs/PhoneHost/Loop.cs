// Stand-in for the phone: its UI thread. One thread runs everything the app posts to the main
// thread (MAUI's Dispatcher, MainThread, async continuations, timers); the host reads commands
// between those, and knows when the app has gone quiet (no work queued, no HTTP request open).
using System.Collections.Concurrent;
using System.Diagnostics;
using Microsoft.Maui.Dispatching;

namespace PhoneHost;

sealed class Loop : IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<(Action Work, bool Timer)> _queue = new();
    readonly Thread _thread = Thread.CurrentThread;
    static int _openRequests;

    public Loop()
    {
        SynchronizationContext.SetSynchronizationContext(new Context(this));
        // Every HttpClient request in the process (the app's and the web view's) counts as work
        // in progress until its response has come.
        DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                {
                    if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref _openRequests);
                    else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref _openRequests);
                }));
        }));
    }

    public DateTime LastWork { get; private set; } = DateTime.UtcNow;
    public bool Busy => _queue.Count > 0 || Volatile.Read(ref _openRequests) > 0;
    public Action<Exception> OnError { get; set; }

    /// <summary>Runs queued work for up to <paramref name="wait"/>; returns whether any ran.</summary>
    public bool RunOnce(TimeSpan wait)
    {
        if (!_queue.TryTake(out var item, wait))
            return false;
        if (!item.Timer)
            LastWork = DateTime.UtcNow;
        try { item.Work(); }
        catch (Exception e) { OnError?.Invoke(e); }
        return true;
    }

    public void Post(Action work, bool timer = false)
    {
        if (!_queue.IsAddingCompleted)
            _queue.Add((work, timer));
    }

    public bool IsDispatchRequired => Thread.CurrentThread != _thread;
    public bool Dispatch(Action action) { Post(action); return true; }
    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Post(action));
        return true;
    }
    public IDispatcherTimer CreateTimer() => new Timer(this);
    public IDispatcher GetForCurrentThread() => Thread.CurrentThread == _thread ? this : null;

    sealed class Context(Loop loop) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => loop.Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state)
        {
            if (!loop.IsDispatchRequired) { d(state); return; }
            using var done = new ManualResetEventSlim();
            loop.Post(() => { try { d(state); } finally { done.Set(); } });
            done.Wait();
        }
        public override SynchronizationContext CreateCopy() => this;
    }

    sealed class Timer(Loop loop) : IDispatcherTimer
    {
        System.Threading.Timer _timer;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer != null;
        public event EventHandler Tick;
        public void Start()
        {
            Stop();
            var period = Interval <= TimeSpan.Zero ? TimeSpan.FromMilliseconds(1) : Interval;
            _timer = new System.Threading.Timer(_ => loop.Post(() =>
            {
                if (!IsRunning) return;
                if (!IsRepeating) Stop();
                Tick?.Invoke(this, EventArgs.Empty);
            }, timer: true), null, period, IsRepeating ? period : Timeout.InfiniteTimeSpan);
        }
        public void Stop() { _timer?.Dispose(); _timer = null; }
    }

    sealed class Observer<T>(Action<T> next) : IObserver<T>
    {
        public void OnNext(T value) => next(value);
        public void OnError(Exception error) { }
        public void OnCompleted() { }
    }
}
