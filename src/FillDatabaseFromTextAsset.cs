/*
 * Loads every line of a text asset into the hash_words table two seconds after start. Lines are
 * trimmed of CR/LF, keyed by their 1-based line number and their sorted characters, then queued to
 * LocalSQLManager in batches of batchSize, one batch per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class FillDatabaseFromTextAsset : MonoBehaviour 
{
	[SerializeField] protected TextAsset asset;

	private int batchSize = 10000;

	IEnumerator Start()
	{
		yield return Yielders.Get(2.0f);
		Debug.Log("Start");
		StartCoroutine(fillDatabase());
	}

	IEnumerator fillDatabase()
	{
		var lines = asset.text.Split('\n');
		Debug.Log(lines.Length);
		int index = 0;
		while (index < lines.Length)
		{
			var words = new List<hash_words>();
			for (var i = 0; i < batchSize; i++)
			{
				if (index + i < lines.Length)
				{
					var line = lines[index + i];
					line = line.TrimStart(new char[] { '\r', '\n' });
					line = line.TrimEnd(new char[] { '\r', '\n' });
					var obj = new hash_words(index + i + 1, getHashForWord(line), line);
					words.Add(obj);
				}
			}
			// A copy of index for the closure, since index advances before the queued write
			// completes.
			var start = index;
			writeHashWords(words, () =>
				{
					Debug.Log(string.Format("[Finish: start = {0}, end = {1}]", start, start + batchSize));
				});
			index += batchSize;
			yield return null;
		}
		yield return null;
	}

	private void writeHashWords(List<hash_words> _words, Action _onCompletion)
	{
		LocalSQLManager.Instance.UpdateDBList<hash_words>(_words, (success) =>
			{
				if (!success)
				{
					throw new Exception("Write into database failed!");
				}
				_onCompletion.Fire();
			});
	}

	private string getHashForWord(string _word)
	{
		var chars = _word.ToCharArray();
		chars = chars.OrderBy(d => d).ToArray();
		return new string(chars);
	}
}
