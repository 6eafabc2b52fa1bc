using UnityEngine;

public class BackgroundScroller : MonoBehaviour {

	public float speed;
	public static BackgroundScroller current;
	float pos;

	// Use this for initialization
	void Start () {
		current = this;
	}
	
	// Update is called once per frame
	void Update () {
		// Speed is subtracted once per frame and is not scaled by Time.deltaTime.
		pos -= speed;

		if(pos > 1f) {
			pos -= 1;
		}

		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, pos);
	}
}
