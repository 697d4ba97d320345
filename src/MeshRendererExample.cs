using UnityEngine;

public class MeshRendererExample : MonoBehaviour {

	private float dir = 1;

	// Update is called once per frame
	void Update () {
		transform.Rotate(new Vector3(0, dir, 0) * 50 * Time.deltaTime);

		// rotation.y is a quaternion component, not degrees; direction flips between 0.3 and 0.8.
		if(transform.rotation.y > 0.8)
			dir = -1;

		if(transform.rotation.y < 0.3)
			dir = 1;
	}
}
