/*
 * Plays named sound effects from a pool of AudioSource components on this object, but only while
 * the saved SFX setting is ON. Both public methods look the name up in audioList and pass the
 * entry to a helper that picks a source. Unknown names play nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class AudioListObject	
{
	public string name;
	public AudioClip clip;
	public float pitch = 1.0f;
	public float volume = 1.0f;
}

public class SFXManager : MonoBehaviour 
{
	public List<AudioListObject> audioList;
    private static SFXManager _instance;
    public AudioSource[] sources; 
    
	
	public static SFXManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = GameObject.Find("AudioManager").GetComponent<SFXManager>();
			}
			
			return _instance;
		}
	}
	
	void OnEnable()
	{
		// Collects every AudioSource on this object, and both playback helpers pick from this
		// array.
		sources = GetComponents<AudioSource>();
	}
	
	public void PlayClip(string clipName)
	{
		if(!IsOn())
		{
			return;
		}
		
		AudioListObject obj = audioList.Find(delegate(AudioListObject item) {
            return item.name == clipName;
        });  
		if(obj != null)
		{			
			PlaySFX(obj);
		}
	}
	
	public void PlayClipWithPitch(string clipName, float pitch)
	{	
		if(!IsOn())
		{
			return;
		}
		
		AudioListObject obj = audioList.Find(delegate(AudioListObject item) {
            return item.name == clipName;
        });  
		if(obj != null)
		{			
			PlaySFXWithPitch(obj, pitch);
		}
	}
	
	
	void PlaySFX(AudioListObject obj)
    {
		foreach(AudioSource src in sources)
		{
			// Uses the first idle source or the first one already holding this clip, so a repeated
			// clip restarts there. When every source plays another clip, source 0 is taken over.
			if(!src.isPlaying || src.clip == obj.clip)
			{
				src.clip = obj.clip;
				src.pitch = obj.pitch;
				src.volume = obj.volume;
				
				src.Play();
				return;
			}	
		}
		
		sources[0].clip = obj.clip;
		sources[0].pitch = obj.pitch;
		sources[0].volume = obj.volume;
		sources[0].Play();
    }
    
	
	void PlaySFXWithPitch(AudioListObject obj, float pitch)
    {
		foreach(AudioSource src in sources)
		{
			if(!src.isPlaying || src.clip == obj.clip)
			{
				src.clip = obj.clip;
				src.pitch = pitch;
				src.volume = obj.volume;

				src.Play();
				return;
			}	
		}
		
		sources[0].clip = obj.clip;
		sources[0].pitch = pitch;
		sources[0].volume = obj.volume;
		sources[0].Play();
    }
    
    public static bool IsOn()
	{
		// A missing key counts as ON.
		return (PlayerPrefs.GetString("SFX", "ON") == "ON");
	}
	
	public static void SetOn(bool value)
	{
		string finalVal = value ? "ON" : "OFF";
		PlayerPrefs.SetString("SFX", finalVal);
	}
}
