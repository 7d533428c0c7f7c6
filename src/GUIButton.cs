/*
 * Turns a sprite with a 2D collider into a touch button. Each frame every button casts a ray at
 * the pointer on the GUIButton layer, and only the button whose own collider is hit reacts. A
 * press darkens the sprite, sets the shared static pressed flag and raises ButtonClicked. A
 * release restores the color and raises ButtonReleased with the button's name, which listeners
 * compare against fixed strings. Any release anywhere resets every button, and the scale eases
 * toward its target each frame.
 */
using UnityEngine;

/// <summary>
/// Acts as the base class to all GUI Buttons. Allows access to when any button is clicked
/// as well as when one is down. This class does not define any behaviors upon an GUI Button
/// being clicked. Simply listens to events and reports accordingly.
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class GUIButton : MonoBehaviour
{

    //////////////////////////////////
    #region Public Events to Subscribe to

    /// <summary>
    /// Signature of the button events, carrying the button's name.
    /// </summary>
    public delegate void GUIButtonEvent(string name);

    /// <summary>
    /// Raised when a button is pressed.
    /// </summary>
    public static event GUIButtonEvent ButtonClicked;

    /// <summary>
    /// Raised when a button is released.
    /// </summary>
    public static event GUIButtonEvent ButtonReleased;


    #endregion
    ///////////////////////////////////////


    ///////////////////////////////
    #region Protected Proeprties
	
	protected bool _buttonDown = false;

	#endregion
    //////////////////////////////////

    //////////////////////////////////
    #region Public Properties

    public static bool _guiElementClicked = false;
	
	public string buttonName;
	
	private SpriteRenderer sprite;
	private Vector3 origScale;
	private Vector3 targetScale;
    [SerializeField]
    private Color origColor;
    [SerializeField]
    private float ChangeScaleOnPress = 1;

    #endregion
    //////////////////////////////////

    //////////////////////////////////
    #region Unity Functions

    void Start ()
	{
        sprite = GetComponentInChildren<SpriteRenderer>();
        origColor = sprite.color;
		origScale = transform.localScale;
		targetScale = origScale;

        // Set the GUIButton Layer to be GUIButton
        gameObject.layer = LayerMask.NameToLayer("GUIButton");
	}

    protected virtual void OnButtonClicked(string name)
    {
        if (ButtonClicked != null)
			ButtonClicked(name);

        
    }    

    protected virtual void OnButtonReleased(string name)
    {
        if (ButtonReleased != null)
			ButtonReleased(name);
    }

   
    void MouseDown()
    { 
        SFXManager.Instance.PlayClip("buttonPress");
         // Halves each RGB channel and forces full opacity, e.g. (1, 0.8, 0.6) becomes (0.5, 0.4,
         // 0.3, 1).
         sprite.color = new Color(origColor.r * 0.5f, origColor.g * 0.5f, origColor.b * 0.5f,1);
		
		if(ButtonClicked != null)
			ButtonClicked(buttonName);
		
		_buttonDown = true;
		_guiElementClicked = true;
		
		targetScale = ChangeScaleOnPress * origScale;
    }
	
	void MouseUp()
    {
        sprite.color = origColor;
		
		// A button left without a name reports its GameObject name from its first release on.
		if(buttonName == string.Empty)
			buttonName = transform.name;
		
		if(ButtonReleased != null)
			ButtonReleased(buttonName);
		
		_buttonDown = false;
		_guiElementClicked = false;
		
		targetScale = origScale;
	}
	
    void MouseExit()
    {
        sprite.color = origColor;
    }

    void MouseNothing()
    {
		sprite.color = origColor;
        _buttonDown = false;
        _guiElementClicked = false;
        targetScale = origScale;
    }
    #endregion
    //////////////////////////////////

    //////////////////////////////////
    #region Listening/Event Callbacks

    void Update()
    {
        int GUILayerMask = LayerMask.NameToLayer("GUIButton");
        // A zero direction makes the cast test only the point under the pointer, and the mask
        // ignores colliders outside the GUIButton layer.
        RaycastHit2D raycastInfo = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 1000f, 1 << GUILayerMask);
        if (raycastInfo.collider != null && raycastInfo.collider == this.collider2D)
        {
            if (Input.GetMouseButtonDown(0))
            {
                this.MouseDown();
            }
            else if (Input.GetMouseButtonUp(0))
            {
                this.MouseUp();
            }
        }
        else
        {
            // Runs every frame the pointer is off this button, so a press dragged away loses its
            // darkening.
            this.MouseExit();
        }

        // Runs for every button on any release, after MouseUp in the same frame, so the shared
        // _guiElementClicked flag and the press scale are cleared everywhere.
        if (Input.GetMouseButtonUp(0)) { MouseNothing(); }

		// Covers 5 × deltaTime of the remaining distance each frame, about 8% at 60 fps, then
		// snaps once within 0.01.
		if( (transform.localScale - targetScale).magnitude > 0.01f )
			transform.localScale = Vector3.Lerp(transform.localScale,targetScale,Time.deltaTime * 5);
		else
			transform.localScale = targetScale;
		
    }

    /// <summary>
    /// Returns the first active button whose buttonName matches, or null; it searches the whole
    /// scene on every call.
    /// </summary>
    public static GUIButton FindButton(string name)
    {
        GUIButton[] buttons = GameObject.FindObjectsOfType<GUIButton>();
		
		foreach(GUIButton b in buttons)
		{
			if(b.buttonName == name)
				return b;
		}
		
		return null;
    }

    #endregion
    //////////////////////////////////
}
