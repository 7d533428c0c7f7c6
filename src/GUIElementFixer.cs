/*
 * Adapts a layout built for 16:9 to the current screen using the factor current aspect ratio ÷
 * 16:9. The fixing methods multiply x positions and scales by that factor, for the serialized
 * list, a single object or every object tagged GUI. FixCameraSize divides camera sizes by the
 * factor instead. The factor is reapplied on every call, so running a method twice on the same
 * objects compounds it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// To help simplify modification to configurations among multiple platform environments,
/// this assumes that all objects are setup in 16:9 aspect ratio. As such it will attempt
/// to fix all the scales and positions of elements based off of the current screen. More
/// inherited functionality can be provided to alter these captured elements if need be.
/// </summary>
public class GUIElementFixer : MonoBehaviour 
{
    #region Public Events

    public delegate void GUIElementFixerEvents();

    /// <summary>
    /// To be used when the GUI has completed any fixes and the HUD is available.
    /// </summary>
    public static event GUIElementFixerEvents evGUIElementFixer;

    #endregion

    #region Private Variables

    [SerializeField]
    private List<GameObject> guiList;

    [SerializeField]
    private float defaultCameraSize = 6.34f;
    #endregion

    #region Public Functions

    public void FixInvisible()
    {
        float ratioNeeded = 16.0f / 9.0f;
        float currentRatio = (float)Screen.width / (float)Screen.height;
        // Example: a 4:3 screen gives 1.333 ÷ 1.778 = 0.75, so an element at x = 4 moves to x = 3
        // and shrinks to three quarters; 16:9 gives 1 and changes nothing.
        float xScaleDelta = currentRatio / ratioNeeded;

        Vector3 pos = Vector3.zero;

        foreach (GameObject g in guiList)
        {
            // Objects without a renderer keep their position and scale.
            if (g.renderer == null)
            {                
                continue;
            }

            pos = g.transform.localPosition;
            pos.x *= xScaleDelta;
            g.transform.localPosition = pos;
            // All axes are scaled, so shapes keep their proportions while the x spacing follows
            // the screen width.
            g.transform.localScale *= xScaleDelta;
        }

    }

    public static void Fix(GameObject gui)
    {
        float ratioNeeded = 16.0f / 9.0f;
        float currentRatio = (float)Screen.width / (float)Screen.height;
        float xScaleDelta = currentRatio / ratioNeeded;

        Vector3 pos = Vector3.zero;

        pos = gui.transform.localPosition;
        pos.x *= xScaleDelta;
        gui.transform.localPosition = pos;
        gui.transform.localScale *= xScaleDelta;

    }

    public static void FixCameraSize(float defaultSize)
    {
        float ratioNeeded = 16.0f / 9.0f;
        float currentRatio = (float)Screen.width / (float)Screen.height;
        float xScaleDelta = currentRatio / ratioNeeded;

        // In the 4:3 example the size grows from 6.34 to about 8.45, and 8.45 × 2 × 1.333 ≈ 22.5
        // matches the 16:9 width of 6.34 × 2 × 1.778.
        Camera.main.orthographicSize = defaultSize / xScaleDelta;

        // Only an object named BGCamera gets its field of view divided by the same factor.
        GameObject g = GameObject.Find("BGCamera");
        if (g != null)
        {
            g.GetComponent<Camera>().fieldOfView /= xScaleDelta;
        }
    }

    #endregion

    #region Private Functions

    static void Fix()
    {
        float ratioNeeded = 16.0f / 9.0f;
        float currentRatio = (float)Screen.width / (float)Screen.height;        
        float xScaleDelta = currentRatio / ratioNeeded;

        GameObject[] guis = GameObject.FindGameObjectsWithTag("GUI");
        Vector3 pos = Vector3.zero;        

        foreach (GameObject g in guis)
        {
            if (g.renderer == null)            
                continue;            

            pos = g.transform.localPosition;
            pos.x *= xScaleDelta;
            g.transform.localPosition = pos;
            g.transform.localScale *= xScaleDelta;
        }
    }
	#endregion
	#region Listening/Event Callbacks
	
	void Update()
	{
		
	}
	#endregion
	#region Overriding Functions
	void OnEnable()
	{
		
	}
	
	void OnDisable()
	{
		
	}
	#endregion
}
