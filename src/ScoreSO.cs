/*
 * A shared asset that carries the score, the high score and the miss counter between scripts.
 */
using UnityEngine;

[CreateAssetMenu]
public class ScoreSO : ScriptableObject
{
    public string PlayerName;
    public int score;
    public int highScore;
    public int displayText;
    public bool textReady;

}
