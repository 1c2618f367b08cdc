using System;

/// <summary>
/// The shape of Resources/desc and of its saved copy: {"modelsAndDesc":[{"model":…,"description":…,"isUnlocked":…}]}.
/// </summary>
[Serializable]
public class ModelsAndDesc
{
    public ArrayEntry[] modelsAndDesc;

    [Serializable]
    public class ArrayEntry
    {
        public string model;
        public string description;
        public bool isUnlocked;
    }
}
