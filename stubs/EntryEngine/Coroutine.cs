// Stand-in for EntryEngine: coroutines and movement, written from their callers in src/.
using System;
using System.Collections.Generic;

namespace EntryEngine
{
    public interface ICoroutine
    {
        bool IsEnd { get; }
    }
    /// <summary>runs an IEnumerable&lt;ICoroutine&gt;: a yielded null waits one frame, a yielded ICoroutine is waited on until it ends</summary>
    public class COROUTINE : ICoroutine
    {
        IEnumerable<ICoroutine> body;
        IEnumerator<ICoroutine> running;
        ICoroutine wait;
        public bool IsEnd { get; private set; }

        public COROUTINE(IEnumerable<ICoroutine> body)
        {
            this.body = body;
            IsEnd = body == null;
        }
        public void Update(float elapsedSecond)
        {
            if (running == null && !IsEnd)
                running = body.GetEnumerator();
            while (!IsEnd && (wait == null || wait.IsEnd))
            {
                if (!running.MoveNext())
                {
                    IsEnd = true;
                    break;
                }
                wait = running.Current;
                if (wait == null)
                    break;
            }
        }
        public void Dispose()
        {
            IsEnd = true;
        }
    }
    public class CorParallel
    {
        List<COROUTINE> coroutines = new List<COROUTINE>();
        public COROUTINE Add(IEnumerable<ICoroutine> body)
        {
            var coroutine = new COROUTINE(body);
            coroutines.Add(coroutine);
            return coroutine;
        }
        public void Update(float elapsedSecond)
        {
            foreach (var coroutine in coroutines.ToArray())
                coroutine.Update(elapsedSecond);
            coroutines.RemoveAll(c => c.IsEnd);
        }
    }
    public class MOBILE
    {
        public VECTOR2 P;
        public float X { get { return P.X; } }
        public float Y { get { return P.Y; } }

        /// <summary>moves P to the point in the given seconds, at one speed</summary>
        public static IEnumerable<ICoroutine> UniformMoveByTime(MOBILE mobile, VECTOR2 to, float time)
        {
            var from = mobile.P;
            var passed = 0f;
            while ((passed += GameTime.Time.ElapsedSecond) < time)
            {
                mobile.P = from + (to - from) * (passed / time);
                yield return null;
            }
            mobile.P = to;
        }
    }
}
