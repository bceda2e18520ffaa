/*
 * Runs IDatabase operations directly on a SimpleSQLManager and reports each result through its
 * callback before returning.
 */
using System;
using System.Collections.Generic;
using SimpleSQL;
using UnityEngine;

public class LocalDB : Singleton<LocalDB>, IDatabase
{
	[SerializeField] protected SimpleSQLManager sqlManager;

	public void InsertDB<T>(T _obj, Action<bool> _onCompletion)
	{
		var rows = sqlManager.Insert(_obj);
		// Success means exactly one row was inserted; DeleteDB uses the same rule.
		_onCompletion.Fire(rows == 1);
	}

	public void UpdateDB<T>(T _obj, Action<bool> _onCompletion)
	{
		// Acts as an upsert: when the update touches no row, the object is inserted instead.
		var rows = sqlManager.UpdateTable(_obj, typeof(T));
		if (rows == 0)
		{
			var insertResult = sqlManager.Insert(_obj);
			_onCompletion.Fire(insertResult == 1);
			return;
		}
		_onCompletion.Fire(true);
	}

	public void DeleteDB<T>(T _obj, Action<bool> _onCompletion)
	{
		var rows = sqlManager.Delete<T>(_obj);
		_onCompletion.Fire(rows == 1);
	}

	/// <summary>
	/// Expects "sql" and "params" entries; a non-null list, even an empty one, counts as success.
	/// </summary>
	public void QueryDB<T>(Dictionary<string, object> _fields, Action<bool, List<T>> _onCompletion)
		where T : class, new()
	{
		var sql = (string)_fields["sql"];
		var param = (object[])_fields["params"];
		var result = sqlManager.Query<T>(sql, param);
		if (result != null)
		{
			_onCompletion.Fire(true, result);
			return;
		}
		_onCompletion.Fire(false, null);
	}
}
