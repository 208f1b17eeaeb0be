/*
 * Drives the start screen: it wakes the MobileController singleton, looks up each widget under the
 * "Canvas" object by hierarchy path, and wires their events. The nickname is kept in PlayerPrefs,
 * the start button loads "MachScene", and two buttons open the info and classify panels. The four
 * classify toggles swap the tip image. Both panels share one mask and back button, and the back
 * button closes both. All fields are assigned in Start, so the callbacks only work after it has
 * run.
 */
using DG.Tweening;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class GameStartController : MonoBehaviour
{
    private Transform tfCanvas;
    private Transform tfContent;
    private Transform tfPanelPlayInfo;
    private Transform tfpanelClassify;

    private Toggle toggleMusic;
    private Text textCoin;
    private Button btnStartGame;
    private InputField inputFieldNickName;
    private Button btnPlayInfo;
    private Button btnClassify;
    private Image imgGarbageTip;
    private Toggle toggleRecyclable;
    private Toggle toggleHarmful;
    private Toggle toggleWet;
    private Toggle toggleDry;

    private Transform tfDot;
    private Transform tfMask;
    private Button btnBack;

    // Use this for initialization
    void Start()
    {
        Init();

        tfCanvas = GameObject.Find("Canvas").transform;

        tfContent = tfCanvas.Find("Content").transform;
        tfPanelPlayInfo = tfCanvas.Find("PanelPlayInfo");
        // Transform.Find also finds inactive children, so hidden panels can still be looked up
        // here; GameObject.Find, used for the canvas, only finds active objects.
        tfpanelClassify = tfCanvas.Find("PanelClassify");

        toggleMusic = tfContent.Find("ToggleMusic").GetComponent<Toggle>();

        btnStartGame = tfContent.Find("BtnStartGame").GetComponent<Button>();

        inputFieldNickName = tfContent.Find("InputFieldNickName").GetComponent<InputField>();
        btnPlayInfo = tfContent.Find("BtnPlayInfo").GetComponent<Button>();
        btnClassify = tfContent.Find("BtnClassify").GetComponent<Button>();
        imgGarbageTip = tfpanelClassify.Find("ImageGarbageTip").GetComponent<Image>();
        toggleRecyclable = tfpanelClassify.Find("ToggleGroup/ToggleRecyclable").GetComponent<Toggle>();
        toggleHarmful = tfpanelClassify.Find("ToggleGroup/ToggleHarmful").GetComponent<Toggle>();
        toggleWet = tfpanelClassify.Find("ToggleGroup/ToggleWet").GetComponent<Toggle>();
        toggleDry = tfpanelClassify.Find("ToggleGroup/ToggleDry").GetComponent<Toggle>();



        tfDot = tfPanelPlayInfo.Find("dot");

        // LoadPlayerName also stores the default nickname when nothing is saved, so the field
        // never starts empty.
        inputFieldNickName.text = LoadPlayerName();

        inputFieldNickName.onEndEdit.AddListener((nickName) =>
        {
            SavePlayerName(nickName);
        });

        btnStartGame.onClick.AddListener(StartGame);

        btnPlayInfo.onClick.AddListener(() => { OperationPanelPlayInfo(true); });
        btnClassify.onClick.AddListener(() => { OperationPanelClassify(true); });

        // Each toggle passes its own name as the sprite file name, e.g. "Wet" loads
        // PATH_GARBAGE_TIP + "/Wet".
        toggleRecyclable.onValueChanged.AddListener((bool ison) => {
            ShowGarbageTip(ison, "Recyclable");
        });
        toggleHarmful.onValueChanged.AddListener((bool ison) => {
            ShowGarbageTip(ison, "Harmful");
        });
        toggleWet.onValueChanged.AddListener((bool ison) => {
            ShowGarbageTip(ison, "Wet");
        });
        toggleDry.onValueChanged.AddListener((bool ison) => {
            ShowGarbageTip(ison, "Dry");
        });


        tfMask = tfCanvas.Find("Mask").transform;
        btnBack = tfCanvas.Find("BtnBack").GetComponent<Button>();

        textCoin = tfCanvas.Find("TextCoin").GetComponent<Text>();

        // The listener is added before isOn is set below, so if the saved playing state differs
        // from the toggle's current value, the listener fires and calls PlayBackground with that
        // state.
        toggleMusic.onValueChanged.AddListener((bool ison) =>
        {
            UnitySingleton<AudioManager>.Instance.PlayBackground(ison);
        });

        toggleMusic.isOn = UnitySingleton<AudioManager>.Instance.IsPlaying();

        // Both listeners run on one click, so whichever panel is open gets closed; the other call
        // only hides an already hidden panel again.
        btnBack.onClick.AddListener(() => { OperationPanelPlayInfo(false); });
        btnBack.onClick.AddListener(() => { OperationPanelClassify(false); });
        // GetInt returns 0 when no coin count has been saved.
        textCoin.text = PlayerPrefs.GetInt("PlayerSelfCoin").ToString();
    }

    private void Init()
    {
        UnitySingleton<MobileController>.Instance.AwakeFun();
    }

    void StartGame()
    {
        SceneController.Instance.LoadScene("MachScene");
    }


    /// <summary>
    /// Opening shows the shared mask and back button and pops the panel from half scale to full
    /// over 0.1 seconds; closing hides everything at once with no animation.
    /// </summary>
    void OperationPanelPlayInfo(bool show)
    {
        tfMask.gameObject.SetActive(show);
        btnBack.gameObject.SetActive(show);
        tfPanelPlayInfo.gameObject.SetActive(show);

        if (show)
        {
            tfPanelPlayInfo.localScale = Vector3.one * 0.5f;
            tfPanelPlayInfo.DOScale(1, 0.1f);
        }
    }

    void OperationPanelClassify(bool show)
    {
        tfMask.gameObject.SetActive(show);
        btnBack.gameObject.SetActive(show);
        tfpanelClassify.gameObject.SetActive(show);

        if (show)
        {
            tfpanelClassify.localScale = Vector3.one * 0.5f;
            tfpanelClassify.DOScale(1, 0.1f);
        }
    }

    /// <summary>
    /// 显示垃圾提示
    /// </summary>
    /// <param name="ison"></param>
    /// <param name="path"></param>
    void ShowGarbageTip(bool ison,string path)
    {
        // Only the switch-on event acts; the toggle that is switched off sends false and is
        // ignored, so the image keeps the last selected sprite.
        if (ison)
        {
            StringBuilder path1 = new StringBuilder();
            path1.Append(GameDefine.PATH_GARBAGE_TIP);
            path1.Append("/");
            path1.Append(path);
            var sprite = Resources.Load<Sprite>(path1.ToString());
            // A missing sprite leaves the current image unchanged.
            if (sprite == null)
            {
                return;
            }
            imgGarbageTip.sprite = sprite;
            // Resizes the image to the sprite's own pixel size, so each tip keeps its dimensions.
            imgGarbageTip.SetNativeSize();

        }
    }

    /// <summary>
    /// Reads the saved nickname, and also writes the default when none is stored.
    /// </summary>
    private string LoadPlayerName()
    {
        string oldName = PlayerPrefs.GetString("PlayerSelfName");
        if (string.IsNullOrEmpty(oldName))
        {
            SavePlayerName("你是什么垃圾");
            return "你是什么垃圾";
        }
        else
        {
            return oldName;
        }
    }

    private void SavePlayerName(string nickname)
    {
        PlayerPrefs.SetString("PlayerSelfName", nickname);
    }

}
