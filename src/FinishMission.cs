using System.Collections.Generic;

/// <summary>
/// Holds the hero memories a run earned until the result screen has shown them; the result screen
/// clears the list when it closes.
/// </summary>
public class FinishMission : SingletonFree<FinishMission>
{
    [System.Serializable]
    public class MemoryShow
    {
        public int IDHero;
        public int Value;
    }

    public List<MemoryShow> MemoryShowFinish;
}
