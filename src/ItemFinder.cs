/*
 * Points an eye gauge toward the active collectible. Each frame, `Update` measures the horizontal
 * gap from the player, slides the eyeball toward a clamped offset and narrows it the further it
 * sits from centre. Within 100 units it enlarges the eyeball, shows sparkles and plays a sound
 * once. `DynamicTextRoutine` shows a fading direction-and-distance label for three seconds,
 * started on approach or when the "itemfinder" button is clicked. `Start` caches the label's reset
 * values.
 */
using UnityEngine;
using System.Collections;

public class ItemFinder : MonoBehaviour 
{
	[SerializeField]
	private SpriteRenderer eye;
	[SerializeField]
	private SpriteRenderer eyeball;
	[SerializeField]
	private GameObject sparkles;
	[SerializeField]
	private TextMesh distanceText;
	
	[SerializeField]
	private Color goodColor;
	[SerializeField]
	private Color badColor;
	[SerializeField]
	private GameObject gridLine;
	
	/// <summary>
	/// `Update` and `HandleButtonClicked` return early while this is null. `DynamicTextRoutine`
	/// reads it without a check, so `Update` stops that routine whenever it clears this field.
	/// </summary>
	private Collectible collectible;
	
	private Vector3 resetTextScale;
	private Vector3 resetTextPos;
	/// <summary>
	/// True while the gap is within plus or minus 100 units. The first frame it becomes true is
	/// detected by the sparkles still being inactive.
	/// </summary>
	private bool powerupnear;
	
	Vector3 pos;
	Vector3 scaleEye;
	
	[SerializeField]
	private Color colorActive;
	[SerializeField]
	private Color colorInactive;
	
	private Color targetColor;
	
	// Use this for initialization
	void Start () 
	{
		pos = eyeball.transform.localPosition;
		distanceText.gameObject.SetActive(false);
		resetTextScale = distanceText.transform.localScale;
		resetTextPos = distanceText.transform.localPosition;
		gridLine.SetActive(false);
		// Stays null, and Update idle, once the collectible has hidden itself with nothing left to find.
		GameObject found = GameObject.FindGameObjectWithTag("Collectible");
		collectible = (found == null) ? null : found.GetComponentInChildren<Collectible>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// After the last pickup the collectible has nothing active: rest as Start does, hint gone.
		if(null != collectible && null == collectible.activeObject)
		{
			collectible = null;
			StopCoroutine("DynamicTextRoutine");
			distanceText.gameObject.SetActive(false);
			gridLine.SetActive(false);
			eyeball.color = colorInactive;
			sparkles.gameObject.SetActive(false);
		}
		if(null == collectible)
			return;
		
		float distance = collectible.GetActiveObjectX() - Player.Instance.transform.position.x;
		if(distance <= 100 && distance >=-100f)
		{
			powerupnear = true;
		}
		else
		{
			powerupnear = false;
		}
		// The gap is clamped to [-100, 100] and halved into the eyeball's x range [-0.5, 0.5]. For
		// example, a gap of 40 gives 0.2, and a gap of -250 clamps to -100, giving -0.5.
		distance = distance > 100?100:distance;
		distance = distance < -100f ?  -100f : distance;
		pos.x = distance/200;
		// A lerp factor of `deltaTime * 5` makes the eyeball drift over several frames instead of
		// snapping to the target.
		eyeball.transform.localPosition = Vector3.Lerp(eyeball.transform.localPosition, pos, Time.deltaTime * 5f);
		scaleEye = Vector3.one;
		// The width shrinks as the eyeball moves off centre: at x = 0.5 the x scale is 0.5.
		scaleEye.x = 1 - Mathf.Abs(eyeball.transform.localPosition.x);
		
		if(powerupnear)
		{
			scaleEye *= 1.15f;
			// Sparkles being off marks entry into range, so the sound plays once per approach. The
			// label is also restarted rather than duplicated.
			if(false == sparkles.gameObject.activeSelf)
			{
				SFXManager.Instance.PlayClip("powerUpActivated");
				sparkles.gameObject.SetActive(true);
				StopCoroutine("DynamicTextRoutine");
				StartCoroutine("DynamicTextRoutine");
			}
		}
		else
		{
			if(true == sparkles.gameObject.activeSelf)
			{
				sparkles.gameObject.SetActive(false);
			}
		}
		eyeball.transform.localScale = Vector3.Lerp(eyeball.transform.localScale, scaleEye, Time.deltaTime * 20f);
	}
	
	IEnumerator DynamicTextRoutine()
	{
		TextMesh text = distanceText;
		float startTime = Time.time;
		float duration = 3f;
		
		eyeball.color = colorActive;
		Vector3 scale = resetTextScale;
		Color col = text.color;
		// This first label is overwritten on the first pass of the loop below.
		int dist = (int)Mathf.Abs(collectible.GetActiveObjectX() - Player.Instance.transform.position.x);
		string textString = dist + "m";
		// A positive eyeball x means the collectible has a larger x than the player, which is
		// reported as East.
		textString += (eyeball.transform.localPosition.x > 0)? "Go East" : "Go West";
		text.text = textString;
		
		Vector3 startScale = scale;
		Vector3 pos = resetTextPos;
		Color startCol = col;
		
		text.gameObject.SetActive(true);
		gridLine.SetActive(true);
		
		while( Time.time - startTime < duration)
		{
			// `ease` rises from 0 toward 1 over the three-second duration.
			float ease = Easing.ExpoEaseOut(Time.time - startTime, 0f, 1f, duration);
			// The label tracks the eyeball sideways, magnified tenfold.
			pos.x = eyeball.transform.localPosition.x*10;
			distanceText.transform.localPosition = pos;
			dist = (int)Mathf.Abs(collectible.GetActiveObjectX() - Player.Instance.transform.position.x);
			col.a = 1-ease;
			// Within 100 units the label shows the direction and distance in `goodColor`. Further
			// away it shows only the direction, in `badColor`.
			if(dist <= 100)
			{
				textString = dist + "m";
				textString = ((eyeball.transform.localPosition.x > 0)? "Go East " : "Go West ") + textString;
				text.text = textString;
				text.color = goodColor;
			}
			else
			{
				textString = ((eyeball.transform.localPosition.x > 0)? "Go East " : "Go West ");
				text.text = textString;
				text.color = badColor;
			}
			yield return new WaitForEndOfFrame();
		}

		// Restores the hidden label, its scale and colour, the grid line and the inactive eyeball
		// colour.
		text.gameObject.SetActive(false);
		text.transform.localScale = startScale;
		text.color = startCol;
		gridLine.SetActive(false);
		eyeball.color = colorInactive;
		yield return new WaitForEndOfFrame();
	}
	
	void OnEnable()
	{
		GUIButton.ButtonClicked += HandleButtonClicked;
	}
	
	void HandleButtonClicked (string name)
	{
		// Other buttons are ignored. The routine is not started without a collectible because it
		// reads one unchecked.
		if(name != "itemfinder" || null == collectible)
			return;
		
		// Stopping first means a repeated click restarts the three-second timer instead of running
		// two routines that both write the label.
		StopCoroutine("DynamicTextRoutine");
		StartCoroutine("DynamicTextRoutine");
	}
	
	void OnDisable()
	{
		GUIButton.ButtonClicked -= HandleButtonClicked;
	}
}
