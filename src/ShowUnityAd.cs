/*
 * Plays Unity Ads videos and reports each outcome to a callback as a number: 1 finished, 2
 * skipped, 0 when the zone isn't ready. A finished rewarded video with type 0 adds 50 fuel and 5
 * bullets, clears endGame and closes the tutorial. A zone that isn't ready shows a Russian or
 * English toast on device, or a log in the editor.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class ShowUnityAd : MonoBehaviour {

	public void alertButtonYes()
	{
		WatchVideo();
	}

	public void alertButtonNo()
	{
	}

	private int _videoType;
	public void WatchVideo(int type = 0)
	{
		_videoType = type;
		// The callback reads the _videoType field, so a later WatchVideo call made before this
		// result arrives changes which reward applies.
		showAd((result)=>{
			switch (result) {
			case 1:
				if(_videoType==0)
				{
					MainController.allFuel+=50;
					MainController.bulletCount+=5;
					MainController.endGame=false;
					ScreenController.countShowAd++;
					FindObjectOfType<TutorialController>().closeTutor();
				}

				break;
			case 0:
				
				if (Application.systemLanguage.ToString().Equals("Russian"))
				{
					if(Application.isEditor)
					{
						Debug.Log ("Unity AD Load failed");
					}
					else
					{
					GetComponent<AndroidExtras>().showToast("Не удалось загрузить видео. Проверьте соединение с интернетом");
							
					}
				}
				else
				{
					if(Application.isEditor)
					{
						Debug.Log ("Unity AD Failed");
					}
					else
					{
						GetComponent<AndroidExtras>().showToast("Failed to load the video. Check internet connection");
					}
				}

				break;
			default:
				break;
			}
		});


	}

	public string unityAdId;
	public string unityAdIosId;
	public bool isDebug;
	private void Awake () {
		if (Advertisement.isSupported) {
			// The second argument is the SDK's test-mode flag; only the Android ID is used here.
			Advertisement.Initialize (unityAdId, isDebug);
		} else {
			Debug.Log ("Platform not supported");
		}
		DontDestroyOnLoad (gameObject);
	}

	public void WatchSkipableVideo()
	{
		// The empty callback ignores every result, so no reward is given.
		showAd((a)=>{}, "defaultZone");
	}
	public delegate void UnityAdsCallback<in T>(T value);
	public static void showAd(UnityAdsCallback<int> onVideoPlayed,string zone="rewardedVideoZone")
	{
		var options = new ShowOptions {
			resultCallback = result => {
				switch(result) {
				case ShowResult.Finished:
					onVideoPlayed(1);
					break;
				case ShowResult.Skipped:
					onVideoPlayed(2);
					break;
				// A failed playback invokes no callback, so callers never receive 0 for it.
				case ShowResult.Failed:
					break;
				}
			}
		};
		if(Advertisement.IsReady(zone))
		{
			Advertisement.Show(zone, options);
		}
		else
			onVideoPlayed(0);
	}

}
