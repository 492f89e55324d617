/*
 * Wraps the player's health bar and blood effect behind the hit interface. Health is set once per
 * fight; damage, healing and death checks then pass straight to the bar.
 */
using UnityEngine;
using UnityEngine.UI;


public class Player : MonoBehaviour, IHittable
{
    Text playerName;
    HealthBarManager health;

    public BloodSplatterSmall bloodSplatter;

    private void Awake()
    {   
        // Child 0 must hold the name Text and child 1 the HealthBarManager.
        playerName = transform.GetChild(0).GetComponent<Text>();
        health = transform.GetChild(1).GetComponent<HealthBarManager>();
    }

    public void SetPlayer(int health)
    {
        // The label always reads "you".
        playerName.text = "you"; 
        this.health.SetHealth(health);
    }

    public void TakeDamage(int dmg, int tileCount)
    {
        health.TakeDamage(dmg);

        bloodSplatter.PlayAnim();
        
    }

    public void Heal()
    {
        Debug.Log("Healing");
        health.Heal();
    }

    public bool IsDead()
    {
        if (health.IsDead())
        {
            return true;
        }

        return false;
    }

    public int GetHealth()
    {
        return health.curHealth;
    }
}
