using System.Collections.Generic;

/// <summary>
/// A section's levels as read from its text.
/// </summary>
[System.Serializable]
public class BaseLevelList<L>
{
    public List<L> list;
}
