/*
 * Moves the player along a road of indexed points. A tap advances pointIndex once the previous
 * point has been reached, steers the PlayerController in the road direction supplied by
 * RoadManager, turns the sprite and camera, and adds one node's score. "Point" triggers record how
 * far the player has got. "MileStone" triggers count stars, start a timed glide onto the milestone
 * and report progress, ending the game at the fourth milestone. Update eases the rotation and runs
 * that glide, and ResultCtrl reads the star count through AddResultGame.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;
using TouchScript.Gestures;
using System.Collections.Generic;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;
using Evvezo.PianoTaps;
using Evvezo.Utils;
using Spine.Unity;                      

public class PlayerInput : MoreMountains.Tools.Singleton<PlayerInput>
{
    public TapGesture gesture;
    public float rotationSpeed = 10f;
    /// <summary>
    /// Index of the point the player is steering toward; only taps and the revive or respawn
    /// methods change it.
    /// </summary>
    public int pointIndex;
    /// <summary>
    /// Index of the last "Point" trigger entered; a tap advances pointIndex only while pointIndex
    /// is not ahead of it.
    /// </summary>
    public int reachedPointIndex;
    /// <summary>
    /// Base glide time onto a milestone, shortened by RoadManager.pitchRate in OnTriggerEnter2D.
    /// </summary>
    public float timeToReach = 1.2f;
    /// <summary>
    /// Camera tilt per unit of horizontal direction: dir.x of -1, 0 or 1 gives -45, 0 or 45 degrees
    /// with the default.
    /// </summary>
    public float cameraAngle = 45f;

    [UnityEngine.Header("Raycasting")]
    public LayerMask centerCastMask;

    public string[] skins;

    private PlayerController controller;
    /// <summary>
    /// Glide destination; Vector3.zero doubles as the idle flag, so Update moves nothing while it
    /// holds that value.
    /// </summary>
    private Vector3 target = Vector3.zero;
    private Vector2 startPosition = Vector2.zero;
    /// <summary>
    /// Distance allowance for the glide in world units, grown every frame by Update.
    /// </summary>
    private float t;
    private float angleOfCamera;
    private Quaternion newRotation;
    private bool isCamRotate;
    private bool isTapped;
    private Transform mileStoneTrans;
    /// <summary>
    /// The pointIndex held when the last milestone was entered; RespawnLastPoint restarts from it.
    /// </summary>
    private int mileStonePointIndex;
    public float startTime;
    private float _timeToReach;

    private int skinIndex = 0;
    /// <summary>
    /// star starts at -1 and rises once per milestone, so the first milestone gives 0 and the
    /// fourth gives 3.
    /// </summary>
    private ResultGamePlayData data = new ResultGamePlayData();
    [SerializeField]
    private ResultCtrl resultCtrl;
    /// <summary>
    /// Number of continues still allowed; IsContinueAvailaible spends it.
    /// </summary>
    private int continueLife = 1;
    private int preReachedPointIndex = 0;

    public PlayerController Controller
    {
        get
        {
            return controller;
        }
    }

    void OnEnable()
    {

        gesture.Tapped += TappedHandler;
    }

    void OnDisable()
    {

        gesture.Tapped -= TappedHandler;
    }

    void TappedHandler(object sender, EventArgs e)
    {

        if (controller.state == PlayerController.ActionState.DEAD )
        {
            return;
        }
        // Taps made before the current point is reached re-send the same index: with pointIndex 3
        // and reachedPointIndex 2 the index stays at 3.
        if (pointIndex <= reachedPointIndex)
        {
            ++pointIndex;
        }

        RoadManager.Instance.ReachPoint(pointIndex);
        Vector2 dir = RoadManager.Instance.RoadPoint.GetDirByIndex(pointIndex);
        controller.Input(dir, RoadManager.Instance.RoadPoint.CheckIsJumpByIndex(pointIndex), RoadManager.Instance.RoadPoint.GetJumpDistanceByIndex(pointIndex));
        // Maps the direction to a sprite angle: (1,0) gives -90, (-1,0) gives 90, (0,-1) gives 180
        // and (0,1) gives 0.
        float angle = dir.y < 0 ? 180 : (-90) * dir.x;      
        newRotation = Quaternion.AngleAxis(angle, Vector3.forward);

        // The cast truncates, so only a whole horizontal component tilts the camera.
        int vectorCamera = (int)dir.x;
        FollowCamera.Instance.RotateCamera(vectorCamera * cameraAngle, Vector3.forward);

        MainGameManager.Instance.mainGameConfigs.TotalScoreGame += MainGameManager.Instance.mainGameConfigs.NodeScore;
        resultCtrl.ScoreText.text = MainGameManager.Instance.mainGameConfigs.TotalScoreGame.ToString();

    }

    void Start()
    {
        controller = GetComponent<PlayerController>();
        newRotation = controller.transform.rotation;
        data.star = -1;
        resultCtrl.ScoreText.text = "0";
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Point")
        {
            // IndexOf returns -1 for an object not in the point list, and the fallback then takes
            // the point after the previous one.
            reachedPointIndex = RoadManager.Instance.RoadPoint.pointObj.IndexOf(collision.gameObject);
            if (reachedPointIndex < 0)
            {
                reachedPointIndex = preReachedPointIndex + 1;
            }
            preReachedPointIndex = reachedPointIndex;

        }
        else if (collision.tag == "MileStone")
        {
            mileStoneTrans = collision.transform;
            mileStonePointIndex = pointIndex;
            
            // Incremented before the check below, so the milestone that lifts star to 3 finishes
            // the game.
            ++data.star;
            t = 0;
            startPosition = transform.position;
            target = collision.transform.position;
            // Faster pitch shortens the glide: timeToReach 1.2 at pitchRate 1.25 gives 1.2 - 0.3 =
            // 0.9 seconds.
            _timeToReach = timeToReach - timeToReach * (RoadManager.Instance.pitchRate - 1);

            if (data.star >= 3)
            {
                data.star = 3;
                RoadManager.Instance.ReachEndPoint();
                RoadManager.Instance.ReachMileStonePoint(data.star);
                MMEventManager.TriggerEvent(new MMGameEvent("FinishGame"));
              
            }
            else
            {
                RoadManager.Instance.ReachMileStonePoint(data.star);
            }
        }
    }

    protected virtual void Update()
    {
        // Eases the skeleton's rotation toward the angle chosen by the last tap or respawn, every
        // frame, glide or not.
        controller.skeletonAnimation.transform.rotation = Quaternion.Lerp(controller.skeletonAnimation.transform.rotation, newRotation, rotationSpeed * Time.smoothDeltaTime);

        if (target == Vector3.zero)
            return;

        // MoveTowards treats t as a maximum distance from startPosition, so the glide covers one
        // unit per _timeToReach seconds and stops at the target.
        t += Time.smoothDeltaTime / _timeToReach;
        transform.position = Vector2.MoveTowards(startPosition, target, t);

        float sqrLen = (target - transform.position).sqrMagnitude;
        // The glide ends once within 0.1 units of the target, since 0.1 squared is 0.01.
        if (sqrLen > 0.01f)
            return;

        target = Vector3.zero;
    }

    public void RevivePlayer()
    {
        controller.Revie();
        FollowCamera.Instance.RotateCamera(0, Vector3.forward);

        newRotation = Quaternion.AngleAxis(0, Vector3.forward);
        transform.position = Vector3.zero;
        pointIndex = 0;
        reachedPointIndex = 0;
       
        data.star = -1;
    }

    public void RespawnLastPoint()
    {
        controller.Revie();
        // Lowered because passing the same milestone again will raise it once more.
        data.star--;
        int spIndex = mileStonePointIndex;
        reachedPointIndex = pointIndex = spIndex;
        Vector2 dir = RoadManager.Instance.RoadPoint.GetDirByIndex(spIndex);
        float angle = dir.y < 0 ? 180 : (-90) * dir.x;
        newRotation = Quaternion.AngleAxis(angle, Vector3.forward);
        transform.position = mileStoneTrans.position;

        int vectorCamera = (int)dir.x;
        FollowCamera.Instance.RotateCamera(vectorCamera * cameraAngle, Vector3.forward);

        // The milestone object's name must parse as a float, read as the audio position in
        // seconds; any other name makes float.Parse throw FormatException.
        RoadManager.Instance.CurAudio.time = float.Parse(mileStoneTrans.name);
        if (data.star == -1)
        {
            // For song active 2 time when respawn
            RoadManager.Instance.StartPlayMusicInit();
        }
        else
        {
            RoadManager.Instance.CurAudio.Play();
        }
        Play();
    }

    public void SetupPlayer(bool isCamRotate, int characterID, float runSpeed)
    {
        // Looked up here as well, since this can run before Start has set controller.
        if (controller == null)
        {
            controller = GetComponent<PlayerController>();
        }
        this.isCamRotate = isCamRotate;
        controller.runSpeed = runSpeed;
    }

    public void Play()
    {
        Debug.Log(Time.timeSinceLevelLoad);
        gesture.enabled = true;
        // Resumes running in the current point's direction without a jump.
        controller.Input(RoadManager.Instance.RoadPoint.GetDirByIndex(pointIndex), false, 0);
       
    }

    public void Stop()
    {
        gesture.enabled = false;
        controller.Input(Vector2.zero, false, 0);
    }

    public int AddResultGame(bool isGameMode = false)
    {
        // Game mode forces the full three stars before the result is saved.
        if (isGameMode == true)
            data.star = 3;
        var star = data.star;
        PlayerDataService.Instance.AddResultGamePlay(data, true);
        return star;
    }

    public bool IsContinueAvailaible()
    {
        // No continue before the second milestone, that is while star is below 1; a passing call
        // spends the single life, so later calls return false.
        if (data.star < 1)
        {
            return false;
        }
        if (continueLife > 0)
        {
            continueLife--;
            return true;
        }
        return false;
    }

    public void SetPlayerSkin()
    {
        // Each call applies the next entry of skins, starting from the first.
        controller.ChangeNewSkin(skins[skinIndex]);
        skinIndex++;
    }

    private IEnumerator Tapped()
    {
        // isTapped stays true for 0.05 seconds after the tap, including the dead case.
        isTapped = true;

        if (controller.state == PlayerController.ActionState.DEAD)
        {
            isTapped = false;
            yield return true;
        }
        else
        {
            if (pointIndex <= reachedPointIndex)
            {
                ++pointIndex;

            }

            //Tracking currentPoint
            RoadManager.Instance.ReachPoint(pointIndex);
            Vector2 dir = RoadManager.Instance.RoadPoint.GetDirByIndex(pointIndex);
            controller.Input(dir, RoadManager.Instance.RoadPoint.CheckIsJumpByIndex(pointIndex), RoadManager.Instance.RoadPoint.GetJumpDistanceByIndex(pointIndex));
            float angle = dir.y < 0 ? 180 : (-90) * dir.x;
            newRotation = Quaternion.AngleAxis(angle, Vector3.forward);

            int vectorCamera = (int)dir.x;
            FollowCamera.Instance.RotateCamera(vectorCamera * cameraAngle, Vector3.forward);

            float dirPoint = float.Parse(RoadManager.Instance.RoadPoint.pointObj[pointIndex].name);
            float audioTime = RoadManager.Instance.CurAudio.time;
            float result = audioTime - dirPoint;
            float rs = Time.timeSinceLevelLoad - startTime;     
        }

        yield return new WaitForSeconds(0.05f);
        isTapped = false;
    }




}
