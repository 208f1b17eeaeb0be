/*
 * Spawns and recycles the garbage items on the map. Start loads the garbage and shine templates; a
 * coroutine then fills queue_Pos with 190 random spawn points and creates 4 × SINGLE_GARBAGE_COUNT
 * items per type, plus one more set of the player's own type. Each item takes its position from
 * the front of the queue. On a position-change event, an item within 5 units of the player shrinks
 * into them and moves to the next queued point, while its old point goes to the back. Each fixed
 * step broadcasts every item with its index, and game over deactivates the manager.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GarbageManager : MonoBehaviour
{
    private static GarbageManager _instance;

    /// <summary>
    /// 生成垃圾范围的左下角、右上角
    /// </summary>
    public Vector2 leftButtomPosition;
    public Vector2 rightUpPosition;

    /// <summary>
    /// 坐标队列
    /// </summary>
    public Queue<Vector2> queue_Pos = new Queue<Vector2>();

    /// <summary>
    /// Inactive templates loaded in InitListAndObj; every item and shine is an Instantiate copy of
    /// these.
    /// </summary>
    GameObject go_GarbageItem;
    GameObject go_ShineItem;

    /// <summary>
    /// Items are added in creation order, and that order is the index UpdatePos broadcasts.
    /// </summary>
    public List<Garbage> list_garbage;
    /// <summary>
    /// 工作物体，保存所有物体和物体池
    /// </summary>
    GameObject workObj;

    /// <summary>
    /// idle物体列表，保存物体池
    /// </summary>
    GameObject idleObj;

    /// <summary>
    /// Sprite i in each array is paired with name i of the matching GameDefine name array when
    /// items are created.
    /// </summary>
    public Sprite[] array_garbageRecyclable = new Sprite[GameDefine.SINGLE_GARBAGE_COUNT];
    public Sprite[] array_garbageDry = new Sprite[GameDefine.SINGLE_GARBAGE_COUNT];
    public Sprite[] array_garbageWet = new Sprite[GameDefine.SINGLE_GARBAGE_COUNT];
    public Sprite[] array_garbageHarmful = new Sprite[GameDefine.SINGLE_GARBAGE_COUNT];
    /// <summary>
    /// Returns the cached instance, else the first GarbageManager found in the scene, else a new
    /// GameObject carrying a fresh component.
    /// </summary>
    public static GarbageManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GarbageManager>();
            }
            if (_instance == null)
            {
                _instance = new GameObject("FoodPoolManager").AddComponent<GarbageManager>();
            }
            return _instance;
        }
    }

    public void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // CreateGarbage needs the templates and list made by InitListAndObj. The coroutine fills
        // the position queue before its first yield, then creates items one fixed step later,
        // after the listeners below are already registered.
        InitListAndObj();
        StartCoroutine(InitGarbage());
        AddEventListener();
    }

    private void OnDestroy()
    {
        // Unregisters the same two handlers, with the same event keys and delegate types, that
        // AddEventListener registered.
        RemoveEventListener();
    }

    /// <summary>
    /// 添加事件监听
    /// </summary>
    private void AddEventListener()
    {
        EventCenter.AddListener<Garbage, Transform>(EGameEvent.eGameEvent_GarbagePosChange, ChangeFoodPos);
        EventCenter.AddListener(EGameEvent.eGameEvent_GameOver, GameOver);
    }
    private void RemoveEventListener()
    {
        EventCenter.RemoveListener<Garbage, Transform>(EGameEvent.eGameEvent_GarbagePosChange, ChangeFoodPos);
        EventCenter.RemoveListener(EGameEvent.eGameEvent_GameOver, GameOver);
    }

    void FixedUpdate()
    {
        UpdatePos();
    }

    /// <summary>
    /// 垃圾名字跟随垃圾
    /// </summary>
    void UpdatePos()
    {
        if (list_garbage == null)
        {
            return;
        }

        for (int i = 0; i < list_garbage.Count; i++)
        {
            Garbage garbage = list_garbage[i];
            // Sent for every item on every fixed step, including items in the middle of a pickup.
            EventCenter.Broadcast(EGameEvent.eGameEvent_UIUpdateGarbageNamePos, i, garbage);
        }
    }

    /// <summary>
    /// 初始化物体列表和物体池
    /// </summary>
    public void InitListAndObj()
    {
        // Each call creates a new list and a new "work" object; earlier items are dropped from the
        // list but not destroyed.
        list_garbage = new List<Garbage>();

        workObj = new GameObject("work");
        workObj.transform.SetParent(transform);

        go_GarbageItem = Singleton<ResourceLoader>.Instance.Load(GameDefine.PATH_GARBAGE, workObj.transform);
        // Instantiate copies of an inactive template start inactive, which is why CreateGarbage
        // and CreateShine activate each copy.
        go_GarbageItem.SetActive(false);

        go_ShineItem = Singleton<ResourceLoader>.Instance.Load(GameDefine.PATH_SHINE, workObj.transform);
        go_ShineItem.SetActive(false);
    }

    IEnumerator InitGarbage()
    {
        InitQueuePos();
        yield return new WaitForFixedUpdate();
        CreateGarbagesByTrash(array_garbageRecyclable, GameDefine.NAME_RECYCLABLE, GarbageEnum.Recyclable);
        CreateGarbagesByTrash(array_garbageDry, GameDefine.NAME_DRY, GarbageEnum.Dry);
        CreateGarbagesByTrash(array_garbageWet, GameDefine.NAME_WET, GarbageEnum.Wet);
        CreateGarbagesByTrash(array_garbageHarmful, GameDefine.NAME_HARMFUL, GarbageEnum.Harmful);
        // The player's own type gets a fifth set, so with initTime 4 it has 8 ×
        // SINGLE_GARBAGE_COUNT items, against 4 × for each other type. Every item dequeues one
        // point, so all items together must fit in the 190 queued points or Dequeue throws. A
        // value matching no case adds no set.
        switch (UnitySingleton<MachManager>.Instance.E_trashSelf)
        {
            case TrashEnum.Recyclable:
                CreateGarbagesByTrash(array_garbageRecyclable, GameDefine.NAME_RECYCLABLE, GarbageEnum.Recyclable);
                break;
            case TrashEnum.Dry:
                CreateGarbagesByTrash(array_garbageDry, GameDefine.NAME_DRY, GarbageEnum.Dry);
                break;
            case TrashEnum.Wet:
                CreateGarbagesByTrash(array_garbageWet, GameDefine.NAME_WET, GarbageEnum.Wet);
                break;
            case TrashEnum.Harmful:
                CreateGarbagesByTrash(array_garbageHarmful, GameDefine.NAME_HARMFUL, GarbageEnum.Harmful);
                break;
        }
    }

    /// <summary>
    /// 按垃圾类型创建垃圾预制体，并保存预制体
    /// </summary>
    /// <param name="array"></param>
    /// <param name="array_name"></param>
    /// <param name="garbageEnum"></param>
    public void CreateGarbagesByTrash(Sprite[] array_sprite, string[] array_name, GarbageEnum garbageEnum, int initTime=4)
    {
        // Makes initTime × SINGLE_GARBAGE_COUNT items: for example, 4 passes over a 10-entry array
        // give 40 items, with each sprite/name pair appearing 4 times.
        for (int j = 0; j < initTime; j++)
        {
            for (int i = 0; i < GameDefine.SINGLE_GARBAGE_COUNT; i++)
            {
                list_garbage.Add(CreateGarbage(array_sprite[i], array_name[i], garbageEnum));

            }
        }
    }

    /// <summary>
    /// 创建垃圾
    /// </summary>
    /// <param name="sprite"></param>
    /// <param name="garbageName"></param>
    /// <param name="garbageEnum"></param>
    /// <returns></returns>
    public Garbage CreateGarbage(Sprite sprite, string garbageName, GarbageEnum garbageEnum)
    {
        GameObject garbageObj = GameObject.Instantiate(go_GarbageItem);
        garbageObj.GetComponent<SpriteRenderer>().sprite = sprite;

        Garbage garbage = garbageObj.GetComponent<Garbage>();
        garbage.E_garbageType = garbageEnum;
        garbage.Str_garbageName = garbageName;
        // The "namePos" child becomes the anchor for this item's name label.
        garbage.Tf_name = garbageObj.transform.Find("namePos");

        garbageObj.transform.SetParent(workObj.transform);
        garbageObj.SetActive(true);
        // Takes the oldest queued position; an empty queue makes Dequeue throw.
        garbageObj.transform.position = queue_Pos.Dequeue();
        
        //如果是玩家类型产生的垃圾，需要添加高光
        if (garbageEnum.ToString().Equals(UnitySingleton<MachManager>.Instance.E_trashSelf.ToString()))
        {
            // GarbageEnum and TrashEnum are compared by name, so GarbageEnum.Wet matches
            // TrashEnum.Wet. The shine sits at the item's centre and moves with it.
            GameObject go_shine = CreateShine();
            go_shine.transform.SetParent(garbageObj.transform);
            go_shine.transform.localPosition = Vector3.zero;
        }
        return garbage;
    }

    /// <summary>
    /// 生成高光
    /// </summary>
    /// <returns></returns>
    GameObject CreateShine()
    {
        GameObject go_shine = GameObject.Instantiate(go_ShineItem);
        // Half size in x and y, with z scale 0.
        go_shine.transform.localScale = new Vector3(0.5f, 0.5f, 0);
        go_shine.SetActive(true);
        return go_shine;
    }

    /// <summary>
    /// 玩家触碰垃圾，随机创建新的垃圾
    /// </summary>
    /// <param name="garbage"></param>
    /// <param name="tfPlayer"></param>
    public void ChangeFoodPos(Garbage garbage, Transform tfPlayer)
    {
        // Runs as a coroutine, so the 0.3-second pickup animation does not block the caller.
        StartCoroutine(GarbageEffect(garbage, tfPlayer));
    }

    /// <summary>
    /// 随机垃圾
    /// </summary>
    /// <param name="garbage"></param>
    /// <param name="tfPlayer"></param>
    /// <returns></returns>
    public IEnumerator GarbageEffect(Garbage garbage, Transform tfPlayer)
    {
        // Only items within 5 units of the player react; other calls do nothing. The target is
        // read once, so the item flies to where the player stood at the moment of contact.
        if (Vector3.Distance(garbage.transform.position, tfPlayer.position) < 5)
        {
            // True only during the 0.3-second shrink-and-move, and cleared just before the item is
            // relocated.
            garbage.B_changeTime = true;
            garbage.transform.DOScale(0, 0.3f);
            garbage.transform.DOMove(tfPlayer.position, 0.3f, false);
            yield return new WaitForSeconds(0.3f);
            garbage.B_changeTime = false;
            ResetPos(garbage);
        }

    }

    void InitQueuePos()
    {
        // Each new point is checked against the ones already queued, so the 190 points end up at
        // least 1 unit apart and at least 2.5 from every building.
        for (int i = 0; i < 190; i++)
        {
            Vector2 pos = GetPos();
            queue_Pos.Enqueue(pos);
        }
    }

    /// <summary>
    /// 获取一个随机的坐标（不包含建筑物的和不能包含垃圾队列里已经有的坐标）
    /// </summary>
    /// <returns></returns> 随机坐标
    public Vector2 GetPos()
    {
        while (true)
        {
            // Float Random.Range picks a point anywhere in the rectangle from leftButtomPosition
            // to rightUpPosition.
            Vector2 pos = new Vector2(Random.Range(leftButtomPosition.x, rightUpPosition.x), Random.Range(leftButtomPosition.y, rightUpPosition.y));
            for (int i = 0; i < UnitySingleton<GameController>.Instance.array_tfBuilding.Length; i++)
            {
                //离建筑物太近的坐标舍弃，重新获取
                if (Vector2.Distance(pos, UnitySingleton<GameController>.Instance.array_tfBuilding[i].position) < 2.5f)
                {
                    // Breaking out lets the outer while loop draw a new point; a point passes only
                    // once the check on the last building succeeds.
                    break;
                }
                if (i == UnitySingleton<GameController>.Instance.array_tfBuilding.Length - 1)
                {
                    // With an empty queue there is nothing else to compare against, so the first
                    // point clear of buildings is accepted.
                    if (queue_Pos.Count == 0)
                    {
                        return pos;
                    }
                    // j counts the queued points checked so far. Reaching Count-1 without a break
                    // means every queued point is far enough away. Only queued points are
                    // compared, not points held by live items.
                    int j = 0;
                    //遍历垃圾队列里的坐标
                    foreach (Vector2 queuedPos in queue_Pos)
                    {
                        //离垃圾太近的坐标舍弃，重新获取
                        if (Vector2.Distance(pos, queuedPos) < 1)
                        {
                            break;
                        }
                        //遍历了所有的坐标都离那些垃圾比较远后，将新坐标返回
                        if (j == queue_Pos.Count - 1)
                        {
                            return pos;
                        }
                        j++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 重置物体坐标，并开启形变
    /// </summary>
    /// <param name="garbage"></param>
    public void ResetPos(Garbage garbage)
    {
        // Enqueueing before dequeuing keeps the queue length constant and recycles the old spot.
        // The item takes the oldest queued point, or gets its own position back if the queue was
        // empty.
        queue_Pos.Enqueue(garbage.transform.position);
        garbage.transform.position = queue_Pos.Dequeue();
        garbage.transform.localScale = Vector3.zero;
        // The item reappears from zero scale, overshoots to 1.2 in 0.15 seconds, then settles at 1
        // over 0.05 seconds.
        garbage.transform.DOScale(1.2f, 0.15f).OnComplete(() => { garbage.transform.DOScale(1, 0.05f); });

    }

    public void GameOver()
    {
        // Deactivating the object stops FixedUpdate, so the name-position broadcasts stop too.
        gameObject.SetActive(false);
    }
}
