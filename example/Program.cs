// Plays the part of Unity's player: settings, scenes built in code (blank art), typed keys and the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

	/// <summary>
	/// Item names laid along level 1, one every 10 units from x 10; each item is tagged with its
	/// name, and command-line arguments replace the list.
	/// </summary>
	public static string[] track = { "GreenCrystal", "BlueCrystal", "Block", "Enemy", "AncientTree" };
	/// <summary>
	/// Items with these names get a solid collider, so contact sends OnCollisionEnter2D; all other
	/// items get triggers and OnTriggerEnter2D.
	/// </summary>
	static string[] solids = { "Spike", "Water", "KillZone", "Enemy" };
	static List<ParticleSystem> particles = new List<ParticleSystem>();
	static Renderer background;
	/// <summary>
	/// Player x at the last dust burst; Build resets it to 0 for each new player, and Step waits
	/// for one more unit of travel.
	/// </summary>
	static float dustX;

	/// <summary>
	/// Runs one command per line and prints the state after it: an integer runs that many frames,
	/// "tap x" taps, and anything else names keys held for one frame. An empty line runs one
	/// keyless frame; an unknown key name or a tap without a number throws.
	/// </summary>
	public static void Main(string[] args) {
		track = args.Length > 0 ? args : track;
		Start();
		string line;
		while(!Application.hasQuit && (line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			int frames;
			if(words.Length == 1 && int.TryParse(words[0], out frames)) {
				for(int i = 0; i < frames; i++) {
					Step();
				}
			}
			else if(words.Length == 2 && words[0] == "tap") {
				Tap(float.Parse(words[1]));
			}
			else {
				Step(words.Select(word => Enum.Parse<KeyCode>(word)).ToArray());
			}
			Console.WriteLine(Show());
		}
	}

	/// <summary>
	/// LoadLevel only records the index, so the closing Step builds the title screen at the end of
	/// its frame, and that scene's scripts start on the next frame.
	/// </summary>
	public static void Start() {
		Screen.width = 800;
		Screen.height = 600;
		Input.buttons["Jump"] = KeyCode.Space;
		Input.buttons["Fire1"] = KeyCode.LeftControl;
		Input.buttons["Pause"] = KeyCode.P;
		// The ground alone gets this layer, so a linecast masked to layer 8 can meet nothing else.
		LayerMask.names[8] = "Plataforma";
		Application.sceneBuilder = Build;
		Application.LoadLevel(0);
		Step();
	}

	// A frame with these keys down; as the player runs on the ground, the run animation's event throws dust.
	public static void Step(params KeyCode[] keys) {
		Input.keys = keys.ToList();
		Application.Frame();
		// Touches are dropped after the frame that saw them, so a tap lasts one frame.
		Input.touches.Clear();
		PlayerController player = PlayerController.instance;
		// Example: from dustX 0, a grounded player reaching x 1.02 emits and sets dustX to 1.02,
		// so the next burst waits for x 2.02.
		if(Application.loadedLevel == 1 && player.isGrounded && !player.isDashing && player.transform.position.x >= dustX + 1) {
			dustX = player.transform.position.x;
			player.gameObject.SendMessage("_EmitParticle");
		}
	}

	// A touch at x; on the title and the ending it presses their button.
	public static void Tap(float x) {
		Input.touches.Add(new Touch { position = new Vector2(x, 300) });
		if(Application.loadedLevel != 1) {
			GameObject.Find("Screen").SendMessage("nextLevel");
		}
		Step();
	}

	/// <summary>
	/// Called by Application.Frame once the old scene is cleared; levels other than 1 are just the
	/// Screen object. With five items end is 60, so the ground box is centred at 25 and 70 wide,
	/// spanning -10 to 60 with its top at y -0.5.
	/// </summary>
	static void Build(int level) {
		particles.Clear();
		dustX = 0;
		if(level != 1) {
			new GameObject("Screen").AddComponent<NextLevelSignal>();
			return;
		}
		new GameObject("Main Camera").AddComponent<CameraManager>();
		GameObject manager = new GameObject("GameManager");
		manager.AddComponent<AudioSource>().clip = new AudioClip { name = "theme" };
		manager.AddComponent<GameManager>().soundMax = 1;
		background = new GameObject("Background").AddComponent<Renderer>();
		background.gameObject.AddComponent<BackgroundScroller>().speed = 0.01f;
		float end = 10 * (track.Length + 1);
		GameObject ground = Place("Ground", end / 2 - 5, -1);
		ground.layer = LayerMask.NameToLayer("Plataforma");
		ground.AddComponent<BoxCollider2D>().size = new Vector2(end + 10, 1);

		GameObject player = Place("Player", 0, 0);
		player.tag = "Player";
		player.AddComponent<Rigidbody2D>();
		player.AddComponent<Animator>();
		player.AddComponent<SpriteRenderer>().sprite = new Sprite { texture = new Texture2D(1, 1) };
		player.AddComponent<AudioSource>();
		player.AddComponent<TrailRenderer>();
		player.AddComponent<TrailRendererController>();
		Particles("DashParticles", player.transform);
		Particles("RunningParticles", player.transform);
		Place("Points", 0, 1, player.transform).AddComponent<Text>();
		PlayerController controller = player.AddComponent<PlayerController>();
		controller.velocity = 5;
		controller.speedX = 2;
		// At y -0.6 the check point lies just inside the ground box, whose top is -0.5, while the
		// player stands at y 0.
		controller.ground = Place("GroundCheck", 0, -0.6f, player.transform).transform;
		controller.myColliders = new Collider2D[] { player.AddComponent<CircleCollider2D>() };
		controller.pauseCanvas = new GameObject("PauseCanvas");
		controller.pauseCanvas.SetActive(false);
		controller.jumpSound = new AudioClip { name = "jump" };
		controller.landingSound = new AudioClip { name = "land" };
		controller.dashSound = new AudioClip { name = "dash" };

		HudManager hud = new GameObject("HUD").AddComponent<HudManager>();
		hud.dashBarContainerTexture = new Texture2D(1, 1);
		hud.dashBarContainer = new Rect(0.05f, 0.05f, 0.3f, 0.03f);

		for(int i = 0; i < track.Length; i++) {
			GameObject item = Place(track[i], 10 * (i + 1), 0);
			item.tag = track[i];
			item.AddComponent<CircleCollider2D>().isTrigger = !solids.Contains(track[i]);
			if(track[i] == "Block") {
				item.AddComponent<SpriteRenderer>();
				item.AddComponent<AudioSource>().clip = new AudioClip { name = "break" };
				Particles("RockParticles", item.transform);
				item.AddComponent<BreakableBlock>();
			}
		}
	}

	/// <summary>
	/// The position is kept as local, so for a child x and y are offsets added to the parent's
	/// position.
	/// </summary>
	static GameObject Place(string name, float x, float y, Transform parent = null) {
		GameObject g = new GameObject(name);
		g.transform.localPosition = new Vector2(x, y);
		if(parent != null) {
			g.transform.SetParent(parent);
		}
		return g;
	}

	static void Particles(string name, Transform parent) {
		GameObject g = Place(name, 0, 0, parent);
		particles.Add(g.AddComponent<ParticleSystem>());
		g.AddComponent<Renderer>();
		g.AddComponent<ParticleSystemController>();
	}

	/// <summary>
	/// Sounds and particle counts are emptied once shown, so each appears in one line only, as
	/// RockParticles+10 for ten rocks; the drawn rectangles are those of this frame's OnGUI.
	/// </summary>
	static string Show() {
		string shown = string.Format("level {0} t={1:0.00}", Application.loadedLevel, Time.time);
		if(Application.loadedLevel == 1) {
			PlayerController p = PlayerController.instance;
			Vector2 camera = CameraManager.instance.transform.position;
			shown += string.Format(" x={0:0.0} points={1} alive={2} grounded={3} jumping={4} dashing={5} cooldown={6:0%} music={7:0.0} camera={8:0.00},{9:0.00} paused={10} background={11:0.00}",
				p.transform.position.x, p.points, p.isAlive && !p.gameObject.destroyed, p.isGrounded, p.isJumping, p.isDashing, p.GetCooldownPercentage(),
				GameManager.instance.audio.volume, camera.x, camera.y, p.pauseCanvas.activeSelf, background.material.mainTextureOffset.y);
		}
		foreach(KeyValuePair<Rect, Color> drawn in GUI.drawn) {
			shown += string.Format(" drew {0:0}x{1:0} rgba={2:0.0},{3:0.0},{4:0.0},{5:0.0}", drawn.Key.width, drawn.Key.height, drawn.Value.r, drawn.Value.g, drawn.Value.b, drawn.Value.a);
		}
		shown += string.Concat(AudioSource.played.Select(sound => " sound:" + sound));
		AudioSource.played.Clear();
		foreach(ParticleSystem system in particles.Where(system => system.emitted > 0)) {
			shown += " " + system.gameObject.name + "+" + system.emitted;
			system.emitted = 0;
		}
		return shown;
	}
}
