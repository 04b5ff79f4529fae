using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests;

using Assert = Xunit.Assert;

// The board of the host's scene (9 wide, 7 box rows, the monsters' row on top), set up through the game's own
// public methods and tapped as a player taps it.
public static class Board
{
	public static ManagerBoard Manager { get { return GameVariables.GetInstance().GetBoardManager(); } }

	public static ManagerSlots Slot(int x, int y) { return Manager.GetSlot(x, y); }

	// Starts a game from the start menu (or the madness button) and waits for the round's intro to end.
	public static void StartGame(string button = "start_button")
	{
		Game.Start();
		Game.Play("wait 3", "click start_menu/" + button, "wait 8");
	}

	// Gives the boxes these colours: one string a row, the top box row first, 'a' = type 0, 'b' = type 1 ...
	public static void Colours(params string[] rows)
	{
		for (int y = 0; y < 7; y++)
			for (int x = 0; x < 9; x++)
				if (Slot(x, y).GetBox() != null) Slot(x, y).GetBox().SetTypeIndex(rows[6 - y][x] - 'a');
	}

	public static string[] OneColour() { return Enumerable.Repeat("aaaaaaaaa", 7).ToArray(); }

	// Rows of two colours that alternate, so no box touches one of its colour.
	public static string[] Checkered(char one = 'c', char two = 'd')
	{
		string[] rows = new string[7];
		for (int y = 0; y < 7; y++)
			rows[y] = new string(Enumerable.Range(0, 9).Select(x => (x + y) % 2 == 0 ? one : two).ToArray());
		return rows;
	}

	public static string[] With(string[] rows, char colour, params (int x, int y)[] cells)
	{
		string[] copy = (string[])rows.Clone();
		foreach ((int x, int y) in cells)
		{
			char[] row = copy[6 - y].ToCharArray();
			row[x] = colour;
			copy[6 - y] = new string(row);
		}
		return copy;
	}

	public static void Tap(int x, int y) { Game.Play("click game_board/slot(Clone)#" + (y * 9 + x)); }

	public static List<ManagerBox> Column(int x)
	{
		List<ManagerBox> boxes = new List<ManagerBox>();
		for (int y = 0; y < 7; y++) boxes.Add(Slot(x, y).GetBox());
		return boxes;
	}

	public static bool Lit(ManagerBox box) { return box.transform.Find("lit").gameObject.activeSelf; }

	public static int Score() { return ManagerScore.GetInstance().GetScore(); }

	public static string ScoreText() { return Game.Find<TextMesh>("GUI/player_widget_3d/PlayerWidget3D/LitPlayerWidget3D/TextScore3D").text; }
}

public class NormalGame
{
	[Fact]
	public void PlayerStartsAGameLightsAGroupAndClearsItForItsPoints()
	{
		Board.StartGame();
		Assert.Equal("Round 1", Game.Find<TextMesh>("GUI/timer/timer_texture/round_number").text);
		string clock = Game.Find<TextMesh>("GUI/timer/timer_texture/remaining_time").text;
		Game.Play("wait 2");
		Assert.NotEqual(clock, Game.Find<TextMesh>("GUI/timer/timer_texture/remaining_time").text);

		// The seeded board has five boxes of one colour touching at slot 3.
		Game.Play("click game_board/slot(Clone)#3");
		List<ManagerSlots> group = Board.Manager.GetSelected();
		Assert.Equal(new[] { 3, 12, 20, 21, 22 }, group.Select(s => s.Get_iY() * 9 + s.Get_iX()).OrderBy(i => i));
		Assert.Equal(5, Board.Manager.GetBoxes().Count(Board.Lit));

		Game.Play("click game_board/slot(Clone)#3", "wait 1");
		Assert.Equal(5 * 250, Board.Score());
		Assert.Equal("1,250", Board.ScoreText());
		Assert.Equal(63 - 5, Board.Manager.GetBoxes().Count);
		Game.NoExceptions();
	}

	[Fact]
	public void ATapLightsTheBoxesOfOneColourThatTouchAndALoneBoxDoesNothing()
	{
		Board.StartGame();
		// An L of 'a' at the bottom left; one more 'a' only touches it corner to corner, another stands alone.
		Board.Colours(Board.With(Board.Checkered(), 'a', (0, 0), (1, 0), (1, 1), (1, 2), (2, 3), (6, 5)));

		Board.Tap(1, 1);
		Assert.Equal(new[] { 0, 1, 10, 19 }, Board.Manager.GetSelected().Select(s => s.Get_iY() * 9 + s.Get_iX()).OrderBy(i => i));
		Assert.Equal(4, Board.Manager.GetBoxes().Count(Board.Lit));

		// A lone box drops the lit group and lights nothing; nothing is cleared or scored.
		Board.Tap(6, 5);
		Assert.Empty(Board.Manager.GetSelected());
		Assert.Equal(0, Board.Manager.GetBoxes().Count(Board.Lit));
		Game.Play("wait 1");
		Assert.Equal(63, Board.Manager.GetBoxes().Count);
		Assert.Equal(0, Board.Score());
	}

