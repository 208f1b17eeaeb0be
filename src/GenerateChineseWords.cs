/// <summary>
/// 随机生成中文昵称
/// </summary>
public class GenerateChineseWords
{
    private static string[] array_adjective = { "快乐的", "勇敢的", "安静的", "聪明的", "可爱的", "认真的", "神秘的", "闪亮的", "爱干净的", "环保的", "飞快的", "淡定的" };
    private static string[] array_noun = { "小熊", "西瓜", "纸箱", "星星", "土豆", "企鹅", "扫帚", "小鹿", "橘子", "海豚", "松鼠", "蘑菇" };

    public static string GetRandomNickName()
    {
        // Random.Range with int bounds excludes the maximum, so each index is 0..Length−1; 12 × 12
        // words give 144 names.
        return array_adjective[UnityEngine.Random.Range(0, array_adjective.Length)] + array_noun[UnityEngine.Random.Range(0, array_noun.Length)];
    }
}
