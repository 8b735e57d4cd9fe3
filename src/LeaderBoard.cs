/*
 * Submits a score to the LootLocker leaderboard as a coroutine that ends only once the SDK
 * callback has arrived. This lets Bridge_Controller yield on it before it changes scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LootLocker.Requests;

public class LeaderBoard : MonoBehaviour
{
    int leaderboardID = 8169;
    void Start()
    {
  
    }
    public IEnumerator SubmitScoreRoutine(int scoreToUpload)
    {
        bool done = false;
        // The id is the one Player_Manager stored after its guest login.
        string playerID = PlayerPrefs.GetString("PlayerID");
        LootLockerSDKManager.SubmitScore(playerID, scoreToUpload, leaderboardID, (response) =>
        {
            if (response.success)
            {
                Debug.Log("Successfully uploaded score");
                done = true;
            }
            else
            {
                Debug.Log("Failed" + response.Error);
                done = true;
            }
        });

        // Both branches set done, so the wait ends on failure as well as on success.
        yield return new WaitWhile(() => done == false);
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
