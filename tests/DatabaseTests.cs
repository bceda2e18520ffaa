/*
 * Covers the word fill and both database paths. LocalSQLManager answers on a later frame, on the
 * main thread, so its test runs frames until all seven answers have arrived. LocalDB answers
 * before each call returns, so its test checks the results straight away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class DatabaseTests : SceneTest
{
	[Fact]
	public void FillWritesARowPerWordAndASecondFillUpdatesThem()
	{
		start();
		waitForFill();
		// The update only succeeds if the fill has written a row with id 1.
		LocalDB.Instance.UpdateDB(new hash_words(1, "x", "x"), (_success) => Assert.True(_success));
		restart();
		waitForFill();
	}

	[Fact]
	public void QueuedCallsAnswerOnTheMainThread()
	{
		start();
		var mainThread = Environment.CurrentManagedThreadId;
		var answers = new List<bool>();
		var threads = new List<int>();
		List<new_words> rows = null;
		Action<bool> answer = (_success) =>
			{
				threads.Add(Environment.CurrentManagedThreadId);
				answers.Add(_success);
			};
		var manager = LocalSQLManager.Instance;
		manager.IsTableEmpty(new new_words(), answer);
		manager.InsertDBList(new List<new_words> { new new_words("acr", "arc"), new new_words("acr", "car") }, answer);
		manager.IsTableEmpty(new new_words(), answer);
		manager.UpdateDBDictionary(sql("UPDATE new_words SET word = ? WHERE id = ?", "rac", 2), answer);
		manager.DeleteDB(new new_words(1, "acr", "arc"), answer);
		manager.QueryDB<new_words>(sql("SELECT * FROM new_words"), (_success, _rows) =>
			{
				answer(_success);
				rows = _rows;
			});
		manager.InsertDBDictionary(sql("INSERT INTO missing VALUES (?)", 1), answer);
		runUntil(() => answers.Count == 7);
		// In order: the table is empty, two rows are inserted, the table is no longer empty, row 2
		// is renamed, row 1 is deleted, the query succeeds, and the insert into a table that does
		// not exist fails.
		Assert.Equal(new[] { true, true, false, true, true, true, false }, answers);
		Assert.All(threads, (_thread) => Assert.Equal(mainThread, _thread));
		Assert.Equal(new[] { "rac" }, rows.Select(r => r.word));
	}

	[Fact]
	public void DirectCallsInsertUpdateElseInsertDeleteAndQuery()
	{
		start();
		var db = LocalDB.Instance;
		var answers = new List<bool>();
		List<words> rows = null;
		db.InsertDB(new words { word = "arc" }, answers.Add);
		db.UpdateDB(new words { id = 1, word = "car" }, answers.Add);
		// No row has id 7, so this update falls back to an insert, which also succeeds.
		db.UpdateDB(new words { id = 7, word = "rac" }, answers.Add);
		db.DeleteDB(new words { id = 1 }, answers.Add);
		db.DeleteDB(new words { id = 1 }, answers.Add);
		db.QueryDB<words>(sql("SELECT * FROM words"), (_success, _rows) => rows = _rows);
		// The second delete of id 1 finds no row and answers false.
		Assert.Equal(new[] { true, true, true, true, false }, answers);
		Assert.Equal(new[] { "rac" }, rows.Select(r => r.word));
	}
}
