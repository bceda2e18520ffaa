// The start: builds the scene that the Unity editor would hold, runs the frame loop, plays typed
// lines as the player's clicks and typing on the visible screen, and prints that screen.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using SimpleSQL;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// words.sql and words.txt are read from a "data" folder next to the executable, so both files
	/// must ship with the build.
	/// </summary>
	private static readonly string dataFolder = Path.Combine(AppContext.BaseDirectory, "data");

	public static void Main()
	{
		// The folder lasts from one run to the next, so PlayerPrefs.txt and words.db written by an
		// earlier run are found again, and the database SQL is only run when words.db does not
		// exist yet.
		var saved = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "wordgame");
		Directory.CreateDirectory(saved);
		GameManager.OnShowWarningEvent += (_message) => Console.WriteLine("! " + _message);
		BuildScene(saved, Environment.GetEnvironmentVariable("AD_GAME_ID"));
		var lines = new BlockingCollection<string>();
		// Console.ReadLine blocks, so lines are read on their own thread and the frame loop never
		// waits for input; it is a background thread, so it does not keep the process alive after
		// Main returns.
		new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					lines.Add(line);
				}
				// Marking the end of input lets the loop below leave once every typed line has
				// been played.
				lines.CompleteAdding();
			}) { IsBackground = true }.Start();
		// A line is taken at a player's pace: the first once the dictionary fill has run, then one each half second.
		var shown = string.Empty;
		// The player's clock is a stopwatch started on first use, so the first line is taken about
		// three seconds after start-up.
		var nextLine = Time.time + 3;
		while (true)
		{
			PlayerLoop.RunFrame();
			var screen = Screen();
			// The screen is only printed when it differs from the last one printed, so frames
			// where nothing changed print nothing.
			if (screen != shown)
			{
				Console.Write(screen);
				shown = screen;
			}
			string typed;
			if (Time.time >= nextLine)
			{
				if (lines.TryTake(out typed))
				{
					if (typed.Trim() == "quit")
					{
						break;
					}
					Play(typed);
					// The half-second gap is counted from when a line is played, and a line is
					// never taken before nextLine, even if many are waiting.
					nextLine = Time.time + 0.5f;
				}
				else if (lines.IsCompleted)
				{
					break;
				}
			}
			// Sleeping 16 ms gives roughly 60 frames a second, and each frame runs Start, Update,
			// coroutines and next-frame calls.
			Thread.Sleep(16);
		}
		// OnApplicationQuit is only sent to the behaviours that are still active.
		PlayerLoop.Quit();
	}

	// The scene, with every [SerializeField] set as Unity's loader would; _savedFolder keeps PlayerPrefs and the database.
	public static GameManager BuildScene(string _savedFolder, string _adGameId)
	{
		// This must be set before anything reads PlayerPrefs or the database path.
		Application.persistentDataPath = _savedFolder;
		// Objects start their Start in the order they were created, so in the first frame the
		// database is opened before the objects added after it run their Start.
		var sql = add<SimpleSQLManager>("SimpleSQL", null);
		sql.databaseFile = Path.Combine(_savedFolder, "words.db");
		sql.databaseSql = new TextAsset(File.ReadAllText(Path.Combine(dataFolder, "words.sql")));
		set(add<LocalSQLManager>("LocalSQLManager", null), "sqlManager", sql);
		set(add<LocalDB>("LocalDB", null), "sqlManager", sql);
		add<BacktrackingManager>("BacktrackingManager", null);
		add<PoolManager>("PoolManager", null);
		add<MainThreadDispatcher>("MainThreadDispatcher", null);
		var ads = add<UnityAds>("UnityAds", null);
		set(ads, "iOSGameID", _adGameId);
		set(ads, "androidGameID", _adGameId);
		add<PurchasesService>("PurchasesService", null);
		var fill = add<FillDatabaseFromTextAsset>("FillDatabase", null);
		set(fill, "asset", new TextAsset(File.ReadAllText(Path.Combine(dataFolder, "words.txt"))));

		var game = add<GameManager>("GameManager", null);
		var first = child("FirstScreen", null);
		set(game, "firstScreenRef", first.gameObject);
		set(game, "remainingSearchText", add<Text>("remaining", first));
		set(game, "firstScreenSearchButton", button("search", first, game.FirstScreenSearchButtonPressed));
		set(game, "viewAdsButton", button("ad", first, game.ViewAdsButtonPressed));
		var buy = button("buy", first, game.BuyButtonPressed);
		// The buy button starts off and is shown as "[buy] (off)" until something makes it
		// interactable again.
		buy.interactable = false;
		set(game, "iapButton", buy);
		var search = child("SearchScreen", null);
		set(game, "searchScreenRef", search.gameObject);
		set(game, "lettersInputField", add<InputField>("letters", search));
		set(game, "countInputField", add<InputField>("length", search));
		// The go button is not kept in a field: its click alone calls Search.
		button("go", search, game.Search);
		var results = child("ResultsScreen", null);
		set(game, "resultsScreenRef", results.gameObject);
		set(game, "containerTransform", child("words", results));
		button("again", results, game.SearchAgainButton);
		return game;
	}

	// A click on the visible button of that name (none when it is off), or typing the rest of the line into that field.
	public static void Play(string _line)
	{
		// The line splits into at most two parts, a name and the rest, so "letters a b c" types "a
		// b c" into the letters field.
		var parts = _line.Trim().Split(new[] { ' ' }, 2);
		// Find only sees active objects, so a name that sits on a hidden screen gives "no ...
		// here".
		var target = GameObject.Find(parts[0]);
		var button = target == null ? null : target.GetComponent<Button>();
		var field = target == null ? null : target.GetComponent<InputField>();
		// A button that is off is skipped here, and since it is still a button and not a field,
		// nothing is printed for it: "buy" while off does nothing.
		if (button != null && button.interactable)
		{
			button.onClick.Invoke();
		}
		else if (field != null)
		{
			// A field name with no text after it clears the field.
			field.text = parts.Length > 1 ? parts[1] : string.Empty;
		}
		else if (button == null)
		{
			Console.WriteLine("? no " + parts[0] + " here");
		}
	}

	// The visible screen: its texts, fields, buttons and result words.
	public static string Screen()
	{
		var text = new StringBuilder();
		// Screens are always listed in this order, and only the ones that are active are listed.
		foreach (var name in new[] { "FirstScreen", "SearchScreen", "ResultsScreen" })
		{
			var screen = GameObject.Find(name);
			if (screen != null)
			{
				text.AppendLine("== " + name);
				describe(screen.transform, text);
			}
		}
		return text.ToString();
	}

	private static void describe(Transform _parent, StringBuilder _text)
	{
		foreach (Transform child in _parent)
		{
			// An inactive child is skipped along with everything under it, because the recursion
			// below is never reached.
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			var label = child.GetComponent<Text>();
			var field = child.GetComponent<InputField>();
			var button = child.GetComponent<Button>();
			if (label != null)
			{
				_text.AppendLine(label.text);
			}
			if (field != null)
			{
				_text.AppendLine(child.gameObject.name + ": " + field.text);
			}
			if (button != null)
			{
				// One child can give several lines, for example a label line and then a button
				// line, when it holds more than one of these components.
				_text.AppendLine("[" + child.gameObject.name + "]" + (button.interactable ? string.Empty : " (off)"));
			}
			describe(child, _text);
		}
	}

	private static Transform child(string _name, Transform _parent)
	{
		var transform = new GameObject(_name).transform;
		// A null parent leaves the object at the root of the scene.
		transform.SetParent(_parent);
		return transform;
	}

	private static T add<T>(string _name, Transform _parent) where T : Component
	{
		return child(_name, _parent).gameObject.AddComponent<T>();
	}

	private static Button button(string _name, Transform _screen, Action _onClick)
	{
		var button = add<Button>(_name, _screen);
		button.onClick.AddListener(_onClick);
		return button;
	}

	private static void set(object _target, string _field, object _value)
	{
		// Only instance fields that are not public and are declared on the target's own type are
		// found; a name that matches nothing makes GetField return null, and SetValue then throws
		// a NullReferenceException.
		_target.GetType().GetField(_field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(_target, _value);
	}
}
