using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Game.Draty;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Draty
{
    /// <summary>
    /// Top score scene logic. Top score is showing a score table with the best players for each system. The data
    /// are stored in JSON file inside the application. System is tracking for each game plan maximum TOP 5
    /// results of people playing the games. User can submit himself into the toplist for following score models:
    /// - price of the system
    /// - resolution time
    /// 
    /// Score is calculated for each Game Plan and divided into two categories - price and time.
    /// </summary>
    public class TopScore : MonoBehaviour, IBackable
    {
        // name of the JSON file stored inside the application that store the result (score) of person
        // playing the games
        private const string FILE_NAME = "TopScoreData.json";

        // number of records to store in the score table
        private const int RECORDS = 5;

        // 'ADD NEW RECORD' PANEL

        // dialog that will popup after player successfully complete the level and is eligible to submit his user name
        // into the toplist
        [SerializeField] private GameObject newHighScoreDialog;

        // new record holder name
        [SerializeField] private InputField newRecordName;

        // new record metric - network system price
        [SerializeField] private Text newRecordPrice;

        // new record metric - player reaction time on system incidents
        [SerializeField] private Text newRecordTime;

        // SCORE TABLES PANELS

        [SerializeField] private Text[] names1;
        [SerializeField] private Text[] prizes1;
        [SerializeField] private Text[] times1;
        [SerializeField] private Text[] names2;
        [SerializeField] private Text[] prizes2;
        [SerializeField] private Text[] times2;
        [SerializeField] private Text[] names3;
        [SerializeField] private Text[] prizes3;
        [SerializeField] private Text[] times3;

        /// <summary>
        /// Current game play record for which is top scored record being processed.
        /// </summary>
        private string gamePlanId;

        /// <summary>
        /// New record that will be submitted after user is providing his name.
        /// </summary>
        TopScoreDataRecord newRecord;

        /// <summary>
        /// All the top records stored in the JSON file. Top record are stored for each game play.
        /// </summary>
        public TopScoreData TopScoreData { get; set; }

        private void OnEnable()
        {
            // when the game starts, always load the data from persistent memory, gamers can edit the file
            // so the game must load the data on every go to the scene
            LoadData();

            // the score is shared between all the game play levels, so it must be refreshed even between
            // game plan switches
            UpdateRecordTable();
        }

        void Start()
        {
            // hide new record dialog panel in the game start
            newHighScoreDialog.gameObject.SetActive(false);
        }

        /// <summary>
        /// Handler of back navigation.
        /// </summary>
        /// <returns>False if current scene is not the main scene (this prevents exiting the game).</returns>
        public bool Back()
        {
            Close();
            return false;
        }

        /// <summary>
        /// 'CLOSE' handler called from GUI.
        /// </summary>
        public void Close()
        {
            // close this scene and go to menu
            GameController.Instance.OpenMenu();
        }

        /// <summary>
        /// If new record was achieved, than it is stored in a table, otherwise nothing happens.
        /// </summary>
        /// <param name="gamePlanId">Level for which the record is stored.</param>
        /// <param name="price">Price of the network to archive to be stored as a result.</param>
        /// <param name="newBestScore">Time to archive to be stored as a result.</param>
        public void RecordNewTopScore(String gamePlanId, float price = 0, TimeSpan newBestScore = new TimeSpan())
        {
            if (gamePlanId == null || newBestScore == TimeSpan.Zero)
                return;

            var scores = TopScoreData.GetTopScore(gamePlanId);
            if (scores.Count < RECORDS || Comparison(new TopScoreDataRecord(string.Empty, price, newBestScore), scores.Last()) < 0)
            {
                OpenNewRecordDialog(gamePlanId, price, newBestScore);
            }
        }

        /// <summary>
        /// Reloads the score table from the data model and makes it visible on screen.
        /// </summary>
        private void UpdateRecordTable()
        {
            // clear all rows
            ResetRecordTable();

            var gamePlans = new string[] { "level1", "level2", "level3" };
            var levels = new System.Collections.Generic.Dictionary<string, Text[][]>();
            levels.Add("level1", new Text[][] { names1, prizes1, times1 });
            levels.Add("level2", new Text[][] { names2, prizes2, times2 });
            levels.Add("level3", new Text[][] { names3, prizes3, times3 });

            // set all records
            foreach (var gamePlanId in gamePlans)
            {
                var scores = TopScoreData.GetTopScore(gamePlanId);

                for (var i = 0; i < scores.Count; i++)
                {
                    var score = scores[i];
                    TimeSpan timeSpan = new TimeSpan(score.ScoreTimeTicks);
                    levels[gamePlanId][0][i].text = score.Name;
                    levels[gamePlanId][1][i].text = score.ScorePrize.ToString("#,##0", new CultureInfo("cs-CZ"));
                    levels[gamePlanId][2][i].text = string.Format("{0}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
                }
            }
        }

        /// <summary>
        /// Clears the record table.
        /// </summary>
        private void ResetRecordTable()
        {
            for (var i = 0; i < RECORDS; i++)
            {
                names1[i].text = string.Empty;
                prizes1[i].text = string.Empty;
                times1[i].text = string.Empty;
                names2[i].text = string.Empty;
                prizes2[i].text = string.Empty;
                times2[i].text = string.Empty;
                names3[i].text = string.Empty;
                prizes3[i].text = string.Empty;
                times3[i].text = string.Empty;
            }
        }

        /// <summary>
        /// Pops up the <i>Add New Record</i> dialog. This dialog is used to enter user name that achieved
        /// a new record in the score table.
        /// </summary>
        /// <param name="gamePlanId">Level to add a new record for.</param>
        /// <param name="priceScore">Price score achieved by player.</param>
        /// <param name="timeScore">Time score achieved by player.</param>
        public void OpenNewRecordDialog(String gamePlanId, float priceScore, TimeSpan timeScore)
        {
            this.gamePlanId = gamePlanId;
            newRecordPrice.text = priceScore.ToString("#,##0", new CultureInfo("cs-CZ"));
            newRecordTime.text = string.Format("{0}:{1:00}", timeScore.Minutes, timeScore.Seconds);
            newRecord = new TopScoreDataRecord(string.Empty, priceScore, timeScore);
            newHighScoreDialog.gameObject.SetActive(true);
        }

        /// <summary>
        /// Handler of OK action in add new record dialog.
        /// </summary>
        public void NewRecordOkHandler()
        {
            var records = TopScoreData.GetTopScore(gamePlanId);
            newRecord.Name = newRecordName.text;
            records.Add(newRecord);
            records.Sort(Comparison);
            if (records.Count > RECORDS)
            {
                records = records.GetRange(0, RECORDS);
            }

            TopScoreData.SetTopScore(gamePlanId, records);

            // save the data into the persistent memory
            SaveData();

            // reload the record table with new records
            UpdateRecordTable();

            newHighScoreDialog.gameObject.SetActive(false);
        }

        int Comparison(TopScoreDataRecord x, TopScoreDataRecord y)
        {
            int result = x.ScorePrize.CompareTo(y.ScorePrize);
            if (result == 0)
            {
                return x.ScoreTimeTicks.CompareTo(y.ScoreTimeTicks);
            }
            return result;
        }

        /// <summary>
        /// Saves the top score data into the persistent memory as a JSON file.
        /// </summary>
        private void SaveData()
        {
            var json = JsonUtility.ToJson(TopScoreData);
            var path = Path.Combine(Application.persistentDataPath, FILE_NAME);
            using (var writer = File.CreateText(path))
            {
                writer.Write(json);
                writer.Close();
            }
        }

        /// <summary>
        /// Loads top score data from the persistent memory from JSON file.
        /// </summary>
        private void LoadData()
        {
            var path = Path.Combine(Application.persistentDataPath, FILE_NAME);

            // attempt to load the file that does not exists
            if (!File.Exists(path))
            {
                // create an empty top score model to avoid null top score data
                TopScoreData = new TopScoreData();
                return;
            }

            using (StreamReader reader = File.OpenText(path))
            {
                var json = reader.ReadToEnd();
                TopScoreData = JsonUtility.FromJson<TopScoreData>(json);
            }
            return;
        }
    }
}
