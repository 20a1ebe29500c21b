/*
 * Serializable group of game-over screen button objects with no behavior; the empty constructor
 * leaves each field null until assigned.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GameOver
{

    public GameObject rewardVideoButton;
    public GameObject playAgainButton;
    public GameObject shareButton;
    public GameObject shareBestButton;
    public GameObject achievementButton;

    public GameOver()
    {
    }
}
