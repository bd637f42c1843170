/*
 * Assigns the player once to group A or B and stores it in HPrefs, so later calls return the
 * stored value; the editor always gets A.
 */
using UnityEngine;

public class AbGroup {
    const string PreKey = "AbGROUP";
    const int Dv = 10000000;
    public static string GetGroup()
    {
        if (HPrefs.HasKey(PreKey))
        {
            return HPrefs.GetValue<string>(PreKey);
        }

        string group;
        if (UnityEngine.Application.isEditor)
        {
            group = "A";
        }
        else
        {
            // Range(0, Dv) yields 0 to Dv-1, so values under half of Dv give A, about half the
            // players.
            group = UnityEngine.Random.Range(0, Dv) < Dv * 0.5f ? "A" : "B";
        }
        HPrefs.SetValue<string>(PreKey, group);
        return group;
    }
}
