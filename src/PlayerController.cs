/*
 * Moves a 2D runner at direction × runSpeed in each physics step, tracks a run, jump or dead
 * state, and plays the matching skeleton animation. Input sets the direction and a pending jump.
 * FixedUpdate then checks for ground, kills the player if it is running without ground, times
 * jumps, sets velocity and raises EventActionPlayer, which StateAction handles while the component
 * is enabled. Dead raises a "Dead" game event and stops the road audio, and Revie returns to
 * running.
 */
using UnityEngine;
using MoreMountains.Tools;
using Spine.Unity;

public class PlayerController : MonoBehaviour {

    public enum ActionState {
        RUN,
        JUMP,
        FALL,
        DEAD
    }

    public delegate void OnEventActionPlayer();
    public event OnEventActionPlayer EventActionPlayer;

    private ActionState _state;
    public ActionState state {
        get { return _state; }
        set {
            if(_state != value) {
                this._state = value;
            }
        }
    }

    private Vector2 direction = new Vector2(0, 0);
    public Vector2 Direction {
        get {
            return this.direction;
        }
    }

    [Header("Debugging")]
    public bool isDontDie = false;

    [Header("Speeds & Timings")]
    public float runSpeed = 5;
    public float jumpDuration = 1f;
    public float jumpDirationOffset = 0.1f;
    public float jumpAnimSpeed = 1f;

    [Header("Raycasting")]
    public LayerMask groundMask;

    [Header("Animations")]
    [SpineAnimation()]
    public string runAnim;
    [SpineAnimation()]
    public string jumpAnim;
    [SpineAnimation()]
    public string deadAnim;

    [Header("References")]
    public CircleCollider2D primaryCollider;
    public SkeletonAnimation skeletonAnimation;

    private Rigidbody2D rb;
    private bool doJump = false;
    private Vector3 centerGroundCastOrigin;
    private float jumpStartTime;

    private Animator anim;
    void Start() {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        anim.speed = jumpAnimSpeed;
        CalculateRayBounds(primaryCollider);
    }

    void OnEnable() {
        EventActionPlayer += StateAction;
    }
    private void OnDisable() {
        EventActionPlayer -= StateAction;
    }

    private void OnActionPlayer() {
        if(EventActionPlayer != null)
            EventActionPlayer();
    }

    /// <summary>
    /// Stores the collider centre in local space, x and y only; z keeps its previous value.
    /// </summary>
    void CalculateRayBounds(CircleCollider2D coll) {
        var bounds = coll.bounds;
        var center = transform.InverseTransformPoint(bounds.center);

        centerGroundCastOrigin.x = center.x;
        centerGroundCastOrigin.y = center.y;
    }

    bool OnGround {
        get {
            return GroundCast();
        }
    }

    /// <summary>
    /// Overlaps a 0.1-radius circle at the transform position, not the collider centre, against
    /// groundMask.
    /// </summary>
    bool GroundCast() {
        if(isDontDie) {
            return true;
        }

        Collider2D groundCollider = Physics2D.OverlapCircle(transform.position, 0.1f, groundMask);

        if(groundCollider != null) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same test with a smaller 0.05 radius and a mask chosen by the caller.
    /// </summary>
    public bool CenterCast(LayerMask mask) {
        Collider2D groundCollider = Physics2D.OverlapCircle(transform.position, 0.05f, mask);

        if(groundCollider != null) {
            return true;
        }

        return false;
    }

    void FixedUpdate() {

        HandlePhysics();
    }

    public void Input(Vector2 direction, bool doJump = false, float jumpDistance = 0f) {
        this.direction = direction;
        this.doJump = doJump;
        if(doJump) {
            // Duration is distance / speed − offset, capped at 0.5. Distance 4, speed 5 and offset
            // 0.1 give 0.7, which is capped to 0.5, so the animator runs at jumpAnimSpeed / 0.5,
            // twice as fast. Distance 2 gives 0.3.
            jumpDuration = Mathf.Min(jumpDistance / runSpeed - jumpDirationOffset,0.5f);
            anim.speed = jumpAnimSpeed / jumpDuration;
            anim.SetTrigger("jump");
        }
    }

    void HandlePhysics() {
        //local vars so we don't have to type so much
        float horizontal = direction.x;
        float absHorizontal = Mathf.Abs(horizontal);
        float vertical = direction.y;
        float absVertical = Mathf.Abs(vertical);
        
        //shorthand for current velocity
        Vector2 _v = rb.velocity;

        // detect falling
        if(!OnGround && state == ActionState.RUN && state != ActionState.DEAD) {
            Dead();
            return;
        }


        //see if the player jumped, and handle jump state
        if(doJump && (state == ActionState.RUN || state == ActionState.JUMP)) {
            this.jumpStartTime = Time.time;

            this.state = ActionState.JUMP;

            doJump = false;
        }

        if(state == ActionState.RUN) {
            state = ActionState.RUN;
        }
        //then, is the player jumping?
        else if(state == ActionState.JUMP) {
            //check if we're still in the upward arc of the jump
            float currentTime = Time.time - this.jumpStartTime;

            //we're beyond the jump time window, return the player to a run
            if(currentTime >= jumpDuration) {
                state = ActionState.RUN;
            }
        }

        // Velocity comes entirely from direction, both axes, and overwrites any speed physics gave
        // the body during the step.
        _v = direction * runSpeed;

        if(state == ActionState.DEAD)
            _v = Vector2.zero;

        //finally, set the character's velocity
        rb.velocity = _v;
        // Raised every physics step, so the animation name is reassigned each step.
        OnActionPlayer();
    }

    /// <summary>
    /// FALL has no case and leaves the current animation unchanged.
    /// </summary>
    private void StateAction() {
        switch(state) {
            case ActionState.RUN:
                skeletonAnimation.AnimationName = runAnim;
                break;

            case ActionState.JUMP:
                skeletonAnimation.AnimationName = jumpAnim;
                break;

            case ActionState.DEAD:
                skeletonAnimation.AnimationName = deadAnim;
                break;
        }
    }

    public void Dead() {
        state = ActionState.DEAD;
        // Turning off looping makes the death animation play once.
        skeletonAnimation.loop = false;
        MMEventManager.TriggerEvent(new MMGameEvent("Dead"));

        RoadManager.Instance.CurAudio.Stop();
    }

    public void Revie() {
        state = ActionState.RUN;
        // Raising the event immediately switches back to the run animation without waiting for the
        // next physics step.
        skeletonAnimation.loop = true;
        OnActionPlayer();
    }

    public void ChangeNewSkin(string skinName) {
        var skeleton = skeletonAnimation.Skeleton;
        skeleton.SetSkin(skinName);
        // Resetting slots and reapplying the current animation state makes the new skin show at
        // once.
        skeleton.SetSlotsToSetupPose();
        skeletonAnimation.AnimationState.Apply(skeleton);
    }
}
