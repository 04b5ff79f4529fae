/*
 * Plays whole rounds to earn power-ups and then uses them, working out each expected score from
 * box counts and the score captured just before the action. ClearTheBoard wins a round with an
 * all-clear and waits through the next round's intro, so chaining calls moves the game on one
 * round at a time. The checks cover the bomb a large group gives a monster, the bonuses paid for
 * an all-clear, the cross bomb, the shuffle earned in madness, and the payout for cross bombs
 * still unused when the last round is won.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests;

using Assert = Xunit.Assert;

public class PowerUps
{
	/// <summary>
	/// The count is compared as text, read from the TextMesh on the button's "count" child.
	/// </summary>
	static string Count(string button) { return Game.Find<TextMesh>(button + "/count").text; }

	// Clears the whole board in one group (two taps; madness clears on the first), which wins the round with the
	// all-clear, then waits for the next round's intro to end.
	static void ClearTheBoard(int taps = 2)
	{
		// With every box one colour the whole board is one group, so the first tap lights it and a
		// second tap clears it; the 14-second wait covers the bonuses and the next round's intro.
		Board.Colours(Board.OneColour());
		for (int i = 0; i < taps; i++) Board.Tap(0, 0);
		Game.Play("wait 14");
	}

	[Fact]
	public void ABigGroupPutsTheBombOnAMonsterWhoseFallClearsOneColourForItsPoints()
	{
		Board.StartGame();
		// Each call wins one round, so two calls bring the game to the round set up below.
		ClearTheBoard();
		ClearTheBoard();
		// Round 3: rows of 'b' and 'c' in turn; the bottom row is a group of nine.
		Board.Colours("bbbbbbbbb", "ccccccccc", "bbbbbbbbb", "ccccccccc", "bbbbbbbbb", "ccccccccc", "bbbbbbbbb");
		Board.Tap(0, 0);
		Board.Tap(0, 0);
		Game.Play("wait 3");
		// Single throws unless exactly one monster carries a power-up; the bomb shows as that
		// monster's "0(Clone)" child.
		ManagerMonster bomber = Board.Manager.GetComponentsInChildren<ManagerMonster>().Single(m => m.GetHasPowerUp());
		Assert.NotNull(bomber.transform.Find("0(Clone)"));

		// Its column in a colour of its own: clearing it takes the bomber to the bottom.
		int x = Board.Manager.GetSlots().First(s => s.GetMonster() == bomber).Get_iX();
		// Type 0 appears nowhere else on the b/c board, so the bomber's whole column becomes one
		// group and clearing it drops the monster to the bottom.
		foreach (ManagerBox box in Board.Column(x).Where(b => b != null)) box.SetTypeIndex(0);
		Board.Tap(x, 0);
		Board.Tap(x, 0);
		Game.Play("wait 1");
		// The score and the count of each type are taken after the column clear but before the
		// bomb goes off, so any change after this point comes from the bomb alone.
		int score = Board.Score();
		Dictionary<int, int> before = Board.Manager.GetBoxes().GroupBy(b => b.GetTypeIndex()).ToDictionary(g => g.Key, g => g.Count());

		Game.Play("wait 5");
		Assert.True(bomber == null);
		List<int> left = Board.Manager.GetBoxes().Select(b => b.GetTypeIndex()).Distinct().ToList();
		// The one type missing after the bomb is the cleared colour; with 20 such boxes, for
		// example, the expected score rises by 20 * 500 = 10,000.
		int cleared = Assert.Single(before.Keys.Except(left));
		Assert.True(before[cleared] > 8);
		Assert.Equal(score + before[cleared] * 500, Board.Score());
		Assert.False(ManagerPowerUp.GetInstance().IsPowerUpOnScreen());
		Game.NoExceptions();
	}

	[Fact]
	public void AnAllClearPaysTheGhostsTheTimerAndTheAllClearBonusAndEarnsACrossBomb()
	{
		Board.StartGame();
		Board.Colours(Board.OneColour());
		Board.Tap(0, 0);
		Board.Tap(0, 0);
		Game.Play("wait 1.5");
		Assert.Equal(63 * 500, Board.Score());
		// The timer bonus is the time left times 100, truncated, so 47.3 seconds gives 4,730; the
		// expected total assumes the clock no longer runs after this reading.
		int timerBonus = (int)(ManagerTimer.GetInstance().GetTimeLeft() * 100);

		Game.Play("wait 2");
		Assert.Contains(Engine.SceneObjects, go => go.name == "ghost(Clone)");
		Game.Play("wait 10.5");
		Assert.Equal("Round 2", Game.Find<TextMesh>("GUI/timer/timer_texture/round_number").text);
		// 31,500 for the 63 boxes, 1,000 for each of nine monsters, the timer bonus and 25,000 for
		// the all-clear.
		Assert.Equal(63 * 500 + 9 * 1000 + timerBonus + 25000, Board.Score());
		Assert.Equal("Bonus 25,000", Game.Find<TextMesh>("GUI/generic_textbox/textbox/text_bonus_allclear/bonus_points").text);
		Assert.Equal("1", Count("row_bomb(Clone)/row_bomb_button"));
		Game.NoExceptions();
	}

	[Fact]
	public void TheCrossBombRemovesTheRowAndColumnOfTheTappedBox()
	{
		Board.StartGame();
		ClearTheBoard();
		ClearTheBoard();
		Assert.Equal("2", Count("row_bomb(Clone)/row_bomb_button"));
		// Column 4 and row 3 share one box, so the cross holds 7 + 9 - 1 = 15 boxes.
		List<ManagerBox> cross = Board.Manager.GetBoxes().Where(b => b.transform.parent.GetComponent<ManagerSlots>().Get_iX() == 4
			|| b.transform.parent.GetComponent<ManagerSlots>().Get_iY() == 3).ToList();
		List<ManagerBox> others = Board.Manager.GetBoxes().Except(cross).ToList();

		int score = Board.Score();
		// The button arms the bomb and shows its hint text; the next tap on a box sets it off.
		Game.Play("click row_bomb(Clone)/row_bomb_button");
		Assert.NotNull(Game.Find("CrossBombText(Clone)"));
		Board.Tap(4, 3);
		Game.Play("wait 0.5");
		Assert.Equal(15, cross.Count);
		Assert.Equal(score + 15 * 500, Board.Score());
		// Unity's overloaded == makes destroyed boxes compare equal to null, which is why the
		// checks here do not use Assert.Null.
		Assert.All(cross, b => Assert.True(b == null));
		Assert.All(others, b => Assert.True(b != null));
		Assert.Equal("1", Count("row_bomb(Clone)/row_bomb_button"));
		Assert.Null(Game.Find("CrossBombText(Clone)"));
		Game.NoExceptions();
	}

	[Fact]
	public void TheShuffleReordersTheBoxesAndLowersTheCount()
	{
		// Madness earns the shuffle with its all-clear.
		Board.StartGame("madness_button");
		// Madness clears a group on the first tap, so one tap is enough.
		ClearTheBoard(1);
		Assert.Equal("1", Count("shuffle(Clone)/shuffle_button"));
		List<ManagerBox> order = Board.Manager.GetSlots().Select(s => s.GetBox()).ToList();

		Game.Play("click shuffle(Clone)/shuffle_button");
		List<ManagerBox> shuffled = Board.Manager.GetSlots().Select(s => s.GetBox()).ToList();
		Assert.NotEqual(order, shuffled);
		// Ordering by instance id shows that the same boxes are all still there, only in other
		// slots; empty slots are left out of the comparison.
		Assert.Equal(order.Where(b => b != null).OrderBy(b => b.GetInstanceID()), shuffled.Where(b => b != null).OrderBy(b => b.GetInstanceID()));
		Assert.Equal("0", Count("shuffle(Clone)/shuffle_button"));
		Game.Play("wait 1");
		Assert.Null(Game.Find("shuffle(Clone)"));
		Game.NoExceptions();
	}

	[Fact]
	public void UnusedCrossBombsPayOutWhenTheLastRoundIsWon()
	{
		Board.StartGame();
		// Eleven all-clears bring the game to round 12, and nine cross bombs are in hand by then.
		for (int round = 1; round < 12; round++) ClearTheBoard();
		Assert.Equal("Round 12", Game.Find<TextMesh>("GUI/timer/timer_texture/round_number").text);
		Assert.Equal("9", Count("row_bomb(Clone)/row_bomb_button"));

		Board.Colours(Board.OneColour());
		Board.Tap(0, 0);
		Board.Tap(0, 0);
		Game.Play("wait 1.5");
		int score = Board.Score();
		int timerBonus = (int)(ManagerTimer.GetInstance().GetTimeLeft() * 100);
		Game.Play("wait 14");
		Assert.Null(Game.Find("row_bomb(Clone)"));
		Assert.Equal("12 / 12", Game.Find<TextMesh>("tally2(Clone)/tally_tombstone/tally_monster_bonus_score").text);
		// Each of the nine unused bombs pays 1,500, each of nine monsters 1,000, then the timer
		// bonus and 50,000 for the last round.
		Assert.Equal(score + 9 * 1500 + 9 * 1000 + timerBonus + 50000, ManagerScore.GetInstance().GetScore());
		Game.NoExceptions();
	}
}
