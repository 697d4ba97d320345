/*
 * Places GameObjects at this transform. It can clear the current children, parent the object, copy
 * position and rotation, and scale the object to fit the local box given by bounds. instantiate
 * and instantiateAndSetPlacementFor create the object from a prefab, from Resources by name, or
 * from ObjectPooler, and pass it to setPlacementFor; freeObject undoes the parenting.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class PlacementReference : MonoBehaviour {

	public Bounds bounds;
	public bool clearOnAwake = true;
	public bool clearOnPlacement = true;
	public bool preserveAspect = true;
	public bool parentOnPlacement = true;
	public bool applyPosition = true;
	public bool applyRotation = true;
	public bool applyScale = true;
	public float fixedScale = -1f;

	public void Awake() {
		if ( clearOnAwake ) {
			clear();
		}
	}

	public void clear() {
		TransformExtension.destroyAllChildrenExcept( transform, transform );
	}

	public GameObject instantiate(GameObject proto) {
		GameObject newGo = Instantiate(proto);
		return setPlacementFor(newGo);
	}

	public void freeObject(GameObject go) {
		if (parentOnPlacement) {
			go.transform.parent = null;
		}
	}

	/// <summary>
	/// Returns null when the Resources path yields no prefab or the pool yields no object;
	/// placement is then skipped.
	/// </summary>
	public GameObject instantiateAndSetPlacementFor( string objectName, bool usePool, float sizeMultiply = 1f ) {

		GameObject go = null;

		if (usePool == false) {
			GameObject proto = Resources.Load<GameObject>(objectName);
			if (proto != null) {
				go = Instantiate ( proto );
			}
		} else {
			go = ObjectPooler.getObject(objectName);
		}

		if (go != null) {
			setPlacementFor (go, sizeMultiply);
		}

		return go;
	}

	public GameObject setPlacementFor(GameObject go, float sizeMultiply=1f) {

		// Clearing happens before parenting, so the incoming object is not among the children
		// being removed.
		if ( clearOnPlacement ) {
			clear();
		}

		if ( parentOnPlacement ) {
			go.transform.SetParent(transform, false);
		}

		if ( applyPosition ) {
			go.transform.position = transform.position;
		}

		if ( applyScale &&  bounds.size.isAllAxesLargerThan(0f) ) {

			if (applyScale) {
				// Resetting to unit scale first makes the measured bounds the object's unscaled
				// size.
				go.transform.localScale = Vector3.one;
			}

			Bounds go_bounds; 
			if ( go.getCombinedBounds (out go_bounds) ) {

				if (preserveAspect) {

					float multiplier = 0;

					if( fixedScale > 0f ) {
						multiplier = fixedScale;
					} else {
						// The smallest per-axis ratio fits the object inside the box. A 2×2×2 box
						// and a 4×1×1 object give ratios of 0.5, 2 and 2, so the scale is 0.5.
						multiplier = 1f/go_bounds.size.x * bounds.size.x;
						multiplier = Mathf.Min (multiplier, 1f/go_bounds.size.y * bounds.size.y);
						multiplier = Mathf.Min (multiplier, 1f/go_bounds.size.z * bounds.size.z);
					}
					
					Vector3 localScale = new Vector3(multiplier, multiplier, multiplier);

					go.transform.localScale = localScale * sizeMultiply;

				} else {		

					// Each axis is scaled separately, so the same example stretches to 0.5, 2, 2.
					Vector3 localScale = new Vector3 (1f/go_bounds.size.x *
					                                 bounds.size.x, 1f/go_bounds.size.y *
					                                 bounds.size.y, 1f/go_bounds.size.z *
					                                 bounds.size.z); 

					if( fixedScale > 0f ) {
						localScale = new Vector3(fixedScale, fixedScale, fixedScale);
					}
					
					go.transform.localScale = localScale * sizeMultiply;
				}
			
		} else {
				Debug.Log("Could not find renderer bounds for " + go.name);
			}
			
		}  
		
		if( applyScale && !bounds.size.isAllAxesLargerThan(0f) ) { 
			go.transform.localScale = Vector3.one;
		}

		if (applyRotation) {
			go.transform.rotation = transform.rotation;
		}

		if ( applyPosition && bounds.center.isAnyAxesDifferentThan(0f) ) {
			// The centre offset is scaled by sizeMultiply and added in local space after the
			// position was copied.
			go.transform.localPosition = go.transform.localPosition + bounds.center*sizeMultiply;
		}

		return go;
	}

}
