/*
 * Keeps every ship's score in a dictionary plus a ranked top list of at most LeaderBoardCount
 * names, and redraws PrefabManager's scoreboard texts after every change. Add and ChangeScore
 * re-rank only the changed name, while Remove rebuilds the whole top list by re-inserting every
 * remaining name. Scores are shown multiplied by 100/9.4 and shortened by ScoreK. The player's row
 * is yellow and falls back to text slot 4 when the player is outside the top list.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeaderBoardManager : MonoBehaviour
{
    public Dictionary<string, int> leaderBoardList = null;
    private List<string> topList;
    public static LeaderBoardManager leaderBoardManager;
    public static string playerName;
    string listName;
    bool playerFirst;
    string temName;
    int playerCount;
    void Awake()
    {
        leaderBoardList = new Dictionary<string, int>();
        topList = new List<string>();
        leaderBoardManager = this;
        playerName = "";
    }

    public void Add(string name, int score)
    {
        // Dictionary.Add throws on a name already present, so existing names go through
        // ChangeScore instead.
        leaderBoardList.Add(name, score);
        UpdateLeaderBoard(name);
    }
    public void ChangeScore(string name, int score)
    {
        leaderBoardList[name] = score;
        UpdateLeaderBoard(name);
    }
    public void Remove(string name)
    {
        leaderBoardList.Remove(name);
        topList.Remove(name);
        removeUpdate();
    }

    public bool Contains(string name)
    {
        return leaderBoardList.ContainsKey(name);
    }
    /// <summary>
    /// Walks the top list from the best entry and inserts name before the first entry whose score
    /// is not higher, removing its old position first; if that overflows LeaderBoardCount the last
    /// entry drops off. A name that beats no one is appended only while the list still has room.
    /// </summary>
    public void UpdateLeaderBoard(string name)
    {
        bool settingsDone = false;
        for (int i = 0; i < topList.Count; i++)
        {
            temName = topList[i];
            if (leaderBoardList[temName] <= leaderBoardList[name])
            {
                settingsDone = true;
                if (topList.Contains(name))
                {
                    topList.Remove(name);
                }
                topList.Insert(i, name);
                if (topList.Count <= GameManager.gameManager.LeaderBoardCount)
                {
                    break;
                }
                else
                {
                    topList.RemoveAt(topList.Count - 1);
                    break;
                }

            }
        }
        if (topList.Count < GameManager.gameManager.LeaderBoardCount && !settingsDone)
        {
            topList.Add(name);
        }

        playerFirst = false;
        for (int i = 0; i < topList.Count; i++)
        {
            listName = topList[i];
            // Example: a score of 188 shows as 188 * 100 / 9.4 = 2000, which ScoreK renders as
            // "2.0k".
            PrefabManager.prefabManager.scoreBoardTexts[i].text = string.Format("{0}.{1} : {2:0}", (i + 1), listName, ScoreK((int)(leaderBoardList[listName]*100/9.4f)));
            PrefabManager.prefabManager.scoreBoardTexts[i].color = Color.white;
            if (listName.Equals(playerName))
            {
                playerFirst = true;
                PrefabManager.prefabManager.scoreBoardTexts[i].color = Color.yellow;
            }
        }
        // Without a player entry, for instance before the player has been added, the fallback row
        // is left untouched.
        if (!leaderBoardList.ContainsKey(playerName))
            return;
        if (!playerFirst)
        {
            PrefabManager.prefabManager.scoreBoardTexts[4].text = string.Format("{0} : {1:0}", playerName, ScoreK((int)(leaderBoardList[playerName]*100/9.4f)));
            PrefabManager.prefabManager.scoreBoardTexts[4].color = Color.yellow;

        }
    }
    private void removeUpdate()
    {
        topList.Clear();
        foreach (KeyValuePair<string, int> kvp in leaderBoardList)
        {
            UpdateLeaderBoard(kvp.Key);
        }
    }

    /// <summary>
    /// Above 1000, integer division keeps one decimal of thousands: 12345 becomes 123 and then
    /// "12.3k", and 1500 becomes "1.5k"; 1000 and below print unchanged.
    /// </summary>
    public static string ScoreK(int score)
    {
        if (score >  1000)
        {
            if (score > 10000)
            {
                score /= 100;
                return string.Format("{0}.{1}k", (score / 10).ToString(), (score % 10).ToString());
            }
            score /= 100;
            return string.Format("{0}.{1}k", (score/10).ToString(), (score % 10).ToString());
        }
        return score.ToString();
    }
}
