/*
 * Turns a list of timed notes into a course of points and line segments for the player to run
 * along, and drives the progress bar, star markers and song playback for that course. SetupRoad
 * must run first. It picks the material and prefabs, then GenerateContentPoint places a point for
 * each kept note. Points are spaced by run speed times the time gap and turned in 90-degree steps.
 * GenerateLine then joins the points with LineRenderer pieces, takes star points out of the lists
 * and places the star markers, and most segments that continue straight count as jumps and get no
 * line. RoadPoints holds the parallel point and object lists that both stages share, and the Reach
 * methods read its count to fill the bar.
 */
using System.Collections.Generic;
using Evvezo.Data;
using MoreMountains.Tools;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.U2D;

public class RoadManager : Singleton<RoadManager> {
    public PlayerInput player;
    public GameObject[] pointPrefabs;
    GameObject pointPrefab;
    public Transform pointHolder;

    public GameObject[] mileStonePrefabs;
    GameObject mileStonePrefab;

    public LineRenderer linePrefab;
    public SpriteRenderer linePercent;
    public SpriteRenderer[] milestones;
    public Material[] materials;
    
    public Sprite starActiveSprite;
    [SerializeField] private Sprite starNormalSprite;

    
    [SerializeField]
    private Sprite[] endPointLine;
    public Material[] materialSmall;
    
    public float minDis = 1;

    /// <summary>
    /// Smallest gap in seconds between kept notes in ReworkContent.
    /// </summary>
    public float minSyncNote = 0.25f;     //spam only

    public float lineWidth = 1.5f;

    /// <summary>
    /// Distance covered in one jump, runSpeed times jumpDuration, set in SetupRoad before any point
    /// is placed.
    /// </summary>
    float jumpDis;

    /// <summary>
    /// Seconds PlayMusic waits before starting the song.
    /// </summary>
    public float timeInit = 2f;
    
    /// <summary>
    /// Extra lead time before the first note, turned into distance by run speed.
    /// </summary>
    public float timeOffset = 0.1f;
    
    float initDisOffset;

    /// <summary>
    /// Distance an end cap is moved back along its line from the joint in GetPositionEndLine.
    /// </summary>
    public readonly float PointEndWidth = 0.75f;
    
    [HideInInspector] public float pitchRate = 1f;
    
    AudioClip curSong;
    Vector2 startPoint = Vector2.zero;

    public RoadPoints RoadPoint { get; set; }
    List<LineRenderer> lineList = new List<LineRenderer>();
    
    public AudioSource CurAudio { get; set; }
    public int InitState { get; set; }
    
    /// <summary>
    /// Number of same-sign turns in a row at which the latest one is flipped.
    /// </summary>
    int randomThreshold = 2;
    /// <summary>
    /// Local width of the progress bar when full; linePercent and the star markers are scaled
    /// against it.
    /// </summary>
    float journeyWidth = 6;

    /// <summary>
    /// Euler angles that GetDirectionByQuaternion matches to name the four headings.
    /// </summary>
    Vector3 arrowUp = Vector3.zero;
    Vector3 arrowDown = new Vector3(0, 180, 180);
    Vector3 arrowLeft = new Vector3(0, 0, 90);
    Vector3 arrowRight = new Vector3(0, 0, 270);
    
    /// <summary>
    /// Offsets handed to PointObj for the side of a corner where a decoration sits, chosen by
    /// GetDecorationPosition.
    /// </summary>
    Vector3 rightDecoration = new Vector3(-1, 0, 0);
    Vector3 leftDecoration = new Vector3(1, 0, 0);
    Vector3 upDecoration = new Vector3(0, -1, 0);
    Vector3 downDecoration = new Vector3(0, 1, 0);

    List<NoteData> data = new List<NoteData> ();

    /// <summary>
    /// Index that ChangeRoadsMat applies next; separate from matIDCurrent.
    /// </summary>
    int _curTestMatIndex = 0;
    int matIDCurrent = 0;

    /// <summary>
    /// Counts turns since the last decoration; SetupRoad does not reset it, so the count carries
    /// over between roads.
    /// </summary>
    int genDecorationCounter = 0;

