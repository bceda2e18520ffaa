/*
 * Database calls that report back through a callback: a success flag, plus the matched rows for
 * queries.
 */
using System;
using System.Collections.Generic;

public interface IDatabase
{
	void InsertDB<T>(T _obj, Action<bool> _onCompletion);
	void UpdateDB<T>(T _obj, Action<bool> _onCompletion);
	void DeleteDB<T>(T _obj, Action<bool> _onCompletion);
	void QueryDB<T>(Dictionary<string, object> _fields, Action<bool, List<T>> _onCompletion) where T : class, new();
}
