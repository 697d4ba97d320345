using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Survives scene loads.
/// Receives and holds Messenger Reset at onLevelLoaded
/// </summary>
public sealed class MessengerHelper : MonoBehaviour {
    
    private void Awake() {
        DontDestroyOnLoad(gameObject);
    }
    
    public void OnLevelWasLoaded(int unused) {
        // Unity calls this message by name after every scene load, clearing Messenger each time.
        Messenger.Cleanup();
    }
}
