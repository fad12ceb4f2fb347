// Stand-in for UniRx's MainThreadDispatcher and Observable.Start: a queue drained on the frame loop, and background work.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace UniRx
{
	/// <summary>Runs posted actions on the main thread, in the frame after they were posted.</summary>
	public sealed class MainThreadDispatcher : MonoBehaviour
	{
		private static readonly ConcurrentQueue<Action> sQueue = new ConcurrentQueue<Action>();
		private static MainThreadDispatcher sInstance;
		private static Thread sMainThread;

		/// <summary>Makes the hidden dispatcher object if there is no live one; call it on the main thread.</summary>
		public static void Initialize()
		{
			sMainThread = Thread.CurrentThread;
			if (sInstance) return;
			var host = new GameObject("MainThreadDispatcher");
			DontDestroyOnLoad(host);
			sInstance = host.AddComponent<MainThreadDispatcher>();
		}

		/// <summary>Queues action from any thread. Posted on the main thread, it also makes the dispatcher when needed.</summary>
		public static void Post(Action action)
		{
			sQueue.Enqueue(action);
			if (!sInstance && (sMainThread == null || sMainThread == Thread.CurrentThread)) Initialize();
		}

		private void Update()
		{
			// Actions posted while draining wait for the next frame.
			for (int n = sQueue.Count; n > 0; n--)
			{
				Action action;
				if (!sQueue.TryDequeue(out action)) break;
				try
				{
					action();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}

	public static class Observable
	{
		/// <summary>Runs action on a background thread; a failure is logged.</summary>
		public static void Start(Action action)
		{
			Task.Run(() =>
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			});
		}
	}
}
