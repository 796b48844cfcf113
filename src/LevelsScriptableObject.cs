/*
 * A settings asset holding the level controllers. Levels are looked up by a substring of the
 * prefab name, either singly or per chapter.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "Levels", menuName = "SJ_Settings/Levels")]
public class LevelsScriptableObject : ScriptableObject
{
    const string LEVELS_FOLDER_NAME = "Levels";
    [SerializeField]
    LevelController[] levels;

    [SerializeField]
    public LevelController[] Levels
    {
        get
        {
            return levels;
        }
        set
        {
            levels = value;
        }
    }

    public GameObject GetLevelPrefab(string lvlId)
    {
        // A match only needs the name to contain the id, so the first matching entry in array
        // order wins. First throws when no name matches.
        return Levels.Where(x => x.gameObject.name.Contains(lvlId)).First().gameObject;
    }

    public LevelController[] GetLevelPrefabs()
    {
        return Levels;
    }

    public void SetNewLevels(GameObject[] newLevels)
    {
        Levels = null;
        System.GC.Collect();
        // Each entry is the object's LevelController component. An object without one gives a null
        // entry.
        Levels = newLevels.Select(x => x.GetComponent<LevelController>()).ToArray();
    }

    public List<LevelController> GetChapterLevels(int chapter)
    {
        // Returns a new list each call, which is empty when no name matches the chapter.
        List<LevelController> levels = new List<LevelController>();
        for (int i = 0; i < Levels.Length; i++)
        {
            // Names read "level_<chapter>_<number>", so chapter 1 matches "_1_" and not "_11_".
            if (Levels[i].name.Contains("_" + chapter + "_"))
            {
                levels.Add(Levels[i]);
            }
        }
        return levels;
    }
}
