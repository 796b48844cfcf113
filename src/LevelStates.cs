/// <summary>
/// States are listed from least to most done.
/// </summary>
public enum LevelStates
{
    none,       // default state
    completed,  // quests done
    perfect     // quests and ingame quests done
}
