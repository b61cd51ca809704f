using UnityEngine;

public class FootLight : MonoBehaviour {

	public Transform lightObj;
	public float lightRange = 10f;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}

	void OnTriggerEnter(Collider other) {
		// Only objects named exactly Floor, Table or Chair spawn a light. Other names are ignored.
		if (other.gameObject.name == "Floor" || other.gameObject.name == "Table" || other.gameObject.name == "Chair" ) {
			//	create a fresh transform overtop
			//	have its position made just above the floor/thing
			//	have its rotation be also be the same
			Transform lightSource = Instantiate (lightObj, new Vector3 (transform.position.x, other.transform.position.y + 1, transform.position.z), transform.rotation);
			lightSource.GetComponent<Light> ().intensity = 8f;
			lightSource.GetComponent<Light> ().range = lightRange;
		}
	}
}