    /// <summary>
    /// Builds the whole road synchronously: InitState is 0 during the build and GenerateLine sets
    /// it to 1 at the end. A matID at or past materials.Length falls back to 0, and that same index
    /// then picks the point, milestone, end-cap and small-material assets.
    /// </summary>
    public void SetupRoad(List<NoteData> data, AudioClip song, int matID, int playCount)
    {
        InitState = 0;
        
        this.data = data;
        if (matID < materials.Length)
        {
            matIDCurrent = matID;
            roadMat = materials[matID];
        }
        else
        {
            matIDCurrent = 0;
            roadMat = materials[0];
        }
        

        pointPrefab = pointPrefabs[matIDCurrent];
        
        mileStonePrefab = mileStonePrefabs[matIDCurrent];

        // Must be set before GenerateContentPoint, which compares each gap with it.
        jumpDis = player.Controller.runSpeed * player.Controller.jumpDuration;

        GenerateContentPoint();
        GenerateLine();

        curSong = song;
        
    }

    /// <summary>
    /// Keeps a note only if it comes at least minSyncNote after the last kept one; lastTime starts
    /// at 0, so an early first note can be dropped too. With 0.25 and times 0.1, 0.3, 0.4 and 0.6,
    /// it keeps 0.3 and 0.6.
    /// </summary>
    private List<NoteData> ReworkContent(List<NoteData> _data)
    {
        var lastTime = 0f;
        var result = new List<NoteData>();
        for (int i = 0; i < _data.Count; i++)
        {
            if (_data[i].timeAppear - lastTime >= minSyncNote)
            {
                lastTime = _data[i].timeAppear;
                result.Add(_data[i]);
            }
        }

        return result;
    }

