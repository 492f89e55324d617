/*
 * Drives the enemy's on-screen card. Awake finds the image and name by child order. SetCreature
 * fills them, sets health and hands the damage list to the game board. TakeDamage forwards damage
 * to the health bar, then runs a shake coroutine, a blood effect and a tween that floats the
 * damage number up and clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Enemy : MonoBehaviour, IHittable
{
    Image creatureImage;
    Text creatureName;
    RectTransform imgRect;
    Text dmgText;

    public HealthBarManager health;
    public RectTransform dmgTextRT;

    private BloodSplatterEnemy bse;

    private void Awake()
    {
        // Relies on child order: child 0 holds the name Text and child 1 the creature Image.
        creatureImage = transform.GetChild(1).GetComponent<Image>();
        creatureName = transform.GetChild(0).GetComponent<Text>();

        imgRect = transform.GetChild(1).GetComponent<RectTransform>();
        dmgText = dmgTextRT.GetComponent<Text>();

        bse = gameObject.GetComponent<BloodSplatterEnemy>();
    }

    public void SetCreature(Sprite sprite, string name, int health, List<int> dmg)
    {
        creatureImage.sprite = sprite;
        creatureName.text = name;
        this.health.SetHealth(health);

        GameBoardManager.instance.SetDamageList = dmg;
    }

    public void TakeDamage(int damage, int tileCount)
    {
        health.TakeDamage(damage);

        StartCoroutine(EnemyShake());

        //start blood animation
        bse.TakeDamageAnim();

        dmgText.text = damage.ToString();
        dmgTextRT.anchoredPosition = new Vector2(-300, -50);

        // Stopping this object's running tweens first means a quick second hit restarts the float
        // instead of two tweens moving the text at once.
        iTween.Stop(gameObject);

        iTween.ValueTo(gameObject, iTween.Hash(
             "from", 0.0f,
            "to", 1.0f,
              "time", 1.1f,
              "easetype", "linear",
              "onupdatetarget", gameObject,
              "onUpdate", "OndmgTextPosUpdated",
              "onCompleteTarget", gameObject,
              "onComplete", "OndmgTextCompleted"
             ));
    }

    public bool IsDead()
    {
        if (health.IsDead())
        {
            return true;
        }

        return false;
    }

    IEnumerator EnemyShake()
    {
        float shakeRange = 20f;
        float damageTime = 0.2f;

        float elapsed = 0.0f;
        // The shake swings around the identity rotation, and the image is set back to identity
        // when it ends.
        Quaternion originalRotation = Quaternion.identity;

        while (elapsed < damageTime)
        {
            elapsed += Time.deltaTime;

            //random rotation around the original one
            float z = Random.value * shakeRange - shakeRange / 2;
            // z lies from -10 up to 10 degrees, because Random.value spans 0 to 1 and shakeRange
            // is 20.
            imgRect.eulerAngles = new Vector3(originalRotation.x, originalRotation.y, originalRotation.z + z);

            yield return null;
        }

        imgRect.rotation = originalRotation;
    }

    private void OndmgTextPosUpdated(float val)
    {
        // val runs from 0 to 1 over 1.1 seconds, moving the text's y from -50 up to 130.
        dmgTextRT.anchoredPosition = new Vector2(-300, 180 * val - 50);
    }

    private void OndmgTextCompleted()
    {
        dmgText.text = string.Empty;

    }
}
