// Stand-in for RSG promises (a Unity-only package): a small promise whose callbacks run on the host's frame loop.
using UnityEngine;

namespace RSG
{
    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Catch(Action<Exception> onRejected);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
        IPromise Catch(Action<Exception> onRejected);
    }

    public class Promise<T> : IPromise<T>
    {
        private readonly List<Action> waiting = new List<Action>();
        private bool settled;
        private T value;
        private Exception error;

        public void Resolve(T result) => Settle(result, null);
        public void Reject(Exception ex) => Settle(default, ex);

        private void Settle(T result, Exception ex)
        {
            List<Action> run;
            lock (waiting)
            {
                if (settled) return;
                settled = true;
                value = result;
                error = ex;
                run = waiting.ToList();
                waiting.Clear();
            }
            run.ForEach(a => a());
        }

        private void OnSettled(Action action)
        {
            lock (waiting)
            {
                if (!settled)
                {
                    waiting.Add(action);
                    return;
                }
            }
            action();
        }

        public IPromise Then(Action<T> onResolved)
        {
            var next = new Promise();
            OnSettled(() =>
            {
                if (error != null) { next.Reject(error); return; }
                try
                {
                    onResolved(value);
                    next.Resolve();
                }
                catch (Exception ex)
                {
                    next.Reject(ex);
                }
            });
            return next;
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var next = new Promise();
            OnSettled(() =>
            {
                if (error != null) onRejected(error);
                next.Resolve();
            });
            return next;
        }
    }

    public class Promise : IPromise
    {
        private readonly Promise<bool> inner = new Promise<bool>();

        public void Resolve() => inner.Resolve(true);
        public void Reject(Exception ex) => inner.Reject(ex);
        public IPromise Then(Action onResolved) => inner.Then(_ => onResolved());
        public IPromise Catch(Action<Exception> onRejected) => inner.Catch(onRejected);
    }
}
