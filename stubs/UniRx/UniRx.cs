// Stand-in for UniRx: a facade over R3 with MessageBroker, frame-loop timers, CompositeDisposable and AddTo.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using R3;
using UnityEngine;
using UnityEngine.StandIn;

namespace UniRx
{
    // Subscribe is an instance method so that files with `using System;` see no second candidate.
    public sealed class Subscribable<T>
    {
        readonly Observable<T> source;
        internal Subscribable(Observable<T> source) { this.source = source; }
        public IDisposable Subscribe(Action<T> onNext) => source.Subscribe(onNext);
    }

    // Delivers synchronously to the current subscribers of exactly T; a handler's error reaches Publish.
    public sealed class MessageBroker
    {
        public static readonly MessageBroker Default = new MessageBroker();
        readonly Dictionary<Type, IDisposable> subjects = new Dictionary<Type, IDisposable>();

        static MessageBroker()
        {
            ObservableSystem.RegisterUnhandledExceptionHandler(e => ExceptionDispatchInfo.Throw(e));
            Engine.Resetting += () =>
            {
                foreach (var s in Default.subjects.Values) s.Dispose();
                Default.subjects.Clear();
            };
        }

        public void Publish<T>(T message)
        {
            if (subjects.TryGetValue(typeof(T), out var s)) ((Subject<T>)s).OnNext(message);
        }

        public Subscribable<T> Receive<T>()
        {
            if (!subjects.TryGetValue(typeof(T), out var s)) subjects[typeof(T)] = s = new Subject<T>();
            return new Subscribable<T>((Subject<T>)s);
        }
    }

    // Timers count the frames after the one they start in; Timer uses scaled time.
    public static class Observable
    {
        sealed class Pending { public int born, frames; public double seconds; public Observer<long> observer; }
        static readonly List<Pending> pending = new List<Pending>();

        static Observable()
        {
            // Tweens always step before timers, whichever of the two is touched first.
            DG.Tweening.DOTween.Init();
            ObservableSystem.RegisterUnhandledExceptionHandler(e => ExceptionDispatchInfo.Throw(e));
            Engine.Ticked += dt =>
            {
                foreach (var p in pending.ToArray())
                {
                    if (!pending.Contains(p) || p.born == Engine.FrameCount) continue;
                    if (p.frames >= 0 ? Engine.FrameCount - p.born < p.frames : (p.seconds -= dt) > 1e-5) continue;
                    pending.Remove(p);
                    try { p.observer.OnNext(0L); p.observer.OnCompleted(); } catch (Exception e) { Debug.LogException(e); }
                }
            };
            Engine.Resetting += pending.Clear;
        }

        public static Subscribable<long> Timer(TimeSpan dueTime) => Start(-1, dueTime.TotalSeconds);
        public static Subscribable<long> TimerFrame(int dueTimeFrameCount) => Start(dueTimeFrameCount, 0);

        static Subscribable<long> Start(int frames, double seconds) => new Subscribable<long>(R3.Observable.Create<long>(o =>
        {
            var p = new Pending { born = Engine.FrameCount, frames = frames, seconds = seconds, observer = o };
            pending.Add(p);
            return Disposable.Create(() => pending.Remove(p));
        }));
    }

    public sealed class CompositeDisposable : IDisposable
    {
        readonly R3.CompositeDisposable inner = new R3.CompositeDisposable();
        public void Add(IDisposable item) => inner.Add(item);
        public void Clear() => inner.Clear();
        public void Dispose() => inner.Dispose();
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable composite) where T : IDisposable
        {
            composite.Add(disposable);
            return disposable;
        }

        // Disposed when the component's GameObject is destroyed.
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            // A null component throws here in this stub, whereas UniRx disposes the subscription
            // at once and returns it.
            component.gameObject.Destroying += () => disposable.Dispose();
            return disposable;
        }
    }
}
