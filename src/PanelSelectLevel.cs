/*
 * Level map that pools 90 item views and lays out the levels around a vertical scroll pointer,
 * five per row, with rows running in alternate directions. Drag events move savedTarget; Update
 * eases currentTarget toward it and re-lays out the items until the two meet. On first open the
 * map is skipped: one frame later, the gameplay panel opens on the saved or highest level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

using UnityEngine.Advertisements;

public class PanelSelectLevel : Panel
{
    [SerializeField]
    private List<PanelSelectLevel_MapItem> mapItems;

    [SerializeField]
    private GameObject mapItemPrefab;

    [SerializeField]
    private RectTransform root;

    [SerializeField]
    private float mapItemDist;

    bool isFirstTimeOpen = true;

    float currentPointer;
    float min;
    float max;

    int maxPage;

    float savedTime;
    [SerializeField]
    private float timeToStartDrag;
    [SerializeField]
    private float minDeltaDist;
    bool isDragging;

    [SerializeField] //Lerp value
    private float lerp;
    [SerializeField]
    private float fastLerp;

    public float dragSpeedMultiply = 1f;

    float savedTarget;
    float currentTarget;

    public float minDist;

    /// <summary>
    /// Scales row spacing by screen aspect against a 720x1280 reference, and the item prefab by the
    /// same factor from a 100-unit base. Example: 1080x1920 gives screenRatio 720 and no change;
    /// 1080x1440 gives 960, so the spacing grows by 4/3.
    /// </summary>
    public override void OnPostInit()
    {
        float baseItemDist = mapItemDist;
        float screenRatio = 1280 * Screen.width / (float)Screen.height;
        mapItemDist = screenRatio * mapItemDist / 720;

        Debug.Log(screenRatio);
        Debug.Log(mapItemDist);
        Debug.Log(root.sizeDelta.x);

        float scaleMultipler = mapItemDist / baseItemDist;

        float newScale = 100 * scaleMultipler;

        mapItemPrefab.GetComponent<RectTransform>().sizeDelta = new Vector2(newScale, newScale);

        mapItems = new List<PanelSelectLevel_MapItem>();

        for (int i = 0; i < 90; i++)
        {
            GameObject go = Instantiate(mapItemPrefab);
            go.transform.SetParent(root);
            go.transform.localScale = Vector3.one;
            mapItems.Add(go.GetComponent<PanelSelectLevel_MapItem>());
        }

        currentPointer = 0;
        min = 0;

        int lvCount = SingletonMono<GameplayManager>.Instance.Save.levelCount;

        // Five levels per row, and the scroll limit keeps six rows in view at the end: 3000 levels
        // give 600 rows and a max of 594 spacings.
        int lastLv = lvCount / 5;
        max = (lastLv - 6) * mapItemDist;

        maxPage = lvCount / 30;
    }

    IEnumerator WaitStart()
    {
        yield return EUtils.Yielder.waitForEndOfFrame;
        FirstTimeOpenApp();
    }

    /// <summary>
    /// Later opens redraw at the stored pointer and snap currentTarget to savedTarget, so Update
    /// does not animate from an old position.
    /// </summary>
    public override void OnPostOpen()
    {
        if (isFirstTimeOpen)
        {
            isFirstTimeOpen = false;
            StartCoroutine(WaitStart());
        }
        else
        {
            UpdateLevelsAtPointer(currentPointer);
            currentTarget = savedTarget;
        }
    }

    void FirstTimeOpenApp()
    {
        // The saved game resumes only if the save flag is 1 and its level equals the highest
        // level; otherwise a fresh game starts on the highest level.
        bool hasSave = PlayerPrefs.GetInt(PrefKey.HAS_SAVE) == 1;
        int lvSave = PlayerPrefs.GetInt(PrefKey.SAVED_MAP_LEVEL);

        int lvHighest = SingletonMono<GameplayManager>.Instance.Save.FindHighestLevel();

        if (hasSave && (lvSave == lvHighest))
        {
            UISystem.OpenPanel<PanelGameplay>().PlaySavedLevel();
        }
        else
        {
            UISystem.OpenPanel<PanelGameplay>().PlayHighestLevel();
        }
    }

    #region SCROLLING EVENT
    public void OnBeginScroll(BaseEventData pointerEventData)
    {
        savedTime = Time.time;
    }

    public void OnEndScroll(BaseEventData pointerEventData)
    {
        isDragging = false;
    }

    /// <summary>
    /// A drag begins once timeToStartDrag seconds have passed since the press, or when one event
    /// moves more than minDeltaDist; until then deltas are ignored. While dragging, vertical delta
    /// times dragSpeedMultiply moves the pointer within min and max, and the pointer becomes the
    /// easing target.
    /// </summary>
    public void OnScroll(BaseEventData pointerEventData)
    {
        if (!isDragging)
        {
            if (savedTime + timeToStartDrag < Time.time)
            {
                isDragging = true;
            }
            else
            {
                PointerEventData p = (PointerEventData)pointerEventData;
                if (p.delta.magnitude > minDeltaDist)
                {
                    isDragging = true;
                }
            }
        }
        else
        {
            PointerEventData p = (PointerEventData)pointerEventData;
            currentPointer += p.delta.y * dragSpeedMultiply;
            currentPointer = Mathf.Clamp(currentPointer, min, max);
            savedTarget = currentPointer;
        }
    }
    #endregion

    /// <summary>
    /// Places up to 42 levels from the pool; levels past 3000 and items beyond the pool are
    /// skipped, and leftover items are hidden. The pointer in spacings, rounded up, gives the first
    /// row; past row 0 it steps back a row and one spacing down so a partly scrolled row stays
    /// drawn. Example: pointer 2.5 spacings gives row 3, moved back to row 2, starting at level 11
    /// with y at 0.5 spacing, x at -2.
    /// </summary>
    void UpdateLevelsAtPointer(float pointer)
    {
        int firstIndex = Mathf.CeilToInt(pointer / mapItemDist);

        int maxLoop = 7 * 6;

        Vector2 pos = Vector2.zero;
        pos.y = pointer - mapItemDist * firstIndex;
        if(firstIndex>0)
        {
            firstIndex -= 1;
            pos.y += mapItemDist;
        }

        int side = firstIndex % 2 == 0 ? 1 : -1;
        pos.x = -2 * side * mapItemDist;

        int level = firstIndex * 5 + 1;
        int count = 0;

        GameplaySave gp = SingletonMono<GameplayManager>.Instance.Save;

        for (int i = 0; i < maxLoop; i++)
        {
            if (count >= mapItems.Count)
            {
                continue;
            }
            if (level > 3000)
            {
                continue;
            }

            mapItems[count].gameObject.SetActiveSelf(true);
            mapItems[count].SetPosition(pos);
            mapItems[count].SetLevelInfo(gp.GetLevel(level));
            level++;
            count++;

            if (count % 5 == 0)
            {
                side = -side;
                pos.x = -2 * side * mapItemDist;
                pos.y -= mapItemDist;
            }
            else
            {
                pos.x += side * mapItemDist;
            }
        }

        for (int i = count; i < mapItems.Count; i++)
        {
            mapItems[i].gameObject.SetActiveSelf(false);
        }
    }

    void Update()
    {
        // lerp is the fraction of the gap covered per frame: with 0.2, easing from 0 toward 100
        // gives 20, then 36.
        float newTarget = Mathf.Lerp(currentTarget, savedTarget, lerp);

        // The map is only relaid out until it reaches the target; within minDist it snaps there.
        if (currentTarget != savedTarget)
        {
            currentTarget = Mathf.Abs(newTarget - savedTarget) > minDist ? newTarget : savedTarget;
            UpdateLevelsAtPointer(currentTarget);
        }
    }

    public void OnClickMap(int levelNumb)
    {
        UISystem.OpenPanel<PanelGameplay>().PlayLevel(levelNumb);
    }

    public override void OnPhysicBackButtonDown()
    {
        Application.Quit();
    }

}
