/*
 * Thin static wrapper over the native plugin's game services: it reports a score to a leaderboard
 * by its ID and opens the leaderboard UI, and both callbacks ignore their results.
 */
using VoxelBusters.NativePlugins;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Achivment {
    private static Score.ReportScoreCompletion del_sc;
    private static GameServices.GameServiceViewClosed del_l;

    public static void SetScore(string id,int score) {
        NPBinding.GameServices.ReportScoreWithID(id,score,
            (isSuccess,error)=>{
            });
    }

    public static void OpenLiderboard() {

        NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(null,eLeaderboardTimeScope.ALL_TIME,(error)=>{
        
        });

    }

}
