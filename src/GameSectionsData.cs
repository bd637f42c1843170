/*
 * Holds the section progress list for one game type; GetSectionData returns the first entry with a
 * matching Id, or null when none matches.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class GameSectionsData 
{
    //区域类型，目前small medium
    public GameType eGameType;
    public List<GameSectionData> gameSections = new List<GameSectionData>();
    public GameSectionsData(GameType gameType)
    {
        this.eGameType = gameType;
    }
    public GameSectionData GetSectionData(int sectionId)
    {
        return this.gameSections.Find((GameSectionData s) => { return s.Id == sectionId; });
    }
}