    /// <summary>
    /// Places points only; lines come later. data needs at least one note, since data[0] is read
    /// without a check.
    /// </summary>
    void GenerateContentPoint()
    {
        initDisOffset = timeOffset * player.Controller.runSpeed;
        float offsetY = initDisOffset;
        
        RoadPoint = new RoadPoints();
        // Index 0 is the start, built from the milestone prefab; index 1 is the first note,
        // straight up by its time plus the lead offset.
        RoadPoint.Add(startPoint, mileStonePrefab, pointHolder);//init
        RoadPoint.Add(startPoint + new Vector2(0, player.Controller.runSpeed * data[0].timeAppear + offsetY), pointPrefab,
            pointHolder);//0
        RoadPoint.pointObj[RoadPoint.LastIndex].name = data[0].timeAppear.ToString();

        Vector3 lastDirection = Vector3.up;
        
        var lastDecoration = 0;
        var countStreakDirec = 0;

        // Stars fall at 30%, 60% and the last note, so 10 notes give indices 3, 6 and 9. Each star
        // and the note after it run straight (dir 0), and note 1 turns a random plus or minus 90.
        int milestone0 = (int) (data.Count * 0.3f);
        int milestone1 = (int) (data.Count * 0.6f);
        int milestone2 = data.Count - 1;


        List<int> mileStoneList = new List<int>()
        {
            1,
            milestone0, milestone0 + 1,
            milestone1, milestone1 + 1,
            milestone2
        };
        Dictionary<int, int> dirMap = new Dictionary<int, int>()
        {
            {1, 90 * RandomSign()},
            {milestone0, 0}, {milestone0 + 1, 0},
            {milestone1, 0}, {milestone1 + 1, 0},
            {milestone2, 0}
        };
        var lastIndexNote = 0;
        var curQuaternion = Quaternion.identity;
        var isFirstQuaternion = false;
        var lastTurnDir = 0;
        for (var i = 1; i < data.Count; i++)
        {
            // A star note skipped here records no star, so mileStones can end up with fewer than
            // three entries.
            if (data[i].timeAppear == data[i - 1].timeAppear) continue;  //lock bug lech&spam
            // Measured from the last placed note rather than the previous one, so notes skipped
            // below lengthen the next gap.
            var distance = player.Controller.runSpeed * (data[i].timeAppear - data[lastIndexNote].timeAppear);
            //***********YOU NEED ZONE HERE***********
            GameObject point = pointPrefab;
            var dir = 0;
            if (mileStoneList.Contains(i))      //mile stone
            {
                dir = dirMap[i];
                if (i == milestone0 || i == milestone1 || i == milestone2)
                {
                    RoadPoint.mileStones.Add(RoadPoint.LastIndex + 1);
                    point = mileStonePrefab;
                }
            }
            else
            {
                // Picks -1, 0 or 1, different from the last pick; +1 later becomes +90, which
                // turns the heading left.
                dir = Random.Range(-1, 2);
                while (dir == lastTurnDir)
                {
                    dir = Random.Range(-1, 2);
                }

                // Gaps well under one jump length are made to turn: 1 becomes -1, and -1 or 0
                // become 1.
                if (distance < jumpDis - 0.25f)
                {
                    if (dir == 1) dir = -1;
                    else if (dir == -1
                             || dir == 0) dir = 1;
                }

                // Note 2 turns the opposite way from note 1, which brings the heading back to up.
                if (i == 2)
                {
                    var value = dirMap[1];
                    if(value.Equals(90))
                        dir = -1;
                    else    dir = 1;
                }


                // Gaps longer than a jump plus one unit never go straight.
                if (distance > jumpDis + 1f && dir == 0)
                    dir = -1;

                lastTurnDir = dir;
                dir = 90 * dir;
                // With randomThreshold at 2, a turn with the same sign as the last recorded one is
                // flipped, so +90 after +90 becomes -90. Straight notes leave lastDecoration
                // unchanged.
                if (dir != 0)
                {
                    if (dir != lastDecoration)
                    {
                        countStreakDirec = 1;
                    }
                    else
                    {
                        countStreakDirec++;
                        if (countStreakDirec == randomThreshold)
                        {
                            dir *= -1;
                            countStreakDirec = 1;
                        }

                    }
                    lastDecoration = dir;

                }
            }
            //***********YOU NEED ZONE HERE***********
            // A fifth-string note gets no point unless its direction is forced above (note 1, a star
            // or the note after one).
            if (data[i].stringIndex == 4 && !mileStoneList.Contains(i)) continue;
            // Later gaps and turns are measured from this note.
            lastIndexNote = i;
            // Each turn is a multiple of 90 about z, so the heading stays on an axis, which
            // GetDirectionByQuaternion relies on.
            lastDirection = Quaternion.Euler(0, 0, dir) * lastDirection;
            Quaternion rotation = Quaternion.FromToRotation(Vector3.up, lastDirection);
        
            //save rotate lastIndex
            RoadPoint.SetRotateLastIndex(rotation, dir);

            // SetRotateLastIndex ran before this Add, so the rotation lands on the point the new
            // segment leaves from.
            RoadPoint.Add(RoadPoint.LastPoint + distance * lastDirection, point, pointHolder);
            RoadPoint.pointObj[RoadPoint.LastIndex].name = data[i].timeAppear.ToString();  
            RoadPoint.pointObj[RoadPoint.LastIndex - 1].name = RoadPoint.pointObj[RoadPoint.LastIndex - 1].name;//time spam sau 2 delta time sau
        
            // The first placed segment only seeds curQuaternion; each later segment is compared
            // with the heading before it.
            if (!isFirstQuaternion)
            {
                curQuaternion = rotation;
                isFirstQuaternion = true;
            }
            else
            {
                GenDecorationAnim(curQuaternion, rotation, i);
                curQuaternion = rotation;
            }
        }
    }

    /// <summary>
    /// Skips the first 7 calls after each decoration, then decorates the next corner where the
    /// heading changes. That corner is the point before the one just added.
    /// </summary>
    private void GenDecorationAnim(Quaternion lastQuaternion, Quaternion currentQuaternion, int index)
    {
        if (genDecorationCounter < 7)
        {
            genDecorationCounter++;
        }
        else
        {
            var currentDir = GetDirectionByQuaternion(currentQuaternion);
            var lastDir = GetDirectionByQuaternion(lastQuaternion);
            if (currentDir != lastDir)
            {
                // A point without a PointObj leaves the counter as it is, so the next heading
                // change is tried instead.
                var pointObj = RoadPoint.pointObj[RoadPoint.LastIndex - 1].GetComponent<PointObj>();
                
                if (pointObj != null)
                {
                    
                    var position = GetDecorationPosition(lastQuaternion, currentQuaternion);
                    pointObj.SetDecorationByPosition(position, currentDir, lastDir);
                    genDecorationCounter = 0; // reset counter to crazy part
                }
            }
        }
    }

