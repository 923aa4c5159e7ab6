/*
 * Slides an object from its starting local position toward a serialized end position at a fixed
 * speed. Calling Move after it has arrived restarts the slide from the start, and Stop or
 * disabling the object halts it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CaterpillarMove : MonoBehaviour {

	[SerializeField]
	private Vector3 endPos;
	[SerializeField]
	private float speed;

	private Vector3 startPos;
	private Transform thisTransform;
	
	void Awake () {
		thisTransform = transform;
		startPos = thisTransform.localPosition;
	}

	public void Move () {
		// The comparison is exact, but MoveTowards lands exactly on endPos, so a finished run does
		// restart.
		if(thisTransform.localPosition == endPos){
			thisTransform.localPosition = startPos;
		}
		StartCoroutine (Moving());
	}

	IEnumerator Moving () {
		while (true) {
			thisTransform.localPosition = Vector3.MoveTowards (thisTransform.localPosition, endPos, speed*Time.deltaTime);
			yield return null;
		}	
	}

	public void Stop () {
		StopAllCoroutines ();
	}

	void OnDisable () {
		Stop ();
	}
}
