using UnityEngine;

/// <summary>
/// A reward screen: filled from the game data, hidden by Reset, animated in by Show.
/// </summary>
public abstract class RewardBase : MonoBehaviour
{
    public abstract void Initialise(GameData gameData);
    public abstract void Reset();
    public abstract void Show();
}
