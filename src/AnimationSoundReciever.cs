/*
 * Plays whatever sound name its public Sound method receives, through SoundManager.
 */
using UnityEngine;

public class AnimationSoundReciever : MonoBehaviour {

    public void Sound(string value){
		SoundManager.Play (value);
	}
}
