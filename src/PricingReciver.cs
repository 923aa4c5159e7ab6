/*
 * Forwards GetPricing to SetPricing on the GameManager found in Awake.
 */
using UnityEngine;

public class PricingReciver : MonoBehaviour 
{    
    private GameManager gm;

    private void Awake()
    {
        gm = FindObjectOfType<GameManager>();
    }
    
    public void GetPricing() 
    {
        gm.SetPricing();
    }
}
