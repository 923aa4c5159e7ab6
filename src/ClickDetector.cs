/*
 * Turns UI pointer events on this object into knife and drag input. A press first notifies the
 * current knife, then starts drag tracking at the screen position, then informs GameManager, in
 * that order. Release, drag start and drag moves go only to the drag helper.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickDetector : MonoBehaviour, IPointerDownHandler, IPointerUpHandler,
                                            IDragHandler, IBeginDragHandler {

    #region MonoBehaviour

    /// <summary>
    /// Assigned in the inspector and used without a null check.
    /// </summary>
    [SerializeField] private DragHelper dragHelper;

    private GameManager gameManager;

    private void Awake() {
        // Every later press goes through this reference, so a GameManager must exist in the scene
        // when Awake runs.
        gameManager = FindObjectOfType<GameManager>();
    }

    #endregion

    #region IPointerDownHandler, IPointerUpHandler methods

    public void OnPointerDown(PointerEventData eventData) {
        gameManager.GetCurrentKnifeControl().OnKnifeTouched();
        dragHelper.Down(eventData.position);
        gameManager.ClickDetectorPointerDown();
    }

    public void OnPointerUp(PointerEventData eventData) {
        dragHelper.Up();
    }

    #endregion

    #region IDragHandler, IBeginDragHandler methods

    public void OnDrag(PointerEventData eventData) {
        dragHelper.Drag(eventData.position);
    }

    public void OnBeginDrag(PointerEventData eventData) {
        dragHelper.BeginDrag();
    }

    #endregion
}
