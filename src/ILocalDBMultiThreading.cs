/*
 * The same callback style, extended with list inserts and updates, statements given as field
 * dictionaries, an emptiness check, and table creation, migration and deletion. No method returns
 * its result; each outcome arrives only through _onCompletion, which may run after the call has
 * returned, as the queued calls in the database tests show.
 */
using System;
using System.Collections.Generic;

public interface ILocalDBMultiThreading
{
	void InsertDB<T>(T _obj, Action<bool> _onCompletion);
	void InsertDBList<T>(List<T> _objs, Action<bool> _onCompletion);
	void InsertDBDictionary(Dictionary<string, object> _fields, Action<bool> _onCompletion);
	void UpdateDB<T>(T _obj, Action<bool> _onCompletion);
	void UpdateDBList<T>(List<T> _objs, Action<bool> _onCompletion);
	void UpdateDBDictionary(Dictionary<string, object> _fields, Action<bool> _onCompletion);
	void QueryDB<T>(Dictionary<string, object> _dict, Action<bool, List<T>> _onCompletion) where T : class, new();
	void DeleteDB<T>(T _obj, Action<bool> _onCompletion);
	void DeleteDBDictionary(Dictionary<string, object> _fields, Action<bool> _onCompletion);
	void IsTableEmpty<T>(T _obj, Action<bool> _onCompletion) where T : class, new();
	void createLocalTables(Action<bool> _onCompletion);
	void updateLocalTables(List<List<string>> databaseChanges, int currentVersion, int DB_version, Action<bool> _onCompletion);
	void deleteDBTables(Action<bool> _onCompletion);
}
