/*
 * Shows a spell or potion reward. Initialise picks a sprite and label from the first reward's type
 * and collapses the display. Show then runs a coroutine that tweens the light beams up from zero
 * scale and, 0.2 seconds later, the item. iTween calls OnShowRaysUpdated and OnRewardImgUpdated by
 * name on this gameObject with each tweened value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpellRewardController : RewardBase
{
    public RectTransform rewardRT;

    public Image itemImage;
    public Text itemName;

    public Sprite shuhuffleSprite;
    public Sprite summonSprite;
    public Sprite annihilateSprite;
    public Sprite healSprite;

    public RectTransform lightBeamsRT;

    /// <summary>
    /// Holds the running coroutine so Reset can stop it.
    /// </summary>
    IEnumerator anim;

    private void Start()
    {
        Reset();
    }

    public override void Initialise(GameData gameData)
    {
        // Only the first reward is read; a type outside these four cases keeps the previous sprite
        // and label.
        switch (gameData.rewards[0].rewardType)
        {
            case E_Equipment.Shuffle:
                itemImage.sprite = shuhuffleSprite;
                itemName.text = "shuffle";
                break;
            case E_Equipment.Summon:
                itemImage.sprite = summonSprite;
                itemName.text = "summon";
                break;
            case E_Equipment.Annihilate:
                itemImage.sprite = annihilateSprite;
                itemName.text = "annihilate";
                break;
            case E_Equipment.Potion:
                itemImage.sprite = healSprite;
                itemName.text = "potion";
                break;
        }

        Reset();
    }

    public override void Reset()
    {
        // Stopping the tweens and the stored coroutine first keeps an earlier Show from scaling
        // elements back up after they are zeroed here.
        iTween.Stop(gameObject);

        if (anim != null)
            StopCoroutine(anim);

        rewardRT.localScale = Vector3.zero;
        lightBeamsRT.localScale = Vector3.zero;
    }

    public override void Show()
    {
        anim = ShowPotionAnim();
        StartCoroutine(anim);
    }


    private IEnumerator ShowPotionAnim()
    {
        //show the light beams
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0f, "to", 1f, "time", 1.1f, "easetype", "easeOutElastic", "onupdatetarget", gameObject, "onUpdate", "OnShowRaysUpdated"));

        yield return new WaitForSeconds(0.2f);

        //show the item
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0f, "to", 2.3f, "time", 1.1f, "easetype", "easeOutElastic", "onupdatetarget", gameObject, "onUpdate", "OnRewardImgUpdated"));
    }

    private void OnShowRaysUpdated(float value)
    {
        // The tween ends at 1, so the beams settle at 1.6 times their size.
        lightBeamsRT.localScale = Vector3.one * value * 1.6f;
    }

    private void OnRewardImgUpdated(float value)
    {
        // The item settles at scale 2.3, the tween's end value.
        rewardRT.localScale = Vector3.one * value;
    }
}
