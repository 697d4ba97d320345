/*
 * Reachability is read from Application.internetReachability on every call, while the count only
 * reflects what callers report: openConnection raises it and closeConnection lowers it, so each
 * open is matched by one close.
 */
using UnityEngine;

/// <summary>
/// Tells whether the network can be reached and counts the connections open on it.
/// </summary>
public class NetworkConnections : SingletonMonoBehaviour<NetworkConnections> {

	private int openConnections;

	public int _openConnections {
		get { return openConnections; }
	}

	public bool isNetAvailable(bool verbose = false) {
		bool available = Application.internetReachability != NetworkReachability.NotReachable;
		if (verbose && !available) {
			Debug.Log("NetworkConnections: Network not available");
		}
		return available;
	}

	public void openConnection(bool verbose = false) {
		openConnections++;
		if (verbose) {
			Debug.Log("NetworkConnections: Open connections " + openConnections);
		}
	}

	public void closeConnection(bool verbose = false) {
		// An extra close leaves the count at zero instead of taking it below zero.
		if (openConnections > 0) {
			openConnections--;
		}
		if (verbose) {
			Debug.Log("NetworkConnections: Open connections " + openConnections);
		}
	}
}
