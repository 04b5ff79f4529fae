/*
 * Checks the screens that open over the start menu or a running round, driving a fresh engine
 * through Game and Board commands as a player would. Each check opens a screen, reads the round
 * clock, the board's input flag and its first slot's renderer to see that play is paused and
 * hidden, then closes the screen and reads them again to see play resume. Stored settings are
 * checked by starting a second run on the same data folder. Every check ends with
 * Game.NoExceptions, which fails if any output line begins with "Exception".
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests;

using Assert = Xunit.Assert;

// Issue 9: the screens around play (help, exit prompt, Escape, options, credits, studio page, Play Games panel),
// each opened and closed as a player does through the start.
public class Menus
{
	/// <summary>
	/// The options menu is created under the help box of Menu_Base, so its toggles and the Credits
	/// button are found by appending their names to this prefix.
	/// </summary>
	const string Options = "Menu_Base(Clone)/help_box/Menu_Options(Clone)/";

	/// <summary>
	/// Two readings taken a few seconds apart tell the state of the round clock: equal values mean
	/// it is paused, a smaller second value means it is running.
	/// </summary>
	static float TimeLeft() { return Game.Find<ManagerTimer>("helper_objects").GetTimeLeft(); }

	static bool BoardTakesInput()
	{
		// Reflection reads the private instance field m_AllowInput; if that field were renamed,
		// GetField would return null and GetValue would throw.
		InputBoard input = Game.Find<InputBoard>("game_board");
		return (bool)typeof(InputBoard).GetField("m_AllowInput", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(input);
	}

	/// <summary>
	/// Slot 0's first child is its box, and the box's "normal" MeshRenderer is disabled while an
	/// overlay hides the board, so this assumes slot 0 still holds a box.
	/// </summary>
	static bool BoardShown() { return Game.Find("game_board/slot(Clone)#0").transform.GetChild(0).Find("normal").GetComponent<MeshRenderer>().enabled; }

	[Fact]
	public void HelpPausesTheRoundAndResumeGoesOn()
	{
		Board.StartGame();
		// The half-second wait lets the help box open before the clock is read; the later
		// two-second wait then shows the clock has not moved.
		Game.Play("click GUI/help_exit/help_button/help_button", "wait 0.5");
		float left = TimeLeft();
		Game.Play("wait 2");
		Assert.NotNull(Game.Find("help_box(Clone)/help_box/Resume"));
		Assert.Equal(left, TimeLeft());
		Assert.False(BoardTakesInput());
		Assert.False(BoardShown());

		// Closing takes effect over the next two seconds, so the checks that the box is gone, the
		// clock is running and input is back all come after both waits.
		Game.Play("click help_box(Clone)/help_box/Resume", "wait 1", "wait 1");
		Assert.Null(Game.Find("help_box(Clone)"));
		Assert.True(TimeLeft() < left);
		Assert.True(BoardTakesInput());
		Assert.True(BoardShown());
		Game.NoExceptions();
	}

	[Fact]
	public void ExitPromptNoBringsPlayBackAndYesLeavesForTheMenu()
	{
		Board.StartGame();
		Game.Play("click GUI/help_exit/exit_button/exit_button", "wait 0.5");
		float left = TimeLeft();
		Game.Play("wait 1");
		Assert.NotNull(Game.Find("ExitPrompt(Clone)/yes"));
		// The exit prompt pauses the clock like help does; pressing No below must start it again
		// and give back board input.
		Assert.Equal(left, TimeLeft());
		Assert.False(BoardShown());

		Game.Play("click ExitPrompt(Clone)/no", "wait 1");
		Assert.Null(Game.Find("ExitPrompt(Clone)"));
		Assert.True(TimeLeft() < left);
		Assert.True(BoardTakesInput());
		Assert.True(BoardShown());

		// Yes leaves the round: the start menu returns and game_board has no slot children left,
		// so Game.Slots is empty.
		Game.Play("click GUI/help_exit/exit_button/exit_button", "wait 0.5", "click ExitPrompt(Clone)/yes", "wait 1");
		Assert.NotNull(Game.Find("start_menu/start_button"));
		Assert.Empty(Game.Slots());
		Game.NoExceptions();
	}

	[Fact]
	public void EscapeClosesTheMenusAndInPlayOpensThenClosesTheExitPrompt()
	{
		Game.Start();
		// The wait of 1.5 seconds lets the options menu finish opening before the pack manager is
		// opened from it.
		Game.Play("wait 3", "click start_menu/options_button", "wait 1.5");
		// Back in the pack manager only leaves it; the next Back closes the menu.
		NotificationCenter.DefaultCenter().PostNotification(null, "ManageMonstersSettings");
		Game.Play("key Escape", "wait 1");
		Assert.NotNull(Game.Find("Menu_Base(Clone)"));
		Game.Play("key Escape", "wait 1");
		Assert.Null(Game.Find("Menu_Base(Clone)"));
		// The studio page is closed by Escape as well; it is opened from the start menu after the
		// options menu has gone.
		Game.Play("click start_menu/studio_button", "wait 1", "key Escape", "wait 1");
		Assert.Null(Game.Find("MenuDrabenex"));

		// During the round intro the exit button takes no input, so Escape does nothing.
		Game.Play("click start_menu/start_button", "wait 3", "key Escape", "wait 5");
		Assert.Null(Game.Find("ExitPrompt(Clone)"));
		// After a clear the board's machine has no state; Escape still opens the prompt.
		Board.Colours(Board.With(Board.Checkered(), 'a', (0, 0), (1, 0)));
		Board.Tap(0, 0);
		Board.Tap(0, 0);
		Game.Play("wait 1", "key Escape", "wait 0.5");
		Assert.NotNull(Game.Find("ExitPrompt(Clone)"));
		// While the prompt is up the board takes no input; the second Escape closes the prompt and
		// must give input back.
		Assert.False(BoardTakesInput());
		Game.Play("key Escape", "wait 0.5");
		Assert.Null(Game.Find("ExitPrompt(Clone)"));
		Assert.True(BoardTakesInput());
		Game.NoExceptions();
	}

	[Fact]
	public void OptionsTogglesApplyAtOnceAreStoredAndApplyAgainAtTheNextStart()
	{
		// One data folder is used for both runs, so the second Game.Start reads the settings
		// stored by the first.
		string data = TestHost.TempFolder();
		Game.Start(data);
		JALBEVIOAudioManager audio = JALBEVIOAudioManager.GetInstance();
		Game.Play("wait 3", "click start_menu/options_button", "wait 1.5");
		Assert.NotNull(Game.Find(Options + "Toggle_Music/on"));
		// The asserts below show that a stored value of 1 goes with the "off" child, and that
		// music stops at once rather than at the next start.
		Game.Play("click " + Options + "Toggle_Music", "click " + Options + "Toggle_Sounds", "wait 0.5");
		Assert.False(audio.IsClipPlaying("Menu_musicloop"));
		Assert.Equal(1, PlayerPrefs.GetInt("MusicSetting"));
		Assert.Equal(1, PlayerPrefs.GetInt("SoundSetting"));
		Assert.NotNull(Game.Find(Options + "Toggle_Music/off"));
		Assert.NotNull(Game.Find(Options + "Toggle_Sounds/off"));

		Game.Play("click Menu_Base(Clone)/help_box/Resume");
		// With sounds off, the Resume click must not start the button click sound.
		Assert.False(audio.IsClipPlaying("ButtonClick"));
		Game.Play("wait 1");
		Assert.Null(Game.Find("Menu_Base(Clone)"));
		Game.Play("click start_menu/start_button", "wait 2");
		Assert.Null(GameObject.Find("start_menu"));

		// Game.Start resets the engine and the audio manager's singleton, so music staying silent
		// here can only come from the stored settings.
		Game.Start(data);
		Game.Play("wait 3");
		Assert.False(JALBEVIOAudioManager.GetInstance().IsClipPlaying("Menu_musicloop"));
		Assert.False(JALBEVIOAudioManager.GetInstance().IsClipPlaying("MenuIntro"));
		Game.Play("click start_menu/options_button", "wait 1.5");
		Assert.NotNull(Game.Find(Options + "Toggle_Music/off"));
		Assert.NotNull(Game.Find(Options + "Toggle_Sounds/off"));
		Game.NoExceptions();
	}

	[Fact]
	public void CreditsLayOutTheCreditsTextAndAClickLeaves()
	{
		Game.Start();
		Game.Play("wait 3", "click start_menu/options_button", "wait 1.5", "click " + Options + "Credits", "wait 0.5");
		List<string> lines = new List<string>();
		// The children are read in transform order and compared as a whole list, so any added,
		// dropped or reordered credit line fails the check.
		foreach (Transform line in Game.Find("CreditsScreen/Container").transform)
			lines.Add(line.name + " " + line.GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(new[] { "CreditTitle -The Monster Puzzle", "CreditField A Drabenex game", "CreditTitle -Programming", "CreditField Drabenex",
			"CreditTitle -Art and Sound", "CreditField Drabenex", "CreditTitle -Thanks for playing" }, lines);
		// The Credits button ignores input while the credits are shown; a tap anywhere closes them
		// and makes the button usable again.
		Assert.True(Game.Find<ButtonScript3D>(Options + "Credits").IgnoreInput);

		Game.Play("tap", "wait 1");
		Assert.Null(Game.Find("CreditsScreen"));
		Assert.False(Game.Find<ButtonScript3D>(Options + "Credits").IgnoreInput);
		// The toggles keep the state they show: music on, so a click turns it off.
		Game.Play("click " + Options + "Toggle_Music");
		// After the credits close, one click on the music toggle still stores 1 and shows "off",
		// so the toggle's state was kept.
		Assert.Equal(1, PlayerPrefs.GetInt("MusicSetting"));
		Assert.NotNull(Game.Find(Options + "Toggle_Music/off"));
		Game.NoExceptions();
	}

	[Fact]
	public void StudioPageOpensItsLinksAndBackClosesIt()
	{
		Game.Start();
		Game.Play("wait 3", "click start_menu/studio_button", "wait 1");
		// The studio button ignores input while its page is open; Back makes it usable again.
		Assert.True(Game.Find<ButtonScript3D>("start_menu/studio_button").IgnoreInput);
		Game.Play("click MenuDrabenex/DrabenexWeb", "wait 0.5", "click MenuDrabenex/Facebook", "wait 0.5", "click MenuDrabenex/MoreGames");
		// Each of the three link buttons writes a "[browser] open" line with its address to
		// Game.Output instead of opening a browser.
		Assert.Contains("[browser] open http://www.gamestudio.example/", Game.Output);
		Assert.Contains("[browser] open https://www.facebook.com/gamestudio", Game.Output);
		Assert.Contains("[browser] open http://www.amazon.com/gp/mas/dl/android?asin=B00O3GTP08&showAll=1", Game.Output);

		Game.Play("click MenuDrabenex/Back", "wait 1");
		Assert.Null(Game.Find("MenuDrabenex"));
		Assert.False(Game.Find<ButtonScript3D>("start_menu/studio_button").IgnoreInput);
		Game.NoExceptions();
	}

	[Fact]
	public void PlayGamesPanelExpandsShowsAchievementsAndLeaderboardsAndCollapses()
	{
		Game.Start();
		Game.Play("wait 3");
		// Under the options menu the panel's buttons take no input.
		Game.Play("click start_menu/options_button", "wait 1.5", "click start_menu/GameCenterExpand/GCLeaderboards", "key Escape", "wait 1");
		// The leaderboard click made under the options menu printed nothing; the Escape that
		// followed closed the options menu.
		Assert.DoesNotContain("Play Games leaderboards:", Game.Output);
		Animation panel = Game.Find<Animation>("start_menu/GameCenterExpand");
		Game.Play("click start_menu/GameCenterButton");
		// The panel button plays the intro animation, and choosing an entry both prints its list
		// and plays the outro.
		Assert.True(panel.IsPlaying("GameCenterExpandIntro"));
		Game.Play("wait 1", "click start_menu/GameCenterExpand/GCAchievements");
		Assert.Contains("Play Games achievements:", Game.Output);
		Assert.True(panel.IsPlaying("GameCenterExpandOutro"));

		// After the outro the panel is opened again, and the leaderboards entry then works the
		// same way as achievements did.
		Game.Play("wait 1", "click start_menu/GameCenterButton", "wait 1", "click start_menu/GameCenterExpand/GCLeaderboards");
		Assert.Contains("Play Games leaderboards:", Game.Output);
		Assert.True(panel.IsPlaying("GameCenterExpandOutro"));
		Game.NoExceptions();
	}
}
