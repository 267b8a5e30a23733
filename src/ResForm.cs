namespace zws7
{
    /// <summary>
    /// 选择的游戏版本
    /// </summary>
    public class ResForm
    {
        // The chosen game version, 0 or 1, whose BIN ranges getBinIndex uses.
        public static int gameType = 0;
    }
}
