using UnityEngine;

public class BGMManager : MonoBehaviour {
	
	private static BGMManager _instance;
	public static BGMManager Instance {
		get {
			if (_instance == null) {
				_instance = GameObject.Find("AudioManager").GetComponent<BGMManager>();
			}
			return _instance;
		}
	}
	
	[SerializeField]
	private AudioSource source;
	[SerializeField]
	private AudioClip DOTAclip;
	
	/// <summary>
	/// With music turned off the source is stopped, but the DOTA clip still starts when enabled.
	/// </summary>
	void OnEnable() {
		if (!IsOn()) {
			source.Stop();
		}
		if (GameManager.Instance.enableDOTA && DOTAclip != null) {
			source.clip = DOTAclip;
			source.Play();
		}
	}
	
	public static bool IsOn() {
		// Music counts as on when no setting has been saved.
		return PlayerPrefs.GetString("BGM", "ON") == "ON";
	}
	
	public void SetOn(bool value) {
		string str = value ? "ON" : "OFF";
		PlayerPrefs.SetString("BGM", str);
		// Turning off a playing source mutes it instead of stopping it, so turning on resumes
		// without restarting; a stopped source stays stopped when turned off.
		if (source.isPlaying) {
			source.volume = value ? 1 : 0;
		} else if (value) {
			source.volume = 1;
			source.Play();
		}
	}
}
