/*
 * Owns the scene-wide fade of a black overlay, the main theme's volume and the screen shake, which
 * it passes on to the camera manager. Awake builds a 2x2 black texture and publishes the static
 * instance, and Start begins a fade-in. Each fade is a coroutine that steps alpha or volume by
 * fadeSpeed per frame, guarded by isScreenFading and isMusicFading. OnGUI draws the overlay only
 * while isScreenFading is set, and other scripts read that flag to hold back play and the HUD.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {

	public static GameManager instance;
	
	public float soundMax;
	
	private CameraManager cameraManager;
	
	private Texture2D fader;
	private Rect faderRect;
	private float faderAlpha = 1;
	[HideInInspector] public bool isScreenFading = true;
	public float fadeSpeed = 0.1f;
	private bool isMusicFading = true;
	private AudioSource mainTheme;
	private float themeVolume;
	
	private bool endGame = false;
	
	void Awake () {
		Color[] colors = { Color.black, Color.black, Color.black, Color.black };
		instance = this;
		useGUILayout = false;
		fader = new Texture2D(2, 2);
		fader.SetPixels(colors);
		fader.Apply(false);
		faderRect = new Rect(0, 0, Screen.width, Screen.height);
	}
	
	void Start () {
		cameraManager = CameraManager.instance;
		mainTheme = GetComponent<AudioSource>();
		FadeIn();
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.I)) {
			FadeIn();
		}
		else if(Input.GetKeyDown(KeyCode.O)) {
			FadeOut(false);
		}
		
		if(Input.GetKeyDown(KeyCode.T)) {
			ShakeScreen(0.5f, 0.1f);
		}
		
		if(Input.GetKey(KeyCode.Escape)) {
			Application.Quit();
		}
	}
	
	void ScreenFadeIn() {
		// Starts when idle, or when still flagged as fading at full black, which is the state the
		// fields begin in, so the opening fade runs; with fadeSpeed 0.1 the alpha reaches 0 in ten
		// frames.
		if(!isScreenFading || isScreenFading && faderAlpha == 1) {
			StartCoroutine(ScreenFadeInCoroutine());
		}
	}
	
	void MusicFadeIn() {
		if(!isMusicFading || isMusicFading && themeVolume == 0) {
			StartCoroutine(MusicFadeInCoroutine());
		}
	}
	
	IEnumerator ScreenFadeInCoroutine() {
		faderAlpha = 1;
		isScreenFading = true;
		while(faderAlpha > 0) {
			faderAlpha = Mathf.Clamp(faderAlpha - fadeSpeed, 0, 1);
			yield return null;
		}
		isScreenFading = false;
	}
	
	IEnumerator MusicFadeInCoroutine() {
		themeVolume = 0;
		isMusicFading = true;
		// Volume climbs by fadeSpeed each frame up to soundMax; with soundMax 0.5 and fadeSpeed
		// 0.1 that takes five frames.
		while(themeVolume < soundMax) {
			themeVolume = Mathf.Clamp(themeVolume + fadeSpeed, 0, soundMax);
			mainTheme.volume = themeVolume;
			yield return null;
		}
		isMusicFading = false;
	}
	
	void ScreenFadeOut() {
		if(!isScreenFading) {
			StartCoroutine(ScreenFadeOutCoroutine());
		}
	}
	
	void MusicFadeOut() {
		if(!isMusicFading) {
			StartCoroutine(MusicFadeOutCoroutine());
		}
	}
	
	IEnumerator ScreenFadeOutCoroutine() {
		faderAlpha = 0;
		isScreenFading = true;
		while(faderAlpha < 1) {
			faderAlpha = Mathf.Clamp(faderAlpha + fadeSpeed, 0, 1);
			yield return null;
		}
		// isScreenFading stays set after a fade-out, so the black overlay keeps drawing; when
		// FadeOut was called with true, level 2 loads once the screen is fully black.
		if(endGame) {
			Application.LoadLevel(2);
		}
	}
	
	IEnumerator MusicFadeOutCoroutine() {
		themeVolume = 1;
		isMusicFading = true;
		while(themeVolume > 0) {
			themeVolume = Mathf.Clamp(themeVolume - fadeSpeed, 0, 1);
			mainTheme.volume = themeVolume;
			yield return null;
		}
		isMusicFading = false;
	}
	
	void FadeIn() {
		ScreenFadeIn();
		MusicFadeIn();
	}
	
	public void FadeOut(bool finished = false) {
		endGame = finished;
		ScreenFadeOut();
		MusicFadeOut();
	}
	
	public void ShakeScreen(float duration, float strength) {
		cameraManager.ShakeScreen(duration, strength);
	}
	
	void OnGUI() {
		if(isScreenFading) {
			Color color = Color.white;
			color.a = faderAlpha;
			GUI.color = color;
			GUI.DrawTexture(faderRect, fader);
		}
	}
}
