using UnityEngine;

public class GeneralSharingiOSBridge
{
		#if UNITY_IPHONE && !UNITY_EDITOR
		[System.Runtime.InteropServices.DllImport("__Internal")]
		extern static public void _SocialSharingGeneralShareIOS(string text, string closetext, string imagepath = "", string urlstring = "");
		#else
		static public void _SocialSharingGeneralShareIOS(string text, string closetext, string imagepath = "", string urlstring = "")
		{
		}
		#endif
}
