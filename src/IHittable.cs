/// <summary>
/// A side of a battle that chains hurt.
/// </summary>
public interface IHittable
{
    void TakeDamage(int dmg, int tileCount);
    bool IsDead();
}
