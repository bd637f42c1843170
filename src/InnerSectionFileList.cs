using System.Collections.Generic;
using System.IO;
using Pelvavik;
using UnityEngine;

/// <summary>
/// The section files bundled in the build, listed one file name a line in the resource
/// "sectionfilelist"; the editor writes that list from the catalogue after an update.
/// </summary>
public class InnerSectionFileList
{
    private const string ListName = "sectionfilelist";

    private readonly HashSet<string> fileNames = new HashSet<string>();

    public InnerSectionFileList Initialize()
    {
        TextAsset asset = Resources.Load<TextAsset>(ListName);
        if (asset != null)
        {
            foreach (string line in asset.text.Split('\n'))
            {
                if (line.Trim().Length > 0)
                {
                    fileNames.Add(line.Trim());
                }
            }
        }
        return this;
    }

    public bool ExistsFile(string fileName)
    {
        return fileNames.Contains(fileName);
    }

    public void Save(ResponseGames games)
    {
        foreach (ResponseGameInfo game in games.games)
        {
            foreach (ResponseSection section in game.Sections)
            {
                fileNames.Add(PathHelper.GetFileNameFromUrl(section.Url));
            }
        }
        FileHelper.WriteAllText(Path.Combine(Application.dataPath, "Resources", ListName + ".txt"), string.Join("\n", fileNames));
    }
}
