/*
 * SimpleSQL row for the hash_words table: an auto-increment id key, the word, and hash, which the
 * loader fills with the word's characters sorted.
 */
using SimpleSQL;
public class hash_words
{
	public hash_words()
	{
	}

	public hash_words(string _hash, string _word)
	{
		hash = _hash;
		word = _word;
	}

	public hash_words(int _id, string _hash, string _word)
	{
		id = _id;
		hash = _hash;
		word = _word;
	}

	[PrimaryKey, AutoIncrement]
	public int id
	{
		get;
		set;
	}

	public string hash
	{
		get;
		set;
	}

	public string word
	{
		get;
		set;
	}

	public override string ToString()
	{
		return string.Format("[words: id={0}, word={1}, hash={2}", id, word, hash);
	}
}
