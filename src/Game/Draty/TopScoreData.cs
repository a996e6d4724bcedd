using System;
using System.Collections.Generic;

namespace Game.Draty
{
    /// <summary>
    /// Top score data data model. To add a new game just add the new game id to the map, do not change
    /// the json file. In addition for each game play the JSON file contains at most 5 records from top scored.
    /// 
    /// Score is based on duration and price scores of the Level. Each Level has separate board of the scores.
    /// </summary>
    [Serializable]
    public class TopScoreData
    {
        // level 1
        public List<TopScoreDataRecord> level1;

        // level 2
        public List<TopScoreDataRecord> level2;

        // level 3
        public List<TopScoreDataRecord> level3;

        public TopScoreData()
        {
            level1 = new List<TopScoreDataRecord>(6);
            level2 = new List<TopScoreDataRecord>(6);
            level3 = new List<TopScoreDataRecord>(6);
        }

        public List<TopScoreDataRecord> GetTopScore(string gamePlanId)
        {
            switch(gamePlanId) {
                case "level1": return level1;
                case "level2":return level2;
                case "level3": return level3;
            }

            return null;
        }

        public void SetTopScore(String gamePlanId, List<TopScoreDataRecord> records)
        {
            switch (gamePlanId)
            {
                case "level1": level1 = records; break;
                case "level2": level2 = records; break;
                case "level3": level3 = records; break;
            }
        }
    }

    [Serializable]
    public class TopScoreDataRecord
    {
        public string Name;
        public float ScorePrize;
        public long ScoreTimeTicks;

        public TopScoreDataRecord(string name, float scorePrize, TimeSpan scoreTime)
        {
            Name = name;
            ScorePrize = scorePrize;
            ScoreTimeTicks = scoreTime.Ticks;
        }
    }
}
