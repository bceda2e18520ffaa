/*
 * Runs the three-screen word-finder UI and its search quota. The quota lives in PlayerPrefs under
 * remainingKey, starting at defaultSearches when absent, rising with completed reward ads and
 * purchases and dropping by one per search. A search sorts the typed letters, asks
 * BacktrackingManager for each sorted subset of the chosen length, and queries the hash_words
 * table for rows whose hash equals any subset; matches replace the previous results as pooled
 * WordContainer items.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UnityEngine.Advertisements;
using System.Linq;
using System.Text;

public class GameManager : MonoBehaviour 
{
	[SerializeField] protected GameObject firstScreenRef;
	[SerializeField] protected GameObject searchScreenRef;
	[SerializeField] protected GameObject resultsScreenRef;

	[SerializeField] protected Text remainingSearchText;
	[SerializeField] protected InputField lettersInputField;
	[SerializeField] protected InputField countInputField;
	[SerializeField] protected Transform containerTransform;

	[SerializeField] protected Button firstScreenSearchButton;
	[SerializeField] protected Button viewAdsButton;
	[SerializeField] protected Button iapButton;

	private const string remainingKey = "RemainingSearches";
	private const int defaultSearches = 20;
	private const int buySearches = 100;
	private const int addSearches = 10;

	/// <summary>
	/// Result items currently shown, kept so the next search can return them to the pool.
	/// </summary>
	private List<WordContainer> existingWords = new List<WordContainer>();


	public static event Action<string> OnShowWarningEvent;

	void Start()
	{
		showScreenOfType(ScreenType.FirstScreen);
	}

	/// <summary>
	/// The purchase events are static, so unsubscribing in OnDisable keeps them from calling a
	/// disabled or destroyed manager.
	/// </summary>
	private void OnEnable()
	{
		PurchasesService.OnInitEvent += onPurchaseInitEvent;
		PurchasesService.OnSuccessfulPurchaseEvent += onPurchase;
	}

	private void OnDisable()
	{
		PurchasesService.OnInitEvent -= onPurchaseInitEvent;
		PurchasesService.OnSuccessfulPurchaseEvent -= onPurchase;
	}

	private void onPurchaseInitEvent(bool _status)
	{
		iapButton.interactable = _status;
	}

	/// <summary>
	/// Adds buySearches to the stored count; the first screen is redrawn only if it is already
	/// showing, so its label refreshes.
	/// </summary>
	private void onPurchase()
	{
		PlayerPrefs.SetInt(remainingKey, PlayerPrefs.GetInt(remainingKey, defaultSearches) + buySearches);
		if (firstScreenRef.activeInHierarchy)
		{
			showScreenOfType(ScreenType.FirstScreen);
		}
	}

	public void FirstScreenSearchButtonPressed()
	{
		showScreenOfType(ScreenType.SearchScreen);
	}

	public void ViewAdsButtonPressed()
	{
		// Only a Finished ad grants addSearches; a skip changes nothing, and a failure or an ad
		// that is not ready shows the warning.
		if (UnityAds.Instance.IsAdReady())
		{
			UnityAds.Instance.ShowRewardAd((_result) =>
				{
					switch (_result)
					{
					case ShowResult.Finished:
						PlayerPrefs.SetInt(remainingKey, PlayerPrefs.GetInt(remainingKey, defaultSearches) + addSearches);
						showScreenOfType(ScreenType.FirstScreen);
						break;
					case ShowResult.Skipped:
					//Do Nothing
						break;
					case ShowResult.Failed:
						OnShowWarningEvent.Fire("Eroare! Încercaţi din nou mai târziu!");
						break;
					}
				});
		}
		else
		{
			OnShowWarningEvent.Fire("Eroare! Încercaţi din nou mai târziu!");
		}
	}

	/// <summary>
	/// Only starts the store purchase; searches are credited later when OnSuccessfulPurchaseEvent
	/// calls onPurchase.
	/// </summary>
	public void BuyButtonPressed()
	{
		//Unity IAP
		PurchasesService.Instance.PurchaseProd();
	}

	/// <summary>
	/// Returns to the search screen while any searches remain, otherwise to the first screen, whose
	/// button is disabled at zero.
	/// </summary>
	public void SearchAgainButton()
	{
		if (PlayerPrefs.GetInt(remainingKey, defaultSearches) > 0)
		{
			showScreenOfType(ScreenType.SearchScreen);
		}
		else
		{
			showScreenOfType(ScreenType.FirstScreen);
		}
	}

	public void Search()
	{
		if (string.IsNullOrEmpty(lettersInputField.text))
		{
			OnShowWarningEvent.Fire("Introduceți literele!");
			return;
		}
		if (!countInputField.text.TryIntParse().HasValue)
		{
			OnShowWarningEvent.Fire("Introduceți lungimea cuvântului căutat!");
			return;
		}
		// The quota is spent once both inputs are valid, before any result is known.
		PlayerPrefs.SetInt(remainingKey, PlayerPrefs.GetInt(remainingKey, defaultSearches) - 1);
		showScreenOfType(ScreenType.ResultsScreen);

		// Sorting the lowercased letters uses the same character ordering as the loader's hashes,
		// e.g. "Cab" becomes "abc", so every generated subset is itself a sorted hash.
		var chars = lettersInputField.text.ToLower().ToCharArray();
		chars = chars.OrderBy(d => d).ToArray();
		var wordHash = new string(chars);

		var count = countInputField.text.TryIntParse().Value;
		// Word length is held between 2 and the number of typed letters, e.g. 5 with "abc" becomes
		// 3.
		count = Mathf.Clamp(count, 2, lettersInputField.text.Length);
		BacktrackingManager.Instance.GenerateSolutions(wordHash, count, (result) =>
			{
				Debug.Log("Start: " + Time.time);
				result = removeDuplicates(result);
				// Old results are cleared before the query, so they disappear even when nothing
				// matches.
				removeExistingWords();
				if (result != null && result.Count > 0)
				{
					checkWords(result, (hash_result) =>
						{
							if (hash_result != null && hash_result.Count > 0)
							{
								for (int i = 0; i < hash_result.Count; i++)
								{
									addNewWord(hash_result[i].word);
								}
							}
							Debug.Log("Finish: " + Time.time);
						});
				}
			});
	}

	private void searchError(string _message)
	{
	}



	private void checkWords(List<string> _words, Action<List<hash_words>> _onCompletion)
	{
		var args = new Dictionary<string, object>();
		// Subsets are bound as positional parameters, one placeholder each, and matches come back
		// sorted by word ignoring case.
		var query = string.Format("SELECT * FROM hash_words WHERE hash IN ({0}) ORDER BY word COLLATE NOCASE ASC", createQuery(_words));
		args.Add("sql", query);
		args.Add("params", createQueryParameters(_words));
		LocalSQLManager.Instance.QueryDB<hash_words>(args, (success, result) =>
			{
				if (!success)
				{
					_onCompletion.Fire(null);
					return;
				}
				// Failure and an empty result both reach the caller as null.
				if (result == null || result.Count == 0)
				{
					_onCompletion.Fire(null);
					return;
				}
				_onCompletion.Fire(result);
			});
	}

	private string getTableName(string _word)
	{
		// Takes the first character as a prefix, e.g. "apple" gives "a_words".
		return string.Format("{0}_words", _word.Substring(0, 1));
	}

	private List<string> removeDuplicates(List<string> _list)
	{
		return _list.Distinct().ToList<string>();
	}

	/// <summary>
	/// One "?" per word joined by commas, e.g. three words give "?,?,?".
	/// </summary>
	private string createQuery(List<string> _words)
	{
		var sb = new StringBuilder();
		for (var i = 0; i < _words.Count; i++)
		{
			sb.Append("?");
			if (i < _words.Count - 1)
			{
				sb.Append(",");
			}
		}
		return sb.ToString();
	}

	private object[] createQueryParameters(List<string> _words)
	{
		var param = new object[_words.Count];
		for (var i = 0; i < _words.Count; i++)
		{
			param[i] = _words[i];
		}
		return param;
	}

	private void removeExistingWords()
	{
		if (existingWords == null || existingWords.Count == 0)
			return;

		for (int i = 0; i < existingWords.Count; i++)
		{
			existingWords[i].Repool();
		}
		existingWords.Clear();
	}

	private void addNewWord(string _word)
	{
		var newWordContainer = (WordContainer)PoolManager.Instance.GetObjectOfType(typeof(WordContainer), string.Empty);
		newWordContainer.Init(_word);
		newWordContainer.transform.SetParent(containerTransform);
		newWordContainer.transform.localScale = Vector3.one;
		existingWords.Add(newWordContainer);
	}

	private void showScreenOfType(ScreenType _screenType)
	{
		switch (_screenType)
		{
		case ScreenType.FirstScreen:
			searchScreenRef.SetActive(false);
			resultsScreenRef.SetActive(false);
			var remaining = PlayerPrefs.GetInt(remainingKey, defaultSearches);
			remainingSearchText.text = "Căutări rămase: " + remaining;
			// The search button is disabled only when the count is exactly zero.
			if (remaining == 0)
			{
				firstScreenSearchButton.interactable = false;
			}
			else
			{
				firstScreenSearchButton.interactable = true;
			}
			firstScreenRef.SetActive(true);
			break;
		case ScreenType.SearchScreen:
			firstScreenRef.SetActive(false);
			resultsScreenRef.SetActive(false);
			lettersInputField.text = string.Empty;
			countInputField.text = string.Empty;
			searchScreenRef.SetActive(true);
			break;
		case ScreenType.ResultsScreen:
			firstScreenRef.SetActive(false);
			searchScreenRef.SetActive(false);
			resultsScreenRef.SetActive(true);
			break;
		}
	}
}
