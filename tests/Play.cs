using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

namespace Tests;

using Assert = Xunit.Assert;

// Starts the host's first scene as the start command does, with an empty (or a given) data folder, and
// plays commands through it.
public static class Game
{
	public static List<string> Output = new List<string>();

	public static void Start(string dataFolder = null)
	{
		Environment.SetEnvironmentVariable("MONSTERS_DATA", dataFolder ?? TestHost.TempFolder());
		TestHost.FreshEngine();
		// A start is a new process: the audio manager (a plain singleton that outlives scenes) starts over too.
		typeof(JALBEVIOAudioManager).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Output = new List<string>();
		Engine.Output = line => Output.Add(line);
		Host.Start();
	}

	public static void Play(params string[] commands)
	{
		foreach (string command in commands) Host.RunCommand(command);
	}

	public static GameObject Find(string path) { return Engine.FindByPath(path); }

	public static T Find<T>(string path) { return Find(path).GetComponent<T>(); }

	public static List<GameObject> Slots()
	{
		List<GameObject> slots = new List<GameObject>();
		foreach (Transform t in GameObject.Find("game_board").transform) slots.Add(t.gameObject);
		return slots;
	}

	public static void NoExceptions()
	{
		Assert.DoesNotContain(Output, line => line.StartsWith("Exception"));
	}
}

public class Start
{
	[Fact]
	public void StartMenuComesUpAndTheStartButtonRaisesTheBoard()
	{
		Game.Start();
		Game.Play("wait 3");
		Assert.NotNull(Game.Find("start_menu/start_button"));
		Assert.True(JALBEVIOAudioManager.GetInstance().IsClipPlaying("Menu_musicloop"));

		Game.Play("click start_menu/start_button", "wait 10");
		Assert.Null(GameObject.Find("start_menu"));
		List<GameObject> slots = Game.Slots();
		Assert.Equal(72, slots.Count);
		Assert.All(slots.GetRange(0, 63), slot => Assert.NotNull(slot.GetComponent<ManagerSlots>().GetBox()));
		Assert.Equal("Round 1", Game.Find<TextMesh>("GUI/generic_textbox/textbox/text_round").text);
		Game.NoExceptions();
	}
}
