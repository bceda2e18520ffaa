/*
 * Drives the game scene headlessly for xUnit tests. Construction hooks a collector onto the static
 * warning event, and Dispose unhooks it and quits and unloads the player loop. Tests call start
 * first, feed text commands with play, and wait on results with runUntil. They read game state
 * back from the hash_words table and from the labels under the words object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the scene through the start's own method and unloads it at its end.
public abstract class SceneTest : IDisposable
{
	/// <summary>
	/// Each test instance gets its own fresh temporary directory, which is handed to
	/// Program.BuildScene.
	/// </summary>
	protected readonly string saved = Directory.CreateTempSubdirectory().FullName;
	protected readonly List<string> warnings = new List<string>();
	/// <summary>
	/// Read once for all tests; it is the expected order of the table's words.
	/// </summary>
	protected static readonly string[] wordList = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "data", "words.txt"));

	protected SceneTest()
	{
		// Every warning shown during the test lands in this list until Dispose unhooks it.
		GameManager.OnShowWarningEvent += warnings.Add;
	}

	public void Dispose()
	{
		GameManager.OnShowWarningEvent -= warnings.Add;
		PlayerLoop.Quit();
		PlayerLoop.Unload();
	}

	protected void start(string _adGameId = null)
	{
		Program.BuildScene(saved, _adGameId);
		PlayerLoop.RunFrame();
	}

	protected void restart()
	{
		PlayerLoop.Quit();
		PlayerLoop.Unload();
		start();
	}

	// Runs frames until the condition holds, for ten seconds at most.
	protected void runUntil(Func<bool> _condition)
	{
		// Each pass runs a frame and then sleeps 5 ms, so Time.time can move past the limit.
		var end = Time.time + 10;
		while (!_condition() && Time.time < end)
		{
			PlayerLoop.RunFrame();
			System.Threading.Thread.Sleep(5);
		}
		// Checked once more so that a timeout fails the test.
		Assert.True(_condition());
	}

	protected List<hash_words> dictionary()
	{
		var rows = new List<hash_words>();
		// The callback replaces rows, so the empty list comes back if it doesn't run before the
		// return.
		LocalDB.Instance.QueryDB<hash_words>(sql("SELECT * FROM hash_words ORDER BY id"), (_success, _rows) => rows = _rows);
		return rows;
	}

	protected static Dictionary<string, object> sql(string _sql, params object[] _params)
	{
		return new Dictionary<string, object> { { "sql", _sql }, { "params", _params } };
	}

	protected void waitForFill()
	{
		// Waits until the words, in id order, match words.txt line for line.
		runUntil(() => dictionary().Select(w => w.word).SequenceEqual(wordList));
	}

	protected void play(params string[] _lines)
	{
		foreach (var line in _lines)
		{
			Program.Play(line);
			PlayerLoop.RunFrame();
		}
	}

	protected string[] shownWords()
	{
		return GameObject.Find("words").transform.Cast<Transform>().Select(t => t.GetComponent<Text>().text).ToArray();
	}
}
