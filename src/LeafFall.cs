using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//This script gets the input and makes the leaf fall
public class LeafFall : MonoBehaviour {
    public GameObject Mic;
    public float FallSpeed;
    public Transform MouseTarget;
    public float oscSecs; //setters for the various float variables that are set in the editor/quality
    public float oscDepth;
    public float maxTilt;
    public float drift;
    public float blowUp;

	private Quaternion target;
	private bool tiltBool = false;

	// Start is called before the first frame update
	void Start() {
    }

    // Update is called once per frame
    void Update() {

		// Movement Section:
		// ///////////////////////////////////////////////////////////////////////////
		// Check the relevant quanitites for applying bias on both movement directions (falling, and drifting back and forth)
		float fallThisFrame = Time.deltaTime*FallSpeed;
        float driftThisFrame = drift * Time.deltaTime;
        // Tilt swings between +maxTilt and -maxTilt with a period of 2*oscSecs; the added pi
        // starts it at -maxTilt when Time.time is zero.
        target = Quaternion.Euler(0, 0, maxTilt * Mathf.Cos(Time.time / this.oscSecs*3.14f + 3.14f));
        // The bob uses twice the tilt frequency, so the leaf rises and sinks twice per full sway;
        // a negative result here lifts it.
        fallThisFrame += -this.oscDepth * Time.deltaTime * Mathf.Cos(Time.time / this.oscSecs * 2 * 3.14f + 4.5f);// move up and down

        // Y is up down
        this.gameObject.transform.position = this.gameObject.transform.position + new Vector3(-driftThisFrame * Mathf.Cos(Time.time / this.oscSecs*3.14f), -fallThisFrame, 0); //relative move left right here
		// /////////////////////////////////////////////////////////////////////////////////

		// 1. Turn Second Pass
		// //////////////////////////////////////////////////////////////////////////////////
		transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * 0.4f);

		// 2. Blow Section
		// /////////////////////////////////////////////////////////////////////
		// Get the micloudness from mic sense object
		float micLoudness = Mic.GetComponent<MicSense>().getMicLevel();

		// Readings are scaled against the loudest blow so far, so 0.1 ignores quiet noise below a
		// tenth of that peak.
		if (micLoudness > 0.1f) {
			this.gameObject.transform.position = this.gameObject.transform.position + new Vector3(0, blowUp * micLoudness * Time.deltaTime, 0); //remove this to disable blow
		}
		/////////////////////////////////////////////////////////////////////



		//end game get ready
		if (Input.GetKeyDown(KeyCode.Escape)) {

            Debug.Log("Escape key was pressed");
            Application.Quit();
        }

        // Falling past y = -500 ends the game as if Escape were pressed.
        if (this.gameObject.transform.position.y < -500)
        {
            Application.Quit();
        }
        
    }
    /// <summary>
    /// Each pass waits 0.05 s and then starts a new copy of itself; nothing else starts it.
    /// </summary>
    IEnumerator MicCheck() {
        yield return new WaitForSeconds(.05f);
        StartCoroutine("MicCheck");
    }
  
  
}
