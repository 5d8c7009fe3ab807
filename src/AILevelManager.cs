/*
 * Picks AI opponents and AI difficulty resources for a level, finding its LevelInfo in
 * ZoneManager.AllLevels by map name. The name must match a level, since the lookup result is used
 * without a null check. GetAIsForMap fills a fixed number of AI entries, GetAIForMap picks one
 * character that no existing player uses, and GetAILevelResourceNameFromLevel chooses among a
 * level's AI level resource names.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using System.Linq;

/// <summary>
/// **************Class Info******
/// AI Level Manager
/// </summary>
[System.Serializable]
public class AILevelManager
{
    /// <summary>
    /// ****Method Info***
    /// return list of ai
    /// </summary>
    public static List<PlayerInfo> GetAIsForMap(string mapName, int numOfAI)
    {
        var level = ZoneManager.AllLevels.FirstOrDefault(l => l.MapName == mapName);
        List<PlayerInfo> returnListAis = new List<PlayerInfo>(numOfAI);
        var suffulled = Util.Shuffle(level.AICharacters);
        // Uses entries 0 to numOfAI - 1 of level.AICharacters in list order, so numOfAI must not
        // exceed that list's length.
        for (int index = 0; index < numOfAI; index++)
        {
            returnListAis.Add(new PlayerInfo());
            returnListAis[index].isAIPlayer = true;
            returnListAis[index].m_sCharacterName = level.AICharacters[index];
            returnListAis[index].m_sPlayerName = level.AICharacters[index];
        }
        return returnListAis;
    }

    public static PlayerInfo GetAIForMap(string mapName, List<PlayerInfo> existingCharacters)
    {
        LevelInfo level = ZoneManager.AllLevels.FirstOrDefault(l => l.MapName == mapName);
        PlayerInfo playerInfo = null;
        string character = null;
        List<string> characterString = new List<string>(level.AICharacters);
        List<string> charToRemove = new List<string>();

        foreach (PlayerInfo info in existingCharacters)
        {
            // Remove drops only the first match, so the inner loop collects any later copies for
            // RemoveAll. AICharacters A, B, A, C with an existing A gives B, A, C here, then B, C
            // after RemoveAll.
            characterString.Remove(info.m_sCharacterName);
            foreach (string str in characterString)
            {
                if (str == info.m_sCharacterName)
                {
                    charToRemove.Add(str);
                }
            }
        }

        if (charToRemove.Count > 0)
        {
            characterString.RemoveAll(ac => charToRemove.Contains(ac));
        }

        if (characterString.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, characterString.Count);
            var tempCharacter = CharacterManager.Characters[characterString[index]];
            playerInfo = new PlayerInfo()
            {
                isAIPlayer = true,
                m_sCharacterName = tempCharacter.CharacterAtlas,
                m_sPlayerName = tempCharacter.Name
            };
        }
        else
        {
            // When every character is taken, this falls back to the level's first AI character
            // even though a player already uses it.
            var tempCharacter = CharacterManager.Characters[level.AICharacters[0]];
            playerInfo = new PlayerInfo()
            {
                isAIPlayer = true,
                m_sCharacterName = tempCharacter.CharacterAtlas,
                m_sPlayerName = tempCharacter.Name
            };
        }
        return playerInfo;
    }

    public static string GetAILevelResourceNameFromLevel(LevelInfo levelInfo)
    {
        if (levelInfo.AILevel.Length > 1)
        {
            // Range with ints excludes the upper bound, so three names give index 0, 1 or 2.
            return levelInfo.AILevel[UnityEngine.Random.Range(0, levelInfo.AILevel.Length)];
        }
        return levelInfo.AILevel[0];
    }
}
