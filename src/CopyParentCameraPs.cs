using UnityEngine;

/// <summary>
/// Every frame, copies the parent camera's orthographic size. The parent must have a Camera.
/// </summary>
public class CopyParentCameraPs : MonoBehaviour
{
	Camera camera;
	Camera thisCamera;
	// Use this for initialization
	void Start()
	{
		camera = transform.parent.GetComponent<Camera>();
		thisCamera = GetComponent<Camera>();
	}

	// Update is called once per frame
	void Update()
	{
		thisCamera.orthographicSize = camera.orthographicSize;
	}
}
