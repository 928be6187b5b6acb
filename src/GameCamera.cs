using UnityEngine;

//drives a camera: moves it to the point or the camera pose it's asked to focus, shakes it, and runs the zoom and fade
//transitions between the world map and the player base
public class GameCamera : MonoBehaviour {

	public static GameCamera instance;

	public Camera cam;
	public float followSpeed = 4f;			//how fast the camera gets to a new focus
	public float transitionTime = 1f;		//zoom between the map and the base
	public float fadeTime = 0.5f;			//fade to and from black
	public float transitionZoom = 0.2f;		//size of the view at the end of the zoom in, as a part of its normal size

	public bool onTransition;
	public bool transitionSwitched;			//the view was handed over between the map camera and the base camera
	public float shaderLerp;				//black screen in front of the camera: 0 clear, 1 black

	const int TRANSITION_NONE = 0;
	const int TRANSITION_ZOOM_IN = 1;		//map camera leaving: zooms into the pin
	const int TRANSITION_WAIT_SWITCH = 2;	//base camera arriving: waits for the map camera to end its zoom
	const int TRANSITION_FADE_OUT = 3;		//base camera arriving: fades to black, then the stage loads
	const int TRANSITION_FADE_IN = 4;		//map camera returning: fades in from black, still zoomed in
	const int TRANSITION_ZOOM_OUT = 5;		//map camera returning: zooms back out

	int transitionState = TRANSITION_NONE;
	float transitionCounter;
	float normalSize;

	bool moving;
	Vector3 targetPosition;					//point the camera is centered on when it gets there
	Vector3 desiredPosition;
	Quaternion desiredRotation;
	float desiredSize;

	float shakeIntensity;
	float shakeTime;
	float shakeTimeLeft;
	Vector3 shakeOffset;

	void Awake(){
		// The last camera to wake becomes the instance. OnDestroy only clears it if it still
		// points here.
		instance = this;
		getCam();
	}

	void OnDestroy(){
		if(instance == this){
			instance = null;
		}
	}

	Camera getCam(){
		if(cam == null){
			cam = GetComponent<Camera>();
			if(cam == null){
				cam = GetComponentInChildren<Camera>(true);
			}
		}
		return cam;
	}

	float getSize(Camera c){
		// Size means orthographicSize on an orthographic camera and field of view on a perspective
		// one, so the zoom and the follow work for both.
		return c.orthographic ? c.orthographicSize : c.fieldOfView;
	}

	void setSize(Camera c, float size){
		if(c.orthographic){
			c.orthographicSize = size;
		}else{
			c.fieldOfView = size;
		}
	}

	//point of the ground the camera looks at from a pose
	Vector3 getLookPoint(Vector3 position, Quaternion rotation){
		Ray ray = new Ray(position, rotation * Vector3.forward);
		RaycastHit hit;
		// The terrain is tried first, within 1000 units, then the ground plane at y = 0. If the
		// ray never meets that plane (looking level or up), the point is 10 units ahead.
		if(Physics.Raycast(ray, out hit, 1000, 1<<LayerData.layerTerrain)){
			return hit.point;
		}
		float enter;
		if(new Plane(Vector3.up, Vector3.zero).Raycast(ray, out enter)){
			return ray.GetPoint(enter);
		}
		return position + ray.direction * 10f;
	}

	#region focus

	public static void focusOn(Vector3 position){
		if(instance == null){
			return;
		}
		instance.lerpTo(position);
	}

	//takes the pose of a reference camera of the stage (cutscenes)
	public static void focusOn(Camera cameraRef){
		if(instance == null || cameraRef == null){
			return;
		}
		instance.lerpToPose(cameraRef.transform.position, cameraRef.transform.rotation, instance.getSize(cameraRef));
	}

