/*
 * Shows "Day N" from GameManager's day count, or a fixed title in DOTA mode. Over three seconds it
 * fades out while growing to 1.75 times its scale, then deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class DayCounter : MonoBehaviour {

	TextMesh dayText;

	// Use this for initialization
	void Start () {
		dayText = GetComponent<TextMesh>();
		dayText.text = "Day " + GameManager.Instance.dayCount;


		if (GameManager.Instance.enableDOTA) {
			dayText.text = "Day of the Aquarius";
		}
		
		StartCoroutine("ShowDayRoutine");
	}

	IEnumerator ShowDayRoutine() {

		float startTime = Time.time;
		float duration = 3;

		Vector3 scale = transform.localScale;
		Color col = dayText.color;

		while (Time.time - startTime < duration) {
			float ease = Easing.QuadEaseIn((Time.time - startTime), 0, 1, duration);

			col.a = 1 - ease;
			dayText.color = col;

			transform.localScale = scale * (1 + 0.75f * ease);

			yield return new WaitForEndOfFrame();
		}

		gameObject.SetActive(false);
	}

}
