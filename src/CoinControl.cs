/*
 * Drives a pickup coin. When a blade or handle enters its trigger, the coin plays effects, grows,
 * and flies to a target transform along serialized curves. It then pays its cost times the knife
 * multiplier and hands itself back to the Generator or DroneControl, depending on its type. The
 * taken flag limits each activation to one payment, and OnEnable resets that flag and the scale so
 * a reused coin starts fresh.
 */
using UnityEngine;
using System.Collections;

public class CoinControl : MonoBehaviour {

	GameManager gm;
	Generator generator;
	DroneControl droneControl;

	[SerializeField]
	CoinsType coinsType;
	[SerializeField]
	AnimationCurve moveCurve;
	[SerializeField]
	AnimationCurve scaleCurve; 
	[SerializeField]
	Transform targetMoveTransform;
	[SerializeField]
	int cost;
	[SerializeField]
	float scaleFactor;

	GameObject particlesGameObject;
	Transform thisTransform;
	float moveCurveLenght;
	float scaleCurveLenght;
	bool taken;

	void Awake () {
		gm = FindObjectOfType<GameManager> ();
		if (coinsType == CoinsType.Logs) {
			generator = FindObjectOfType<Generator> ();
		} else if (coinsType == CoinsType.Trees) {
			droneControl = FindObjectOfType<DroneControl> ();
		}
		thisTransform = transform;
		// The object needs at least two children, and the second one is the particle object.
		particlesGameObject = thisTransform.GetChild (1).gameObject;
		// Each curve's duration is the time of its last key, so each curve needs at least one key.
		moveCurveLenght = moveCurve.keys [moveCurve.length - 1].time;
		scaleCurveLenght = scaleCurve.keys [scaleCurve.length - 1].time; 
		GetComponentInChildren<Renderer> ().sortingOrder = 1;
	}

	void OnEnable () {
		taken = false;
		thisTransform.localScale = Vector3.one;
	}

	void OnDisable () {
		particlesGameObject.SetActive (false);
	}

	void OnTriggerEnter (Collider other) {
		// Later hits are ignored until the object is re-enabled and OnEnable clears the flag.
		if (taken) {
			return;
		}
		if (other.CompareTag ("Blade") || other.CompareTag ("NonHitBlade") || other.CompareTag ("Handle")) {
			taken = true;
			particlesGameObject.SetActive (true);
			SoundManager.Play ("coinUp");
			StartCoroutine (FastScale ());
			StartCoroutine (MoveToTarget ());
		}
	}

	// A taken coin flies until MoveToTarget pays it; its holder leaves it to RemoveCoin.
	public bool IsFlying () {
		return taken && gameObject.activeInHierarchy;
	}

	IEnumerator MoveToTarget () {
		float time = Time.time;
		Vector3 start = thisTransform.position;
		while (Time.time - time <= moveCurveLenght) {
			yield return null;
			thisTransform.position = Vector3.Lerp (start, targetMoveTransform.position, moveCurve.Evaluate (Time.time - time));
		}
		// Payment happens only after the full flight time has elapsed.
		gm.SetMoney (cost * gm.GetKnifeCoinsMultiplier ());
		if (coinsType == CoinsType.Logs) {
			generator.RemoveCoin (ref thisTransform);
		} else if (coinsType == CoinsType.Trees) {
			droneControl.RemoveCoin (ref thisTransform);
		}
	}

	IEnumerator FastScale () {
		float time = Time.time;
		Vector3 start = thisTransform.localScale;
		Vector3 end = start * scaleFactor;
		while (Time.time - time <= scaleCurveLenght) {
			yield return null;
			thisTransform.localScale = Vector3.Lerp (start, end, scaleCurve.Evaluate (Time.time - time));
		}

	}

}
