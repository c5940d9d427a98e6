/*
 * Sets up one road point's visuals. It picks the arrow or jump sprite and its rotation from the
 * turn direction, places a randomly rotated and scaled decoration beside the point, and starts a
 * looping Spine animation for the current song's road.
 */
using MoreMountains.InfiniteRunnerEngine;
using PolyPack;
using Spine.Unity;
using UnityEngine;

public class PointObj : MonoBehaviour
{
    public Sprite spriteLeft;
    public Sprite spriteRight;
    public Sprite spriteJump;
    public Sprite spriteJumpBoth;
    public SpriteRenderer render;
    public Transform arrow;
    public GameObject decorationAnim;
    [SerializeField]
    private SkeletonAnimation skeletonAnimation;
    /// <summary>
    /// The decoration's distance factor is its random scale times 2.5 / 0.5, so it runs from 2.5 to
    /// 5.
    /// </summary>
    private const float MIN_DISTANCE_DECOR = 2.5f;
    private const float MIN_SCALE_DECOR = 0.5f;
    private const float MAX_SCALE_DECOR = 1f;

    public void SetDecorationByPosition(Vector3 pos, DIRECTION currentDirection, DIRECTION lastDirection)
    {
        decorationAnim.SetActive(true);
        // The offset is added to the existing local position and then scaled, so the method
        // assumes one call per point; further calls compound position and scale.
        decorationAnim.transform.localPosition += pos;
        decorationAnim.transform.Rotate(0f, 0f, Random.Range(0, 360));
        var random = Random.Range(MIN_SCALE_DECOR, MAX_SCALE_DECOR);
        // Example: scale 0.8 gives a factor of 0.8 * 2.5 / 0.5 = 4, so pos is scaled by 4 and the
        // sprite by 0.8.
        var newPosLenght = random * MIN_DISTANCE_DECOR / MIN_SCALE_DECOR;
        decorationAnim.transform.localPosition *= newPosLenght;
        decorationAnim.transform.localScale *= random;

        // Shifts the decoration by 0.7 of the factor opposite to the travel direction. Any
        // direction other than DOWN, UP or LEFT takes the final branch.
        if (currentDirection == DIRECTION.DOWN)
        {
            decorationAnim.transform.localPosition += new Vector3(0, newPosLenght * 0.7f, 0);
        }
        else if (currentDirection == DIRECTION.UP)
        {
            if (lastDirection == DIRECTION.UP)
            {
                decorationAnim.transform.localPosition -= new Vector3(0, newPosLenght * 0.7f, 0);
            }
            else
            {
                decorationAnim.transform.localPosition -= new Vector3(0, newPosLenght * 0.7f, 0);
            }
        }
        else if(currentDirection == DIRECTION.LEFT)
        {           
            decorationAnim.transform.localPosition += new Vector3(newPosLenght * 0.7f, 0, 0);
        }
        else
        {         
            decorationAnim.transform.localPosition -= new Vector3(newPosLenght * 0.7f, 0, 0);
        }

        var songId = PlayerDataService.Instance.GetPlayerData().settingPlayerData.song;
        var roadId = ConfigManager.Instance.configSongData.GetSongDataById(songId).roadID;

        // Road animations are numbered from 1, so road ID 0 plays road_1.
        StartAnim(roadId + 1);
    }

    public void SetupRotation(Quaternion rotation, int dir, bool previousPointIsJump)
    {
        arrow.rotation = rotation;
        // A straight point (dir 0) or a point after a jump shows a jump sprite; only both together
        // show spriteJumpBoth.
        if (dir == 0 || previousPointIsJump)
        {
            render.transform.rotation = rotation;       //this line for flip arrow
            if (dir == 0 && previousPointIsJump == true)
            {
                render.sprite = spriteJumpBoth;
            }
            else
            {               
                render.sprite = spriteJump;
            }
            //improve mutiple board
            render.flipY = !previousPointIsJump;
        }
        else
        {           
            render.transform.rotation = rotation;       //this line for flip arrow
            // A zero or negative dir shows spriteRight and a positive one spriteLeft.
            render.sprite = dir <= 0 ? spriteRight : spriteLeft;
            // A quaternion with x equal to 1 is a 180 degree turn about the X axis, so the sprite
            // is mirrored horizontally.
            if (rotation.x == 1) render.flipX = true;
        }
    }

    #region Anim

    public void StartAnim(int indexAnim = 1)
    {
        // The int overload of Random.Range excludes its maximum, so the variant suffix is 1 or 2.
        var random = Random.Range(1, 3);
        string animName = string.Format("road_{0}(d2){1}", indexAnim, random);
        skeletonAnimation.state.SetAnimation(0, animName, true);
    }

    public void EndAnim()
    {
    }
    #endregion
}