    /// <summary>
    /// Matches the rotation's Euler angles against the four headings, using Vector3's small
    /// equality tolerance; anything else logs an error and reads as UP.
    /// </summary>
    private DIRECTION GetDirectionByQuaternion(Quaternion quaternion)
    {
        Vector3 direction = quaternion.eulerAngles;
        if (direction == arrowUp)
        {
            return DIRECTION.UP;
        }

        if (direction == arrowDown)
        {
            return DIRECTION.DOWN;
        }
        
        if (direction == arrowLeft)
        {
            return DIRECTION.LEFT;
        }
        
        if (direction == arrowRight)
        {
            return DIRECTION.RIGHT;
        }
        
        Debug.LogError("UNKONN DIRECTION , return default");
        
        return DIRECTION.UP;
    }

    /// <summary>
    /// When entering up or down, the decoration goes to +x only after a RIGHT heading and to -x
    /// otherwise. When entering left or right, it goes to -y only after DOWN and to +y otherwise.
    /// </summary>
    private Vector3 GetDecorationPosition(Quaternion lastQuaternion, Quaternion currentQuaternion)
    {
        var currentDir = GetDirectionByQuaternion(currentQuaternion);
        var lastDir = GetDirectionByQuaternion(lastQuaternion);

        if (currentDir == DIRECTION.UP || currentDir == DIRECTION.DOWN)
        {
            if (lastDir == DIRECTION.RIGHT)
            {
                return leftDecoration;
            }
            else if (lastDir == DIRECTION.UP)
            {
                return rightDecoration;
            }
            else
            {
                return rightDecoration;
            }
        }

        if (currentDir == DIRECTION.LEFT || currentDir == DIRECTION.RIGHT)
        {
            if (lastDir == DIRECTION.UP)
            {
                return downDecoration;
            }
            else if (lastDir == DIRECTION.RIGHT)
            {
                return downDecoration;
            }
            else if (lastDir == DIRECTION.LEFT)
            {
                return downDecoration;
            }
            else
            {
                return upDecoration;
            }
        }

        Debug.LogError("CAN NOT GetDecorationPosition, RETURN DEFAULT");        
        return rightDecoration;
    }

    /// <summary>
    /// A segment heading the same way as the one before it counts as a jump and gets no line. At a
    /// star, one line runs from the point before the star to the point after it, because the star
    /// and the note after it both run straight.
    /// </summary>
    void GenerateLine()
    {
        for (int i = 0; i < RoadPoint.Count - 1; i++)
        {
            Vector3 from = RoadPoint.points[i], to = RoadPoint.points[i + 1];
            var distance = Vector3.Distance(from, to);
            if (RoadPoint.CheckIsJumpByIndex(i))//Nếu jump: kiểm tra nếu là Moonstone thì tạo 1
            {
                if (RoadPoint.mileStones.Contains(i))//if mile stone
                {
                    var points = new Vector3[2];
                    points[0] = RoadPoint.points[i - 1];
                    points[1] = to;
                    AddLine(points, -1, lineWidth) ;
                }
            }
            else//ko jump
            {
               
                // Half the time, a long segment is split into a full piece, a half-width piece and
                // a full piece at 30% and 65% of its length. On a 10-unit segment that gives 0–3,
                // 3–6.5 and 6.5–10, with end caps on both sides of the narrow piece.
                if (distance > 3f && Random.value <= 0.5f)//line cheo
                {
                    float yRotation = 0;
                    var points1 = new  Vector3[2];
                    points1[0] = from;
                    points1[1] = Vector3.Lerp(points1[0], to, 0.3f);
                    yRotation = GetRotationLine(points1);
                    AddLine(points1, -1,lineWidth,yRotation,true,1, true);

                    var points2 = new Vector3[2];
                    points2[0] = points1[1];
                    points2[1] = Vector3.Lerp(points2[0], to, 0.5f);
                    AddLine(points2, -1, lineWidth/2);
                    
                     
                    // The last piece's cap faces the opposite way: 0 and 180 swap, and plus or
                    // minus 90 is negated.
                    if (yRotation == 0) yRotation = 180;
                    else if (yRotation == 180) yRotation = 0;
                    else yRotation = -yRotation;

                    var points3 = new Vector3[2]; 
                    points3[0] = points2[1];
                    points3[1] = to;
                    AddLine(points3, i,lineWidth,yRotation,true,0, true);
                    
                    
                    
                }
                else
                {
                    
                    var points = new Vector3[2];
                    points[0] = RoadPoint.points[i];
                    points[1] = RoadPoint.points[i + 1];
                    AddLine(points, i, lineWidth);
                    
                    
                }
            }
        }
        // Always adds a full-width line on the final segment, named after the last index.
        var lastPoints = new Vector3[2];
        lastPoints[0] = RoadPoint.points[RoadPoint.LastIndex - 1];
        lastPoints[1] = RoadPoint.LastPoint;
        AddLine(lastPoints, RoadPoint.LastIndex, lineWidth);
        // Star points are removed only after every line is drawn, because the loop above indexes
        // them; the bar markers are then placed from the shrunken list.
        RoadPoint.RemoveMileStonePoints();
        RecaculateMilestoneJourney();
        
        InitState = 1;
        
    }
    
