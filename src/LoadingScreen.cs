using UnityEngine;
using System.Collections;

/// <summary>
/// Single loading screen kept across scene loads; it draws a pulsing loader over the background
/// until the scene finishes loading.
/// </summary>
public class LoadingScreen : MonoBehaviour {
    static LoadingScreen instance;
    static public LoadingScreen loadingScreen {
        get {
            if (instance == null)
            {
                // Created on first use from any LoadingScreen in the scene and then kept across
                // loads.
                instance = GameObject.FindObjectOfType<LoadingScreen>();
                DontDestroyOnLoad(instance);
            }
                return instance;
        }
    }

    private AsyncOperation async;
    private Rect loaderRect;
	public Texture backgroundImage, loaderImage;
	public float pulseTime = 1f;
	public float pulsePct = 10f;
	public float loaderImgBasePct = 10f;

	void Awake ()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad (instance);
		}
		else if (this != instance)
			Destroy (this);
	}

	/// <summary>
	/// Draws the background and the loader while a level loads.
	/// </summary>
	void OnGUI ()
	{
		if (async == null || async.isDone)
			return;
		GUI.depth = 0;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), backgroundImage, ScaleMode.ScaleAndCrop);
		GUI.DrawTexture(loaderRect, loaderImage, ScaleMode.ScaleAndCrop, true);
	}

	/// <summary>
	/// Starts loading the scene and pulses the loader that OnGUI draws; each pass sizes it for one
	/// frame, then waits for the end of frame.
	/// </summary>
	public IEnumerator LoadingScreenLevelStart (string sceneName)
	{
		async = Application.LoadLevelAsync (sceneName);
		float time = Time.time;
		float pulse = 0;
		bool increase = true;
		while (!async.isDone)
		{
			if (pulse >= pulsePct)
			{
				increase = false;
				// Setting time just before now makes the next step's progress a little above zero,
				// so it leaves the end it just reached.
				time = Time.time-0.0001f;
			}
			else if (pulse <= 0)
			{
				increase = true;
				time = Time.time-0.0001f;
			}
			// Lerp clamps progress to 0-1, so one grow or shrink takes pulseTime seconds; with pulsePct
			// 10 the loader swings from 10% to 20% of the screen.
			float progress = (Time.time-time)/pulseTime;
			if (increase)
				pulse = Vector2.Lerp(new Vector2(0,0), new Vector2(pulsePct,0), progress).x;
			else pulse = Vector2.Lerp(new Vector2(pulsePct,0), new Vector2(0,0), progress).x;

			Vector2 pixel1Pct = new Vector2 (Screen.width / 100, Screen.height / 100);
			Vector2 loaderRectSize = new Vector2(pixel1Pct.x*loaderImgBasePct + pulse*pixel1Pct.x, pixel1Pct.y*loaderImgBasePct+pulse*pixel1Pct.y);

			loaderRect = new Rect(Screen.width/2-loaderRectSize.x/2, Screen.height/2-loaderRectSize.y/2, loaderRectSize.x, loaderRectSize.y);

			yield return new WaitForEndOfFrame();
		}
		async = null;
	}
}
