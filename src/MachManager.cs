/*
 * Runs the matchmaking screen. It picks the local player's trash type and fills that player's
 * card, then reveals one AI card every 0.3 seconds and loads GameScene, while a percent counter
 * climbs alongside. The chosen types and names stay in the properties, and the object survives the
 * scene change, so PlayerManager in the game scene reads Str_namePlayerSelf, E_trashSelf,
 * Array_namePlayerAI and List_trashEnumAI from it when it spawns players.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MachManager : UnitySingleton<MachManager>
{
    private TrashEnum e_trashSelf = TrashEnum.Dry;
    private string str_namePlayerSelf;
    private string str_nameTrashSelf;

    /// <summary>
    /// Holds every trash type twice, minus one copy of the local player's type. AI i takes the type
    /// at index i.
    /// </summary>
    private List<TrashEnum> list_trashEnumAI = new List<TrashEnum>();
    private string[] array_namePlayerAI = new string[GameDefine.PLAYER_AI_COUNT];

    public Transform tfPlayerSelf;
    public Transform[] array_tfPlayerAI;

    private Sprite[] array_trashSprite = new Sprite[GameDefine.TRASH_COUNT];
    public Text textPercent;
    private int i_percent;

    public TrashEnum E_trashSelf { get => e_trashSelf; set => e_trashSelf = value; }
    public List<TrashEnum> List_trashEnumAI { get => list_trashEnumAI; set => list_trashEnumAI = value; }
    public string[] Array_namePlayerAI { get => array_namePlayerAI; set => array_namePlayerAI = value; }
    public Sprite[] Array_trashSprite { get => array_trashSprite; set => array_trashSprite = value; }
    public string Str_namePlayerSelf { get => str_namePlayerSelf; set => str_namePlayerSelf = value; }
    public string Str_nameTrashSelf { get => str_nameTrashSelf; set => str_nameTrashSelf = value; }

    void Start()
    {
        // Sprites are later picked by casting a trash type to int, so the entry at index n is the
        // picture shown for enum value n.
        Array_trashSprite = Resources.LoadAll<Sprite>("Trash");
        // Must run before SetPlayerSelf and SetPlayerAI, which read E_trashSelf and the AI list
        // this call fills.
        InitTrashEnumList();
        SetPlayerSelf();
        StartCoroutine(SetPlayerAI());
        StartCoroutine(SetTextPercent());
        DontDestroyOnLoad(this);
    }

    void InitTrashEnumList()
    {
        TrashEnum[] array = Enum.GetValues(typeof(TrashEnum)) as TrashEnum[];
        for (int i = 0; i < array.Length; i++)
        {
            List_trashEnumAI.Add(array[i]);
        }
        for (int i = 0; i < array.Length; i++)
        {
            List_trashEnumAI.Add(array[i]);
        }

        // The index is drawn from 0 up to, but not including, TRASH_COUNT. Remove drops only the
        // first copy of the chosen type, so its second copy can still go to an AI.
        int randomIndex = UnityEngine.Random.Range(0, GameDefine.TRASH_COUNT);
        TrashEnum trashSelfType = array[randomIndex];
        E_trashSelf = trashSelfType;
        List_trashEnumAI.Remove(trashSelfType);
    }

    void SetPlayerSelf()
    {
        Transform tfPlayerSelfImage = tfPlayerSelf.Find("ImageGarbage");
        tfPlayerSelfImage.GetComponent<Image>().sprite = Array_trashSprite[(int)E_trashSelf];
        tfPlayerSelfImage.gameObject.SetActive(true);
        // Pops the icon to 0.18 scale in 0.1 s, then settles it at 0.15 in 0.05 s.
        tfPlayerSelfImage.DOScale(0.18f, 0.1f).OnComplete(delegate { tfPlayerSelfImage.DOScale(0.15f, 0.05f); });

        Str_namePlayerSelf = PlayerPrefs.GetString("PlayerSelfName");
        tfPlayerSelf.Find("TextPlayerName").GetComponent<Text>().text = Str_namePlayerSelf;
        Str_nameTrashSelf = GameDefine.NAME_TRASH[(int)E_trashSelf];
    }

    IEnumerator SetPlayerAI()
    {
        for (int i = 0; i < array_tfPlayerAI.Length; i++)
        {
            yield return new WaitForSeconds(0.3f);
            array_tfPlayerAI[i].Find("rotate").gameObject.SetActive(false);
            Transform tfPlayerAIImage = array_tfPlayerAI[i].Find("ImageGarbage");
            tfPlayerAIImage.GetComponent<Image>().sprite = Array_trashSprite[(int)List_trashEnumAI[i]];
            tfPlayerAIImage.gameObject.SetActive(true);
            tfPlayerAIImage.DOScale(0.18f, 0.1f).OnComplete(delegate { tfPlayerAIImage.DOScale(0.15f, 0.05f); });

            // Each name is stored before the next pass, because GetAIName compares against all
            // earlier entries.
            Array_namePlayerAI[i] = GetAIName(i);
            array_tfPlayerAI[i].Find("TextPlayerName").GetComponent<Text>().text = Array_namePlayerAI[i];
        }

        yield return new WaitForSeconds(0.3f);
        SceneController.Instance.LoadScene("GameScene");
    }

    string GetAIName(int indexAI)
    {
        // Draws nicknames until one differs from every name already given to AIs 0 to indexAI-1.
        // Any match draws again and restarts the scan. For indexAI 2 with names A and B, drawing B
        // matches at j = 1, so the new draw is checked again from j = 0.
        string name = GenerateChineseWords.GetRandomNickName();
        if (indexAI != 0)
        {
            while (true)
            {
                for (int j = 0; j < indexAI; j++)
                {
                    if (Array_namePlayerAI[j] == name)
                    {
                        name = GenerateChineseWords.GetRandomNickName();
                        break;
                    }
                    else if (j == indexAI - 1)
                    {
                        return name;
                    }
                }
            }
        }

        return name;
    }

    IEnumerator SetTextPercent()
    {
        // Adds 2 every 0.02 s, so the counter goes from 0 to 100 in 50 steps, about one second.
        while (i_percent < 100)
        {
            yield return new WaitForSeconds(0.02f);
            i_percent += 2;
            textPercent.text = i_percent.ToString();
        }
    }
}
