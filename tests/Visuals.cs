/*
 * Checks the frame, UV, rotation, animation-speed, Bezier and text-wrapping components by running
 * frames on a fresh host at a fixed 1/30 s step. It compares texture offsets and scales,
 * rotations, positions and wrapped strings against hand-worked values. Sprite builds a
 * ManagerSprite inactive with a four-frame strip at 10 FPS, applies any per-test overrides, then
 * activates it. Frames, Offset and Near step the engine, read the material's texture offset and
 * compare vectors to three decimals.
 */
using System;
using UnityEngine;
using Xunit;

namespace Tests;

using Assert = Xunit.Assert;

// The engine runs 30 frames a second (Engine.FrameStep = 1/30).
public class Visuals
{
	// A strip of four frames, each a quarter of the texture wide.
	static readonly Rect[] Strip = { new Rect(0f, 0f, 0.25f, 1f), new Rect(0.25f, 0f, 0.25f, 1f), new Rect(0.5f, 0f, 0.25f, 1f), new Rect(0.75f, 0f, 0.25f, 1f) };

	/// <summary>
	/// Each call advances the host by one 1/30 s frame.
	/// </summary>
	static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

	static Vector2 Offset(Component c) { return c.GetComponent<Renderer>().material.mainTextureOffset; }

	static void Near(Vector2 want, Vector2 got)
	{
		// Three decimals absorb the rounding of times built from 1/30 s steps.
		Assert.Equal(want.x, got.x, 3);
		Assert.Equal(want.y, got.y, 3);
	}

	// Four frames at 10 FPS: 0.1 s a frame, 0.4 s for the sequence.
	static ManagerSprite Sprite(Action<ManagerSprite> fields = null)
	{
		// Resets the host on each call, so a second sprite in a test starts from time zero.
		TestHost.FreshEngine();
		GameObject go = Inspector.Build("monster", typeof(MeshRenderer), typeof(ManagerSprite));
		ManagerSprite sprite = go.GetComponent<ManagerSprite>();
		sprite.m_Frames = Strip;
		sprite.FPS = 10;
		sprite.m_NumFrames = 4;
		if (fields != null) fields(sprite);
		go.SetActive(true);
		return sprite;
	}

	[Fact]
	public void ManagerSpriteStepsThroughItsFramesLoopsPausesAndPlaysBackwards()
	{
		ManagerSprite sprite = Sprite();
		Frames(4);      // 0.133 s: frame 1
		Near(new Vector2(0.25f, 0f), Offset(sprite));
		// The texture scale is the frame rectangle's size, 0.25 by 1.
		Near(new Vector2(0.25f, 1f), sprite.renderer.material.mainTextureScale);
		sprite.PauseFrameTimer(true);
		Frames(6);
		// Six paused frames leave the sprite on frame 1.
		Assert.Equal(1, sprite.CurrentFrame);
		sprite.PauseFrameTimer(false);
		// The paused frames are not counted: 4 + 3 = 7 frames.
		Frames(3);      // 0.233 s: frame 2
		Near(new Vector2(0.5f, 0f), Offset(sprite));
		// 14 counted frames is 0.467 s; after the 0.4 s loop 0.067 s remains, which is frame 0.
		Frames(7);      // 0.467 s, looped to 0.067 s: frame 0
		Near(new Vector2(0f, 0f), Offset(sprite));

		ManagerSprite backwards = Sprite(s => s.PlayBackwards = true);
		Frames(4);      // 0.133 s: 4 - 1 - 1 = frame 2
		Near(new Vector2(0.5f, 0f), Offset(backwards));
	}

	[Fact]
	public void ManagerSpriteThatDoesNotLoopStopsAndPostsItsNotificationOnce()
	{
		ManagerSprite sprite = Sprite(s => s.Looping = false);
		NotificationLog log = NotificationLog.Listen("SpriteAnimationSequenceDone");
		Frames(10);     // 0.333 s: frame 3, not done
		Assert.Empty(log.Got);
		// At 30 frames, one second, the 0.4 s sequence is long done, and the notification was
		// still posted only once.
		Frames(20);
		Assert.Single(log.Got);
		Assert.Same(sprite.gameObject, log.Got[0].sender);
		// It stays on the last frame, whose offset is 0.75.
		Near(new Vector2(0.75f, 0f), Offset(sprite));
	}

