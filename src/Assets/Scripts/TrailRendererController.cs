/*
 * Moves this object's trail onto the Game sorting layer at startup, for draw order.
 */
using UnityEngine;

public class TrailRendererController : MonoBehaviour {

	TrailRenderer trailRenderer;

	// Use this for initialization
	void Start () {
		trailRenderer = GetComponent<TrailRenderer>();
		trailRenderer.sortingLayerName = "Game";
	}
}
