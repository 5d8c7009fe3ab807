/*
 * Shows a floating signed number: InitLable writes the value and colours it, places it, tweens it
 * 100 units up over 1.5 s, and fades its alpha from 1 to 0.2 starting after 1 s. Update destroys
 * the object once its 3.5 s life runs out.
 */
using UnityEngine;

public class LabelAniScript : MonoBehaviour {
	private float fLifeTime = 3.5f;

	void Start () {
	}

	public void InitLable(float digit, Vector3 V3Pos) {
		// Zero takes the else branch, so it shows "0" in red with no sign. Negative values already
		// carry their own minus.
		if (digit > 0) {
			gameObject.GetComponentInChildren<UILabel>().text = "+" + digit;
			gameObject.GetComponentInChildren<UILabel>().color = new Color(0.2f, 1.0f, 0.2f);
		} else {
			gameObject.GetComponentInChildren<UILabel>().text = "" + digit;
			gameObject.GetComponentInChildren<UILabel>().color = new Color(1.0f, 0.2f, 0.2f);
		}
		transform.localPosition = V3Pos;
		
		TweenPosition tp = gameObject.GetComponent<TweenPosition>();
		tp.ResetToBeginning();
		tp.delay = 0f;
		tp.duration = 1.5f;
		tp.method = UITweener.Method.EaseOut;
		tp.style = UITweener.Style.Once;
		tp.from = V3Pos;
		tp.to = new Vector3(V3Pos.x, V3Pos.y + 100f, V3Pos.z);
		tp.Play(true);
		
		TweenAlpha ta = gameObject.GetComponent<TweenAlpha>();
		ta.ResetToBeginning();
		ta.delay = 1f;
		ta.duration = 2f;
		ta.method = UITweener.Method.Linear;
		ta.style = UITweener.Style.Once;
		ta.from = 1;
		ta.to = 0.2f;
		ta.Play(true);
	}

	void Update () {
		fLifeTime -= Time.deltaTime;
		if (fLifeTime <= 0.0f) {
			if (gameObject) { Destroy(gameObject); }
		}
	}
}