	[Fact]
	public void ManagerSpriteoldTakesItsFrameFromTheGameTime()
	{
		TestHost.FreshEngine();
		GameObject go = Inspector.Build("old", typeof(MeshRenderer), typeof(ManagerSpriteold));
		ManagerSpriteold sprite = go.GetComponent<ManagerSpriteold>();
		sprite.m_Frames = Strip;
		sprite.m_FPS = 10;
		sprite.m_NumFrames = 4;
		go.SetActive(true);
		Frames(4);      // (int)(0.133 * 10) % 4 = 1
		Near(new Vector2(0.25f, 0f), Offset(sprite));
		Frames(10);     // (int)(0.467 * 10) % 4 = 0
		Near(new Vector2(0f, 0f), Offset(sprite));
		// Stopping holds the current frame, 0, while time goes on.
		sprite.StopAnimating();
		Frames(4);
		Near(new Vector2(0f, 0f), Offset(sprite));
	}

	[Fact]
	public void SetUVsShowsTheChosenRectangleAndIgnoresAnIndexPastTheEnd()
	{
		TestHost.FreshEngine();
		GameObject go = Inspector.Build("icon", typeof(MeshRenderer), typeof(SetUVs));
		SetUVs uvs = go.GetComponent<SetUVs>();
		uvs.m_UVs = new[] { new Rect(0f, 0f, 0.5f, 0.5f), new Rect(0.5f, 0.25f, 0.5f, 0.5f) };
		go.SetActive(true);
		Engine.Frame();
		// Index 0 is shown by default: its offset is the origin and its scale is the rectangle's
		// size.
		Near(new Vector2(0f, 0f), Offset(uvs));
		Near(new Vector2(0.5f, 0.5f), uvs.renderer.material.mainTextureScale);

		uvs.m_nUVIndex = 1;
		uvs.UpdateIndex();
		Near(new Vector2(0.5f, 0.25f), Offset(uvs));
		// Index 2 is past the two-rectangle array, and the offset stays on rectangle 1.
		uvs.m_nUVIndex = 2;
		uvs.UpdateIndex();
		Near(new Vector2(0.5f, 0.25f), Offset(uvs));
	}

	[Fact]
	public void UVScrollerScrollsTheOffsetWithTime()
	{
		TestHost.FreshEngine();
		GameObject go = Inspector.Build("sky", typeof(MeshRenderer), typeof(UVScroller));
		UVScroller scroller = go.GetComponent<UVScroller>();
		scroller.ScrollSpeed = 0.1f;
		scroller.Yoffset = 2f;
		go.SetActive(true);
		Engine.Run(10f);    // 10 s * 0.1 = 1: (1 * 1, 2 * 1)
		Near(new Vector2(1f, 2f), Offset(scroller));
	}

	[Fact]
	public void RotateScriptTurnsAboutItsAxisAtItsSpeed()
	{
		TestHost.FreshEngine();
		GameObject go = new GameObject("wheel");
		RotateScript rotate = go.AddComponent<RotateScript>();
		rotate.Speed = 90f;
		rotate.Axis = Vector3.forward;
		Engine.Run(1f);     // 30 frames * 3 degrees = 90 degrees about z: right turns to up
		Vector3 right = go.transform.localRotation * Vector3.right;
		Assert.Equal(0f, right.x, 3);
		Assert.Equal(1f, right.y, 3);
	}

	[Fact]
	public void AnimationSpeedSetsEachStateSpeedInOrder()
	{
		TestHost.FreshEngine();
		GameObject go = Inspector.Build("monster", typeof(Animation), typeof(AnimationSpeed));
		Animation animation = go.GetComponent<Animation>();
		foreach (string clip in new[] { "walk", "run", "idle" }) animation.AddClip(new AnimationClip(clip, 1f), clip);
		go.GetComponent<AnimationSpeed>().PlaySpeeds = new[] { 2f, 0.5f };
		go.SetActive(true);
		// The third clip has no speed entry and keeps its default of 1.
		Assert.Equal(new[] { 2f, 0.5f, 1f }, new[] { animation["walk"].speed, animation["run"].speed, animation["idle"].speed });
		animation.Play("run");
		Engine.Run(1f);     // 1 s at half speed
		Assert.Equal(0.5f, animation["run"].time, 3);
	}

