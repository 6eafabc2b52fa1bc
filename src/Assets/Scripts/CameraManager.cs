/*
 * Awake publishes this camera as instance; ShakeScreen's coroutine swaps the last random offset,
 * within ±strength on each axis, for a new one every frame until duration ends, then removes the
 * last.
 */
using UnityEngine;
using System.Collections;

public class CameraManager : MonoBehaviour {

	public static CameraManager instance;

	void Awake () {
		instance = this;
	}

	public void ShakeScreen(float duration, float strength) {
		StartCoroutine(ShakeScreenCoroutine(duration, strength));
	}

	IEnumerator ShakeScreenCoroutine(float duration, float strength) {
		float endTime = Time.time + duration;
		float x = 0, y = 0;
		while(Time.time < endTime) {
			transform.Translate(-x, -y, 0);
			x = Random.Range(-strength, strength);
			y = Random.Range(-strength, strength);
			transform.Translate(x, y, 0);
			yield return null;
		}
		transform.Translate(-x, -y, 0);
	}
}
