/*
 * Draws a swipe indicator on a UI canvas. Down places the start marker, BeginDrag shows the
 * markers and the line, Drag moves the end marker and stretches and rotates the line between them,
 * and Up hides everything. While the player data's firstSwipeKnife flag is set, it also runs a
 * tutorial that tints the indicator white, green or red depending on whether the swipe starts and
 * ends inside two serialized zones. It reports success through GameManager.CompleteDrag.
 */
using UnityEngine;

public class DragHelper : MonoBehaviour {

	[SerializeField]
	RectTransform up;
	[SerializeField]
	RectTransform down;
	[SerializeField]
	RectTransform line;
	[SerializeField]
	RectTransform gamePlay;

	[SerializeField]
	Camera cam;

	[SerializeField]
	Animator tutorAnim;

	/// <summary>
	/// Each zone Vector2 holds a minimum in x and a maximum in y, and both bounds are exclusive.
	/// </summary>
	[SerializeField]
	Vector2 zoneUpX;
	[SerializeField]
	Vector2 zoneUpY;
	[SerializeField]
	Vector2 zoneDownX;
	[SerializeField]
	Vector2 zoneDownY;

	GameObject upGo;
	GameObject downGo;
	GameObject lineGO;
	GameManager gameManager;
	DragColor dragColor;

	bool tutorDownPosInArea;

	void Awake () {
		gameManager = FindObjectOfType<GameManager> ();
		dragColor = DragColor.White;

		upGo=up.gameObject;
		downGo=down.gameObject;
		lineGO=line.gameObject;
	}

	public void Down (Vector2 pos) {
		down.anchoredPosition = GetPosition (pos);
		line.anchoredPosition = down.anchoredPosition;
		CheckTutorOnDown ();
	}

	public void BeginDrag () {
		EnableDragElements (true);	
	}

	public void Drag (Vector2 pos) {
		up.anchoredPosition = GetPosition (pos);
		line.eulerAngles = new Vector3 (0, 0, Angle (down.anchoredPosition.x, up.anchoredPosition.x, down.anchoredPosition.y, up.anchoredPosition.y));
		float distance = Vector2.Distance (down.anchoredPosition, up.anchoredPosition);
		// Only the height carries the length, because the rotation already points the line from
		// one end to the other.
		line.sizeDelta = new Vector2 (line.sizeDelta.x, distance);
		CheckTutorOnDrag ();
	}

	public void Up () {
		EnableDragElements (false);
		ChekTutorOnUp ();
	}

	Vector2 GetPosition (Vector2 pos) {
		Vector2 gamePos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle (gamePlay, pos, cam, out gamePos);
		return gamePos;
	}

	/// <summary>
	/// Returns degrees plus 90, so a line pointing straight up gets zero. For example, down at
	/// (0,0) and up at (0,100) gives Atan2(-100,0) = -90 degrees, and plus 90 gives 0.
	/// </summary>
	float Angle (float x1, float x2, float y1, float y2) { 
		return (Mathf.Atan2 (y1 - y2, x1 - x2) / Mathf.PI) * 180 + 90;
	}

	void EnableDragElements (bool value = true) {
		downGo.SetActive(value);
		upGo.SetActive(value);
		lineGO.SetActive(value);
	}

	void CheckTutorOnDown () {
		if(!gameManager.playerData.firstSwipeKnife){
			return;
		}
		if (dragColor != DragColor.White) {
			tutorAnim.SetTrigger ("dragWhite");
			dragColor = DragColor.White;
		}
		// This result is stored so that Drag and Up can require both ends to lie inside their
		// zones.
		tutorDownPosInArea = 
			down.anchoredPosition.x > zoneDownX.x &&
			down.anchoredPosition.x < zoneDownX.y &&
			down.anchoredPosition.y > zoneDownY.x &&
			down.anchoredPosition.y < zoneDownY.y;
	}

	void ChekTutorOnUp(){
		if(!gameManager.playerData.firstSwipeKnife){
			return;
		}	
		bool resetTut = !(up.anchoredPosition.x > zoneUpX.x &&
			up.anchoredPosition.x < zoneUpX.y &&
			up.anchoredPosition.y > zoneUpY.x &&
			up.anchoredPosition.y < zoneUpY.y && tutorDownPosInArea);
		if (resetTut) {
			tutorAnim.SetTrigger ("dragRed");
			dragColor = DragColor.Red;
		}
	}

	void CheckTutorOnDrag () {
		if(!gameManager.playerData.firstSwipeKnife){
			return;
		}
		bool tutorUpPosInArea =
			up.anchoredPosition.x > zoneUpX.x &&
			up.anchoredPosition.x < zoneUpX.y &&
			up.anchoredPosition.y > zoneUpY.x &&
			up.anchoredPosition.y < zoneUpY.y && tutorDownPosInArea;
		// Red has no case, so the indicator stays red for the whole drag until the next Down turns
		// it white.
		switch (dragColor) {
		case DragColor.White:
			if (tutorUpPosInArea) {
				tutorAnim.SetTrigger ("dragGreen");
				dragColor = DragColor.Green;
				gameManager.CompleteDrag = true;
			}
			break;
		case DragColor.Green:
			if (!tutorUpPosInArea) {
				tutorAnim.SetTrigger ("dragWhite");
				dragColor = DragColor.White;
				gameManager.CompleteDrag = false;
			}
			break;
		}

	}
}
