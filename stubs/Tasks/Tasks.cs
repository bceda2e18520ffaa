// Replacement for the Svelto.Tasks-style task library (Tasks): the runner, serial and parallel collections that LocalSQLManager uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Tasks
{
	// Runs each task to its end on a background thread.
	public class MultiThreadRunner
	{
		private volatile bool stopped;

		public void StartCoroutine(IEnumerator _task)
		{
			new Thread(() =>
				{
					while (!stopped && _task.MoveNext())
					{
					}
				}) { IsBackground = true }.Start();
		}

		public void StopAllCoroutines()
		{
			stopped = true;
		}
	}

	// Runs its tasks one after another, emptying itself as it goes.
	public class SerialTaskCollection : IEnumerable
	{
		private readonly Queue<IEnumerator> tasks = new Queue<IEnumerator>();

		public void Add(IEnumerator _task)
		{
			lock (tasks)
			{
				tasks.Enqueue(_task);
			}
		}

		public IEnumerator GetEnumerator()
		{
			while (true)
			{
				IEnumerator task;
				lock (tasks)
				{
					if (tasks.Count == 0)
					{
						yield break;
					}
					task = tasks.Dequeue();
				}
				while (task.MoveNext())
				{
					yield return task.Current;
				}
			}
		}
	}

	// Runs the collections added since its last run, at most `threads` at once, then raises onComplete.
	public class MultiThreadParallelTaskCollection
	{
		private readonly List<IEnumerable> collections = new List<IEnumerable>();
		private readonly int threads;

		public volatile bool isRunning;
		public event Action onComplete;

		public MultiThreadParallelTaskCollection(MultiThreadRunner _runner, int _threads)
		{
			threads = _threads;
		}

		public void Add(IEnumerable _collection)
		{
			collections.Add(_collection);
		}

		public IEnumerator GetEnumerator()
		{
			isRunning = true;
			var batch = collections.ToArray();
			collections.Clear();
			return run(batch);
		}

		private IEnumerator run(IEnumerable[] _batch)
		{
			Parallel.ForEach(_batch, new ParallelOptions { MaxDegreeOfParallelism = threads }, c =>
				{
					foreach (var step in c)
					{
					}
				});
			isRunning = false;
			if (onComplete != null)
			{
				onComplete();
			}
			yield break;
		}
	}
}
