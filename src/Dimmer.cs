using UnityEngine;

/// <summary>
/// Lerp by 3*deltaTime each frame decays intensity roughly exponentially. At 60 fps about 95% is
/// kept per frame.
/// </summary>
public class Dimmer : MonoBehaviour {

	private Light lightComp;

	void Start () {
		lightComp = GetComponent<Light> ();
	}

	// Update is called once per frame
	void Update () {
		// dim light
		lightComp.intensity = Mathf.Lerp (lightComp.intensity, 0f, 3f * Time.deltaTime);

		//when light is near zero
			//if it has no parent, then destroy the thing found
			//if it does have a parent, make the Gun available to shoot again
			//and destroy the parent
				//done by looking up Gun and using a message that reenables
				
		if (lightComp.intensity <= 0.01f){
			GameObject gun = GameObject.Find ("Gun");
			// Find matches by exact name, so this works only if the gun object is named Gun.
			if (transform.parent != null) {
				gun.SendMessage("ShootAgain");
				Destroy (transform.parent.gameObject);
			} else {
				Destroy(gameObject);
			}



		}
	}
}
