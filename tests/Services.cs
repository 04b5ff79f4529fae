/*
 * Exercises the game's service components against a scripted engine host. Each test resets the
 * host with TestHost.FreshEngine, builds objects with the Inspector helpers, and drives frames,
 * clicks and notifications through Engine. It then checks GUI labels, text, timing or files.
 * Inspector.Build creates objects inactive so a test can set fields before SetActive(true) wakes
 * them, and Inspector.Logged swaps Engine.Output for a list and restores it even if the action
 * throws. NotificationLog registers its own object with the default NotificationCenter so posted
 * names reach its same-named methods, while Utils, Translations, Text, DebugGuiPrefab and Button
 * each wire one component the way its scene would.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests;

using Assert = Xunit.Assert;

// Builds scene objects the way a scene holds them: inactive while the test fills the Inspector fields,
// so Awake runs on SetActive(true) with the fields set.
public static class Inspector
{
	/// <summary>
	/// Components are added in the order given, and the object stays inactive until the caller
	/// activates it.
	/// </summary>
	public static GameObject Build(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		// Deactivating before AddComponent is what keeps Awake from running on empty fields;
		// without it each component would wake before the test could fill it in.
		go.SetActive(false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// Unlike Build, the child itself is left active, so under an inactive parent it wakes together
	/// with that parent, and under an active parent its components wake at once. The parent is set
	/// before components are added.
	/// </summary>
	public static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	// The lines Debug writes while a runs.
	public static List<string> Logged(Action a)
	{
		List<string> lines = new List<string>();
		// The previous sink is put back in finally, so an action that throws does not leave later
		// tests writing into this list.
		Action<string> old = Engine.Output;
		Engine.Output = lines.Add;
		try { a(); }
		finally { Engine.Output = old; }
		return lines;
	}
}

// Writes down the notifications it observes, as the game's observers receive them (by method name).
public class NotificationLog : MonoBehaviour
{
	public List<Notification> Got = new List<Notification>();
	/// <summary>
	/// Registers the new object for each name before adding the component that holds the same-named
	/// handlers. A name with no matching method below is not recorded.
	/// </summary>
	public static NotificationLog Listen(params string[] names)
	{
		GameObject go = new GameObject("log");
		foreach (string n in names) NotificationCenter.DefaultCenter().AddObserver(go, n);
		return go.AddComponent<NotificationLog>();
	}
	/// <summary>
	/// Names in arrival order, ready to compare against an expected sequence.
	/// </summary>
	public List<string> Names { get { return Got.ConvertAll(n => n.name); } }
	/// <summary>
	/// Each handler only records, so the log keeps every posting, duplicates included.
	/// </summary>
	void Pressed(Notification n) { Got.Add(n); }
	void Released(Notification n) { Got.Add(n); }
	void EasterTime(Notification n) { Got.Add(n); }
	void SpriteAnimationSequenceDone(Notification n) { Got.Add(n); }
}

public class Services
{
	/// <summary>
	/// Resets the host itself, so callers need not. One frame runs after activation so the
	/// component has had a frame before the test touches it.
	/// </summary>
	static CrossPlatformUtils Utils()
	{
		TestHost.FreshEngine();
		GameObject go = Inspector.Build("CrossPlatformUtils", typeof(CrossPlatformUtils));
		// Set while the object is still inactive so the component wakes with an ID in place.
		go.GetComponent<CrossPlatformUtils>().GameID = "MonsterMadness";
		go.SetActive(true);
		Engine.Frame();
		return go.GetComponent<CrossPlatformUtils>();
	}

	// ------------------------------------------------------------------ console

	[Fact]
	public void ConsoleToggledByCShowsPrintedLinesNewestAtTheBottom()
	{
		// The console is a process-wide singleton: start it as a fresh game process would.
		foreach (string field in new[] { "m_Instance", "m_ConsoleWindow" })
			typeof(ConsoleWindow).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// The hidden flag is cleared too, so the console starts closed however an earlier test
		// left it.
		typeof(ConsoleWindow).GetField("m_bVisible", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		// Set before Utils so the components wake as in a debug build.
		Debug.isDebugBuild = true;
		Utils();

		// The key press is read on the following frame, which opens the console before anything is
		// printed.
		Engine.PressKey(KeyCode.C);
		Engine.Frame();
		ConsoleWindow.print("first");
		ConsoleWindow.print("second");
		Engine.Frame();
		List<string> labels = Engine.GuiLabels;
		Assert.Equal("Console Window", labels[0]);
		// Label order lists the newer line first, followed by the "..." entry.
		Assert.Equal(new[] { "second", "first", "..." }, labels.GetRange(1, 3));
		// One label per line that fits: (int)(768 / 25) - 1 = 29 lines under the title.
		Assert.Equal(1 + 29, labels.Count);

		// A second press of C closes it again, and no title label is drawn.
		Engine.PressKey(KeyCode.C);
		Engine.Frame();
		Assert.DoesNotContain("Console Window", Engine.GuiLabels);

		// A scene load keeps the console and its lines.
		Engine.RegisterScene("Next", () => { });
		// After a level load the console object and its printed lines remain, so reopening shows
		// "second" right under the title.
		Application.LoadLevel("Next");
		Engine.Frame();
		Engine.PressKey(KeyCode.C);
		Engine.Frame();
		Assert.Equal(new[] { "Console Window", "second" }, Engine.GuiLabels.GetRange(0, 2));
	}

	// ------------------------------------------------------------------ pause

	[Fact]
	public void PauseStopsGameTimeAndResumeOrCancelQuitBringsItBack()
	{
		CrossPlatformUtils utils = Utils();
		// TimeGlob sits on the same object as CrossPlatformUtils, and the NotNull check shows it
		// exists after waking.
		TimeGlob glob = utils.GetComponent<TimeGlob>();
		Assert.NotNull(glob);

		utils.PauseGame();
		float paused = Time.time;
		// With timeScale at 0, a full second of engine time leaves Time.time unchanged.
		Engine.Run(1f);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(paused, Time.time);
		Assert.True(utils.IsPaused() && glob.IsPaused());

		utils.ResumeGame();
		Engine.Run(1f);
		// Three decimal places absorb frame-step rounding. One second of engine time after
		// resuming advances game time by one second.
		Assert.Equal(paused + 1f, Time.time, 3);

		utils.PauseGame();
		// A cancel_quit notification with a null sender resumes just as ResumeGame does: timeScale
		// goes back to 1 and fixedDeltaTime to 0.02.
		NotificationCenter.DefaultCenter().PostNotification(null, "cancel_quit");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.02f, Time.fixedDeltaTime);
		Assert.False(glob.IsPaused());
	}

	[Fact]
	public void PauseWatchdogQuitsOnlyAPauseLongerThanSixMinutes()
	{
		CrossPlatformUtils utils = Utils();
		utils.PauseGame();
		// A 300 s pause followed by resuming stays under the limit, and the 120 s after resuming
		// does not add to it.
		Engine.Run(300f);
		utils.ResumeGame();
		Engine.Run(120f);
		Assert.False(Engine.QuitRequested);

		// Clears what was counted before, so the second pause is timed from zero.
		utils.ResetElapsedTime();
		utils.PauseGame();
		// 359 s is under the 360 s limit; 2 more seconds make 361 and a quit is requested.
		Engine.Run(359f);
		Assert.False(Engine.QuitRequested);
		Engine.Run(2f);
		Assert.True(Engine.QuitRequested);
	}

	// ------------------------------------------------------------------ translations

	static TranslatorManager Translations(bool fontSettings = false)
	{
		// Does not reset the host, so each caller calls FreshEngine first.
		GameObject go = Inspector.Build("CrossPlatformUtils", typeof(CrossPlatformTranslations));
		// Set while inactive so the component reads it when it wakes.
		go.GetComponent<CrossPlatformTranslations>().TranslationFontSettings = fontSettings;
		go.SetActive(true);
		// Read after activation, so this is the manager set up on waking.
		return go.GetComponent<CrossPlatformTranslations>().Translator;
	}

	static TextMesh Text(string name, string text)
	{
		GameObject go = new GameObject(name, typeof(TextMesh), typeof(MeshRenderer));
		go.GetComponent<TextMesh>().text = text;
		go.GetComponent<TextMesh>().font = new Font("Arial");
		// TextTranslator is added after the text and font are set, so the text it finds is the key
		// to translate.
		go.AddComponent<TextTranslator>();
		return go.GetComponent<TextMesh>();
	}

	[Fact]
	public void TranslationsForTheCurrentOrANamedLanguageAndUnknownLanguagesRefused()
	{
		TestHost.FreshEngine();
		TranslatorManager translator = Translations();
		Assert.Equal(new[] { "ENGLISH", "GERMAN" }, translator.GetLanguages());
		// The English entry keeps its %s placeholder unfilled when asked for directly.
		Assert.Equal("Round %s", translator.GetTranslation("Round_%s"));
		Assert.Equal("Runde %s", translator.GetTranslation("Round_%s", "GERMAN"));

		translator.CurrentLanguage = "GERMAN";
		// An unknown language is not accepted: the current language stays GERMAN.
		translator.CurrentLanguage = "KLINGON";
		Assert.Equal("GERMAN", translator.CurrentLanguage);
		Assert.Equal("Runde", translator.GetTranslation("Round"));

		// From a file path too, and the file is closed after.
		string file = Path.Combine(TestHost.TempFolder(), "translations.utf8");
		File.Copy(Path.Combine(Engine.RepoRoot, "Resources", "CrossplatformData", "translations.txt"), file);
		Assert.True(new TranslatorManager().Initialize(file, "GERMAN"));
		// Opening with FileShare.None throws if Initialize left the file open, so getting through
		// this line shows the file was closed.
		File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
	}

	[Fact]
	public void TranslationFallbacksGiveEmptyAndLeaveTheTextAsItIs()
	{
		TestHost.FreshEngine();
		TranslatorManager translator = Translations();
		// A missing key and an unknown language both give an empty string rather than null or the
		// key.
		Assert.Equal(string.Empty, translator.GetTranslation("Nowhere"));
		Assert.Equal(string.Empty, translator.GetTranslation("Round", "KLINGON"));

		TextMesh text = Text("title", "Nowhere");
		Engine.Frame();
		// A key with no translation leaves the mesh's text as it was instead of blanking it.
		Assert.Equal("Nowhere", text.text);
		text.GetComponent<TextTranslator>().SetTranslation("Nowhere_%s", 3);
		Assert.Equal("Nowhere", text.text);
	}

	[Fact]
	public void TextTranslatorFillsThePlaceholderAndWrapsLongTexts()
	{
		TestHost.FreshEngine();
		TranslatorManager translator = Translations();
		TextMesh round = Text("round", "Round");
		TextMesh welcome = Text("welcome", "Welcome");
		// Set before the first frame so the first translation is already wrapped.
		welcome.GetComponent<TextTranslator>().NumCharPerLine = 10;
		Engine.Frame();
		// "Welcome to the monster puzzle" at 10 a line: "Welcome to" is 10, "the monster" would be 11.
		Assert.Equal("Welcome to\nthe\nmonster\npuzzle", welcome.text);

		// Text before a "\n" marker counts its joining space too: "Round xxxxxxxxx" would be 15.
		round.GetComponent<TextTranslator>().NumCharPerLine = 14;
		// The C# literal "\\n" is a backslash followed by n, which the translator turns into a
		// line break. The width rule then also splits "Round" from the filler.
		round.GetComponent<TextTranslator>().SetTranslation("Round_%s", "xxxxxxxxx\\ncc");
		Assert.Equal("Round\nxxxxxxxxx\ncc", round.text);

		translator.CurrentLanguage = "GERMAN";
		// The number 3 fills the %s of the German entry.
		round.GetComponent<TextTranslator>().SetTranslation("Round_%s", 3);
		Assert.Equal("Runde 3", round.text);
	}

	[Fact]
	public void FontSettingsAreWrittenToAndReadBackFromFontSettingsBin()
	{
		TestHost.FreshEngine();
		string data = TestHost.TempFolder();
		Directory.CreateDirectory(Path.Combine(data, "Deploy"));
		// The temp folder stands in as the data folder; WriteFontSettings writes into its Deploy
		// subfolder.
		Application.dataPath = data;
		TranslatorManager translator = Translations(true);
		TextMesh title = Text("title", "Round");
		title.fontStyle = FontStyle.Bold;
		Engine.Frame();
		// With no changed settings stored, applying them keeps the text's own look.
		title.GetComponent<TextTranslator>().UseFontSettings();
		Assert.Equal(FontStyle.Bold, title.fontStyle);

		// What the font settings editor does: change the look, mark it modified, store and write it.
		title.fontSize = 24;
		TextTranslator text = title.GetComponent<TextTranslator>();
		// Order matters: mark the text modified, copy its current look into the stored values,
		// then write the file.
		text.SetFontModified();
		text.UpdateDatabaseValue();
		translator.WriteFontSettings();
		Assert.True(File.Exists(Path.Combine(data, "Deploy", "FontSettings.bin")));

		// A player reads it from its data folder, which holds what the Deploy folder holds.
		TestHost.FreshEngine();
		// A fresh host whose data folder is the Deploy folder reads back the file written above.
		// dataPath is cleared right after the read so later tests do not see it.
		Application.dataPath = Path.Combine(data, "Deploy");
		bool found;
		TranslatorManager.tFontSettings settings = Translations(true).GetFontSettings("Round", "ENGLISH", out found);
		Application.dataPath = null;
		Assert.True(found);
		Assert.Equal(24, settings.nFontSize);
		Assert.Equal("Arial", settings.szFontname);
		Assert.Equal("Default-Material", settings.szFontMaterialName);
		Assert.True(settings.bModified);
	}

	// ------------------------------------------------------------------ tables

	[Fact]
	public void TableCellsByRowAndColumnName()
	{
		TestHost.FreshEngine();
		TextAssetDatabaseReader table = new TextAssetDatabaseReader();
		// Loaded by its Resources path without extension. The first line is the header, so data
		// rows count from 0.
		Assert.True(table.LoadDatabase("CrossplatformData/monsters"));
		Assert.Equal(2, table.Count);
		Assert.Equal("Zombie", table.GetString(1, "NAME"));
		Assert.Equal(12, table.GetInt(1, "LIVES"));
		Assert.Equal(1.5f, table.GetFloat(0, "SPEED"));
		// The same on a machine whose decimal separator is a comma.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// A comma-separator culture; a passing read shows GetFloat does not depend on the current
		// culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try { Assert.Equal(0.25f, table.GetFloat(1, "SPEED")); }
		finally { CultureInfo.CurrentCulture = culture; }

		// The same table with CRLF endings and a blank line gives the same rows.
		string root = Engine.RepoRoot, dir = TestHost.TempFolder();
		Directory.CreateDirectory(Path.Combine(dir, "Resources"));
		// The CRLF endings and the blank line are dropped, so Zombie is still row 1.
		File.WriteAllText(Path.Combine(dir, "Resources", "crlf.txt"), "NAME|LIVES|SPEED\r\nGhost|3|1.5\r\n\r\nZombie|12|0.25\r\n");
		// RepoRoot is pointed at the temp folder so "crlf" loads from its Resources folder. The
		// finally restores it before the assertions run.
		Engine.RepoRoot = dir;
		table = new TextAssetDatabaseReader();
		try { Assert.True(table.LoadDatabase("crlf")); }
		finally { Engine.RepoRoot = root; }
		Assert.Equal(2, table.Count);
		Assert.Equal(12, table.GetInt(1, "LIVES"));
	}

	[Fact]
	public void TableMissingColumnGivesTheEmptyValueAndLogsAndAMissingFileGivesFalse()
	{
		TestHost.FreshEngine();
		Debug.isDebugBuild = true;
		TextAssetDatabaseReader table = new TextAssetDatabaseReader();
		table.LoadDatabase("CrossplatformData/monsters");
		string name = null;
		int lives = -1;
		float speed = -1f;
		// Column names match case and all.
		List<string> log = Inspector.Logged(() =>
		{
			// All three names differ in case from the header; only the message for "Lives" is
			// asserted.
			name = table.GetString(0, "name");
			lives = table.GetInt(0, "Lives");
			speed = table.GetFloat(0, "speed");
		});
		// Unknown columns give the type's empty value: "", 0 and 0f.
		Assert.Equal(string.Empty, name);
		Assert.Equal(0, lives);
		Assert.Equal(0f, speed);
		Assert.Contains("Error: Error! Could not find a column named \"Lives\"", log);

		// A resource that does not exist makes LoadDatabase return false instead of throwing.
		Assert.False(new TextAssetDatabaseReader().LoadDatabase("CrossplatformData/nothing"));
	}

	// ------------------------------------------------------------------ asserts

	static void DebugGuiPrefab()
	{
		// The prefab holds the two named GUIText children under DebugGui. The failure test reads
		// AssertMessage from it.
		Engine.RegisterPrefab("Prefabs/DebugGui", () =>
		{
			GameObject debug = new GameObject("DebugGui");
			Inspector.Child(debug, "AssertMessage", typeof(GUIText));
			Inspector.Child(debug, "RevisionNumber", typeof(GUIText));
			return debug;
		});
	}

	[Fact]
	public void PassingAssertDoesNothingAndTheFindersGiveBackWhatTheyFind()
	{
		TestHost.FreshEngine();
		Debug.isDebugBuild = true;
		DebugGuiPrefab();
		GameObject board = new GameObject("board", typeof(BoxCollider));
		GameObject row = Inspector.Child(board, "row");
		try
		{
			global::Assert.ASSERT(true, "fine");
			global::Assert.ASSERT(board, "fine");
			Assert.Same(board, global::Assert.FindGameObject("board"));
			Assert.Same(row, global::Assert.FindChild("board", "row"));
			// FindComponent and GetComponent take the component type as a string name.
			Assert.Same(board.GetComponent<BoxCollider>(), global::Assert.FindComponent("board", "BoxCollider"));
			Assert.Same(board.GetComponent<BoxCollider>(), global::Assert.GetComponent(board, "BoxCollider", "fine"));
			// Passing asserts never instantiate the debug prefab.
			Assert.Null(GameObject.Find("DebugGui"));
			Assert.False(Engine.QuitRequested);
		}
		finally { Application.RegisterLogCallback(null); }
	}

	[Fact]
	public void FailedAssertShowsTheDebugGuiLogsSavesAScreenshotAndQuits()
	{
		TestHost.FreshEngine();
		Debug.isDebugBuild = true;
		DebugGuiPrefab();
		try
		{
			// One failed ASSERT shows the message in AssertMessage, logs it as an error, writes
			// Error.png under persistentDataPath and requests a quit.
			List<string> logged = Inspector.Logged(() => global::Assert.ASSERT(false, "no board"));
			GameObject gui = GameObject.Find("DebugGui");
			Assert.Equal("Assert Failed! no board", gui.transform.Find("AssertMessage").GetComponent<GUIText>().text);
			Assert.Contains("Error: Assert Failed! no board", logged);
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Error.png")));
			Assert.True(Engine.QuitRequested);
		}
		finally { Application.RegisterLogCallback(null); }
	}

	// ------------------------------------------------------------------ player widget

	[Fact]
	public void PlayerWidgetShowsNameScoreVariantsAndALocalPicture()
	{
		TestHost.FreshEngine();
		GameObject root = new GameObject("PlayerWidget3D");
		List<TextMesh> names = new List<TextMesh>(), scores = new List<TextMesh>();
		// Both variants get a name and a score text, each with a shadow child, so every assertion
		// covers four meshes per field.
		foreach (string variant in new[] { "LitPlayerWidget3D", "UnlitPlayerWidget3D" })
		{
			GameObject v = Inspector.Child(root, variant);
			GameObject name = Inspector.Child(v, "TextName3D", typeof(TextMesh));
			GameObject score = Inspector.Child(v, "TextScore3D", typeof(TextMesh));
			names.Add(name.GetComponent<TextMesh>());
			names.Add(Inspector.Child(name, "TextNameShadow3D", typeof(TextMesh)).GetComponent<TextMesh>());
			scores.Add(score.GetComponent<TextMesh>());
			scores.Add(Inspector.Child(score, "TextScore3DShadow", typeof(TextMesh)).GetComponent<TextMesh>());
		}
		GameObject arrow = Inspector.Child(root, "ActiveArrow3D");
		GameObject photo = Inspector.Child(root, "PlayerPhotoGeneric3D", typeof(MeshRenderer));
		// The widget is added after the whole hierarchy exists, so its lookups find the named
		// children.
		PlayerWidget3D widget = root.AddComponent<PlayerWidget3D>();

		widget.SetPlayerName("Ann");
		widget.SetScore(1234567);
		// Deactivating hides the lit variant and the arrow and shows the unlit one. The score
		// increment after it still reaches every text.
		widget.DeactivatePlayerWidgit();
		widget.IncrementScore(1000);
		Assert.All(names, t => Assert.Equal("Ann", t.text));
		// 1234567 + 1000 = 1235567, shown with comma digit grouping.
		Assert.All(scores, t => Assert.Equal("1,235,567", t.text));
		Assert.False(root.transform.Find("LitPlayerWidget3D").gameObject.activeSelf || arrow.activeSelf);
		Assert.True(root.transform.Find("UnlitPlayerWidget3D").gameObject.activeSelf);

		widget.ActivatePlayerWidgit();
		Assert.True(root.transform.Find("LitPlayerWidget3D").gameObject.activeSelf && arrow.activeSelf);
		Assert.False(root.transform.Find("UnlitPlayerWidget3D").gameObject.activeSelf);

		// A 2 x 3 PNG on disk.
		string file = Path.Combine(TestHost.TempFolder(), "avatar.png");
		File.WriteAllBytes(file, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAADCAIAAAA2iEnWAAAAEElEQVR4nGP4z8AARAwoFABE0AX7pM/egAAAAABJRU5ErkJggg=="));
		widget.SetPlayerPicture("file://" + file);
		// One frame lets the load finish and the texture reach the photo's material.
		Engine.Frame();
		Texture picture = photo.GetComponent<MeshRenderer>().material.mainTexture;
		Assert.Equal(2, picture.width);
		Assert.Equal(3, picture.height);
	}

	// ------------------------------------------------------------------ 3D buttons

	static ButtonScript3D Button(string name, Action<ButtonScript3D> fields = null)
	{
		// Children are added while the button is inactive, so they wake with it. The fields
		// callback runs just before activation.
		GameObject go = Inspector.Build(name, typeof(ButtonScript3D), typeof(BoxCollider));
		ButtonScript3D button = go.GetComponent<ButtonScript3D>();
		button.NormalObject = Inspector.Child(go, "normal", typeof(TextMesh));
		button.LitObject = Inspector.Child(go, "lit", typeof(TextMesh));
		button.DisabledObject = Inspector.Child(go, "disabled", typeof(TextMesh));
		button.OnDownObjectEventName = "Pressed";
		button.NormalObjectEventName = "Released";
		if (fields != null) fields(button);
		go.SetActive(true);
		return button;
	}

	/// <summary>
	/// A state is showing when the child of that name is active itself.
	/// </summary>
	static bool Shows(ButtonScript3D button, string state) { return button.transform.Find(state).gameObject.activeSelf; }

	[Fact]
	public void ButtonPressAndReleasePostTheirEventsWithTheButton()
	{
		TestHost.FreshEngine();
		NotificationLog log = NotificationLog.Listen("Pressed", "Released");
		ButtonScript3D button = Button("start");
		// The press shows lit on the next frame and normal on the one after. Pressed comes before
		// Released, and Released carries the button object as data.
		Engine.Click(button.gameObject);
		Engine.Frame();
		Assert.True(Shows(button, "lit") && !Shows(button, "normal"));
		Engine.Frame();
		Assert.True(Shows(button, "normal") && !Shows(button, "lit"));
		Assert.Equal(new[] { "Pressed", "Released" }, log.Names);
		Assert.Same(button.gameObject, log.Got[1].data);
	}

	[Fact]
	public void ToggleFlipsOnAClickAndRevertsWhenThePointerLeaves()
	{
		TestHost.FreshEngine();
		NotificationLog log = NotificationLog.Listen("Released");
		ButtonScript3D toggle = Button("sound", b => b.ToggleButton = true);
		Engine.Click(toggle.gameObject);
		// Two frames cover the press and release; the toggle stays lit and ToggleState is on.
		Engine.Run(2 * Engine.FrameStep);
		Assert.True(toggle.ToggleState && Shows(toggle, "lit"));
		Assert.Single(log.Got);

		Engine.Click(toggle.gameObject);
		Engine.Frame();
		// Leaving mid-press cancels the second click: the toggle keeps its on state and no second
		// Released is posted.
		toggle.SendMessage("OnMouseExit");
		Engine.Frame();
		Assert.True(toggle.ToggleState && Shows(toggle, "lit"));
		Assert.Single(log.Got);
	}

	[Fact]
	public void FlashingButtonAlternatesItsFlashObject()
	{
		TestHost.FreshEngine();
		GameObject flash = null;
		ButtonScript3D button = Button("go", b =>
		{
			b.Flashing = true;
			// Assigned inside the callback so the test keeps the flash object created under the
			// button.
			b.FlashObject = flash = Inspector.Child(b.gameObject, "flash");
		});
		// On for 0.5 s from the first frame, off for 0.5 s, on again: frames 1-15, 16-30, 31-45 at 30 a second.
		Engine.Frame();
		Assert.True(flash.activeSelf);
		// 1 + 19 = 20 frames falls in the off span, frames 16-30.
		Engine.Run(19 * Engine.FrameStep);
		Assert.False(flash.activeSelf);
		Assert.True(Shows(button, "normal"));
		// 40 frames falls in the second on span, frames 31-45.
		Engine.Run(20 * Engine.FrameStep);
		Assert.True(flash.activeSelf);
		// Disabled while the flash shows: the flash goes with the other looks.
		NotificationCenter.DefaultCenter().PostNotification(null, "Disable", button.gameObject);
		Assert.False(flash.activeSelf);
	}

	[Fact]
	public void EnableDisableAndLightUpActOnlyOnTheButtonPostedAndSetTextReachesEveryText()
	{
		TestHost.FreshEngine();
		ButtonScript3D a = Button("a"), b = Button("b");
		NotificationCenter center = NotificationCenter.DefaultCenter();
		// The button to act on travels as the notification data, so b is unaffected.
		center.PostNotification(null, "Disable", a.gameObject);
		Assert.True(Shows(a, "disabled") && !Shows(a, "normal") && !a.IsVisiblyEnabled);
		Assert.True(Shows(b, "normal") && b.IsVisiblyEnabled);

		// LightUp shows lit and also sets ToggleState.
		center.PostNotification(null, "LightUp", b.gameObject);
		Assert.True(Shows(b, "lit") && b.ToggleState);
		Assert.True(Shows(a, "disabled"));

		center.PostNotification(null, "Enable", a.gameObject);
		Assert.True(Shows(a, "normal") && !Shows(a, "disabled") && a.IsVisiblyEnabled);
		Assert.True(Shows(b, "lit"));

		a.SetText("Play");
		// GetComponentsInChildren(true) includes the inactive state objects, so SetText reached
		// hidden texts too.
		Assert.All(a.GetComponentsInChildren<TextMesh>(true), t => Assert.Equal("Play", t.text));
		Assert.All(b.GetComponentsInChildren<TextMesh>(true), t => Assert.Equal(string.Empty, t.text));
	}

	// ------------------------------------------------------------------ bundle info

	[Fact]
	public void BundleInfoFromTheDeviceAndTheDataFolder()
	{
		TestHost.FreshEngine();
		// Values the fake Android object reports back as identifier and version.
		AndroidJavaObject.PackageName = "com.gamestudio.g_monster_madness";
		AndroidJavaObject.VersionName = "1.2";
		// The project name is the folder above Assets, read from a path with forward slashes.
		Application.dataPath = Path.Combine(TestHost.TempFolder(), "monster_madness", "Assets").Replace('\\', '/');
		try
		{
			Assert.Equal("com.gamestudio.g_monster_madness", BundleInfoBindings.BundleIdentifier);
			Assert.Equal("1.2", BundleInfoBindings.BundleVersion);
			Assert.Equal("monster_madness", BundleInfoBindings.ProjectName());
			Assert.Equal("MonsterMadness", BundleInfoBindings.BundleName());
		}
		finally { Application.dataPath = null; }
	}

	// ------------------------------------------------------------------ also

	[Fact]
	public void TenBombClicksPostEasterTimeOnceAndTurnTheZombieHumpOn()
	{
		TestHost.FreshEngine();
		GameVariables vars = null;
		GameObject bomb = null;
		// What GameVariables' Awake looks up; the board is only there to be found.
		Engine.RegisterScene("bomb", () =>
		{
			foreach (string p in new[] { "box_clear_small", "box_clear_medium", "box_clear_large", "ghost", "timer_bonus", "push_notice" })
				Engine.RegisterPrefab("Prefab/" + p, () => new GameObject(p));
			GameObject helpers = new GameObject("helper_objects", typeof(GameVariables), typeof(ManagerPowerUp));
			// The power-up and board managers are disabled so only the bomb's click handling runs.
			helpers.GetComponent<ManagerPowerUp>().enabled = false;
			new GameObject("board_start_pos").transform.parent = helpers.transform;
			vars = helpers.GetComponent<GameVariables>();
			vars.NumBoxesPerRound = new List<int> { 3 };
			vars.NumBoxesPerMadnessRound = new List<int> { 3 };
			GameObject gui = new GameObject("GUI");
			Inspector.Child(gui, "generic_textbox");
			Inspector.Child(Inspector.Child(gui, "player_widget_3d"), "PlayerWidget3D");
			new GameObject("game_board", typeof(ManagerBoard)).GetComponent<ManagerBoard>().enabled = false;
			new GameObject("BlockRemoveSmoke");
			bomb = new GameObject("bomb", typeof(Bomb), typeof(BoxCollider));
		});
		Engine.LoadFirstScene();
		NotificationLog log = NotificationLog.Listen("EasterTime");

		// Each click gets two frames for press and release; nine clicks leave the hump off.
		for (int i = 0; i < 9; i++) { Engine.Click(bomb); Engine.Run(2 * Engine.FrameStep); }
		Assert.False(vars.GetZombieHump());
		Engine.Click(bomb);
		Engine.Run(2 * Engine.FrameStep);
		Assert.True(vars.GetZombieHump());
		// An eleventh click does not post EasterTime again, and nothing requests a quit.
		Engine.Click(bomb);
		Engine.Run(2 * Engine.FrameStep);
		Assert.Single(log.Got);
		Assert.False(Engine.QuitRequested);
	}

	[Fact]
	public void AutoGuiTextScalingRescalesTheOffsetWhenTheScreenSizeChanges()
	{
		TestHost.FreshEngine();
		// Half of 1280 x 800 in both directions.
		Screen.width = 640;
		Screen.height = 400;
		try
		{
			GameObject go = new GameObject("score", typeof(GUIText));
			GUIText text = go.GetComponent<GUIText>();
			text.pixelOffset = new Vector2(100f, 50f);
			go.AddComponent<AutoGuiTextScaling>().bScalePosY = false;
			Engine.Frame();
			// 1280 x 800 to 640 x 400: x halves, y is not scaled.
			Assert.Equal(new Vector2(50f, 50f), text.pixelOffset);
			// A second frame at the same size does not scale again.
			Engine.Frame();
			Assert.Equal(new Vector2(50f, 50f), text.pixelOffset);
			// Back to 1280 wide, x returns to 100.
			Screen.width = 1280;
			Engine.Frame();
			Assert.Equal(new Vector2(100f, 50f), text.pixelOffset);
		}
		finally { Screen.width = 1024; Screen.height = 768; }
	}

	[Fact]
	public void StateMachineHelperKeepsItsObjectAndEtceteraManagerThroughALevelLoad()
	{
		TestHost.FreshEngine();
		Engine.RegisterScene("load", () =>
		{
			// This object survives the load to "game" while "menu" is removed.
			new GameObject("state_machines", typeof(StateMachineHelper), typeof(EtceteraManager));
			new GameObject("menu");
		});
		Engine.RegisterScene("game", () => { });
		Engine.LoadFirstScene();
		Application.LoadLevel("game");
		Engine.Frame();
		Assert.Equal("game", Application.loadedLevelName);
		Assert.Null(GameObject.Find("menu"));
		Assert.NotNull(GameObject.Find("state_machines").GetComponent<EtceteraManager>());
	}
}
