/*
 * Send forwards to NextReward on the assigned AchivmentsManager.
 */
using UnityEngine;

public class PopUpAchivmentsReciver : MonoBehaviour
{
    [SerializeField] private AchivmentsManager manager;
    
    public void Send()
    {
        manager.NextReward();
    }
}
