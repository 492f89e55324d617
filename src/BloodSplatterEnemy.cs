/// <summary>
/// The enemy's blood splatter.
/// </summary>
public class BloodSplatterEnemy : BloodSplatterSmall
{
    public void TakeDamageAnim()
    {
        PlayAnim();
    }
}
