using UnityEngine;

public class cDebugShowQueue : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Logs this object's render queue once at start, so draw order between materials can be
        // checked in the console.
        Debug.Log("name = " + gameObject.name + " queue = " + renderer.material.renderQueue);
	}
}