    /// <summary>
    /// Creates a two-point line under this object with a BoxCollider2D. isGeneralBox trims 1.3 off
    /// the longer collider side. A width of exactly 1 with no end caps trims 1 off each side that
    /// is not already 1. Width 0.75 swaps in the small material, and isDraw shows the first child
    /// as a cap at point indexPos.
    /// </summary>
    LineRenderer AddLine(Vector3[] bezierPoints, int index = -1,float width = 1.5f, float yRotation = 0, bool isDraw = false, int indexPos = 0, bool isGeneralBox = false, int numberEndCap = 0)        //add draw box2d collider2d
    {
       
        LineRenderer line = Instantiate(linePrefab, transform);
        line.numCapVertices = numberEndCap;
        line.widthMultiplier = width;
        line.name = index.ToString();
        line.positionCount = 2;
        line.SetPositions(bezierPoints);
        
        var boxcollider = line.gameObject.AddComponent<BoxCollider2D>();
           
        if (isGeneralBox)
        {
            //box general 
            if(boxcollider.size.x > boxcollider.size.y)
                boxcollider.size = new Vector2(boxcollider.size.x - 1.3f, boxcollider.size.y);
            else
                boxcollider.size = new Vector2(boxcollider.size.x, boxcollider.size.y- 1.3f);
        }

        if (numberEndCap == 0 && width == 1f)
        {
            boxcollider.size = new Vector2(boxcollider.size.x != 1? boxcollider.size.x - 1 : 1, boxcollider.size.y !=1?boxcollider.size.y - 1 : 1);

        }
           
        //Set mat road
        line.material= roadMat;
        if (width == 0.75)
        {
            line.material = materialSmall[matIDCurrent];//tuong duong road meterial
             
        }


        if (isDraw)
        {
            var endTransform = line.gameObject.transform.GetChild(0);
            EndLine(endTransform, line.GetPosition(indexPos), 
                yRotation);
        }
        lineList.Add(line);
        return line;
    }

    /// <summary>
    /// Facing for a cap on an axis-aligned piece, within 0.1: up gives 180, down 0, right 90 and
    /// left -90. Slanted pieces get 0.
    /// </summary>
    float GetRotationLine(Vector3[] points)
    {
        float yRotation = 0;
        if (IsApproximately(points[0].x, points[1].x, 0.1f))
        {
            if (points[1].y - points[0].y > 0)
                yRotation = 180;
            else yRotation = 0;
                    
        }else if (IsApproximately(points[0].y, points[1].y, 0.1f))
        {
            if (points[1].x - points[0].x > 0)
                yRotation = 90;
            else yRotation = -90;
            
        }

        return yRotation;
    }

    bool IsApproximately(float a, float b, float tolerance)
    {
        return Mathf.Abs(a - b) < tolerance;
    }
   

    /// <summary>
    /// Shows the cap and turns it by yRotation about z on top of its current rotation. It then
    /// gives the cap the end sprite for the current material and shifts it with GetPositionEndLine.
    /// </summary>
    void EndLine(Transform endTransform, Vector3 position, float yRotation)
    {
        endTransform.gameObject.SetActive(true);
        endTransform
            .Rotate(new Vector3(endTransform.rotation.x, endTransform.rotation.y, yRotation));
        var spriteRenderer = endTransform.gameObject.AddComponent<SpriteRenderer>();
        spriteRenderer.sprite = endPointLine[matIDCurrent];
        endTransform.position = GetPositionEndLine(position, yRotation);//add endline cho ƯƠN THẲNG VÀ XIÊN
        }
    
