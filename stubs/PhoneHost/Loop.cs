// Stand-in for the phone: its UI thread. One thread runs everything the app posts to the main
// thread (MAUI's Dispatcher, MainThread, async continuations, timers); the host reads commands
// between those, and knows when the app has gone quiet (no work queued, no HTTP request open).
using System.Collections.Concurrent;
using System.Diagnostics;
using Microsoft.Maui.Dispatching;

namespace PhoneHost;

public sealed class Loop : IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<(Action Work, bool Timer)> _queue = new();
    readonly Thread _thread = Thread.CurrentThread;
    static readonly ConcurrentDictionary<object, byte> _openRequests = new(ReferenceEqualityComparer.Instance);
    static int _listening;

    public Loop()
    {
        SynchronizationContext.SetSynchronizationContext(new Context(this));
        Console.SetOut(TextWriter.Synchronized(new Output(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true })));
        // Every HttpClient request in the process (the app's and the web view's) counts as work
        // in progress until its response has come.
        DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
        {
            if (listener.Name == "HttpHandlerDiagnosticListener" && Interlocked.Exchange(ref _listening, 1) == 0)
                listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                {
                    var request = e.Value?.GetType().GetProperty("Request")?.GetValue(e.Value);
                    if (request == null) return;
                    if (e.Key == "System.Net.Http.HttpRequestOut.Start") _openRequests.TryAdd(request, 0);
                    else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") _openRequests.TryRemove(request, out _);
                    else return;
                    Activity();   // a response is worked on after it comes, wherever
                    var response = e.Value.GetType().GetProperty("Response")?.GetValue(e.Value) as HttpResponseMessage;
                    Trace($"{e.Key[31..]} {(request as HttpRequestMessage)?.Method} {(request as HttpRequestMessage)?.RequestUri} {(int?)response?.StatusCode}");
                }));
        }));
    }

    static readonly bool Tracing = Environment.GetEnvironmentVariable("CALRARA_HOST_TRACE") == "1";

    /// <summary>With CALRARA_HOST_TRACE=1, what the host waits for goes to standard error.</summary>
    public static void Trace(string what)
    {
        if (Tracing) Console.Error.WriteLine($"trace {DateTime.Now:HH:mm:ss.fff} {what}");
    }

    static long _lastWork = DateTime.UtcNow.Ticks;
    static int _loading;

    /// <summary>When the app last did something the host saw: ran on the UI thread, or sent or got a request.</summary>
    public static DateTime LastWork => new(Interlocked.Read(ref _lastWork), DateTimeKind.Utc);
    public static void Activity() => Interlocked.Exchange(ref _lastWork, DateTime.UtcNow.Ticks);

    /// <summary>Work queued, a request open, or the loading overlay (Acr.UserDialogs' stand-in
    /// writes "Loading: ..." and "Loading done: ..." lines to the console) on screen.</summary>
    public bool Busy => _queue.Count > 0 || !_openRequests.IsEmpty || Volatile.Read(ref _loading) > 0;

    /// <summary>Standard output, watched for the loading overlay's lines.</summary>
    public sealed class Output(TextWriter inner) : TextWriter
    {
        public override System.Text.Encoding Encoding => inner.Encoding;
        public override void Write(char value) => inner.Write(value);
        public override void Write(string value) => inner.Write(value);
        public override void Flush() => inner.Flush();
        public override void WriteLine(string value)
        {
            if (value != null && value.StartsWith("Loading: ")) { Volatile.Write(ref _loading, 1); Activity(); }
            else if (value != null && value.StartsWith("Loading done: ")) { Volatile.Write(ref _loading, 0); Activity(); }
            inner.WriteLine(value);
        }
    }
    public Action<Exception> OnError { get; set; }

    /// <summary>Runs queued work for up to <paramref name="wait"/>; returns whether any ran.</summary>
    public bool RunOnce(TimeSpan wait)
    {
        if (!_queue.TryTake(out var item, wait))
            return false;
        if (!item.Timer)
            Activity();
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
