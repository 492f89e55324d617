/*
 * Shows a weapon or shield upgrade. Initialise loads the equipped weapon's image for a Sword
 * reward and the shield's otherwise. Show tweens the light beams, then the item to scale 1.3, then
 * writes the bonus text. Reset and Initialise use itemRT, which only Start assigns, so Start must
 * run before either.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeController : RewardBase
{
    public Image itemImage;
    public Text dmgBonusText;
    public RectTransform lightBeamsRT;

    private RectTransform itemRT;

    IEnumerator anim;

    private void Start()
    {
        itemRT = itemImage.GetComponent<RectTransform>();
        Reset();
    }

    public override void Initialise(GameData gameData)
    {
        // Any reward type other than Sword takes the shield branch.
        if (gameData.rewards[0].rewardType == E_Equipment.Sword)
            itemImage.sprite = DBHandler.Instance.GetSprite(E_ResourceType.weapon, gameData.weapon.itemImage);
        else
            itemImage.sprite = DBHandler.Instance.GetSprite(E_ResourceType.shield, gameData.shield.itemImage);

        Reset();
    }

    public override void Reset()
    {
        iTween.Stop(gameObject);

        if (anim != null)
            StopCoroutine(anim);

        // Clearing the text hides "+1" until the coroutine's last step writes it again.
        dmgBonusText.text = string.Empty;

        itemRT.localScale = Vector3.zero;
        lightBeamsRT.localScale = Vector3.zero;
    }

    public override void Show()
    {
        anim = ShowBasicItemUpgradeAnim();
        StartCoroutine(anim);
    }

    private IEnumerator ShowBasicItemUpgradeAnim()
    {
        //show the light beams
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0f, "to", 1f, "time", 1.1f, "easetype", "easeOutElastic", "onupdatetarget", gameObject, "onUpdate", "OnShowRaysUpdated"));

        yield return new WaitForSeconds(0.2f);

        //show the item
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0f, "to", 1.3f, "time", 1.1f, "easetype", "easeOutElastic", "onupdatetarget", gameObject, "onUpdate", "OnRewardImgUpdated"));

        // The bonus text appears 0.4 seconds after Show, while the item is still growing.
        yield return new WaitForSeconds(0.2f);

        //show the pickup text
        dmgBonusText.text = "+1";
    }

    private void OnRewardImgUpdated(float value)
    {
        itemRT.localScale = Vector3.one * value;
    }

    private void OnShowRaysUpdated(float value)
    {
        // The tween ends at 1, so the beams settle at 1.6 times their size.
        lightBeamsRT.localScale = Vector3.one * value * 1.6f;
    }


}
