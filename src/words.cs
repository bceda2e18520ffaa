/*
 * SimpleSQL row holding only an auto-increment id key and a word.
 */
using SimpleSQL;
public class words
{
	public words()
	{
	}

	[PrimaryKey, AutoIncrement]
	public int id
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
		return string.Format("[words: id={0}, word={1}]", id, word);
	}
}