	//slides the camera in its view plane until the position is on the center of the view
	public void lerpTo(Vector3 position){
		Camera c = getCam();
		if(c == null){
			return;
		}
		// The shake offset is taken out so the move is worked out from the resting position.
		Vector3 camPos = c.transform.position - shakeOffset;
		Vector3 forward = c.transform.forward;
		Vector3 toPosition = position - camPos;
		// The part of the offset along the view direction is dropped, so the camera slides without
		// changing its distance. Looking straight down at a point 5 left and 30 below, the camera
		// moves 5 left only.
		desiredPosition = camPos + toPosition - forward * Vector3.Dot(toPosition, forward);
		desiredRotation = c.transform.rotation;
		desiredSize = getSize(c);
		targetPosition = position;
		moving = true;
	}

	void lerpToPose(Vector3 position, Quaternion rotation, float size){
		if(getCam() == null){
			return;
		}
		desiredPosition = position;
		desiredRotation = rotation;
		desiredSize = size;
		targetPosition = getLookPoint(position, rotation);
		moving = true;
	}

	public Vector3 GetTargetPosition(){
		if(moving){
			return targetPosition;
		}
		Camera c = getCam();
		if(c == null){
			return transform.position;
		}
		return getLookPoint(c.transform.position - shakeOffset, c.transform.rotation);
	}

	//turns the camera around the point it looks at, so it faces the direction on the ground
	public void ChageRotFromVec(Vector3 dir){
		Camera c = getCam();
		dir.y = 0;
		if(c == null || dir.sqrMagnitude < 0.0001f){
			return;
		}
		Vector3 forward = c.transform.forward;
		forward.y = 0;
		if(forward.sqrMagnitude < 0.0001f){
			forward = c.transform.up;	//looking straight down: the top of the view is its heading
			forward.y = 0;
		}
		// DeltaAngle gives the shortest signed turn, within -180..180.
		float angle = Mathf.DeltaAngle(Mathf.Atan2(forward.x, forward.z) * Mathf.Rad2Deg, Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg);
		Quaternion turn = Quaternion.Euler(0, angle, 0);
		// This is read before moving is cleared, so a camera still on its way turns around the
		// point it is heading to.
		Vector3 pivot = GetTargetPosition();
		// Stops the follow, so LateUpdate does not pull the camera back to the old pose.
		moving = false;
		c.transform.position = pivot + turn * (c.transform.position - pivot);
		c.transform.rotation = turn * c.transform.rotation;
	}

	#endregion

	#region shake

	public static void shakeScreen(float intensity, float time){
		if(instance == null){
			return;
		}
		instance.shake(intensity, time);
	}

	void shake(float intensity, float time){
		// A new shake only replaces the current one if it is at least as strong as what is left of
		// it. A shake of 2 over 1 s with 0.5 s left is at 1, so a 0.8 shake is ignored. A zero
		// time is also ignored, which keeps LateUpdate from dividing by zero.
		float currentStrength = shakeTimeLeft > 0 ? shakeIntensity * shakeTimeLeft / shakeTime : 0;
		if(intensity < currentStrength || time <= 0){
			return;
		}
		shakeIntensity = intensity;
		shakeTime = time;
		shakeTimeLeft = time;
	}

	#endregion

	#region transitions between the map and the base

	//going from the map to a stage: the map camera (false) zooms in, then the base camera (true) takes the view and fades to black
	public void initTransition(bool isBaseCamera){
		Camera c = getCam();
		moving = false;
		onTransition = true;
		transitionSwitched = false;
		transitionCounter = 0;
		shaderLerp = 0;
		if(isBaseCamera){
			transitionState = TRANSITION_WAIT_SWITCH;
		}else{
			transitionState = TRANSITION_ZOOM_IN;
			if(c != null){
				normalSize = getSize(c);
			}
		}
	}

	//the map camera is done: the base camera takes the view
	public void retakeFromTransition(){
		transitionSwitched = true;
		transitionState = TRANSITION_FADE_OUT;
		transitionCounter = 0;
	}

	//back from a stage: the base camera (true) stays black, the map camera (false) fades in zoomed on the pin and zooms out
	public void initExit(bool isBaseCamera){
		Camera c = getCam();
		moving = false;
		transitionCounter = 0;
		shaderLerp = 1;
		if(isBaseCamera){
			onTransition = false;
			transitionSwitched = true;
			transitionState = TRANSITION_NONE;
		}else{
			onTransition = true;
			transitionSwitched = false;
			transitionState = TRANSITION_FADE_IN;
			if(c != null){
				// A size of 0 or less means this camera never zoomed in, so its current size is
				// taken as the normal one.
				if(normalSize <= 0){	//a camera that zoomed in (initTransition) keeps its size from before
					normalSize = getSize(c);
				}
				setSize(c, normalSize * transitionZoom);
			}
		}
	}

