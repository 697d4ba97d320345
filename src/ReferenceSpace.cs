/*
 * Converts world positions and rotations into spaceTransform's frame and back.
 */
using UnityEngine;

[System.Serializable]
public class ReferenceSpace {

	public Transform spaceTransform;

	public Vector3 toThisSpace(Vector3 inWorldSpace) {
		// Only translation is applied and spaceTransform's rotation and scale are ignored, so with
		// the space at (1,0,0) the point (3,2,0) maps to (2,2,0).
		return inWorldSpace - spaceTransform.position;
	}

	public Vector3 toWorldSpace(Vector3 inReferenceSpace) {
		return inReferenceSpace + spaceTransform.position; 
	}

    public Quaternion toThisSpace(Quaternion inWorldSpace) {
        return Quaternion.Inverse(spaceTransform.rotation) * inWorldSpace;
    }

    public Quaternion toWorldSpace(Quaternion inReferenceSpace) {
        return spaceTransform.rotation * inReferenceSpace;
    }

}
