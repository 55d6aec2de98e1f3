using UnityEngine;

public class VideoCamManager : MonoBehaviour {
	private Transform _transform;
	public Transform _VideoScreen;

	// Use this for initialization
	void Start () {
		_transform = transform;
		Input.gyro.enabled = true;
	}
	// Update is called once per frame
	void Update () {
		// The 90° pitch before the gyro attitude and the -90° roll after it are not
		// interchangeable, because quaternion products depend on order.
		Quaternion camRot = Quaternion.Euler (90f, 0f, 0f) * Input.gyro.attitude * Quaternion.Euler (0, 0, -90);
		_transform.rotation = camRot;
	}
}
