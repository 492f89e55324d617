/*
 * Keeps current and maximum health and mirrors them as a bar width and "cur/max" text. The bar is
 * colored and voiced for the player or an enemy according to the serialized type. Damage clamps at
 * zero and healing at the maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBarManager : MonoBehaviour
{
    [SerializeField]
    private E_PlayerType healthbarType;

    [SerializeField]
    private int maxHealth;

    public int curHealth;

    Text healthText;
    RectTransform healthbar;

    const float BAR_WIDTH = 450f;

    E_SoundType hitSound;

    void Awake()
    {
        curHealth = maxHealth;

        // Child order matters: 0 is a tinted image, 1 the sized fill bar, 2 the text.
        healthText = transform.GetChild(2).GetComponent<Text>();
        healthbar = transform.GetChild(1).GetComponent<RectTransform>();

        transform.GetChild(0).GetComponent<Image>().color = healthbarType == E_PlayerType.Player ? new Color(.145f, .269f, .109f) : new Color(.285f, .082f, .082f);
        transform.GetChild(1).GetComponent<Image>().color = healthbarType == E_PlayerType.Player ? new Color(.367f, .641f, .273f) : Color.red;
        healthText.color = healthbarType == E_PlayerType.Player ? new Color(.367f, .641f, .273f) : Color.red;
        
        hitSound = healthbarType == E_PlayerType.Player? E_SoundType.PlayerHit : E_SoundType.EnemyHit;

        UpdateHealthBar();
    }

    public void SetHealth(int health)
    {
        this.maxHealth = health;
        curHealth = health;
        UpdateHealthBar();
    }

    public void Heal()
    {
        // Restores half the maximum, rounded down by integer division: a maximum of 25 adds 12.
        int healthToAdd = maxHealth / 2;
        curHealth += healthToAdd;

        if (curHealth > maxHealth)
        {
            curHealth = maxHealth;
        }

        UpdateHealthBar();
    }

    public void TakeDamage(int dmg)
    {
        AudioHandler.instance.PlaySound(hitSound);

        curHealth = curHealth - dmg >= 0 ? curHealth - dmg : 0;
        UpdateHealthBar();
    }

    public bool IsDead()
    {
        return curHealth <= 0;
    }

    void UpdateHealthBar()
    {
        // Width scales linearly up to 450 at full health, so 30 of 60 gives 225.
        healthbar.sizeDelta = new Vector2(curHealth * BAR_WIDTH / maxHealth, healthbar.sizeDelta.y);
        healthText.text = curHealth + "/" + maxHealth;
    }



}
