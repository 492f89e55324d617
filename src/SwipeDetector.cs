/*
 * Turns horizontal swipes on a UI element into board rotations. The pointer-down position is
 * stored and compared with the pointer-up position; a rightward swipe calls RotateBoard(1) and a
 * leftward one RotateBoard(-1). A looping arrow hint plays for players who have not yet met an
 * enemy and stops at the first recognised swipe.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SwipeDetector : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	private Vector3 fp;   //First touch position
	private Vector3 lp;   //Last touch position
	private float screenWidth;

	public CanvasGroup swipeAnimCG;
	public RectTransform leftArrow;
	public RectTransform rightArrow;
	private IEnumerator tutorialSwipeAnim;

	private void Awake() {
		screenWidth = Screen.width;
	}

	private void Start() {
		if (PlayerPreferences.pp.enemiesEncountered == 0)
			RunSwipeTutorial();
	}

	public void OnPointerDown(PointerEventData eventData) {
		fp = eventData.position;
	}

	public void OnPointerUp(PointerEventData eventData) {
		lp = eventData.position;
		// Only horizontal travel counts, and only above 5% of the screen width cached in Awake,
		// e.g. 54 px on a 1080-wide screen.
		if (Mathf.Abs(lp.x - fp.x) > screenWidth*0.05f) { //If movement was considered as a swipe
			if (tutorialSwipeAnim != null) {
				swipeAnimCG.alpha = 0;
				StopCoroutine(tutorialSwipeAnim);
			}
			if (lp.x > fp.x) {  //Right swipe
				GameBoardManager.instance.RotateBoard(1);
			}
			else {
				GameBoardManager.instance.RotateBoard(-1);
			}
		}
	}

	private void RunSwipeTutorial() {
		tutorialSwipeAnim = RunSwipeTutorialAnim();
		StartCoroutine(tutorialSwipeAnim);
	}

	private IEnumerator RunSwipeTutorialAnim() {
		WaitForSeconds waitTime = new WaitForSeconds(0.6f);

		float time = 0;
		// Fades in and spreads the arrows from ±100 to ±200 over about a second, pauses 0.6 s, and
		// repeats until stopped.
		while (true) {
			time += Time.deltaTime;
			if (time > 1) {
				time = 0;
				yield return waitTime;
			}

			swipeAnimCG.alpha = time;
			leftArrow.anchoredPosition = new Vector2(-100 - time * 100, 0);
			rightArrow.anchoredPosition = new Vector2(100 + time * 100, 0);
			yield return null;
		}
	}
}
