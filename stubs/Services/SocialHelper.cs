// Stands in for the platform leaderboard service: reported scores and the board only print.
using Scripts.Utilities;
using UnityEngine;

public class SocialHelper : Singleton<SocialHelper>
{
    public void ReportScore(int score, GameMode mode)
    {
        Debug.Log("Leaderboard: " + mode + " score " + score);
    }

    public void ShowLeaderBoard()
    {
        Debug.Log("Leaderboard: show");
    }
}
