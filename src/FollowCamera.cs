/*
 * Places the camera at a fixed offset from the target late in each frame, eases its rotation
 * toward a goal rotation, and cycles the solid background colour between two sky colours.
 */
using UnityEngine;
using DG.Tweening;

public class FollowCamera : MoreMountains.Tools.Singleton<FollowCamera> {

	public Transform target;
	public Vector3 offset;
	private Camera cam;
	Animator anim;

	private Quaternion startRotation;
	private Quaternion newRotate;
	float r;
    public Color skyColor_1 = Color.red;
   	public Color skyColor_2 = Color.blue;
   	public float duration = 20.0f;
   	public float rotateSpeed = 1.0f;

	void Start () {
		anim = GetComponent<Animator>();
		cam = GetComponent<Camera> ();
        cam.clearFlags = CameraClearFlags.SolidColor;
		newRotate = transform.rotation;
	}

	void LateUpdate () {
		transform.position = target.position + offset ;
        // The fraction rotateSpeed × deltaTime moves the rotation part of the way toward newRotate
        // each frame, so it settles gradually rather than snapping.
        transform.rotation = Quaternion.Lerp(transform.rotation, newRotate,  rotateSpeed * Time.deltaTime);
        
        // PingPong makes the colour swing back and forth. With duration 20, at time 30 it returns
        // 10, so lerp is 0.5, halfway between the two colours.
        float lerp = Mathf.PingPong(Time.time, duration) / duration;
        cam.backgroundColor = Color.Lerp(skyColor_1, skyColor_2, lerp);
	}

	public void ResetVision(){
		transform.position = Vector3.zero;
	}

    public void Shake(){
		anim.SetTrigger("shake");
	}

	public void RotateCamera(float angle, Vector3 axis){
		r = 0;
		startRotation = transform.rotation ;
		newRotate = Quaternion.AngleAxis(angle, Vector3.forward);
	}
}
