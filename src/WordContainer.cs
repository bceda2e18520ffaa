/*
 * Shows one word in its Text, which is added first when needed, and hands itself back to the pool.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class WordContainer : MonoBehaviour
{
	public void Init(string _word)
	{
		GetComponent<Text>().text = _word;
	}

	public void Repool()
	{
		PoolManager.Instance.Repool(this);
	}
}
