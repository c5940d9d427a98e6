/*
 * Keeps a long list scrollable with a small pool of row objects. Setup sizes the content, creates
 * itemGenerate clones of the prefab once, and places header objects between rows. After that,
 * every scroll event turns the content offset into a top row and moves pooled objects to the data
 * rows coming into view. arrayCurrent maps each data row to the pooled object placed there, or
 * null. Each object's name "item_<row>" is what FixFastReload checks to detect a stale map and
 * rebuild the whole window. With enableSnap on, Update eases the vertical normalised position
 * toward evenly spaced points, one per item, after a drag ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections.Generic;

public class InfinityScrollView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler
{
    [Header("Setting Reference object")]
    public GameObject prefab;
    public ScrollRect scrollRect;
    public RectTransform content;

    /// <summary>
    /// Row height (vertical) or width (horizontal) in local units; every position and the row
    /// computation multiply or divide by it.
    /// </summary>
    public int itemSize = 90;
    /// <summary>
    /// Size of the object pool. Later Setup calls reuse listItem[i], so this must not grow after
    /// the first Setup.
    /// </summary>
    public int itemGenerate = 10;
    public int totalNumberItem = 1000;

    [Header("Setting For Custom Scroll View")]
    public InfinityType type;
    public bool isCustomSkipItemSize = false;
    /// <summary>
    /// Space taken by each header; Setup overwrites it with itemSize unless isCustomSkipItemSize is
    /// set.
    /// </summary>
    public int skipItemSize = 0;
    /// <summary>
    /// Indexed by data row, holding the pooled object shown at that row or null; each Setup
    /// reallocates it.
    /// </summary>
    protected GameObject[] arrayCurrent;
    protected bool isInit = false;
    [Header("Setting if want to skip some index item")]
    public List<int> list_skip_Index = new List<int>();
    public List<GameObject> list_skip_Object = new List<GameObject>();
    protected List<GameObject> listItem = new List<GameObject>();
    /// <summary>
    /// Last top row handled by OnScrollChange, so repeated events for the same row do nothing.
    /// </summary>
    protected int cacheOld = -1;
    protected float contentHeight;

    [Header("Custom top item")]
    public bool useCustomTopItem = false;
    [Tooltip("How many item unit that this top item is")]
    public int topItemIndexSize = 1;

    [Header("Custom bot item")]
    public bool useCustomBottomItem = false;
    [Tooltip("How many item unit that this bottom item is")]
    public int bottomItemIndexSize = 1;

    public void Setup(int numberItem)
    {
        totalNumberItem = numberItem;
        if (totalNumberItem < 0)
        {
            totalNumberItem = 0;
        }
        Setup();
    }

    /// <summary>
    /// Lays out content, pool and headers. Content length is rows times itemSize plus headers times
    /// skipItemSize, e.g. 1000 rows of 90 with two headers of 90 gives 90180. To that it adds
    /// either this object's height less one row when snapping, or the top blank rows. Pool objects
    /// get the first itemGenerate rows, and snap points are rebuilt last.
    /// </summary>
    public virtual void Setup()
    {
        if (!isCustomSkipItemSize)
        {
            skipItemSize = itemSize;
        }
        if (type == InfinityType.VerticleScroll)
        {
            int listHeight = totalNumberItem * itemSize + list_skip_Index.Count * skipItemSize;
            float blankSpace = 0f;
            if (enableSnap)
            {
                // Snap mode leaves topBlankItem and botBlankItem at their Inspector values.
                blankSpace = GetComponent<RectTransform>().GetHeight() - itemSize;
            }
            else
            {
                topBlankItem = 0;
                botBlankItem = 0;
                if (useCustomTopItem)
                {
                    topBlankItem = topItemIndexSize;
                }
                if (useCustomBottomItem)
                {
                    botBlankItem = bottomItemIndexSize;
                }
                // Rows are placed below the top blank rows, so the content holds them too.
                blankSpace = topBlankItem * itemSize;
            }
            this.contentHeight = listHeight + blankSpace;
            content.SetHeight(this.contentHeight);
        }
        else
        {
            int width = totalNumberItem * itemSize + list_skip_Index.Count * skipItemSize;
            content.SetWidth(width);
        }
        // Fresh map with every row empty; only the rows filled below are mapped until scrolling
        // fills others.
        arrayCurrent = new GameObject[totalNumberItem];

        for (int i = 0; i < itemGenerate; i++)
        {
            GameObject obj = null;
            // The first call creates the pool. Clones beyond totalNumberItem are kept hidden, and
            // a later Setup with more rows reactivates them in the branch below.
            if (!isInit)
            {
                if (i < totalNumberItem)
                {
                    obj = Instantiate(prefab);

                    obj.name = "item_" + i;
                    obj.transform.SetParent(content.transform, false);
                    obj.transform.localScale = Vector3.one;
                    listItem.Add(obj);
                    Reload(obj, i);

                    arrayCurrent[i] = obj;
                }
                else
                {
                    obj = Instantiate(prefab);

                    obj.name = "item_" + i;
                    obj.transform.SetParent(content.transform, false);
                    obj.transform.localScale = Vector3.one;
                    listItem.Add(obj);
                    obj.SetActive(false);
                }
            }
            else
            {
                if (i < totalNumberItem)
                {
                    obj = listItem[i];
                    obj.SetActive(true);
                    Reload(obj, i);

                    arrayCurrent[i] = obj;
                }
                else
                {
                    obj = listItem[i];
                    obj.SetActive(false);
                }
            }
        }
        isInit = true;

        for (int i = 0; i < list_skip_Index.Count; i++)
        {

            try
            {
                if (i < list_skip_Object.Count && list_skip_Object[i] != null)
                {
                    int index = list_skip_Index[i];
                    // A header sits below the gaps of every header at or before its index,
                    // including its own.
                    int count = GetSkipItemCount(index);
                    // A header sharing its row with the next one drops that one's gap. E.g.
                    // headers [5, 5] with itemSize and skipItemSize 90 land at -540 and -630, and
                    // row 5 is centred at -675.
                    if (i + 1 < list_skip_Index.Count && list_skip_Index[i + 1] == index)
                    {
                        count--;
                    }
                    // Header y measured downward. E.g. headers [0, 5] with itemSize and
                    // skipItemSize 90 put header 5 at -(450 + 2*90) = -630, while row 5 is centred
                    // at -675.
                    float skip_total_skip_localtion = -1 * (index * itemSize + count * skipItemSize);
                    list_skip_Object[i].transform.SetParent(content.transform, false);
                    if (type == InfinityType.VerticleScroll)
                    {
                        list_skip_Object[i].transform.localPosition = new Vector3(list_skip_Object[i].transform.localPosition.x, skip_total_skip_localtion, 0);
                    }
                    else
                    {
                        // Horizontal headers sit at index*itemSize + itemSize/2 with no header
                        // widths added, e.g. index 3 of 90 gives 315.
                        list_skip_Object[i].transform.localPosition = new Vector3(-((-itemSize) * (index) - itemSize / 2), list_skip_Object[i].transform.localPosition.y, 0);
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message + " " + i);
            }
        }

        if (enableSnap)
        {
            SetUpSnap();
        }
    }

    /// <summary>
    /// Hook mapping a data row to a layout row; the base returns it unchanged.
    /// </summary>
    public virtual int GetLocaltionWithSkip(int index)
    {
        return index;
    }

    /// <summary>
    /// Turns a row count taken from the scroll offset into a data index by removing header space
    /// expressed in rows. E.g. index 10 with two headers at or before it, skipItemSize 45 and
    /// itemSize 90 gives 10 - 1 = 9. Results below zero become zero, and RoundToInt sends halves to
    /// the even integer.
    /// </summary>
    public virtual int GetIndexRejectSkip(int index)
    {
        int count = GetSkipItemCount(index);
        int total_skip = Mathf.RoundToInt((float) count * skipItemSize / itemSize);
        index = index - total_skip;
        if (index < 0)
        {
            index = 0;
        }
        return index;
    }

    /// <summary>
    /// Counts headers at or before the row, which is also the number of header gaps above it.
    /// </summary>
    private int GetSkipItemCount(int index)
    {
        int count = 0;
        for (int i = 0; i < list_skip_Index.Count; i++)
        {
            if (list_skip_Index[i] <= index)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Recomputes the top row from the current offset and lets FixFastReload rebuild the window if
    /// it is stale, without the single-object swap of OnScrollChange.
    /// </summary>
    public void InternalReload()
    {
        int cell = -1;
        if (type == InfinityType.VerticleScroll)
        {
            Vector2 currentPosition = content.anchoredPosition;
            // Vertical content scrolls with positive y and horizontal with negative x, so both
            // give a non-negative row count, e.g. y 455 with itemSize 90 gives row 5.
            cell = (int) (currentPosition.y / itemSize);
        }
        else
        {
            cell = (int) ((-content.anchoredPosition.x) / itemSize);
        }
        if (cell < 0)
        {
            cell = 0;
        }
        if (cell > totalNumberItem - 1)
        {
            cell = totalNumberItem - 1;
        }
        cell = GetIndexRejectSkip(cell);
        FixFastReload(cell);
    }

    /// <summary>
    /// Runs on every ScrollRect value change (registered in Awake) and moves at most one pooled
    /// object per call. Larger jumps are left to FixFastReload rebuilding the window.
    /// </summary>
    public void OnScrollChange(Vector2 vec)
    {
        if (arrayCurrent == null || arrayCurrent.Length < 1)
        {
            return;
        }
        int cell = -1;
        if (type == InfinityType.VerticleScroll)
        {
            Vector2 currentPosition = content.anchoredPosition;
            cell = (int) (currentPosition.y / itemSize);
        }
        else
        {
            cell = (int) ((-content.anchoredPosition.x) / itemSize);
        }
        if (cell < 0)
        {
            cell = 0;
        }
        if (cell > totalNumberItem - 1)
        {
            cell = totalNumberItem - 1;
        }

        cell = GetIndexRejectSkip(cell);

        if (cacheOld != cell)
        {
            cacheOld = cell;
        }
        else
        {
            return;
        }

        if (FixFastReload(cell))
        {
            return;
        }
        // When nothing is mapped at the top row, the object at cell + itemGenerate moves up to it
        // and that far slot becomes empty, e.g. cell 7 with itemGenerate 10 takes row 17's object.
        // Nothing happens if that row is past the end or empty.
        GameObject firstObj = arrayCurrent[cell];
        if (firstObj == null)
        {
            int lastIndex = cell + itemGenerate;
            if (lastIndex > totalNumberItem - 1)
            {
                return;
            }

            GameObject lastObj = arrayCurrent[lastIndex];

            if (lastObj != null)
            {
                arrayCurrent[lastIndex] = firstObj;
                arrayCurrent[cell] = lastObj;

                Reload(arrayCurrent[cell], cell);
            }
        }
        else
        {
            // Otherwise the object one row above the top moves down to cell - topBlankItem +
            // itemGenerate - 3, the last row FixFastReload checks. E.g. cell 5, topBlankItem 0 and
            // itemGenerate 10 move row 4's object to row 12, but only while row 12 is empty.
            if (cell > 0)
            {
                GameObject lastObj = arrayCurrent[cell - 1];
                if (lastObj == null)
                {
                    return;
                }

                int lastIndex = cell - 1 + itemGenerate;
                lastIndex -= (topBlankItem + 2);
                if (lastIndex > totalNumberItem - 1)
                {
                    return;
                }

                GameObject bottomObj = arrayCurrent[lastIndex];

                if (bottomObj == null)
                {
                    arrayCurrent[lastIndex] = lastObj;
                    arrayCurrent[cell - 1] = bottomObj;

                    Reload(arrayCurrent[lastIndex], lastIndex);
                }
            }
        }
    }

    /// <summary>
    /// Checks that each row from index - topBlankItem through itemGenerate - 3 rows past it is
    /// mapped to an object named for that row. On any miss it clears the map and assigns the pool
    /// in order from index - topBlankItem, pulled back so the last row stays inside the data. E.g.
    /// index 20, topBlankItem 1, itemGenerate 10 and 25 rows check rows 19..24 and rebuild rows
    /// 15..24. Returns true only when it rebuilt.
    /// </summary>
    public bool FixFastReload(int index)
    {
        bool needReload = false;
        int from = index + 1;
        from -= (topBlankItem + 1);
        // Near the top, where index - topBlankItem is negative, no check is made.
        if (from < 0)
        {
            return false;
        }
        for (int i = from; i < from + itemGenerate - 2; i++)
        {
            if (i < totalNumberItem)
            {
                GameObject obj = arrayCurrent[i];
                if (obj == null)
                {
                    needReload = true;
                    break;
                }
                // Reload sets these names, so a name for another row means the object now sits
                // elsewhere.
                if (!obj.name.Equals("item_" + i))
                {
                    needReload = true;
                    break;
                }
            }
        }
        if (needReload)
        {
            int i;
            for (i = 0; i < totalNumberItem; i++)
            {
                arrayCurrent[i] = null;
            }
            int start = index - topBlankItem;
            if (start + itemGenerate > totalNumberItem)
            {
                start = totalNumberItem - itemGenerate;
            }
            for (int j = 0; j < itemGenerate; j++)
            {
                arrayCurrent[start + j] = listItem[j];
                Reload(arrayCurrent[start + j], start + j);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Renames, positions and refreshes one pooled object. Vertical y is the row centre: -(row +
    /// topBlankItem)*itemSize - itemSize/2 - headersAbove*skipItemSize, with itemSize/2 in integer
    /// division. E.g. row 3, topBlankItem 1, itemSize 90 and one header gives -360 - 45 - 90 =
    /// -495. The prefab must carry InfinityBaseDragItem, which receives the data row.
    /// </summary>
    protected virtual void Reload(GameObject obj, int indexReload)
    {
        obj.transform.name = "item_" + indexReload;
        int localtion = GetLocaltionWithSkip(indexReload);
        localtion = localtion + topBlankItem;
        int skipCount = GetSkipItemCount(indexReload);
        float newLocalTion = -itemSize * (localtion) - itemSize / 2 - skipCount * skipItemSize;
        if (type == InfinityType.VerticleScroll)
        {
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, newLocalTion, obj.transform.localPosition.z);
        }
        else
        {
            // Horizontal rows are centred at (row + topBlankItem)*itemSize + itemSize/2, without
            // header widths, at a fixed y of -100.
            obj.transform.localPosition = new Vector3(-((-itemSize) * (localtion) - itemSize / 2), -100, obj.transform.localPosition.z);
        }
        obj.GetComponent<InfinityBaseDragItem>().Reload(indexReload);
    }

    public void RefreshData()
    {
        RefreshData(totalNumberItem);
    }

    /// <summary>
    /// With the pool built and the count unchanged, only active items refresh their own content in
    /// place. Any other case reruns the full Setup, which maps the pool to the first rows again.
    /// </summary>
    public void RefreshData(int itemNumber)
    {
        if (isInit && totalNumberItem == itemNumber)
        {
            foreach (GameObject obj in listItem)
            {
                if (obj.activeSelf)
                {
                    InfinityBaseDragItem itemDrag = obj.GetComponent<InfinityBaseDragItem>();
                    if (itemDrag != null)
                    {
                        itemDrag.SelfReload();
                    }
                }
            }
        }
        else
        {
            Setup(itemNumber);
        }
    }

    /// <summary>
    /// Inserts after any header with an equal or smaller index, keeping list_skip_Index ascending
    /// and both lists paired. E.g. [0, 5, 5, 9] with 5 gives [0, 5, 5, 5, 9], with the object at
    /// position 3. Pass needSetup false to batch inserts before one Setup.
    /// </summary>
    public void InsertSkipObject(GameObject obj, int index, bool needSetup = true)
    {
        int positionInsert = list_skip_Index.Count;
        for (int i = 0; i < list_skip_Index.Count; i++)
        {
            if (list_skip_Index[i] > index)
            {
                positionInsert = i;
                break;
            }
        }

        list_skip_Index.Insert(positionInsert, index);
        list_skip_Object.Insert(positionInsert, obj);
        if (needSetup)
        {
            Setup();
        }
    }

    /// <summary>
    /// Matches by reference; an object not in the list is logged as an error and nothing changes.
    /// </summary>
    public void RemoveSkipObject(GameObject obj, bool needSetup = true)
    {
        int position = list_skip_Object.IndexOf(obj);
        if (position == -1)
        {
            Debug.LogError("Item not found: " + obj.name);
            return;
        }

        list_skip_Index.RemoveAt(position);
        list_skip_Object.RemoveAt(position);
        if (needSetup)
        {
            Setup();
        }
    }

    public void RemoveCustomTopItem()
    {
    }

    /// <summary>
    /// Sets the viewport's bottom offset to zero and clears the flag; the content size changes only
    /// at the next Setup.
    /// </summary>
    public void RemoveCustomBottomItem()
    {
        scrollRect.viewport.offsetMin = new Vector2(scrollRect.viewport.offsetMin.x, 0);
        useCustomBottomItem = false;
    }

    /// <summary>
    /// Value stored by the last vertical Setup; horizontal layouts leave it unchanged.
    /// </summary>
    public float GetContentHeight()
    {
        return contentHeight;
    }

    #region ScrollOverride
    /// <summary>
    /// Takes the ScrollRect on this object, replacing any Inspector reference, and subscribes
    /// OnScrollChange so rows follow every scroll change.
    /// </summary>
    protected virtual void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
        scrollRect.onValueChanged.AddListener(OnScrollChange);
    }

    protected virtual void Start()
    {

    }

    protected virtual void Update()
    {
        if (enableSnap)
        {
            UpdateSnap();
        }
    }
    #endregion

    #region Snap
    [Header("Snap item")]
    public bool enableSnap = false;

    /// <summary>
    /// Number of snap points, which SetUpSnap sets to totalNumberItem.
    /// </summary>
    [Tooltip("how many screens or pages are there within the content (steps)")]
    private int screens = 1;
    [Tooltip("How quickly the GUI snaps to each panel")]
    public float snapSpeed = 10;
    [Tooltip("Snap vertically")]
    private bool snapInV = true;
    [Tooltip("Snap horizontally")]
    private bool snapInH = false;

    private float stepSize;
    private ScrollRect scroll;
    /// <summary>
    /// Speed above which a release that ends at its starting point still moves one point on.
    /// </summary>
    public float inertiaCutoffMagnitude;
    private bool LerpH;
    private float targetH;
    private bool LerpV;
    private float targetV;
    /// <summary>
    /// True until the first drag event records dragStartNearest; CalculateLerp sets it back.
    /// </summary>
    private bool dragInit = true;
    [Tooltip("Number of item show above current selected item")]
    public int topBlankItem = 0;
    [Tooltip("Nuber of item show below current selected item")]
    public int botBlankItem = 0;
    /// <summary>
    /// Item index counted from the top, updated each snap frame by GetCurrentSnapIndex.
    /// </summary>
    public int currentSnapItem = 0;

    private float[] points;
    private int dragStartNearest;
    private bool firstCheckEndDrag = false;

    private void SetUpSnap()
    {
        screens = totalNumberItem;
        scroll = this.gameObject.GetComponent<ScrollRect>();
        scroll.inertia = true;

        if (screens > 0)
        {
            points = new float[screens];
            // Snap points spread evenly over normalised 0..1; a single item gets the one point 0.
            stepSize = screens > 1 ? 1f / (screens - 1) : 0;
            for (int i = 0; i < screens; i++)
            {
                points[i] = i * (stepSize);
            }
            // Point k stands for item count - 1 - k, since a vertical normalised position of 1 is
            // the top. The starting target points[count - 1 - topBlankItem], e.g. 0.75 for 5 items
            // with topBlankItem 1, eases to item 1 from the top.
            if (points.Length > topBlankItem)
            {
                targetV = points[points.Length - 1 - topBlankItem];
                LerpV = true;
            }
        }
        else
        {
            points = new float[1];
            points[0] = 0;
        }
    }

    /// <summary>
    /// After a drag ends, waits for vertical speed to fall under 200 before choosing a target once.
    /// Each frame it then moves a snapSpeed * deltaTime fraction of the remaining distance and
    /// stops once Mathf.Approximately matches, e.g. snapSpeed 10 at 60 fps covers about a sixth per
    /// frame.
    /// </summary>
    private void UpdateSnap()
    {
        if (!isInit)
        {
            return;
        }
        if (firstCheckEndDrag)
        {
            if (Mathf.Abs(scroll.velocity.y) < 200)
            {
                CalculateLerp();
                firstCheckEndDrag = false;
            }
        }

        if (LerpH)
        {
            scroll.horizontalNormalizedPosition = Mathf.Lerp(scroll.horizontalNormalizedPosition, targetH, snapSpeed * Time.deltaTime);
            if (Mathf.Approximately(scroll.horizontalNormalizedPosition, targetH))
            {
                LerpH = false;
            }
        }
        if (LerpV)
        {
            scroll.verticalNormalizedPosition = Mathf.Lerp(scroll.verticalNormalizedPosition, targetV, snapSpeed * Time.deltaTime);
            if (Mathf.Approximately(scroll.verticalNormalizedPosition, targetV))
            {
                LerpV = false;
            }
        }
        GetCurrentSnapIndex();
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
    }

    void IEndDragHandler.OnEndDrag(PointerEventData data)
    {
        firstCheckEndDrag = true;
    }

    /// <summary>
    /// The first drag event after a snap records the nearest point at drag start; every drag event
    /// cancels easing so the drag alone moves the content.
    /// </summary>
    void IDragHandler.OnDrag(PointerEventData data)
    {
        if (enableSnap && dragInit)
        {
            dragStartNearest = FindNearest(scroll.verticalNormalizedPosition, points);
            dragInit = false;
        }
        LerpH = false;
        LerpV = false;
    }

    void IInitializePotentialDragHandler.OnInitializePotentialDrag(PointerEventData data)
    {
    }

    /// <summary>
    /// Targets the nearest point. If the release still rests at the drag's starting point and speed
    /// exceeds inertiaCutoffMagnitude (both squared), it steps one point instead: negative y
    /// velocity to the next higher point, y velocity above 1 to the lower one, clamped to the
    /// array. No target is set at or beyond 0 or 1.
    /// </summary>
    private void CalculateLerp()
    {
        int nearest = FindNearest(scroll.verticalNormalizedPosition, points);
        if (nearest == dragStartNearest)
        {
            if (scroll.velocity.sqrMagnitude > inertiaCutoffMagnitude * inertiaCutoffMagnitude)
            {
                //Next
                if (scroll.velocity.y < 0)
                {
                    nearest = dragStartNearest + 1;
                }
                else if (scroll.velocity.y > 1)
                {
                    nearest = dragStartNearest - 1;
                }
                nearest = Mathf.Clamp(nearest, 0, points.Length - 1);
            }
        }

        if (scroll.horizontal && snapInH && scroll.horizontalNormalizedPosition > 0 && scroll.horizontalNormalizedPosition < 1)
        {
            targetH = points[nearest];
            LerpH = true;
        }
        if (scroll.vertical && snapInV && scroll.verticalNormalizedPosition > 0 && scroll.verticalNormalizedPosition < 1)
        {
            targetV = points[nearest];

            LerpV = true;
        }

        dragInit = true;
    }

    /// <summary>
    /// Linear scan in which a tie keeps the lower index. A result strictly between 0 and
    /// botBlankItem - topBlankItem is raised to botBlankItem, e.g. botBlankItem 3 and topBlankItem
    /// 0 turn 1 or 2 into 3, while 0 stays.
    /// </summary>
    private int FindNearest(float f, float[] array)
    {
        float distance = Mathf.Infinity;
        int output = 0;
        for (int index = 0; index < array.Length; index++)
        {
            if (Mathf.Abs(array[index] - f) < distance)
            {
                distance = Mathf.Abs(array[index] - f);
                output = index;
            }
        }
        if (output > 0 && output < botBlankItem - topBlankItem)
        {
            output = botBlankItem;
        }
        return output;
    }

    /// <summary>
    /// index counts items from the top, so 0 targets points[count - 1], normalised 1; it must lie
    /// in 0..count - 1.
    /// </summary>
    public void MoveToTarget(int index)
    {
        if (points != null && points.Length > 0)
        {
            targetV = points[points.Length - 1 - index];
            LerpV = true;
        }
    }

    /// <summary>
    /// Converts the nearest point back to an item from the top, e.g. 5 items at 0.75 give nearest 3
    /// and item 1.
    /// </summary>
    private int GetCurrentSnapIndex()
    {
        currentSnapItem = points.Length - FindNearest(scroll.verticalNormalizedPosition, points) - 1;
        return currentSnapItem;
    }
    #endregion
}
