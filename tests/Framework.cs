using System.IO;
using StateSystem;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

using Assert = Xunit.Assert;

// A state that counts how the machine turns it on and off.
public class TestStateA : StateBaseScript
{
	public int Enables, Disables;
	public override void OnEnable() { Enables++; }
	public override void OnDisable() { Disables++; }
}
public class TestStateB : TestStateA { }

// Receives a notification the way the game's observers do, by method name.
public class TestObserver : MonoBehaviour
{
	public int Pings;
	public bool LeaveOnPing;
	/// <summary>
	/// Ping is private and reached by name. With LeaveOnPing set, the observer unregisters itself
	/// during the very post it is handling.
	/// </summary>
	void Ping(Notification n) { Pings++; if (LeaveOnPing) NotificationCenter.DefaultCenter().RemoveObserver(gameObject, "Ping"); }
}

public static class TestHost
{
	// A clean engine with an empty data folder.
	public static void FreshEngine()
	{
		Engine.Reset();
		NotificationCenter.Shutdown();
		Application.persistentDataPath = TempFolder();
	}

	// A new empty folder under the system's temp folder.
	public static string TempFolder()
	{
		// The N format gives 32 hex digits with no hyphens, so each call makes a folder no other
		// run uses.
		string dir = Path.Combine(Path.GetTempPath(), "monsters-tests-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}
}

public class Framework
{
	StateMachineScript Machine(out TestStateA a, out TestStateB b)
	{
		TestHost.FreshEngine();
		GameObject go = new GameObject("states");
		a = go.AddComponent<TestStateA>();
		a.Name = "A";
		// Both states start off so that only the machine turns them on. The frame at the end lets
		// the machine start in A.
		a.enabled = false;
		b = go.AddComponent<TestStateB>();
		b.Name = "B";
		b.enabled = false;
		StateMachineScript machine = go.AddComponent<StateMachineScript>();
		machine.StartState = "A";
		Engine.Frame();
		return machine;
	}

	[Fact]
	public void StateMachineChangesPushesAndPops()
	{
		TestStateA a; TestStateB b;
		StateMachineScript machine = Machine(out a, out b);
		Assert.Equal("A", machine.GetCurrentState());
		Assert.True(a.enabled);

		machine.SetState("B", StateAction.Push);
		Assert.Equal("B", machine.GetCurrentState());
		// A push leaves A on beneath B.
		Assert.True(a.enabled && b.enabled);

		machine.SetState("B", StateAction.Pop);
		Assert.Equal("A", machine.GetCurrentState());
		Assert.False(b.enabled);

		// Counting from here shows that the change turned A off exactly once.
		int disables = a.Disables;
		machine.SetState("B", StateAction.Change);
		Assert.Equal("B", machine.GetCurrentState());
		Assert.False(a.enabled);
		Assert.Equal(disables + 1, a.Disables);
	}

	[Fact]
	public void StateMachineRefusesAnUnknownStateAndWithAnEmptyStackIgnoresEscape()
	{
		TestStateA a; TestStateB b;
		StateMachineScript machine = Machine(out a, out b);
		machine.SetState("Nowhere", StateAction.Change);
		Assert.True(a.enabled);
		Assert.Equal("A", machine.GetCurrentState());

		// As the board's machine between clears: nothing on the stack, so Escape posts nothing.
		machine.SetState("A", StateAction.Pop);
		Engine.PressKey(KeyCode.Escape);
		Assert.Empty(Inspector.Logged(() => Engine.Frame()));
	}

	[Fact]
	public void NotificationsReachObserversUntilRemoved()
	{
		TestHost.FreshEngine();
		GameObject go = new GameObject("observer");
		TestObserver observer = go.AddComponent<TestObserver>();
		NotificationCenter.DefaultCenter().AddObserver(go, "Ping");
		NotificationCenter.DefaultCenter().PostNotification(null, "Ping");
		Assert.Equal(1, observer.Pings);

		NotificationCenter.DefaultCenter().RemoveObserver(go, "Ping");
		NotificationCenter.DefaultCenter().PostNotification(null, "Ping");
		Assert.Equal(1, observer.Pings);

		// One that leaves while handling the post does not make the next one miss it.
		GameObject first = new GameObject("first"), second = new GameObject("second");
		first.AddComponent<TestObserver>().LeaveOnPing = true;
		TestObserver next = second.AddComponent<TestObserver>();
		NotificationCenter.DefaultCenter().AddObserver(first, "Ping");
		NotificationCenter.DefaultCenter().AddObserver(second, "Ping");
		NotificationCenter.DefaultCenter().PostNotification(null, "Ping");
		Assert.Equal(1, next.Pings);

		// A post that nobody observes is only logged.
		NotificationCenter.DefaultCenter().PostNotification(null, "Nobody");
	}

	[Fact]
	public void CrossPlatformDataStoresBoolsInvertedAndWritesMissingDefaults()
	{
		TestHost.FreshEngine();
		GameObject go = new GameObject("CrossPlatformUtils");
		go.AddComponent<CrossPlatformData>();
		CrossPlatformData data = CrossPlatformData.GetInstance();

		data.SetBoolData(CrossPlatformData.DataNamespace.Game, true, "flag");
		// True is stored as 0, which GetBoolData reads back as true.
		Assert.Equal(0, PlayerPrefs.GetInt("flag"));
		Assert.True(data.GetBoolData(CrossPlatformData.DataNamespace.Game, "flag"));

		// A missing key reads as true and is then stored as 0.
		Assert.True(data.GetBoolData(CrossPlatformData.DataNamespace.Game, "missing", 0, true));
		Assert.Equal(0, PlayerPrefs.GetInt("missing"));
		// A missing int reads as -1, and the key is written.
		Assert.Equal(-1, data.GetIntData(CrossPlatformData.DataNamespace.Game, "missing_int"));
		Assert.True(PlayerPrefs.HasKey("missing_int"));

		// Each increment adds to the progress so far: 10 and 10 of 1000 boxes make 2%.
		Social.localUser.Authenticate(null);
		Engine.Frame();
		data.IncrementAchievement("challenge_24", 10);
		data.IncrementAchievement("challenge_24", 10);
		Assert.Contains("  challenge_24: 2%", Inspector.Logged(() => Social.ShowAchievementsUI()));
	}
}
