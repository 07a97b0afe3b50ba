using UnityEngine;
using ObvaTro;

namespace ObvaTro {
	public class ScriptSample : MonoBehaviour {

		// Use this for initialization
		void Start () {
						
			// Round-trips a fixed string through AesEncryptor and logs both results for
			// comparison.
			string originalString = "I love you... ";
			string encString = AesEncryptor.Encrypt( originalString );
			Debug.Log("encText = " + encString );
			
			string decText = AesEncryptor.DecryptString(encString);
			Debug.Log("decText = " + decText );
		}
		
		// Update is called once per frame
		void Update () {
		}
	}
}