	[Fact]
	public void BoxesFallIntoTheGapAndTheMonsterOnTopFollows()
	{
		Board.StartGame();
		// A pair far off keeps a move on the board, so no refill follows.
		Board.Colours(Board.With(Board.With(Board.Checkered(), 'a', (4, 1), (4, 2)), 'b', (7, 6), (8, 6)));
		List<ManagerBox> column = Board.Column(4);
		ManagerMonster monster = Board.Slot(4, 7).GetMonster();

		Board.Tap(4, 1);
		Board.Tap(4, 1);
		Game.Play("wait 1");
		Assert.Equal(new[] { column[0], column[3], column[4], column[5], column[6] }, Board.Column(4).GetRange(0, 5));
		Assert.Null(Board.Slot(4, 5).GetBox());
		Assert.Same(monster, Board.Slot(4, 5).GetMonster());
		Assert.Null(Board.Slot(4, 7).GetMonster());
		Game.Play("wait 2");
		Assert.Equal(Board.Slot(4, 5).transform.position.y, monster.transform.position.y, 1);
	}

	[Fact]
	public void AMonsterThatReachesTheBottomDiesAndItsEmptiedColumnClosesTowardTheCentre()
	{
		Board.StartGame();
		string[] rows = Board.With(Board.Checkered(), 'b', (7, 6), (8, 6));
		for (int y = 0; y < 7; y++) rows = Board.With(rows, 'a', (1, y));
		Board.Colours(rows);
		List<ManagerBox> outer = Board.Column(0);
		ManagerMonster dying = Board.Slot(1, 7).GetMonster();
		ManagerMonster outerMonster = Board.Slot(0, 7).GetMonster();

		Board.Tap(1, 3);
		Board.Tap(1, 3);
		Game.Play("wait 1");
		Assert.Equal(8, Board.Manager.GetNumMonstersLeft());
		// Column 0 moved into column 1, monster and all.
		Assert.Equal(outer, Board.Column(1));
		Assert.Same(outerMonster, Board.Slot(1, 7).GetMonster());
		Assert.All(Board.Column(0), Assert.Null);
		Game.Play("wait 2");
		Assert.True(dying == null);
		Assert.Equal(Board.Slot(1, 0).transform.position.x, Board.Column(1)[0].transform.position.x, 1);
		Game.NoExceptions();
	}

	[Fact]
	public void NoGroupLeftIsDetectedAndTheBoardRefillsFromBelow()
	{
		Board.StartGame();
		Board.Colours(Board.With(Board.Checkered(), 'a', (4, 0), (4, 1)));
		Assert.True(Board.Manager.CheckForMovesLeft());

		Board.Tap(4, 0);
		Board.Tap(4, 0);
		Game.Play("wait 0.2");
		Assert.False(Board.Manager.CheckForMovesLeft());
		Assert.Equal(1, ManagerRound.GetInstance().GetNumberOfNoMoves());

		Game.Play("wait 3");
		Assert.InRange(Board.Manager.GetBoxes().Count, 62, 63);
		Assert.True(Board.Manager.CheckForMovesLeft());
		Game.NoExceptions();
	}

	[Fact]
	public void TimeRunningOutDuringAClearShowsOneTallyThenTheStartMenu()
	{
		Board.StartGame();
		// The group goes with under a second left on the clock: the clear itself ends the game (faults #13a).
		while (ManagerTimer.GetInstance().GetTimeLeft() >= 1.1f) Engine.Frame();
		Game.Play("click game_board/slot(Clone)#3", "click game_board/slot(Clone)#3", "wait 4");

		// The tally: the previous best, this game's score, the rounds cleared.
		Assert.Single(Engine.SceneObjects, go => go.name == "tally2(Clone)");
		Assert.Equal("0", Game.Find<TextMesh>("tally2(Clone)/tally_tombstone/tally_allclear_score").text);
		Assert.Equal("1,250", Game.Find<TextMesh>("tally2(Clone)/tally_tombstone/tally_finale_score_score").text);
		Assert.Equal("0 / 12", Game.Find<TextMesh>("tally2(Clone)/tally_tombstone/tally_monster_bonus_score").text);

		// Back at the start menu, ready for another game.
		Game.Play("wait 20", "click start_menu/start_button", "wait 8");
		Assert.Equal("Round 1", Game.Find<TextMesh>("GUI/timer/timer_texture/round_number").text);
		Assert.Equal(63, Board.Manager.GetBoxes().Count);
		Assert.Equal(0, Board.Score());
		Game.NoExceptions();
	}
}
