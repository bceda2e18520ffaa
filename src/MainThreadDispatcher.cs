/*
 * Runs actions queued from any thread during the next Update of the dispatcher in the scene, one
 * after another in the order they were queued.
 */
using System;
using System.Collections.Concurrent;
using UnityEngine;

public class MainThreadDispatcher : MonoBehaviour
{
	private static readonly ConcurrentQueue<Action> queued = new ConcurrentQueue<Action>();

	public static void Enqueue(Action _action)
	{
		queued.Enqueue(_action);
	}

	private void Update()
	{
		Action action;
		while (queued.TryDequeue(out action))
		{
			action();
		}
	}
}
