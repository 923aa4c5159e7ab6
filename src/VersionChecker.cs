/*
 * On start, if the internet is available, fetches an integer Version from a Parse object. If that
 * version exceeds the serialized currentUpdate, it calls NeedNewVersion.
 */
using UnityEngine;
using System.Collections;
using Parse;

public class VersionChecker : MonoBehaviour {

	[SerializeField]
	int currentUpdate;

	GameManager gameManager;
	WaitForSeconds wait1s;

	void Awake() {
		gameManager = FindObjectOfType<GameManager> ();
		wait1s = new WaitForSeconds (1);
	}

	void Start(){
		StartCoroutine (GetVersion ());
	}

	IEnumerator GetVersion() {
		if (!gameManager.IsInternetAvaliable ()) {
			yield break;
		}
		int version = 0;
		var query = ParseObject.GetQuery("Version");
		var task = query.GetAsync("SWPrgzL2GK").ContinueWith(t => {
			ParseObject parseObject = t.Result;
			if(parseObject!=null){
				version = parseObject.Get<int>("Version");
				print("Update version "+version);
			}
		});
		// Polls the task once a second. If no object came back, version stays 0 and no update is
		// flagged.
		while (!task.IsCompleted) {
			yield return wait1s;
		}
		if (currentUpdate < version) {
			gameManager.NeedNewVersion ();
		}
	}

}
