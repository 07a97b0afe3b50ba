/*
 * Holds two sample fields with default values, editable in the Inspector.
 */
using UnityEngine;

public class MyExampleScript : MonoBehaviour {
	public int[] intArray = {1,2,3,4,5};
    public string myString = "myString";
}
