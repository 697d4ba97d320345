/*
 * Scales the force amounts of a set of TriggerForce2D jump triggers for a timed boost, and shows
 * or hides safety nets depending on a powerup, the basic tutorial or the debug flag. It also
 * answers surface height and horizontal-position queries. These use surfaceMarkers when present,
 * read in pairs along x; otherwise they fall back to surfaceMarker's height and to the center and
 * size between the two edges computed in Awake.
 */
using UnityEngine;

public class Trampoline : MonoBehaviour {

	public Transform surfaceMarker;
	public Transform[] surfaceMarkers;
	public Transform[] edges;
	public TriggerForce2D[] jumpTriggers;
	public GameObject safetyNetsRoot;
	public Trigger2DEventForwarder entryTrigger;
	public Trigger2DEventForwarder upliftActivation;
	
	/// <summary>
	/// Multiplier on each cached original force while the boost is off; Awake applies it at
	/// startup.
	/// </summary>
	public float jumpTriggerDeactivateAmount;
	public float jumpJointDeactivateAmount = 1f;

	public float boostMultiply = 1.0f;

	public float movementMultiplication = 1.0f;

	private bool jumpBoostActive;
	
	/// <summary>
	/// Cached because trigger amounts get overwritten with scaled values, so every rescale starts
	/// from these.
	/// </summary>
	private float[] originalForces;

	private Vector3 center;
	private float size;
	
	public bool debug;
	
	public void Awake() {

		originalForces = new float[jumpTriggers.Length];
	
		for (int i = 0; i < originalForces.Length; i++) {
			originalForces[i] = jumpTriggers[i].amount;
		}
		
		if (!jumpBoostActive) {
			deactivateJumpBoostInternal();
		}

		// Needs at least two edges; for edges at x 0 and 10, center is 5 and size is 5.
		center = edges[0].position;
		center += edges[1].position;
		center *= 0.5f;

		size = Vector3.Distance(center, edges[0].position);
	}
	
	public Vector3	_center {
		get {
			return center;
		}
	}
	
	public float	_size {
		get {
			return size;
		}
	}
	
	public void prepare() {
		activateSafetyNetsIfNeeded();
	}
	
	public void activateSafetyNetsIfNeeded() {
		if (safetyNetsRoot != null) {
			if (Powerups.i.isPowerupActivated("powerup_safetynet") != null || GameModeManagerSinglePlayer.isBasicTutorialActive() || debug) {
				safetyNetsRoot.SetActive(true);
			}
		}
	}
	
	public void disableSafetyNetsIfNeeded() {
		if (safetyNetsRoot != null && safetyNetsRoot.activeSelf) {
			if (Powerups.i.isPowerupActivated("powerup_safetynet") == null && !GameModeManagerSinglePlayer.isBasicTutorialActive() && !debug) {
				//	no safety net powerup and no tutorial, hide safety nets!
				safetyNetsRoot.SetActive(false);
			}
		}
	}

	public void clear() {
		if (safetyNetsRoot != null) {
			safetyNetsRoot.SetActive(false);
		}
	}
	
	public void activateJumpBoost() {
		if (!jumpBoostActive) {
			for (int i = 0; i < jumpTriggers.Length; i++) {
				jumpTriggers[i].amount = originalForces[i] * boostMultiply;
			}

			jumpBoostActive = true;
			
			// Calls made while a boost runs are ignored, so this one-second timer is never
			// extended.
			Invoke("deactivateJumpBoost", 1.0f);
		}
	}
	
	public void deactivateJumpBoost() {
		if (jumpBoostActive) {
			deactivateJumpBoostInternal();
		}
	}
	
	public void deactivateJumpBoostInternal() {
		for (int i = 0; i < jumpTriggers.Length; i++) {
			jumpTriggers[i].amount = originalForces[i] * jumpTriggerDeactivateAmount;		
		}
		
		jumpBoostActive = false;
	}

	public float distanceToSurface(Vector3 from) {
		return from.y - getSurfaceY(from);
	}
	
	/// <summary>
	/// Within a marker pair the height is interpolated; in a gap between pairs or outside all
	/// markers it is the left marker's height, since spanPoint is 0 or both points coincide.
	/// </summary>
	public float getSurfaceY(Vector3 at) {
		if (surfaceMarkers != null && surfaceMarkers.Length > 0) {
			Transform	leftPoint;
			Transform	rightPoint;
			bool		inside;
			float		spanPoint;
			getSurfaceSpanPoints(at, out leftPoint, out rightPoint, out inside, out spanPoint);

			if (leftPoint == rightPoint) {
				return leftPoint.position.y;
			}
			
			return Mathf.Lerp(leftPoint.position.y, rightPoint.position.y, spanPoint);
		}
		
		return surfaceMarker.position.y;
	}
	
	public float getNormalizedXposition(Vector3 from) {
		float 	pos;
		if (surfaceMarkers != null && surfaceMarkers.Length > 0) {
			Transform	leftPoint;
			Transform	rightPoint;
			bool		inside;
			float		spanPoint;
			getSurfaceSpanPoints(from, out leftPoint, out rightPoint, out inside, out spanPoint);

			if (leftPoint != rightPoint) {
				if (!inside) {
					// Lies just outside the -1..1 range returned for points inside a span.
					return 1.1f;
				}
				
				Vector3		spanCenter = (leftPoint.position + rightPoint.position) * 0.5f;
				
				// Half-width of the pair; for markers at x 2 and 6 and from.x 5, center is 4 and
				// the result is (5-4)/2 = 0.5.
				float		newSpanSize = rightPoint.position.x - leftPoint.position.x;
				newSpanSize *= 0.5f;
				
				pos = from.x;
				pos -= spanCenter.x;
				pos /= newSpanSize;
				return pos;
			}			
		}

		pos = from.x;
		pos -= center.x;
		pos /= size;
		return pos;		
	}

	public Vector3 getRandomPositionAt(float height) {
		Vector3	res = Vector3.Lerp(edges[0].position, edges[1].position, Random.value);
		res.y = getSurfaceY(res);
		res.y += height;
		return res;
	}
	
	public void getSurfaceSpanPoints(Vector3 from, out Transform leftPoint, out Transform rightPoint, out bool inside, out float spanPoint) {
		leftPoint = surfaceMarkers[0];
		rightPoint = leftPoint;
		inside = false;

		// Markers are read as sorted by x, and inside flips for each one passed, so they pair up:
		// for x 0, 2, 4, 6, a point at 1 is inside the 0–2 span and one at 3 is in the 2–4 gap.
		for (int i = 0; i < surfaceMarkers.Length; i++) {
			if (from.x > surfaceMarkers[i].position.x) {
				leftPoint = surfaceMarkers[i];
				rightPoint = leftPoint;
				inside = !inside;
			} else {
				rightPoint = surfaceMarkers[i];
				break;
			}
		}
		
		// Before the first marker or past the last, both points coincide and the point counts as
		// outside.
		if (leftPoint == rightPoint) {
			inside = false;
			spanPoint = 0.0f;
		} else if (!inside) {
			spanPoint = 0.0f;
		} else {
			spanPoint = (from.x - leftPoint.position.x) / (rightPoint.position.x - leftPoint.position.x);
		}
	}
}
