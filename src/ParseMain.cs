/*
 * Looks up the GameManager on wake and does nothing else with it.
 */
using UnityEngine;

public class ParseMain : MonoBehaviour {

	GameManager gameManager;

	void Awake(){
		gameManager = FindObjectOfType<GameManager> ();
	}

}
