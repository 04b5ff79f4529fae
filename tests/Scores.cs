/*
 * Checks best scores, leaderboards, sign-in, achievements and the launch count across separate
 * runs that share a data folder through Game.Start. MadnessGameToTally assumes the start menu is
 * up: it starts madness, taps the given slots one second apart, then waits for the pushes to end
 * the game at the tally. Tally reads one text field of the tally screen. Later runs on the same
 * folder read back the best stored in PlayerPrefs and the Play Games records kept in that folder,
 * so the order of runs and file deletions decides what each check expects.
 */
using System.IO;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using Xunit;

namespace Tests;

using Assert = Xunit.Assert;

// Issue 10: best scores, leaderboards, sign-in, achievements and the launch count, over runs that share a data folder.
public class Scores
{
	// A madness game from the start menu with taps on groups (slot 24: five boxes, 1,250 points), then the pushes bust
	// it and the tally comes up.
	static void MadnessGameToTally(params string[] taps)
	{
		// The eight-second wait lets the round intro end before the first tap.
		Game.Play("click start_menu/madness_button", "wait 8");
		foreach (string slot in taps)
			Game.Play("click game_board/slot(Clone)#" + slot, "wait 1");
		// The 26-second wait lets the pushes raise the board until a box goes above the top row
		// and the tally comes up.
		Game.Play("wait 26");
	}

	static string Tally(string score)
	{
		return Game.Find<TextMesh>("tally2(Clone)/tally_tombstone/" + score).text;
	}

	[Fact]
	public void AGamesScoreIsTheBestThatTheNextGamesTallyShowsAsPreviousBest()
	{
		Game.Start();
		Game.Play("wait 3");
		MadnessGameToTally("24");
		Assert.Equal("0", Tally("tally_allclear_score"));
		Assert.Equal("1,250", Tally("tally_finale_score_score"));
		Assert.Equal(1250, PlayerPrefs.GetInt("PlayerScore_Madness"));

		// The next game, no tap: the pushes bust it with no score.
		Game.Play("click tally2(Clone)/exit_button", "wait 6", "click start_menu/madness_button", "wait 40");
		Assert.Equal("1,250", Tally("tally_allclear_score"));
		Assert.Equal("0", Tally("tally_finale_score_score"));
		Assert.True(Game.Find("tally2(Clone)").animation.IsPlaying("tally_screen_intro"));
		Assert.Equal(1250, PlayerPrefs.GetInt("PlayerScore_Madness"));
		Game.NoExceptions();
	}

	[Fact]
	public void BeatingTheBestOfAnEarlierRunPlaysThePersonalBestFanfare()
	{
		string data = TestHost.TempFolder();
		Game.Start(data);
		Game.Play("wait 3");
		MadnessGameToTally("24");

		Game.Start(data);
		Game.Play("wait 3");
		// The second tap, on slot 12, adds 400, giving 1,650, which beats the 1,250 stored by the
		// first run.
		MadnessGameToTally("24", "12");
		Assert.Equal("1,250", Tally("tally_allclear_score"));
		Assert.Equal("1,650", Tally("tally_finale_score_score"));
		Assert.Equal(1650, PlayerPrefs.GetInt("PlayerScore_Madness"));
		Game.Play("wait 0.5");
		// The personal-best sound starts half a second after the tally appears; the fanfare
		// animation and sound follow seven seconds after it.
		Assert.True(JALBEVIOAudioManager.GetInstance().IsClipPlaying("PersonalBest"));
		Game.Play("wait 6.5");
		Assert.True(Game.Find("tally2(Clone)").animation.IsPlaying("tally_screen_fanfare"));
		Assert.True(JALBEVIOAudioManager.GetInstance().IsClipPlaying("TallyFanFare"));
		Game.NoExceptions();
	}

