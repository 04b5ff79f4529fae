using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests;

using Assert = Xunit.Assert;

// Issue 8: madness mode from the start menu's madness button, as a player plays it.
public class Madness
{
	static int Boxes(List<GameObject> slots)
	{
		return slots.FindAll(slot => slot.GetComponent<ManagerSlots>().GetBox() != null).Count;
	}

	[Fact]
	public void FiveRowsATapClearsAGroupAndThePushTimerPushesRowsUp()
	{
		Game.Start();
		Game.Play("wait 3", "click start_menu/madness_button", "wait 8");
		List<GameObject> slots = Game.Slots();
		Assert.All(slots.GetRange(0, 45), slot => Assert.NotNull(slot.GetComponent<ManagerSlots>().GetBox()));
		Assert.Equal(45, Boxes(slots));
		Assert.Equal("8", Game.Find<TextMesh>("GUI/timer2/timer_base/remaining_time").text);

		// One tap clears the group (slots 24, 25, 33, 34 and 42 are one colour) at once.
		Game.Play("click game_board/slot(Clone)#24", "wait 1");
		Assert.Equal(40, Boxes(slots));
		Assert.Equal(1250, ManagerScore.GetInstance().GetScore());

		// The push notice comes with three seconds left; at zero every column rises by two rows.
		ManagerBox bottomLeft = slots[0].GetComponent<ManagerSlots>().GetBox();
		Game.Play("wait 5.5");
		Assert.NotNull(GameObject.Find("push_notice(Clone)"));
		Game.Play("wait 4");
		Assert.Same(bottomLeft, slots[18].GetComponent<ManagerSlots>().GetBox());
		Assert.Equal(58, Boxes(slots));
		Assert.Null(GameObject.Find("push_notice(Clone)"));
		// Boxes up to row 6: the eye monster's laser warning is on.
		Assert.True(ManagerUpgrades.GetInstance().IsWarningOn());
		Assert.True(JALBEVIOAudioManager.GetInstance().IsClipPlaying("EyeballWarningloop"));
		Game.NoExceptions();
	}

	[Fact]
	public void ABoxPushedAboveTheTopRowBustsToTheTallyWithTheMadnessBestThenTheMenu()
	{
		Game.Start();
		Game.Play("wait 3", "click start_menu/madness_button", "wait 8", "click game_board/slot(Clone)#24", "wait 24");
		Assert.True(GameVariables.GetInstance().GetGenericTextbox().animation.IsPlaying("textbox_busted"));

		Game.Play("wait 4");
		Assert.Equal("1,250", Game.Find<TextMesh>("tally2(Clone)/tally_tombstone/tally_finale_score_score").text);
		Assert.Equal(1250, PlayerPrefs.GetInt("PlayerScore_Madness"));
		Assert.Equal(-1, PlayerPrefs.GetInt("PlayerScore_Classic", -1));

		Game.Play("wait 10");
		Assert.NotNull(Game.Find("start_menu/madness_button"));
		Game.NoExceptions();
	}
}
