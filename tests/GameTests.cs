/*
 * Drives the example host in-process under xUnit: each test builds the game with Start or Play,
 * advances it with Step, Tap, Run and RunUntil, and asserts on the player, camera, GUI.drawn and
 * AudioSource.played. Program and the engine keep all state in static fields, so parallel runs are
 * turned off and each test reloads from the title screen. Play presses Space on the title screen,
 * then runs the given frames and clears the sounds so assertions see only what follows.
 */
using System;
using UnityEngine;
using Xunit;
using static Program;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {

	// Level 1 of the example with these items, `frames` after it loads: the fade-in takes 11.
	static PlayerController Play(int frames, params string[] track) {
		// Reset because a test left paused would give the next one zero deltaTime and no
		// FixedUpdate.
		Time.timeScale = 1;
		Program.track = track;
		Start();
		Step(KeyCode.Space);
		Run(frames);
		AudioSource.played.Clear();
		return PlayerController.instance;
	}

	static void Run(int frames) {
		// Counts down inside the condition: Run(2) checks 1 and 0, stepping after each, then stops
		// at -1, so it runs exactly two frames.
		RunUntil(() => --frames < 0);
	}

	static void RunUntil(Func<bool> done) {
		// The 1000-frame cap ends a wait whose condition never comes true, leaving the following
		// assert to fail.
		for(int i = 0; i < 1000 && !done(); i++) {
			Step();
		}
	}

	static float X(Component c) { return c.transform.position.x; }

	[Fact]
	public void AnyKeyOrTheButtonStartsLevel1() {
		Start();
		// T is mapped to no button, so this checks that any key leaves the title.
		Step(KeyCode.T);
		Assert.Equal(1, Application.loadedLevel);
		// LoadLevel takes effect at the end of the next frame, so Step builds the ending before
		// the tap.
		Application.LoadLevel(2);
		Step();
		Tap(100);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void FadesInAtStartOutWithOInWithI() {
		PlayerController p = Play(9);
		Assert.True(Assert.Single(GUI.drawn).Key.width == 800 && X(p) == 0);
		Run(2);
		Assert.Equal(1, GameManager.instance.audio.volume);
		Step(KeyCode.O);
		Run(12);
		Assert.True(GUI.drawn[0].Value.a == 1 && GameManager.instance.audio.volume == 0 && Application.loadedLevel == 1);
		Step(KeyCode.I);
		Run(10);
		Assert.False(GameManager.instance.isScreenFading);
	}

	[Fact]
	public void TShakesTheCameraThenItRests() {
		Play(0);
		Step(KeyCode.T);
		Assert.NotEqual(0, CameraManager.instance.transform.position.x);
		Run(30);
		Assert.Equal(0, CameraManager.instance.transform.position.x);
	}

	[Fact]
	public void EscapeQuits() {
		Play(0);
		Step(KeyCode.Escape);
		Assert.True(Application.hasQuit);
		Application.hasQuit = false;
	}

	[Fact]
	public void RunsArrowsChangeTheSpeedBackgroundScrollsDustFlies() {
		PlayerController p = Play(11);
		Step(KeyCode.RightArrow);
		Assert.Equal(0.14f, X(p), 3);
		Run(10);
		Assert.True(BackgroundScroller.current.renderer.material.mainTextureOffset.y < 0);
		Assert.True(p.transform.FindChild("RunningParticles").particleSystem.emitted > 0);
	}

	[Fact]
	public void JumpsOnlyFromTheGroundAndLands() {
		PlayerController p = Play(11);
		Step(KeyCode.Space);
		// The player is lifted by hand because nothing in the engine moves a body by its velocity;
		// the airborne Space and tap then add no second jump sound, as the expected list shows.
		p.transform.localPosition = new Vector2(0, 3);
		Step(KeyCode.Space);
		Tap(100);
		Assert.True(p.isJumping && p.rigidbody2D.velocity.y == 20);
		p.transform.localPosition = Vector2.zero;
		Step();
		Assert.Equal(new[] { "land", "jump", "land" }, AudioSource.played);
	}

	[Fact]
	public void DashesForItsDurationThenWaitsForTheCooldown() {
		PlayerController p = Play(11);
		Step(KeyCode.LeftControl);
		Assert.True(p.isDashing && p.rigidbody2D.gravityScale == 0 && AudioSource.played.Contains("dash"));
		Assert.Same(p.GetComponent<SpriteRenderer>().sprite.texture, p.transform.FindChild("DashParticles").renderer.material.mainTexture);
		Run(51);
		Step(KeyCode.LeftControl);
		Assert.False(p.isDashing);
		Run(25);
		Step(KeyCode.LeftControl);
		Assert.True(p.isDashing);
	}

	[Fact]
	public void TheDashBarFollowsTheCooldownAndFlashesWhenFull() {
		Play(11);
		// 240 is the bar container's 0.3 screen width times the 800-pixel screen.
		Assert.Equal(240, GUI.drawn[0].Key.width, 3);
		Assert.NotEqual(Color.white, GUI.drawn[0].Value);
		Step(KeyCode.LeftControl);
		Run(37);
		Assert.Equal(240 * 0.74f / 1.5f, GUI.drawn[0].Key.width, 1);
		Assert.Equal(Color.white, GUI.drawn[0].Value);
	}

	[Fact]
	public void TapsJumpOnTheLeftAndDashOnTheRight() {
		PlayerController p = Play(11);
		Tap(700);
		Tap(100);
		Assert.True(p.isDashing && p.isJumping);
	}

	[Fact]
	public void PauseStopsTimeUntilPressedAgain() {
		PlayerController p = Play(11);
		Step(KeyCode.P);
		Step();
		Assert.True(p.pauseCanvas.activeSelf && Time.timeScale == 0 && X(p) == 0);
		Step(KeyCode.P);
		Assert.True(!p.pauseCanvas.activeSelf && Time.timeScale == 1);
	}

	[Fact]
	public void HazardsKillAndTheLevelRestarts() {
		// Spike is solid, so the player meets a collision at x 10.
		PlayerController p = Play(0, "Spike");
		RunUntil(() => !p.isAlive);
		Assert.True(!p.GetComponent<CircleCollider2D>().enabled && p.rigidbody2D.velocity.y == 20);
		Run(45);
		Assert.Same(p, PlayerController.instance);
		Run(10);
		Assert.NotSame(p, PlayerController.instance);
		// Items stand at 10, 20 and 30, so dying between 29 and 30 means the first Enemy did not
		// kill the player.
		p = Play(11, "Enemy", "GreenCrystal", "Enemy");
		Step(KeyCode.LeftControl);
		RunUntil(() => !p.isAlive);
		Assert.InRange(X(p), 29, 30);
		// Kill is not among the solid names, so this item is a trigger at x 10 tagged Kill.
		p = Play(0, "Kill");
		RunUntil(() => p.life == 0);
		Step();
		Assert.Null(GameObject.Find("Player"));
	}

	[Fact]
	public void CrystalsScoreAndGo() {
		PlayerController p = Play(0, "GreenCrystal", "BlueCrystal");
		// Crystals stand at 10 and 20, so x past 21 has passed both.
		RunUntil(() => X(p) > 21);
		Assert.Equal("15", p.GetComponentInChildren<UnityEngine.UI.Text>().text);
		Assert.Null(GameObject.Find("GreenCrystal") ?? GameObject.Find("BlueCrystal"));
	}

	[Fact]
	public void ADashBreaksTheBlockATouchKills() {
		PlayerController p = Play(0, "Block");
		GameObject block = GameObject.Find("Block");
		RunUntil(() => X(p) > 8);
		Step(KeyCode.LeftControl);
		Run(5);
		Assert.True(AudioSource.played.Contains("break") && CameraManager.instance.transform.position.x != 0);
		Assert.True(block.transform.FindChild("RockParticles").particleSystem.emitted == 10 && !block.GetComponent<SpriteRenderer>().enabled);
		Assert.False(block.GetComponent<CircleCollider2D>().enabled);
		Run(150);
		Assert.Null(GameObject.Find("Block"));
		p = Play(0, "Block");
		RunUntil(() => !p.isAlive);
		Assert.InRange(X(p), 9, 10);
	}

	[Fact]
	public void TheTreeFadesOutToTheEnding() {
		Play(11, "AncientTree");
		RunUntil(() => GameManager.instance.isScreenFading);
		Assert.Equal(1, Application.loadedLevel);
		RunUntil(() => Application.loadedLevel == 2);
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void ParticlesAndTrailSortOnLayerGame() {
		// One frame after loading, so the scripts' Start methods have run.
		PlayerController p = Play(1);
		Renderer particles = p.transform.FindChild("DashParticles").renderer;
		Assert.True(particles.sortingLayerName == "Game" && particles.sortingOrder == -2);
		Assert.Equal("Game", p.GetComponent<TrailRenderer>().sortingLayerName);
	}
}
