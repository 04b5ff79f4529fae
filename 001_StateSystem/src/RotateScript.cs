using UnityEngine;

/// <summary>
/// Spins the object locally; Speed is degrees per second around Axis.
/// </summary>
public class RotateScript : MonoBehaviour {
    public float Speed = 1.0f;
    public Vector3 Axis = new Vector3(0, 1, 0);
		// Use this for initialization
		void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        Quaternion rot = Quaternion.AngleAxis(Speed * Time.deltaTime, Axis);
        transform.localRotation *= rot;
	}
}
