/*
 * Queues database work and runs it off the main thread, one task at a time. Each public operation
 * only enqueues an iterator; runnerManager polls every 0.1 seconds and, when the parallel
 * collection is idle, moves every waiting task into the serial collection, adds that to the
 * parallel collection and starts it on the MultiThreadRunner. Tasks therefore run in the order
 * they were queued, and each reports its outcome through its callback with FireThread.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleSQL;
using Tasks;

public class LocalSQLManager : Singleton<LocalSQLManager>, ILocalDBMultiThreading
{
	[SerializeField] protected SimpleSQLManager sqlManager;

	/// <summary>
	/// Holds tasks not yet handed to the runner; runnerManager drains it all at once.
	/// </summary>
	private Queue<IEnumerator> queuedTasks = new Queue<IEnumerator>();

	private SerialTaskCollection st;
	private MultiThreadRunner runner;
	private MultiThreadParallelTaskCollection pt;

	private void Start()
	{
		runner = new MultiThreadRunner();
		st = new SerialTaskCollection();
		pt = new MultiThreadParallelTaskCollection(runner, 1);
		pt.onComplete += parallelTaskOnComplete;
		StartCoroutine(runnerManager());
	}


	private void OnApplicationQuit()
	{
		pt.onComplete -= parallelTaskOnComplete;
		runner.StopAllCoroutines();
	}

	private void parallelTaskOnComplete()
	{
	}

	private IEnumerator runnerManager()
	{
		while (true)
		{
			yield return Yielders.Get(0.1f);
			// A new batch starts only once the previous one is no longer running, so batches do
			// not overlap.
			if (!pt.isRunning && queuedTasks.Count > 0)
			{
				while (queuedTasks.Count > 0)
				{
					// Everything waiting is drained into one serial collection, so tasks queued
					// during a running batch run together in the next one.
					st.Add(queuedTasks.Dequeue());
				}
				pt.Add(st);
				runner.StartCoroutine(pt.GetEnumerator());
			}
		}
	}

	/// <summary>
	/// Building the iterator runs none of its body, so enqueuing does no database work; that
	/// happens once the runner steps it.
	/// </summary>
	public void InsertDB<T>(T _obj, Action<bool> _onCompletion)
	{
		queuedTasks.Enqueue(InsertDBIEnum(_obj, _onCompletion));
	}

	public void InsertDBList<T>(List<T> _objs, Action<bool> _onCompletion)
	{
		queuedTasks.Enqueue(InsertDBListIEnum(_objs, _onCompletion));
	}

	public void InsertDBDictionary(Dictionary<string, object> _fields, Action<bool> _onCompletion)
	{
		queuedTasks.Enqueue(InsertDBDictionaryIEnum(_fields, _onCompletion));
	}

	public void UpdateDB<T>(T _obj, Action<bool> _onCompletion)
	{
		var type = typeof(T);
		queuedTasks.Enqueue(UpdateDBIEnum(_obj, type, _onCompletion));
	}

	public void UpdateDBList<T>(List<T> _objs, Action<bool> _onCompletion)
	{
		var type = typeof(T);
		queuedTasks.Enqueue(UpdateDBListIEnum(_objs, type, _onCompletion));
	}

	public void UpdateDBDictionary(Dictionary<string, object> _fields, Action<bool> _onCompletion)
	{
		queuedTasks.Enqueue(UpdateDBDictionaryIEnum(_fields, _onCompletion));
	}

	public void QueryDB<T>(Dictionary<string, object> _dict, Action<bool, List<T>> _onCompletion)
		where T : class, new()
	{
		queuedTasks.Enqueue(QueryDBIEnum(_dict, _onCompletion));
	}

	public void DeleteDB<T>(T _obj, Action<bool> _onCompletion)
	{
		queuedTasks.Enqueue(DeleteDBIEnum(_obj, _onCompletion));
	}

	public void DeleteDBDictionary(Dictionary<string, object> _fields, Action<bool> _onCompletion)
	{
		queuedTasks.Enqueue(DeleteDBDictionaryIEnum(_fields, _onCompletion));
	}

	public void IsTableEmpty<T>(T _obj, Action<bool> _onCompletion) where T : class, new()
	{
		queuedTasks.Enqueue(IsTableEmptyIEnum(_obj, _onCompletion));
	}



	/// <summary>
	/// Every task yields once first, so its SQL runs on the task's second step. Success here only
	/// means Insert did not throw.
	/// </summary>
	private IEnumerator InsertDBIEnum<T>(T _obj, Action<bool> _onCompletion)
	{
		yield return null;
		try
		{
			sqlManager.Insert(_obj);
			_onCompletion.FireThread(true);
		}
		catch (Exception e)
		{
			Debug.LogError(e);
			_onCompletion.FireThread(false);
		}
	}

	/// <summary>
	/// Inserts the whole list in one transaction; a zero-row insert or an exception rolls
	/// everything back and reports false.
	/// </summary>
	private IEnumerator InsertDBListIEnum<T>(List<T> _objs, Action<bool> _onCompletion)
	{
		yield return null;
		// The transaction begins before the try, so the catch's rollback always has a transaction
		// to undo.
		sqlManager.BeginTransaction();
		try
		{
			foreach (var item in _objs)
			{
				var rows = sqlManager.Insert(item);
				if (rows == 0)
				{
					sqlManager.Rollback();
					_onCompletion.FireThread(false);
					yield break;
				}
			}
			sqlManager.Commit();
			_onCompletion.FireThread(true);
		}
		catch (Exception e)
		{
			Debug.LogError(e);
			sqlManager.Rollback();
			_onCompletion.FireThread(false);
		}
	}

	/// <summary>
	/// Runs raw SQL from the "sql" and "params" entries and reports true whenever Execute does not
	/// throw, whatever the row count.
	/// </summary>
	private IEnumerator InsertDBDictionaryIEnum(Dictionary<string, object> _fields, Action<bool> _onCompletion)
	{
		yield return null;
		try
		{
			var sql = (string)_fields["sql"];
			var param = (object[])_fields["params"];
			sqlManager.Execute(sql, param);
			_onCompletion.FireThread(true);
		}
		catch (Exception e)
		{
			Debug.LogError(e);
			_onCompletion.FireThread(false);
		}
	}

	/// <summary>
	/// Upsert: an update that changes no row falls back to an insert, and only a failed insert or
	/// an exception reports false.
	/// </summary>
	private IEnumerator UpdateDBIEnum<T>(T _obj, Type _type, Action<bool> _onCompletion)
	{
		yield return null;
		try
		{
			var rows = sqlManager.UpdateTable(_obj, _type);
			if (rows == 0)
			{
				var insertResult = sqlManager.Insert(_obj);
				if (insertResult == 0)
				{
					_onCompletion.FireThread(false);
					yield break;
				}
			}
			_onCompletion.FireThread(true);
		}
		catch (Exception e)
		{
			Debug.LogError(e);
			_onCompletion.FireThread(false);
		}
	}

	/// <summary>
	/// Upserts each item inside one transaction; the first insert that adds no row rolls back all
	/// earlier changes in the batch.
	/// </summary>
	private IEnumerator UpdateDBListIEnum<T>(List<T> _objs, Type _type, Action<bool> _onCompletion)
	{
		yield return null;
		sqlManager.BeginTransaction();
		try
		{
			foreach (var item in _objs)
			{
				var rows = sqlManager.UpdateTable(item, _type);
				if (rows == 0)
				{
					var insertResult = sqlManager.Insert(item);
					if (insertResult == 0)
					{
						sqlManager.Rollback();
						_onCompletion.FireThread(false);
						yield break;
					}
				}
			}
			sqlManager.Commit();
			_onCompletion.FireThread(true);
		}
		catch (Exception e)
		{
			Debug.LogError(e);
			sqlManager.Rollback();
			_onCompletion.FireThread(false);
		}
	}

	/// <summary>
	/// Reports success only when exactly one row changed; DeleteDBDictionary uses the same rule.
	/// </summary>
	private IEnumerator UpdateDBDictionaryIEnum(Dictionary<string, object> _fields, Action<bool> _onCompletion)
	{
		yield return null;
		try
		{
			var sql = (string)_fields["sql"];
			var param = (object[])_fields["params"];
			var result = sqlManager.Execute(sql, param);
			_onCompletion.FireThread(result == 1);
		}
		catch (Exception e)
		{
			Debug.LogError(e);
			_onCompletion.FireThread(false);
		}
	}

	/// <summary>
	/// Any non-null list, including an empty one, is reported as success; the caller checks the
	/// count.
	/// </summary>
	private IEnumerator QueryDBIEnum<T>(Dictionary<string, object> _dict, Action<bool, List<T>> _onCompletion)
		where T : class, new()
	{
		yield return null;
		try
		{
			var sql = (string)_dict["sql"];
			var param = (object[])_dict["params"];
			var result = sqlManager.Query<T>(sql, param);
			if (result != null)
			{
				_onCompletion.FireThread(true, result);
				yield break;
			}
			_onCompletion.FireThread(false, null);
		}
		catch (Exception e)
		{
			Debug.LogError(e);
			_onCompletion.FireThread(false, null);
		}
	}

	private IEnumerator DeleteDBIEnum<T>(T _obj, Action<bool> _onCompletion)
	{
		yield return null;
		try
		{
			var result = sqlManager.Delete<T>(_obj);

			// Success requires exactly one deleted row.
			_onCompletion.FireThread(result == 1);
		}
		catch (Exception e)
		{
			Debug.LogError(e);
			_onCompletion.FireThread(false);
		}
	}

	private IEnumerator DeleteDBDictionaryIEnum(Dictionary<string, object> _fields, Action<bool> _onCompletion)
	{
		yield return null;
		try
		{
			var sql = (string)_fields["sql"];
			var param = (object[])_fields["params"];
			var result = sqlManager.Execute(sql, param);
			_onCompletion.FireThread(result == 1);
		}
		catch (Exception e)
		{
			Debug.LogError(e);
			_onCompletion.FireThread(false);
		}
	}

	private IEnumerator IsTableEmptyIEnum<T>(T _obj, Action<bool> _onCompletion) where T : class, new()
	{
		yield return null;
		try
		{
			// The table name is the type's full name, e.g. hash_words for a type outside any
			// namespace.
			var table = typeof(T).ToString();
			var sql = string.Format("SELECT * FROM {0} limit 1", table);
			var result = sqlManager.Query<T>(sql);
			// One returned row means not empty; an exception is reported as false, the same as a
			// non-empty table.
			if (result != null && result.Count==1)
			{
				_onCompletion.FireThread(false);
			}
			else
			{
				_onCompletion.FireThread(true);
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e);
			_onCompletion.FireThread(false);
		}
	}

	public void createLocalTables(Action<bool> _onCompletion)
	{
	}

	public void updateLocalTables(List<List<string>> databaseChanges, int currentVersion, int DB_version, Action<bool> _onCompletion)
	{
	}

	public void deleteDBTables(Action<bool> _onCompletion)
	{
	}

	public IEnumerator createLocalTablesIEnum(Action<bool> _onCompletion)
	{
		yield return null;
	}

	public IEnumerator updateLocalTablesIEnum(List<List<string>> databaseChanges, int currentVersion, int DB_version, Action<bool> _onCompletion)
	{
		yield return null;
	}

	public IEnumerator deleteDBTablesIEnum(Action<bool> _onCompletion)
	{
		yield return null;
	}
}
