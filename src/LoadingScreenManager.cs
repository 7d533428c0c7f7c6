/*
 * Starts an asynchronous scene load and shows its progress as an eased fill on a jar material,
 * while ten letters bob in a travelling wave and one random hint is shown. Once the load reaches
 * its held point, the jar is nearly full and a minimum time has passed, Update starts a fade to
 * the manager's colour. Only after that fade does the loaded scene activate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadingScreenManager : MonoBehaviour
{
	AsyncOperation loadOperation;
	float progress;
	bool finished;
	
	[SerializeField]
	Transform loadingText;

	public List<Transform> letters;

	[SerializeField]
	Material loadJar;

	[SerializeField]
	List<string> hints;

	[SerializeField]
	TextMesh hintsText;
	
	Vector3 pos = Vector3.zero;
	
	[SerializeField]
	SpriteRenderer whiteScreen;
	
	float jarVal;
	
	[SerializeField]
	float loadingStartTime = -1f;
	
	[SerializeField]
	float minimumLoadTime = 2f;
	
	bool startActivating = false;
	
	void Awake()
	{
		
	}

	void Start()
	{
		GUIElementFixer.FixCameraSize(6f);
		
		// load runs up to its first yield inside this call, so loadOperation is assigned before the
		// first Update reads it.
		StartCoroutine(load());
		
		loadJar.SetFloat("_Fill", 0f);
		
		// Takes the first ten children of loadingText, so that object needs at least ten.
		for(int i = 0; i < 10; i++)
			letters.Add(loadingText.GetChild(i));
		
		hintsText.text = hints[Random.Range(0, hints.Count)];
		
		loadingStartTime = Time.time;
	}
	
	IEnumerator load()
	{
		if(GameObject.Find("GameManager") == null)
		{
			loadOperation = Application.LoadLevelAsync("GameScene");
		}
		else
		{
			loadOperation = Application.LoadLevelAsync(GameManager.Instance.NextLevel);
		}
		
		// With activation held back, progress stops at 0.9 until allowSceneActivation is set,
		// which is why Update tests against 0.9 and not 1.
		if(Application.HasProLicense())
			loadOperation.allowSceneActivation = false;
		
		yield return loadOperation;
	}
	
	void Update()
	{
		// Each frame closes deltaTime * 5 of the remaining gap; at 60 fps that is about 8%, so the
		// fill trails the real progress smoothly.
		jarVal = Mathf.Lerp(jarVal, loadOperation.progress, Time.deltaTime * 5f);
		
		loadJar.SetFloat("_Fill", jarVal);
		
		if(loadOperation.progress >= 0.9f && !finished && jarVal >= 0.89f && Time.time - loadingStartTime > minimumLoadTime)
		{
			StartCoroutine("StartActivation");
		}
		
		for(int i = 0; i < letters.Count; i++)
		{
			pos = letters[i].localPosition;
			// A one-second wave of height 0.1; letter i lags by i/5 s, so letter 5 is a full cycle
			// behind letter 0 and moves with it.
			pos.y = 0.1f * Mathf.Sin((2f * Mathf.PI) * (Time.time + i / 5f));
			letters[i].localPosition = pos;
		}
	}
	
	IEnumerator StartActivation()
	{
		// Update starts this every frame once its condition holds; this flag lets only the first
		// run fade and activate.
		if(startActivating)
			yield break;
		
		startActivating = true;
		
		float startTime = Time.time;
		float duration = GameManager.Instance.transitionFadeOutTime;
		
		Color c = GameManager.Instance.fadeToColor;
		
		while(Time.time - startTime < duration)
		{
			float ease = Easing.ExpoEaseIn(Time.time - startTime, 0f, 1f, duration);
			
			c.a = ease;

			whiteScreen.color = c;	
			
			yield return new WaitForEndOfFrame();
		}

		c.a = 1f;
		whiteScreen.color = c;	
		yield return new WaitForEndOfFrame();
	
		// Set only after the alpha is forced to 1, so the new scene appears behind a fully covered
		// screen.
		loadOperation.allowSceneActivation = true;
	}
}
