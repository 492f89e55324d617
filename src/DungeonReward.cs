/// <summary>
/// One reward won at the end of a battle.
/// </summary>
public class DungeonReward
{
    public E_Equipment rewardType;
    public bool isNewShield;
    public bool isNewWeapon;
    public bool isLocationUnlocked;
}
