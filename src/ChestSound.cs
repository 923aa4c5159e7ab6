/*
 * Exposes two methods that play the chest jump and chest close sounds.
 */
using UnityEngine;

public class ChestSound : MonoBehaviour {

    public void SoundJump(){
        SoundManager.Play("chestJump");
	}

    public void SoundClose()
    {
        SoundManager.Play("chestClose");
    }

}
