using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle screen: the score and the four action buttons, in E_PlayerActions order.
/// </summary>
public class MainGamePanel : MonoBehaviour
{
    public Text scoreText;
    public List<Button> actionButtons;

    public void SetScore(int score)
    {
        scoreText.text = score.ToString();
    }

    public void SetActionButtons()
    {
        // a spell can be cast while the player holds at least one
        for (int i = 0; i < actionButtons.Count; i++)
        {
            actionButtons[i].interactable = PlayerPreferences.pp.actions[i] > 0;
        }
    }

    public void CastSpell(int action)
    {
        // the board stays locked until the spell is done
        GameBoardManager.instance.Locked = true;

        switch ((E_PlayerActions)action)
        {
            case E_PlayerActions.HealPotion:
                GameBoardManager.instance.HealPlayer();
                break;
            case E_PlayerActions.Shuffle:
                GameBoardManager.instance.ShuffleTiles();
                break;
            case E_PlayerActions.Summon:
                GameBoardManager.instance.SpawnTiles();
                break;
            case E_PlayerActions.Annihilate:
                GameBoardManager.instance.AnnihilateTiles();
                break;
        }
    }
}