	[Fact]
	public void TheTallyReportsToItsModesLeaderboardAndItsButtonShowsItThenLeavesForTheMenu()
	{
		Game.Start();
		Game.Play("wait 3");
		MadnessGameToTally("24");
		Game.Play("click tally2(Clone)/leaderboard_button");
		// IndexOf needs an exact match of the header line; the ranking is expected on the line
		// straight after it.
		int shown = Game.Output.IndexOf("Play Games leaderboard " + ManagerScore.m_MadnessLeaderboardId + ":");
		Assert.True(shown >= 0);
		Assert.Equal("  1. local_player 1250", Game.Output[shown + 1]);

		Game.Play("wait 2");
		Assert.NotNull(Game.Find("start_menu/start_button"));
		Game.Play("wait 2", "click start_menu/GameCenterButton", "click start_menu/GameCenterExpand/GCLeaderboards");
		// A madness game reported only to the madness board, so the menu's leaderboard list prints
		// no classic header.
		Assert.DoesNotContain("Play Games leaderboard " + ManagerScore.m_ClassicLeaderboardId + ":", Game.Output);
		Game.NoExceptions();
	}

	[Fact]
	public void TheNextRunsSignInReadsTheBestBackFromTheLeaderboard()
	{
		string data = TestHost.TempFolder();
		Game.Start(data);
		Game.Play("wait 3");
		MadnessGameToTally("24");
		// The device forgets its best (as after clearing the app's data); the Play Games records stay.
		PlayerPrefs.DeleteKey("PlayerScore_Madness");

		Game.Start(data);
		Game.Play("wait 1");
		// After one second the sign-in has finished, and the best stored on the leaderboard has
		// been written back into PlayerPrefs.
		Assert.True(Social.localUser.authenticated);
		Assert.Equal(1250, PlayerPrefs.GetInt("PlayerScore_Madness"));

		// The other way round: a best that the leaderboard lacks is reported to it at sign-in.
		File.Delete(Path.Combine(data, "playgames.txt"));
		Game.Start(data);
		Game.Play("wait 3", "click start_menu/GameCenterButton", "click start_menu/GameCenterExpand/GCLeaderboards");
		Assert.Contains("  1. local_player 1250", Game.Output);
		Game.NoExceptions();
	}

	[Fact]
	public void AMonsterFallingIntoItsGraveAdvancesGraveyardShiftInThePlayGamesAchievements()
	{
		Game.Start();
		Game.Play("wait 3", "click start_menu/start_button", "wait 10");
		// Five tap pairs on the seeded board clear groups without adding any step to this
		// achievement; the pair on slot 5 that follows is the one that does.
		foreach (string slot in new[] { "3", "5", "6", "2", "7" })
			Game.Play("click game_board/slot(Clone)#" + slot, "click game_board/slot(Clone)#" + slot, "wait 2");
		Assert.DoesNotContain(Game.Output, line => line.Contains("GRAVEYARD_SHIFT"));
		Game.Play("click game_board/slot(Clone)#5", "click game_board/slot(Clone)#5", "wait 2");

		Game.Play("click GUI/help_exit/exit_button/exit_button", "wait 1", "click ExitPrompt(Clone)/yes", "wait 4");
		Game.Play("click start_menu/GameCenterButton", "click start_menu/GameCenterExpand/GCAchievements");
		// The achievement steps show up only in the list printed from the start menu, which is why
		// the game is left first.
		Assert.Contains("  YOUR_ACHIEVEMENT_ID_GRAVEYARD_SHIFT: 0%, 1 steps", Game.Output);
		Game.NoExceptions();
	}

	[Fact]
	public void EveryThirdLaunchUntilRatedSetsShowRateForTheStartMenu()
	{
		string data = TestHost.TempFolder();
		// StateStart keeps its rating flag in the private instance field m_ShowRate, read here by
		// reflection from the state_system object.
		FieldInfo showRate = typeof(StateStart).GetField("m_ShowRate", BindingFlags.NonPublic | BindingFlags.Instance);
		bool[] shown = new bool[4];
		// Four launches on one folder share the launch count, and only the third sets the flag.
		for (int launch = 0; launch < 4; launch++)
		{
			Game.Start(data);
			Game.Play("wait 2");
			shown[launch] = (bool)showRate.GetValue(Game.Find<StateStart>("state_system"));
		}
		Assert.Equal(new[] { false, false, true, false }, shown);
		Game.NoExceptions();
	}
}