	[Fact]
	public void BezierCurveActionMovesAlongTheCurveOverTheDurationAndStops()
	{
		TestHost.FreshEngine();
		BezierCurveAction2D bezier = new GameObject("ghost").AddComponent<BezierCurveAction2D>();
		Vector2[] curve = { new Vector2(0f, 0f), new Vector2(10f, 20f), new Vector2(20f, 0f) };
		bezier.InitBezierCurve(curve, 1f, BezierCurveAction2D.MovementStyle.MS_SMOOTH_START_AND_END, 0.2f);
		Vector2 position = Vector2.zero;
		// 15 frames at 1/30 s is 0.5 s, half of the 1 s duration.
		for (int i = 0; i < 15; i++) { Engine.Frame(); position = bezier.UpdatePosition(Time.deltaTime); }
		// Half way: 0.25 * (0, 0) + 0.5 * (10, 20) + 0.25 * (20, 0)
		Near(new Vector2(10f, 10f), position);
		Assert.True(bezier.enabled);
		// 16 more frames make 31, about 1.033 s, past the end. The position ends on the last point
		// and the component disables itself.
		for (int i = 0; i < 16; i++) { Engine.Frame(); position = bezier.UpdatePosition(Time.deltaTime); }
		Near(new Vector2(20f, 0f), position);
		Assert.False(bezier.enabled);

		// Smoothed start on a level line: at a quarter, lambda 0.25 * (0.25 / 0.5) = 0.125.
		Vector2[] line = { new Vector2(0f, 5f), new Vector2(10f, 5f) };
		bezier.InitBezierCurve(line, 1f, BezierCurveAction2D.MovementStyle.MS_SMOOTH_START, 0.5f);
		Near(new Vector2(1.25f, 5f), bezier.UpdatePosition(0.25f));

		// Smoothed end: at three quarters, lambda 1 - 0.25 * (0.25 / 0.5) = 0.875; it ends on the last point.
		bezier.InitBezierCurve(line, 1f, BezierCurveAction2D.MovementStyle.MS_SMOOTH_END, 0.5f);
		Near(new Vector2(8.75f, 5f), bezier.UpdatePosition(0.75f));
		// Another 0.25 s brings elapsed time to exactly 1.
		Near(new Vector2(10f, 5f), bezier.UpdatePosition(0.25f));
	}

	[Fact]
	public void BezierCalculatorsGiveThePointAtALambda()
	{
		Vector2[] curve = { new Vector2(0f, 0f), new Vector2(10f, 20f), new Vector2(20f, 0f) };
		Near(new Vector2(10f, 10f), BezierCurveAction2D.CalculateBezier(curve, 0.5f));
		Vector2[] line = { new Vector2(0f, 5f), new Vector2(10f, 5f) };
		// The same 0.125 lambda as the smoothed start above, computed without a component.
		Near(new Vector2(1.25f, 5f), BezierCurveAction2D.BezierCurveCalculator(line, 0.25f, BezierCurveAction2D.MovementStyle.MS_SMOOTH_START, 0.5f));
		Near(new Vector2(10f, 5f), BezierCurveAction2D.BezierCurveCalculator(line, 1f, BezierCurveAction2D.MovementStyle.MS_SMOOTH_END, 0.5f));
	}

	[Fact]
	public void GuiTextWrappingWrapsAtStartAndOnUpdateText()
	{
		TestHost.FreshEngine();
		GameObject go = new GameObject("caption", typeof(GUIText));
		GUIText text = go.GetComponent<GUIText>();
		text.text = "Monsters ate my homework";
		GuiTextWrapping wrapping = go.AddComponent<GuiTextWrapping>();
		wrapping.textObject = text;
		wrapping.CharPerLine = 9;
		Engine.Frame();
		// Wrapped lines start with a space: 8, 7 (" ate my") and 9 (" homework") characters.
		Assert.Equal("Monsters\n ate my\n homework", text.text);
		// "Boo to you" is 10 characters, over 9, so " you" moves to a second line.
		wrapping.UpdateText("Boo to you");
		Assert.Equal("Boo to\n you", text.text);
	}

	[Fact]
	public void TextMeshWrappingWrapsAtStartAndOnUpdateText()
	{
		TestHost.FreshEngine();
		GameObject go = new GameObject("bubble", typeof(TextMesh), typeof(MeshRenderer));
		TextMesh text = go.GetComponent<TextMesh>();
		text.text = "Monsters ate my homework";
		go.AddComponent<TextMeshWrapping>().m_CharPerLine = 11;
		Engine.Frame();
		// "Monsters ate" would be 12.
		Assert.Equal("Monsters\nate my\nhomework", text.text);
		// "Run monsters" and "monsters run" are both 12, over 11, so each word gets its own line.
		go.GetComponent<TextMeshWrapping>().UpdateText("Run monsters run");
		Assert.Equal("Run\nmonsters\nrun", text.text);
	}
}
