/*
 * Wraps left mouse button presses and releases as touches, reporting none while a GUI element
 * holds the click, and keeps its own buttonClicked flag in step with GUIButton click and release
 * events.
 */
using UnityEngine;

public class TouchInput : MonoBehaviour 
{
	private static TouchInput _instance = null;
	public static TouchInput Instance
	{
		get 
		{
            if (null == _instance)
            {
				// Found by the scene object name "TouchInput" on first access, then cached.
				_instance = GameObject.Find("TouchInput").GetComponent<TouchInput>();
			}
			return _instance;
		}
	}
	
	[SerializeField]
	bool buttonClicked = false;	// used for GUI buttons

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void OnEnable()
	{
		GUIButton.ButtonClicked 	+= HandleButtonClicked;
		GUIButton.ButtonReleased 	+= HandleButtonReleased;
	}
	
	void OnDisable()
	{
		// Unsubscribing here drops the static events' references to a disabled component.
		GUIButton.ButtonClicked 	-= HandleButtonClicked;
		GUIButton.ButtonReleased 	-= HandleButtonReleased;
	}

	void HandleButtonReleased (string name)
	{
		buttonClicked = false;
	}

	void HandleButtonClicked (string name)
	{
		buttonClicked = true;
	}

	public static bool TouchBegan()
	{
		if(GUIButton._guiElementClicked)
		{
			return false;
		}
		return Input.GetMouseButtonDown(0);
	}
	public static bool TouchEnded()
	{
		if(GUIButton._guiElementClicked)
		{
			return false;
		}
		return Input.GetMouseButtonUp(0);
	}
	

}
