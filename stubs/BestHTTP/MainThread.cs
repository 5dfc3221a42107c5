// Replacement for the BestHTTP asset, NOT the real BestHTTP. Only what the game's scripts use.
//
// Hands replies (HTTP callbacks, Socket.IO handlers) to the main thread: background threads
// queue them here, and one update object runs them once per frame in its Update().
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace BestHTTP
{
    internal sealed class BestHTTPUpdater : MonoBehaviour
    {
        private static readonly ConcurrentQueue<Action> Pending = new ConcurrentQueue<Action>();
        private static BestHTTPUpdater instance;

        /// <summary>Main thread only: creates the update object, or creates it again if destroyed.</summary>
        internal static void EnsureCreated()
        {
            if (instance != null) return; // Unity's == : destroyed counts as null
            var go = new GameObject("BestHTTP Update");
            instance = go.AddComponent<BestHTTPUpdater>();
            UnityEngine.Object.DontDestroyOnLoad(go);
        }

        /// <summary>Any thread: the action runs on the main thread during a later frame.</summary>
        internal static void Enqueue(Action action) => Pending.Enqueue(action);

        private void Update()
        {
            // Only what is queued now; anything a handler queues waits for the next frame.
            int count = Pending.Count;
            while (count-- > 0 && Pending.TryDequeue(out Action action))
            {
                try { action(); }
                catch (Exception e) { Debug.LogError(e); }
            }
        }
    }
}
