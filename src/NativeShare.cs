/*
 * Shares a text message that ends with the store link on Android. It builds a send intent through
 * the JNI bridge classes, wraps the intent in a chooser titled with the subject, and starts it
 * from the current Unity activity.
 */
using UnityEngine;

public class NativeShare : MonoBehaviour
{
	private string url = "https://play.google.com/store/apps/details?id=com.valtezo.brickgamepro";

	private string subject = "Share Brick Game Pro";

	public void ShareLink()
	{
		Singleton<AudioManager>.Instance.ClickButton();
		string text = "Let's play with me this Brick Game Pro: \n\n" + url;
		Share(text, subject);
	}

	private void Share(string text, string subject)
	{
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		// The Intent setters return the Intent itself, which is why each is called with an
		// AndroidJavaObject result that is then ignored.
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
		intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
		// The chooser makes the user pick the receiving app, with the subject shown as the
		// picker's title.
		AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);
		currentActivity.Call("startActivity", chooser);
	}
}
