// Replacement for the SimpleSQL Unity asset (SimpleSQL): its calls handed on to sqlite-net-pcl, on the
// game's database file, which it builds from the database SQL when the file is new.
using System;
using System.Collections.Generic;
using System.IO;
using SQLite;
using UnityEngine;

namespace SimpleSQL
{
	public class SimpleSQLManager : MonoBehaviour
	{
		public string databaseFile;
		public TextAsset databaseSql;

		private SQLiteConnection connection;

		private void Start()
		{
			var isNew = !File.Exists(databaseFile);
			// Serialized: LocalSQLManager's worker thread and LocalDB's main thread share it.
			connection = new SQLiteConnection(databaseFile, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex);
			if (isNew)
			{
				foreach (var statement in databaseSql.text.Split(';'))
				{
					if (statement.Trim().Length > 0)
					{
						connection.Execute(statement);
					}
				}
			}
		}

		public int Insert(object _obj)
		{
			return connection.Insert(_obj);
		}

		public int UpdateTable(object _obj, Type _type)
		{
			return connection.Update(_obj, _type);
		}

		public int Delete<T>(T _obj)
		{
			return connection.Delete(_obj);
		}

		public List<T> Query<T>(string _sql, params object[] _args) where T : new()
		{
			return connection.Query<T>(_sql, _args);
		}

		public int Execute(string _sql, params object[] _args)
		{
			return connection.Execute(_sql, _args);
		}

		public void BeginTransaction()
		{
			connection.BeginTransaction();
		}

		public void Commit()
		{
			connection.Commit();
		}

		public void Rollback()
		{
			connection.Rollback();
		}
	}
}
