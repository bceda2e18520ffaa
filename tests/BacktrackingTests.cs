/*
 * Checks that combinations keep the letters in their order, for one length or for a range of
 * lengths, with shorter lengths listed first.
 */
using System.Collections.Generic;
using Xunit;

public class BacktrackingTests : SceneTest
{
	[Fact]
	public void CombinationsKeepTheLettersInOrderForOneLengthOrARange()
	{
		List<string> result = null;
		var backtracking = BacktrackingManager.Instance;
		backtracking.GenerateSolutions("abcd", 2, (_solutions) => result = _solutions);
		Assert.Equal(new[] { "ab", "ac", "ad", "bc", "bd", "cd" }, result);
		backtracking.GenerateSolutions("abc", 1, 3, (_solutions) => result = _solutions);
		// Three one-letter, three two-letter and one three-letter combination make seven in all.
		Assert.Equal(new[] { "a", "b", "c", "ab", "ac", "bc", "abc" }, result);
	}
}
