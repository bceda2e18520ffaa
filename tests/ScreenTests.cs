/*
 * Checks the first and search screens by sending commands through play and comparing the
 * Program.Screen text dumps and the RemainingSearches preference.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests : SceneTest
{
	[Fact]
	public void FirstScreenStartsAtTwentyAndKeepsTheCountAcrossStarts()
	{
		start();
		Assert.Contains("== FirstScreen\nCăutări rămase: 20\n[search]\n[ad]\n[buy] (off)\n", Program.Screen());
		// The buy button starts off and waits a few frames to turn on.
		runUntil(() => Program.Screen().Contains("[buy]\n"));
		// The restart must read the stored count instead of resetting it to 20.
		PlayerPrefs.SetInt("RemainingSearches", 0);
		restart();
		Assert.Contains("Căutări rămase: 0\n[search] (off)\n", Program.Screen());
	}

	[Fact]
	public void SearchListsTheDictionaryWordsOfThatLengthSorted()
	{
		start();
		waitForFill();
		play("search", "go");
		// The first search has no letters, the second has no length, and the length "-" is
		// rejected.
		play("letters CARTE", "go", "length -", "go");
		Assert.Equal(new[] { "Introduceți literele!", "Introduceți lungimea cuvântului căutat!", "Introduceți lungimea cuvântului căutat!" }, warnings);
		// Rejected searches don't use up any searches.
		Assert.Equal(20, PlayerPrefs.GetInt("RemainingSearches", 20));
		play("length 3", "go");
		runUntil(() => shownWords().Any());
		// Results are lowercase and sorted: the four 3-letter words made from CARTE.
		Assert.Equal(new[] { "arc", "car", "cer", "rac" }, shownWords());
		Assert.Equal(19, PlayerPrefs.GetInt("RemainingSearches", 20));
		play("again", "letters mare", "length 4", "go");
		runUntil(() => shownWords().Any());
		Assert.Equal(new[] { "arme", "mare", "rame" }, shownWords());
	}

	[Fact]
	public void SearchAgainGoesBackWhileSearchesRemainElseToTheFirstScreen()
	{
		start();
		// With 2 searches left, the first again goes back to empty fields, and the second, at 0
		// left, goes to the first screen.
		PlayerPrefs.SetInt("RemainingSearches", 2);
		play("search", "letters arc", "length 3", "go", "again");
		Assert.StartsWith("== SearchScreen\nletters: \nlength: \n", Program.Screen());
		play("letters arc", "length 3", "go", "again");
		Assert.Equal("== FirstScreen\nCăutări rămase: 0\n[search] (off)\n[ad]\n[buy]\n", Program.Screen());
	}
}
