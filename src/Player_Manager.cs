/*
 * Backs the menu's leaderboard. At startup it logs in as a LootLocker guest and stores the player
 * id in PlayerPrefs for LeaderBoard. It then fetches the top 20 scores into two aligned text
 * columns. SetPlayerName sends the input field's text and saves it locally only if the server
 * accepts it.
 */
using System.Collections;
using System.Collections.Generic;
using LootLocker.Requests;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class Player_Manager : MonoBehaviour
{
    int leaderboardID = 8169;
    public TextMeshProUGUI playerNames;
    public TextMeshProUGUI playerScores;
    public TMP_InputField playerNameInputfield;
    
    void Start()
    {  
        // Shows the last accepted name, or "PlayerName" if none is stored.
        playerNameInputfield.text=PlayerPrefs.GetString("PlayerName","PlayerName");
        StartCoroutine(SetupRoutine());
        
    }
    private IEnumerator SetupRoutine()
        {
            // The login has to finish before the fetch, since the score list request runs after a
            // session exists.
            yield return LoginRoutine();
            
            yield return FetchTopHighscoresRoutine();
               
        }

       private IEnumerator LoginRoutine()
        {
        bool done = false;
        LootLockerSDKManager.StartGuestSession((response) =>{
            if(response.success)
            {
                Debug.Log("Player was logged in");
                // LeaderBoard.SubmitScoreRoutine reads this key.
                PlayerPrefs.SetString("PlayerID",response.player_id.ToString());
                done = true;
            }
            else
            {
                Debug.Log("Could not start session");
                done = true;
            }
        });
        yield return new WaitWhile(()=>done==false);
    } 
    public IEnumerator FetchTopHighscoresRoutine()
    {
        bool done = false;
        // Requests 20 entries starting from the top.
        LootLockerSDKManager.GetScoreList(leaderboardID, 20, 0, (response) =>{
            if(response.success)
            {
        
                string tempPlayerNames = "Names\n";
                string tempPlayerScores = "Scores\n";
                LootLockerLeaderboardMember[] members = response.items;

                for(int i =0;i<members.Length;i++)
                {
                    tempPlayerNames+=members[i].rank+". ";
                    // A player without a name is listed by id instead.
                    if(members[i].player.name != "")
                        tempPlayerNames+=members[i].player.name;
                    else
                        tempPlayerNames+=members[i].player.id;


                        // Every row adds one line to each column so the two stay aligned. For
                        // example, rank 1 with score 120 adds "1. " plus the name, and "120".
                        tempPlayerScores+=members[i].score +"\n";
                        
                    tempPlayerNames+="\n";
                }
                // The texts change only on success; after a failure the previous contents stay.
                done = true;
                playerNames.text = tempPlayerNames; 
                playerScores.text = tempPlayerScores;   
            }
            else
            {
                Debug.Log("Failed" + response.Error);
                done = true;
            }
        });
        yield return new WaitWhile(()=>done==false);
    }
    public void SetPlayerName()
    {
        LootLockerSDKManager.SetPlayerName(playerNameInputfield.text,(response)=>{
            if(response.success)
            {
                Debug.Log("Successfully set Player Name");
                PlayerPrefs.SetString("PlayerName",playerNameInputfield.text);
                
            }
            else
            {
                Debug.Log("Could not set player name" + response.Error);
            }
        });
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
