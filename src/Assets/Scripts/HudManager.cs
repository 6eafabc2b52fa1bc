/*
 * Draws the dash cooldown bar while no screen fade runs. A viewport-space rectangle is turned into
 * pixels once at Start, and its width is stretched by the player's cooldown fraction. When the
 * dash is ready the bar takes a fresh random colour on each OnGUI call; otherwise it is white.
 */
using UnityEngine;

public class HudManager : MonoBehaviour {

	public Texture2D dashBarContainerTexture;
	public Rect dashBarContainer;

	private GameManager gameManager;
	private PlayerController playerScript;
	
	private Color cooldownBarColor = Color.white;
	
	void Start () {
		gameManager = GameManager.instance;
		playerScript = PlayerController.instance;
		dashBarContainer = ToScreenCoords(dashBarContainer);
	}
	
	void FlashCooldownBar() {
		Color randomColor = new Color();
		randomColor.r = Random.value;
		randomColor.g = Random.value;
		randomColor.b = Random.value;
		randomColor.a = 1;
		cooldownBarColor = randomColor;
	}
	
	void OnGUI() {
		if(!gameManager.isScreenFading) {
			float percentage = playerScript.GetCooldownPercentage();
			Rect barContainerSize = dashBarContainer;
			barContainerSize.width *= percentage;
			
			if(percentage == 1) {
				FlashCooldownBar();
			}
			else {
				cooldownBarColor = Color.white;
			}

			GUI.color = cooldownBarColor;
			GUI.DrawTexture(barContainerSize, dashBarContainerTexture);
		}
	}
	
	/// <summary>
	/// Position and size are multiplied by the screen's pixel size; viewport rect (0.1, 0.05, 0.3,
	/// 0.02) on 1920x1080 becomes x 192, y 54, width 576, height 21.6.
	/// </summary>
	public Rect ToScreenCoords(Rect viewPortCoordsRect) {
		int screenWidth = Screen.width;
		int screenHeight = Screen.height;
		Rect screenCoordsRect = viewPortCoordsRect;
		screenCoordsRect.position = new Vector2(screenCoordsRect.x * screenWidth, screenCoordsRect.y * screenHeight);
		screenCoordsRect.size = new Vector2(screenCoordsRect.width * screenWidth, screenCoordsRect.height * screenHeight);
		return screenCoordsRect;
	}
}
