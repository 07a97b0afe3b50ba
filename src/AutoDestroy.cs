/*
 * Counts DestroyTime down each frame and destroys the GameObject once it reaches zero.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {

	public float DestroyTime;

	void Update () {
	
		DestroyTime -= Time.deltaTime;

		if(DestroyTime <= 0)
		{
			Destroy(gameObject);
		}
	}
}
