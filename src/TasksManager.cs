using UnityEngine;
using System.IO;

/// <summary>
/// Counts progress of the player's tasks (ids 0 to 40) across runs and keeps it in
/// tasksData.save.
/// </summary>
public class TasksManager : MonoBehaviour
{
    public int[] tasksProgress = new int[41];

    /// <summary>
    /// Loading in Awake ensures saved progress is in place before any card counts a task.
    /// </summary>
    void Awake()
    {
        LoadData();
    }

    /// <summary>
    /// Adds value to task id and saves at once, so progress survives a run that is closed early.
    /// </summary>
    public void IncrementTaskProgress(int id, int value)
    {
        tasksProgress[id] = tasksProgress[id] + value;
        SaveData();
    }

    // Save data
    public void SaveData()
    {
        PlayerTasksData data = new PlayerTasksData();
        data.tasksProgressSaveData = tasksProgress;

        File.WriteAllText(Application.persistentDataPath + "/tasksData.save", JsonUtility.ToJson(data));
    }

    // Load data
    public void LoadData()
    {
        // With no save file, or an unreadable one, the inspector values are kept.
        if (File.Exists(Application.persistentDataPath + "/tasksData.save"))
        {
            try
            {
                PlayerTasksData data = JsonUtility.FromJson<PlayerTasksData>(File.ReadAllText(Application.persistentDataPath + "/tasksData.save"));

                if (data != null && data.tasksProgressSaveData != null)
                {
                    // Copied entry by entry, so a save from a shorter task list still leaves 41
                    // entries.
                    for (int i = 0; i < tasksProgress.Length && i < data.tasksProgressSaveData.Length; i++)
                    {
                        tasksProgress[i] = data.tasksProgressSaveData[i];
                    }
                }
            }
            catch (System.ArgumentException)
            {
            }
        }
    }
}


[System.Serializable]
class PlayerTasksData
{
    public int[] tasksProgressSaveData;
}
