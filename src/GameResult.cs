/// <summary>
/// XP and level before and after a won battle, as ScoreCalculator works them out.
/// </summary>
public class GameResult
{
    public int levelBefore;
    public int xpBefore;
    public int xpReceivedBase;
    public int xpReceivedBonus;
    public int xpToLevelUp;
    public int xpNow;
    public int levelNow;
}
