/*
 * Reports 100 percent progress for an achievement id and ignores the result.
 */
using UnityEngine;


public class OnlineManager : Singleton<OnlineManager>
{
   public void SubmitAchievementProgress(string MyID)
    {
        Social.ReportProgress(MyID, 100, (success) => { });
    }
}
