using UnityEngine;
using Scripts.Utilities;

/// <summary>
/// Shows the floating "+points" texts and credits the points to GameManager.
/// </summary>
public class PointsControl : MonoBehaviour
{
    [SerializeField] private EmbedText embedTextPrefab;
    [SerializeField] private Vector2 textOffset = new Vector2(6, 4);

    private GameManager gameManager;

    private void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();
    }

    public void SpawnText(Vector3 knifePos, Vector3 renderCenter, float angularVelocityZ, int points,
        PoinsType type, GameMode mode)
    {
        // The streak counts at once, and the shown number with it, so the callers' checks right
        // after this call (records, smiles, the trees arrow) see the new value.
        gameManager.ApplySinglePoint(points);
        gameManager.SetSinglePoint(points);

        // A turn shows its points beside the spinning knife, on the side it turns from; a thrust
        // above the knife.
        var pos = type == PoinsType.Turn ? renderCenter : knifePos;
        pos.x += angularVelocityZ < 0 ? -textOffset.x : textOffset.x;
        pos.y += textOffset.y;

        var text = embedTextPrefab.Spawn(transform, pos);
        text.SetText(string.Format("+{0}", points));
        text.FloatAndFadeOut();
    }
}
