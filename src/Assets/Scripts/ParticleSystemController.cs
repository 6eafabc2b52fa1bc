/*
 * Puts this object's particles on the Game sorting layer, behind higher orders.
 */
using UnityEngine;

public class ParticleSystemController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		particleSystem.renderer.sortingLayerName = "Game";
		particleSystem.renderer.sortingOrder = -2;
	}
}