         //add endline cho ƯƠN THẲNG VÀ XIÊN
    Vector3 GetPositionEndLine(Vector3 position, float yRotation)
    {
        // Moves the cap back along its line by PointEndWidth: a rightward cap (90) shifts -x and a
        // leftward one +x, while downward (0) shifts +y and upward (180) -y. Other angles stay in
        // place.
        if (yRotation == 90)
        {
            position.x = position.x - PointEndWidth;
        }else if (yRotation == -90)
        {
            position.x = position.x + PointEndWidth;
        }else if (yRotation == 0)
        {
            position.y = position.y + PointEndWidth;
        }else if (yRotation == 180)
        {
            position.y = position.y - PointEndWidth;
        }
        return position;
    }

    int RandomSign()
    {
        if (Random.value >= 0.5f)
            return 1;
        return -1;
    }

    /// <summary>
    /// The bar fill is index over the point count after star removal, so index 15 of 60 gives 0.25
    /// and a width of 1.5.
    /// </summary>
    public void ReachPoint(int index)
    {
        currentJourneyPercent = (float) index / RoadPoint.Count;
        var xSize = currentJourneyPercent * journeyWidth;
        linePercent.size = new Vector2(xSize, linePercent.size.y);
    }

    public void ReachEndPoint()
    {
        currentJourneyPercent = 1;
        var xSize = currentJourneyPercent * journeyWidth;
        linePercent.size = new Vector2(xSize, linePercent.size.y);
    }

    /// <summary>
    /// Stars 1 to 3 light milestones[star-1], which pops to 1.3 over 0.2 s, holds for 0.3 s and
    /// shrinks to 0.55. Any other value does nothing.
    /// </summary>
    public void ReachMileStonePoint(int star)
    {
        if (star ==1 || star==2 || star == 3)
        {
            milestones[star - 1].sprite = starActiveSprite;
            Sequence doScaleSequence = DOTween.Sequence();

            doScaleSequence.Append(milestones[(star - 1)].gameObject.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f))
                .AppendInterval(0.3f)
                .OnComplete(() =>
                {
                    // Hủy Sequence sau khi chạy xong
                    doScaleSequence.Kill();

                    // Chạy hành động sau khi hoàn thành delay
                    milestones[(star - 1)].gameObject.transform.DOScale(new Vector3(0.55f, 0.55f, 0.55f), 0.2f);
                });
        }
    }
    
    /// <summary>
    /// Truncates, so 0.678 reads as 67%.
    /// </summary>
    public string GetCompletedPercent()
    {
        var result = (int) (currentJourneyPercent * 100) + "%";
        return result;
    }


    /// <summary>
    /// Waits timeInit, then plays at pitch 1, unlike PlayMusicNow, which uses pitchRate.
    /// </summary>
    public IEnumerator PlayMusic()
    {

        yield return new WaitForSeconds(timeInit);
        
        CurAudio = SoundPalette.Instance.PlaySound(curSong, 3, 1, player.transform.position, 1);

    }

    public void StartPlayMusicInit()
    {
        PlayMusicNow();
    }
    
    public void PlayMusicNow()
    {
        CurAudio = SoundPalette.Instance.PlaySound(curSong, 3, pitchRate, player.transform.position, 1);

    }

    /// <summary>
    /// CurAudio is set only by the play methods, so one of them must run before this.
    /// </summary>
    public void StopMusic()
    {
        CurAudio.Stop();
        ResetMilestone();
    }
    

    /// <summary>
    /// Skips the last milestone, which stays at the bar's end. Indices are read as after removal:
    /// less the two points removed at each earlier milestone and the one removed just before it.
    /// </summary>
    void RecaculateMilestoneJourney()
    {
        for (int i = RoadPoint.mileStones.Count - 2; i >= 0; i--)
        {
            // With stars at indices 5, 12 and 20, the loop handles 12 and then 5, giving 12-2-1 =
            // 9 and 5-0-1 = 4, each divided by the count after removal.
            var percent = (float) (RoadPoint.mileStones[i] - 2 * i - 1) / RoadPoint.Count;
            milestones[i].transform.localPosition = new Vector2(journeyWidth * percent,
                milestones[i].transform.localPosition.y);
        }
    }

    public void ResetMilestone()
    {
        linePercent.size = new Vector2(0, linePercent.size.y);

        for (int i = 0; i < milestones.Length; i++)
        {
            milestones[i].sprite = starNormalSprite;
        }
    }

    /// <summary>
    /// Set in SetupRoad and used by AddLine for every normal-width line.
    /// </summary>
    Material roadMat;
    float currentJourneyPercent=0;

    /// <summary>
    /// Cycles materials on every call, back to the first after the last.
    /// </summary>
    public void ChangeRoadsMat()
    {
        for (int i = 0; i < lineList.Count; i++)
        {
            lineList[i].material = materials[_curTestMatIndex];
        }

        // Advances after applying, so the first call uses materials[0].
        _curTestMatIndex = (_curTestMatIndex + 1) % materials.Length;
    }
}

