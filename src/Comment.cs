/*
 * Holds a note for the inspector, and the component removes itself when first enabled.
 */
using UnityEngine;

public class Comment : MonoBehaviour
{
	[Multiline]
	public string Body;

	void OnEnable ()
	{
		Destroy(this);
	}
}
