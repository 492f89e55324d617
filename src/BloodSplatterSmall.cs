using System.Collections;
using UnityEngine;

/// <summary>
/// Blood splatter shown on a hit, fading out over half a second; a new hit restarts it.
/// </summary>
public class BloodSplatterSmall : MonoBehaviour
{
    public CanvasGroup splatter;

    IEnumerator anim;

    public void PlayAnim()
    {
        if (anim != null)
            StopCoroutine(anim);

        // a coroutine, not iTween, since Enemy stops every tween on its object right after a hit
        anim = FadeSplatter();
        StartCoroutine(anim);
    }

    private IEnumerator FadeSplatter()
    {
        float time = 0;
        while (time < 0.5f)
        {
            splatter.alpha = 1f - time * 2f;
            time += Time.deltaTime;
            yield return null;
        }

        splatter.alpha = 0;
    }
}
