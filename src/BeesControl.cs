/*
 * Runs an object that falls once when hit and only becomes ready again after a 30-second cooldown.
 * The cooldown is measured against a timestamp kept in the GameManager's player data, so it holds
 * across re-enables.
 */
using UnityEngine;
using System;
using Scripts.Utilities;

public class BeesControl : MonoBehaviour {

	GameManager gameManager;
	Animator anim;
	BoxCollider box;

	[SerializeField]
	Transform particles;

	TimeSpan beesFallSpan = new TimeSpan (0, 0, 30);
	bool isFall;

	void Awake () {
		gameManager = FindObjectOfType<GameManager> ();
		anim = GetComponent<Animator> ();
		box = GetComponent<BoxCollider> ();
		isFall = false;
	}

	void BeginFall () {
		isFall = true;
		anim.SetTrigger ("fall");
		SoundManager.Play ("beesFall");
		box.enabled = false;
		particles.gameObject.SetActive (false);
		gameManager.playerData.lastBeesFalling = DateTime.Now;
		AnalyticsManager.Instance.BeesEvent ();
	}

	void OnEnable(){
		Init ();
	}

	public void Init(){
		DateTime nowTime = DateTime.Now;
		// If fewer than 30 seconds have passed, nothing is reset and the fallen state stays as it
		// was.
		TimeSpan deltaTime = nowTime - gameManager.playerData.lastBeesFalling;
		if (deltaTime >= beesFallSpan) {
			anim.SetTrigger ("ready");
			particles.gameObject.SetActive (true);
			box.enabled = true;
			isFall = false;
		}

	}

	void OnCollisionEnter (Collision collision) {
		if (isFall) {
			return;
		}	
		BeginFall ();
	}

}
