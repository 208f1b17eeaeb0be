/// <summary>
/// Holds the game's fixed tuning values and resource paths as constants and static name tables.
/// These cover match and respawn timings, entity counts, speeds, scoring, body-scale limits, camera
/// zoom steps, AI chase timing, and the display names of the four bin types and their items.
/// Nothing is computed here; other code reads these members directly.
/// </summary>
public class GameDefine : Singleton<GameDefine> 
{
    public const int GAME_TIME = 90;
    public const int RESURGENCE_TIME = 5;
    public const int INVULNERABILITY_TIME = 3;

    public const int TRASH_COUNT = 4;   //垃圾桶数量
    public const int PLAYER_AI_COUNT = 7;   //游戏中所有AI的数量
    public const int SINGLE_GARBAGE_COUNT = 8;  //每种垃圾的单个数量
    public const int ALL_GARBAGE_COUNT = 160;    //所有垃圾的总数量
    public const int RANK_COUNT = 8;    //排名数量

    /*数值类 - START*/
    public const float PLAYER_SPEED_SELF = 2.5f;    //自己的速度
    /// <summary>
    /// The AI moves at 2.2 against the player's 2.5, which is 12 percent slower.
    /// </summary>
    public const float PLAYER_SPEED_AI = 2.2f;  //AI的速度

    public const int PLAYER_SCORE_NORMAL_SELF = 6;  //自己吃垃圾1加6分
    public const int PLAYER_SCORE_KILL_SELF = 10;   //自己吃掉吃垃圾1加10分
    public const int PLAYER_SCORE_NORMAL_AI = 6;    //ai吃垃圾1加6分
    public const int PLAYER_SCORE_KILL_AI = 10; //ai吃掉吃垃圾1加10分

    /// <summary>
    /// At 6 points per item, 34 items reach this threshold, since 33 items give only 198.
    /// </summary>
    public const int PLAYER_SCORE_RESURENCE_NEED = 200; //复活需要的分数
    public const int PLAYER_SCORE_EXTRA_AI = 30;    //AI额外的分数

    public const float PLAYER_SCORE_EXTRA_BODY = 0.1f;  //分数影响体型的比例
    /*数值类 - END*/


    /*体型类 - START*/
    public const float PLAYER_ORIGINAEL_SCALE_SELF = 0.2f;  //自己的体型
    /// <summary>
    /// Starting at 0.2 and adding 0.02 per item, a body reaches the 1.0 maximum after 40 items.
    /// </summary>
    public const float PLAYER_CHANGE_SCALE_SELF = 0.02f;    //每吃一次垃圾的体型变化

    public const float PLAYER_ORIGINAEL_SCALE_AI = 0.2f;    //AI的原始体型
    public const float PLAYER_CHANGE_SCALE_AI = 0.02f;  //AI吃一次垃圾变化数值

    public const float PLAYER_MIN_SCALE = 0.14f;    //最小体型
    public const float PLAYER_MAX_SCALE = 1.0f; //最大体型
    /*体型类 - END*/

    /*镜头类 - START*/
    public const float ADJUST_CAMERA_SCORE = 60;    //相机缩放中的得分差距为60一次
    public const float ADJUST_CAMERA_TIME = 0.2f;   //过渡需要的时间
    public const float ADJUST_CAMERA_ORIGINAEL = 7.2f;  //最开始相机的Size
    public const float ADJUST_CAMERA_CHANGE_SCALE = 0.9f;   //变化的比例
    /*镜头类 - END*/

    public const int AI_CHASE_TIME = 2; //AI追逐的时间
    public const int AI_CHASE_NEXT_CHECK = 2;   //每2s检测一次最近的目标

    public const string PATH_GARBAGE_TIP = "GarbageTip";    //垃圾名称提示框！
    public const string PATH_PLAYER_NAME = "playerName.dat";
    public const string PATH_PLAYER_COIN = "playerCoin.dat";

    public const string PATH_KILL_EFFECT = "Prefab/killAim";  //击杀的特效

    public const string PATH_PLAYER = "Prefab/player";
    public const string PATH_GARBAGE = "Prefab/garbage";
    public const string PATH_SHINE = "Prefab/shine";

    /// <summary>
    /// AudioManager loads this path as its looping background clip.
    /// </summary>
    public const string PATH_BGM = "Audio/bgm";

    public const string PATH_SETTLE_TITLE_WIN = "SettleTitle/shangban";
    public const string PATH_SETTLE_TITLE_LOSE = "SettleTitle/jiayou";

    /// <summary>
    /// The four entries are one per bin, matching TRASH_COUNT and in the same order as the four
    /// item arrays below, which each hold eight names to match SINGLE_GARBAGE_COUNT.
    /// </summary>
    public static string[] NAME_TRASH = { "可回收垃圾", "干垃圾","湿垃圾","有害垃圾"};
    public static string[] NAME_RECYCLABLE = { "书本", "电视机", "衣服", "报纸", "鞋子", "篮球", "食品罐头", "塑料瓶" };
    public static string[] NAME_DRY = { "创可贴", "化妆刷", "口红", "牙膏", "调色板", "贝壳", "打火机", "水彩笔" };
    public static string[] NAME_WET = { "苹果核", "草莓", "西瓜", "白菜", "梨", "辣椒", "香蕉", "鱼骨" };
    public static string[] NAME_HARMFUL = { "体温计", "杀虫剂", "油漆桶", "电池", "过期药", "油漆", "荧光灯", "过期药片" };
}
