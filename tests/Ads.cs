using System.IO;
using UnityEngine;
using Xunit;

namespace Tests;

using Assert = Xunit.Assert;

// Issue 11: the house-ad banner on the start menu (local ad, then the server's ad) and the interstitial on the way
// back to the menu, through the start and the stand-ins of the ad-settings server and the ad service.
public class Ads
{
	const string Banner = "ad_manager/DrabenexAdHolder";

	/// <summary>
	/// Tells the ads apart by sprite name. The local ad's name is house_ad, and the server's ad, as
	/// the first test expects, is named by its image address.
	/// </summary>
	static string Shown() { return Game.Find<SpriteRenderer>(Banner + "/DrabenexAdImage").sprite.name; }

	static string AnimatorState()
	{
		AnimatorStateInfo state = Game.Find<Animator>(Banner).GetCurrentAnimatorStateInfo(0);
		foreach (string name in new[] { "DrabenexAdIntro", "DrabenexAdLoop", "DrabenexAdOutro" })
			if (state.IsName(name)) return name;
		// An empty name means none of the three states is current, so a failed assert shows an
		// empty string.
		return "";
	}

	[Fact]
	public void BannerShowsTheLocalAdThenTheServersAdWhoseImageAndSettingsAreStored()
	{
		string data = TestHost.TempFolder();
		Game.Start(data);
		Game.Play("wait 1");
		Assert.Equal("house_ad", Shown());
		// The key is still absent after one second, so the server's settings are stored only once
		// its answer has been handled.
		Assert.False(PlayerPrefs.HasKey("TIME BETWEEN ADS"));

		Game.Play("wait 11");
		Assert.Equal("https://content.example/ads/house_ad.png", Shown());
		Assert.True(File.Exists(Path.Combine(data, "DrabenexAds", "server_ad.sprite")));
		Assert.Equal(1, PlayerPrefs.GetInt("GOOGLE ADS ENABLED"));
		Assert.Equal(60, PlayerPrefs.GetInt("TIME BETWEEN ADS"));
		Assert.Equal(1, PlayerPrefs.GetInt("AD VERSION"));

		// An ad with no image address is passed over; the ads after it still load.
		HouseAd[] ads = { new HouseAd { name = "no_image" }, new HouseAd { imageUrl = "https://content.example/ads/house_ad.png", name = "next_ad" } };
		Game.Find<ManagerAd>("ad_manager").StartCoroutine(AdImageCache.GetInstance().FetchImage(ads));
		// One second of play lets the started coroutine run.
		Game.Play("wait 1");
		Assert.True(File.Exists(Path.Combine(data, "DrabenexAds", "next_ad.sprite")));
		Game.NoExceptions();
	}

	[Fact]
	public void BannerComesInOpensItsLinkGoesOutWhenAGameStartsAndItsCloseButtonRemovesIt()
	{
		Game.Start();
		Game.Play("wait 3");
		// Three seconds carry the banner from its intro into its loop.
		Assert.Equal("DrabenexAdLoop", AnimatorState());
		Game.Play("click " + Banner);
		Assert.Contains("[browser] open https://gamestudio.example/games", Game.Output);
		Game.Play("click start_menu/start_button", "wait 0.7");
		Assert.Equal("DrabenexAdOutro", AnimatorState());

		Game.Start();
		Game.Play("wait 3", "click " + Banner + "/close_button");
		Assert.Null(Game.Find(Banner));
		Game.Play("click start_menu/start_button", "wait 3");
		Assert.Null(GameObject.Find("start_menu"));
		Game.NoExceptions();
	}

	[Fact]
	public void LeavingAGameShowsTheInterstitialThenTheMenuAndTooSoonAfterGoesStraightToTheMenu()
	{
		Game.Start();
		Game.Play("wait 3", "click start_menu/start_button", "wait 8", "click GUI/help_exit/exit_button/exit_button", "click ExitPrompt(Clone)/yes");
		Assert.Contains("Interstitial ad shown (YOUR_AD_UNIT_ID)", Game.Output);
		Game.Play("wait 0.5");
		Assert.Contains("InterstitialClosed event received", Game.Output);
		Assert.NotNull(Game.Find("start_menu/start_button"));

		Game.Play("wait 3", "click start_menu/start_button", "wait 8", "click GUI/help_exit/exit_button/exit_button", "click ExitPrompt(Clone)/yes");
		Assert.NotNull(Game.Find("start_menu/start_button"));
		// The output keeps the lines of both visits, so exactly one match shows that the second,
		// quicker exit showed no interstitial.
		Assert.Single(Game.Output.FindAll(line => line.StartsWith("Interstitial ad shown")));
		Game.NoExceptions();
	}
}
