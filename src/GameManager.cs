using System;
using UnityEngine;

/// <summary>
/// Counts the round time down and ends the round, on the player's death or when the time is up.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum EndGameType { PlayerDeath, TimeUp }

    public static GameManager Instance;

    public ScriptableFloatRange time;
    public GameObject endGamePanel;
    [HideInInspector] public EndGameType endGameType;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        // Once the time is at 0 it stays there, so the round ends only once.
        if (time.value <= 0)
            return;

        time.value = Math.Max(0, time.value - Time.deltaTime);
        if (time.value <= 0)
        {
            EndGame(EndGameType.TimeUp);
        }
    }

    public void EndGame(EndGameType type)
    {
        endGameType = type;
        endGamePanel.SetActive(true);
    }
}