	public void enableAudioListener(bool enable){
		Camera c = getCam();
		GameObject go = c != null ? c.gameObject : gameObject;
		AudioListener listener = go.GetComponent<AudioListener>();
		if(listener == null){
			if(!enable){
				return;
			}
			listener = go.AddComponent<AudioListener>();
		}
		listener.enabled = enable;
	}

	float transitionProgress(float time){
		// A zero or negative time ends at once, without dividing by zero.
		if(time <= 0){
			return 1;
		}
		return Mathf.Clamp01(transitionCounter / time);
	}

	void updateTransition(){
		Camera c = getCam();
		transitionCounter += Time.deltaTime;
		float r;
		switch(transitionState){
			case TRANSITION_ZOOM_IN:
				r = transitionProgress(transitionTime);
				if(c != null){
					setSize(c, Mathf.Lerp(normalSize, normalSize * transitionZoom, r));
				}
				if(r >= 1){
					transitionState = TRANSITION_NONE;
					transitionSwitched = true;
					onTransition = false;
				}
				break;
			case TRANSITION_WAIT_SWITCH:
				// The counter is held at 0 until retakeFromTransition, so the fade starts from the
				// beginning.
				transitionCounter = 0;
				break;
			case TRANSITION_FADE_OUT:
				shaderLerp = transitionProgress(fadeTime);
				if(shaderLerp >= 1){
					transitionState = TRANSITION_NONE;
					onTransition = false;
				}
				break;
			case TRANSITION_FADE_IN:
				shaderLerp = 1 - transitionProgress(fadeTime);
				if(shaderLerp <= 0){
					transitionState = TRANSITION_ZOOM_OUT;
					// The zoom out gets its own full transitionTime.
					transitionCounter = 0;
				}
				break;
			case TRANSITION_ZOOM_OUT:
				r = transitionProgress(transitionTime);
				if(c != null){
					setSize(c, Mathf.Lerp(normalSize * transitionZoom, normalSize, r));
				}
				if(r >= 1){
					transitionState = TRANSITION_NONE;
					onTransition = false;
				}
				break;
		}
	}

	#endregion

	void Update(){
		if(transitionState != TRANSITION_NONE){
			updateTransition();
		}
	}

	void LateUpdate(){
		Camera c = getCam();
		if(c == null){
			return;
		}
		Transform t = c.transform;
		// The last frame's shake is undone first, so the offsets never add up and the follow
		// starts from the resting pose.
		t.position -= shakeOffset;
		shakeOffset = Vector3.zero;

		if(moving){
			// At 60 fps with followSpeed 4, each frame covers about 6.7% of what is left. The
			// clamp keeps a long frame from overshooting.
			float k = Mathf.Clamp01(Time.deltaTime * followSpeed);
			t.position = Vector3.Lerp(t.position, desiredPosition, k);
			t.rotation = Quaternion.Slerp(t.rotation, desiredRotation, k);
			setSize(c, Mathf.Lerp(getSize(c), desiredSize, k));
			// Snaps the last bit so the easing ends and moving is cleared.
			if(Vector3.Distance(t.position, desiredPosition) < 0.01f && Quaternion.Angle(t.rotation, desiredRotation) < 0.1f && Mathf.Abs(getSize(c) - desiredSize) < 0.01f){
				t.position = desiredPosition;
				t.rotation = desiredRotation;
				setSize(c, desiredSize);
				moving = false;
			}
		}

		if(shakeTimeLeft > 0){
			shakeTimeLeft -= Time.deltaTime;
			if(shakeTimeLeft > 0){
				// The shake fades in step with the time left, to nothing at the end.
				shakeOffset = Random.insideUnitSphere * shakeIntensity * (shakeTimeLeft / shakeTime);
				t.position += shakeOffset;
			}
		}
	}
}
