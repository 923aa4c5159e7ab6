/*
 * Forwards GetPoints to SetPoints on the GameManager found in Awake.
 */
using UnityEngine;

public class PointsReciever : MonoBehaviour 
{    
    private GameManager gm;

    private void Awake()
    {
        gm = FindObjectOfType<GameManager>();
    }
    
    public void GetPoints() 
    {
        gm.SetPoints();
    }
}
