/// <summary>
/// XP and level before and after a won battle, as ScoreCalculator works them out.
/// </summary>
public class GameResult
{
    public int levelBefore;
    public int xpBefore;
    public int xpRecievedBase;
    public int xpRecievedBonus;
    public int xpToLevelUp;
    public int xpNow;
    public int levelNow;
}
