using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class AdAndStoreTests : SceneTest
{
	[Fact]
	public void FinishedAdAddsTenAndEachRequestGetsItsOwnResult()
	{
		var raised = new List<ShowResult>();
		Action<ShowResult> onRaised = raised.Add;
		UnityAds.OnShowAdResultEvent += onRaised;
		try
		{
			start("test-game");
			play("ad");
			// The starting count is 20, and the finished ad raises it by ten to 30.
			Assert.Contains("== FirstScreen\nCăutări rămase: 30\n", Program.Screen());
			var first = new List<ShowResult>();
			var second = new List<ShowResult>();
			UnityAds.Instance.ShowRewardAd(first.Add);
			UnityAds.Instance.ShowRewardAd(second.Add);
			PlayerLoop.RunFrame();
			Assert.Equal(new[] { ShowResult.Finished }, first);
			Assert.Equal(new[] { ShowResult.Finished }, second);
			// Three results are raised: the ad clicked on the screen plus the two requested here.
			Assert.Equal(new[] { ShowResult.Finished, ShowResult.Finished, ShowResult.Finished }, raised);
		}
		finally
		{
			UnityAds.OnShowAdResultEvent -= onRaised;
		}
	}

	[Fact]
	public void WithoutAGameIdNoAdIsReady()
	{
		start();
		play("ad");
		Assert.Equal(new[] { "Eroare! Încercaţi din nou mai târziu!" }, warnings);
		// The count stays at the starting 20 because no ad was shown.
		Assert.Contains("Căutări rămase: 20\n", Program.Screen());
	}

	[Fact]
	public void SearchPackIsUnpaidUnlessTheStoreApproves()
	{
		start();
		// The buy button starts off, so the test waits until the store has become ready and the
		// button is enabled.
		runUntil(() => Program.Screen().Contains("[buy]\n"));
		play("buy");
		Assert.False(PurchasesService.PurchaseInProgress);
		Assert.Contains("Căutări rămase: 20\n", Program.Screen());
		UnityPurchasing.approvePurchases = true;
		try
		{
			play("buy");
		}
		finally
		{
			// The field is static, so it is reset even when the test fails; otherwise it would
			// approve purchases in other tests too.
			UnityPurchasing.approvePurchases = false;
		}
		// An approved pack adds 100 to the 20, giving 120.
		Assert.Contains("Căutări rămase: 120\n", Program.Screen());
	}
}
