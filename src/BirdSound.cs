/*
 * Plays the bird's wing-flap and call sounds and makes the leaf react to a call. Call and PlayCall
 * skip playback while DataScript.CheckIfPlayingSound reports the AudioSource busy. Otherwise they
 * pick a random pitch from 0.85 to 1.2, play the selected bird's clip and call Leaf.Call on an
 * active object tagged Leaf. Call also plays the CallTitle animation and needs the main-menu
 * panel's UIStatus. Setting opponentBird turns Call and CallAnimation into no-ops.
 */
using UnityEngine;

public class BirdSound : MonoBehaviour {
    public bool opponentBird;
    public float customPitch = 1.0f;

    void FlapWing() {
        // Flap pitch follows the animator speed scaled by customPitch, so speed 1.5 with
        // customPitch 0.8 gives pitch 1.2.
        Sound.instance.PlayWingFlapSound(GetComponent<Animator>().speed * customPitch);
    }

    void Call() {
        if(!opponentBird) {
            GetComponent<Animator>().Play("CallTitle");

            if(!DataScript.CheckIfPlayingSound(this.GetComponent<AudioSource>())) {
                GameObject leaf = GameObject.FindGameObjectWithTag("Leaf");
                GameObject panInGameObj = GameObject.FindGameObjectWithTag("PanelMainMenu");

                // The animation has already started at this point, so a missing panel or a false
                // UIStatus leaves the bird animating with no sound.
                if(!panInGameObj || !panInGameObj.GetComponent<PanelMainMenu>().UIStatus) return;

                if(leaf && leaf.activeSelf) {
                    leaf.GetComponent<Leaf>().Call();
                }

                this.GetComponent<AudioSource>().pitch = Random.Range(0.85f, 1.2f);
                this.GetComponent<AudioSource>().PlayOneShot(DataScript.instance.birds[DataScript.selectedBirdIndex].sound);
            }
        }
    }

    void CallAnimation() {
        if(!opponentBird) {
            GetComponent<Animator>().Play("CallTitle");
        }
    }

    public void Poop() {
        GameObject panInGameObj = GameObject.FindGameObjectWithTag("PanelMainMenu");
        // Expects an object tagged PanelMainMenu to exist when this runs.
        panInGameObj.GetComponent<PanelMainMenu>().MainMenuBirdPoop();
    }

    public void PlayCall() {
        if(!DataScript.CheckIfPlayingSound(this.GetComponent<AudioSource>())) {
            this.GetComponent<AudioSource>().pitch = Random.Range(0.85f, 1.2f);
            this.GetComponent<AudioSource>().PlayOneShot(DataScript.instance.birds[DataScript.selectedBirdIndex].sound);

            GameObject leaf = GameObject.FindGameObjectWithTag("Leaf");

            if(leaf && leaf.activeSelf) leaf.GetComponent<Leaf>().Call();
        }
    }
}