/// <summary>
/// Keeps points and pointObj as parallel lists, index for index, and Add and RemoveAt change both
/// together. mileStones holds the star point indices as they stood before RemoveMileStonePoints.
/// </summary>
public class RoadPoints : Object
{
    public List<Vector3> points = new List<Vector3>();
    public List<GameObject> pointObj = new List<GameObject>();
    public List<int> mileStones = new List<int>();

    public int LastIndex => points.Count - 1;

    public Vector3 LastPoint => points[LastIndex];

    public int Count => points.Count;

    /// <summary>
    /// Names the new object by its index; callers then rename it by note time.
    /// </summary>
    public void Add(Vector3 point, GameObject pointPrefab, Transform parent)
    {
        points.Add(point);
        var obj = Instantiate(pointPrefab, point, parent.rotation);
        obj.transform.parent = parent;
        pointObj.Add(obj);
        pointObj[LastIndex].name = LastIndex.ToString();
    }

    /// <summary>
    /// Runs before the next point is added, so isJump tells whether the last point was reached
    /// straight on from the point before it. Star points are left unrotated.
    /// </summary>
    public void SetRotateLastIndex(Quaternion rotate, int dir)
    {
        if (mileStones.Contains(LastIndex)) return;
        var isJump = CheckIsJumpByIndex(LastIndex - 1);
        var point = pointObj[LastIndex].GetComponent<PointObj>();
        point.SetupRotation(rotate, dir, isJump);
    }

    public void RemoveAt(int i)
    {
        points.RemoveAt(i);
        pointObj.RemoveAt(i);
    }

    /// <summary>
    /// Unit vector of segment i to i+1, or zero when i is out of range.
    /// </summary>
    public Vector2 GetDirByIndex(int i)
    {
        var index = i + 1;
        if (index < points.Count && i >= 0)
        {
            var direc = (points[index] - points[i]).normalized;
            return direc;
        }

        return Vector2.zero;
    }

    /// <summary>
    /// True when segment i runs the same way as segment i-1. At i = 0 the earlier direction is
    /// zero, so the result is false unless the segment has no length.
    /// </summary>
    public bool CheckIsJumpByIndex(int i)
    {
        var direc = GetDirByIndex(i);
        var previousDirec = GetDirByIndex(i - 1);
        var isJump = previousDirec == direc;
        return isJump;
    }

    public float GetJumpDistanceByIndex(int i)
    {
        var index = i + 1;
        if (index < points.Count)
        {
            var p1 = points[i];
            var p2 = points[index];
            var distance = Vector3.Distance(p1, p2);
            return distance;
        }

        return 0;
    }

    /// <summary>
    /// Degrees from +x, between -180 and 180; an upward segment gives 90.
    /// </summary>
    public float GetAngleByIndex(int i)
    {
        var p1 = points[i];
        var p2 = points[i + 1];
        var result = Mathf.Atan2(p2.y - p1.y, p2.x - p1.x) * 180 / Mathf.PI;
        return result;
    }

    /// <summary>
    /// Works back to front so earlier indices stay valid. For each star but the last, it removes
    /// the star and then the point before it from both lists, hiding that point's children first.
    /// The objects themselves are not destroyed.
    /// </summary>
    public void RemoveMileStonePoints()
    {
        for (int i = mileStones.Count - 2; i >= 0; i--)
        {
            RemoveAt(mileStones[i]);

            foreach (Transform o in pointObj[mileStones[i] - 1].transform)
            {
                o.gameObject.SetActive(false);
            }

            RemoveAt((mileStones[i] - 1));
        }
    }
}
