/*
 * Holds the chosen difficulty (0 or 1) and persists it as JSON in difficultyData.save under
 * Application.persistentDataPath. Awake loads the saved value before Start calls Prime, which
 * highlights and opens the matching tab. SetDifficulty stores, refreshes and saves in one step.
 */
using UnityEngine;
using System.IO;

public class DifficultyController : MonoBehaviour
{
    public SpriteRenderer[] difficultyHighlight;
    public OpenCloseUITabs[] difficultyTabs;

    public int difficulty; // 0 Easy, 1 Hard
    public int diffcultyEnemiesHealthBoost;
    public int difficultyEnemiesAttackBoost;

    void Awake()
    {
        LoadData();
    }
    void Start()
    {
        Prime();
    }

    public void Prime()
    {
        // Prime sprites
        for (int i = 0; i < difficultyHighlight.Length; i++)
        {
            // All highlights are cleared first so at most one stays on; a value other than 0 or 1
            // leaves them all off and opens no tab.
            difficultyHighlight[i].enabled = false;
        }

        if(difficulty == 0)
        {
            difficultyHighlight[0].enabled = true;
            difficultyTabs[0].ButtonOpenTab();
        }

        if(difficulty == 1)
        {
            difficultyHighlight[1].enabled = true;
            difficultyTabs[1].ButtonOpenTab();
        }
    }

    // On click panel, set difficulty
    public void SetDifficulty(int value)
    {
        difficulty = value;
        Prime();
        SaveData();
    }

    // Save data
    public void SaveData()
    {
        PlayerDifficultyData data = new PlayerDifficultyData();
        data.difficultySaveData = difficulty;

        File.WriteAllText(Application.persistentDataPath + "/difficultyData.save", JsonUtility.ToJson(data));
    }

    // Load data
    public void LoadData()
    {
        // A missing file leaves difficulty at its serialized default. Malformed JSON makes
        // JsonUtility throw ArgumentException, which is caught so the default stays.
        if (File.Exists(Application.persistentDataPath + "/difficultyData.save"))
        {
            try
            {
                PlayerDifficultyData data = JsonUtility.FromJson<PlayerDifficultyData>(File.ReadAllText(Application.persistentDataPath + "/difficultyData.save"));

                if (data != null)
                {
                    difficulty = data.difficultySaveData;
                }
            }
            catch (System.ArgumentException)
            {
            }
        }
    }
}


/// <summary>
/// JsonUtility writes only serializable types and public fields, so both the attribute and the
/// public field are needed.
/// </summary>
[System.Serializable]
class PlayerDifficultyData
{
    public int difficultySaveData;
}
