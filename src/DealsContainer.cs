/*
 * Hands out deal code strings from bundled text resources, with separate pools and lists for
 * one-card and three-card draw, chosen by whether GameplayManager.cardsToDraw is 3. The static
 * constructor loads every pool and list, builds default schedules that sheet data can replace at
 * once and after each load, and restores saved positions. GetDeal follows a schedule whose items
 * name a difficulty pool and the next schedule position, then takes that pool's next deal.
 * GetWinningDeal serves boost or antiboost deals at random by engagement category, or else a
 * bundled winning list followed by a downloaded database, with progress kept in DataStorage across
 * launches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using Assets.Scripts;
using GaltaNo;
using GaltaNo.Analytics;
using UnityEngine;
using Random = UnityEngine.Random;

public static class DealsContainer
{
    /// <summary>
    /// Sheet ranges for the random and winning schedules; the loaders read column A as the
    /// classification and column B as the next position.
    /// </summary>
    public const string RANGE_R = "BALANCE_RANDOM!A1:B1000";
    public const string RANGE_W = "BALANCE_WINNING!A1:B1000";

    /// <summary>
    /// AddWinningDeal returns at once for this exact code, before searching any list.
    /// </summary>
    public const string FIRST_DEAL = "1_2;2_10;0_7;0_4;2_6;2_1;0_13;0_8;0_1;2_12;1_1;2_7;1_7;1_10;2_4;0_6;2_5;0_5;2_11;1_12;2_3;3_7;1_8;1_5;0_11;3_5;3_11;3_10;0_9;1_3;1_6;0_12;0_2;3_8;1_4;3_9;2_8;0_10;3_6;3_13;1_13;1_11;3_2;3_12;2_2;2_9;3_3;0_3;1_9;3_1;2_13;3_4;";
    /// <summary>
    /// Winning deals for one-card draw, served in file order by GetWinningDeal ahead of the
    /// downloaded database.
    /// </summary>
    private static readonly string[] winningDeals;

    private const string DEAL_DATABASE = "DealsContainer.dataBase";
    /// <summary>
    /// Last position served in the bundled-then-database sequence for one-card draw; -1 while
    /// nothing has been served.
    /// </summary>
    private const string DEAL_INDEX = "DealsContainer.dealIndex";

    private static readonly DealsContent d1ef;
    private static readonly DealsContent d1es;
    private static readonly DealsContent d1mf;
    private static readonly DealsContent d1ms;
    private static readonly DealsContent d1df;
    private static readonly DealsContent d1ds;
    private static string[] database;

    /// <summary>
    /// Replaces the one-card database with the non-empty lines of text and stores the raw text, so
    /// the next launch restores it. The saved position in GetWinningDeal is kept, so serving
    /// continues at the same offset into the new lines. If text is null, Split throws before the
    /// assignment, the exception is caught and the old lines stay.
    /// </summary>
    public static void Update(string text)
    {
        try
        {
            database = text.Split(new[] {"\n"}, StringSplitOptions.RemoveEmptyEntries);
            DataStorage.SetString(DEAL_DATABASE, text);
            DataStorage.Save();
        }
        catch (Exception)
        {
        }
    }
    #region 3Draws

    private static readonly string[] winningDeals3Draw;
    private static readonly DealsContent d3ef;
    private static readonly DealsContent d3es;
    private static readonly DealsContent d3mf;
    private static readonly DealsContent d3ms;
    private static readonly DealsContent d3df;
    private static readonly DealsContent d3ds;
    private static string[] database3Draw;

    private const string DEAL_DATABASE_3DRAW = "DealsContainer.dataBase3draw";
    private const string DEAL_3DRAW_INDEX = "DealsContainer.dealIndex3draw";

    public static void Update3Draw(string text)
    {
        try
        {
            database3Draw = text.Split(new[] {"\n"}, StringSplitOptions.RemoveEmptyEntries);
            DataStorage.SetString(DEAL_DATABASE_3DRAW, text);
            DataStorage.Save();
        }
        catch (Exception)
        {
        }
    }

    #endregion

    /// <summary>
    /// Runs once, on first use of the class. The twelve pools are built in this order from one
    /// shared seeded generator, so this order fixes each pool's shuffle.
    /// </summary>
    static DealsContainer()
    {
        winningDeals = Resources.Load<TextAsset>("winningDeals").text.Split(new[] {"\n"}, StringSplitOptions.RemoveEmptyEntries);
        d1ef = new DealsContent("d1ef", Resources.Load<TextAsset>("d1ef").text);
        d1es = new DealsContent("d1es", Resources.Load<TextAsset>("d1es").text);
        d1mf = new DealsContent("d1mf", Resources.Load<TextAsset>("d1mf").text);
        d1ms = new DealsContent("d1ms", Resources.Load<TextAsset>("d1ms").text);
        d1df = new DealsContent("d1df", Resources.Load<TextAsset>("d1df").text);
        d1ds = new DealsContent("d1ds", Resources.Load<TextAsset>("d1ds").text);

        // With nothing stored, the empty default splits to an empty array, so GetWinningDeal has
        // only the bundled list until Update runs.
        database = DataStorage.GetString(DEAL_DATABASE, string.Empty).Split(new[] {"\n"}, StringSplitOptions.RemoveEmptyEntries);

        winningDeals3Draw = Resources.Load<TextAsset>("winningDeals3Draw").text.Split(new[] {"\n"}, StringSplitOptions.RemoveEmptyEntries);
        d3ef = new DealsContent("d3ef", Resources.Load<TextAsset>("d3ef").text);
        d3es = new DealsContent("d3es", Resources.Load<TextAsset>("d3es").text);
        d3mf = new DealsContent("d3mf", Resources.Load<TextAsset>("d3mf").text);
        d3ms = new DealsContent("d3ms", Resources.Load<TextAsset>("d3ms").text);
        d3df = new DealsContent("d3df", Resources.Load<TextAsset>("d3df").text);
        d3ds = new DealsContent("d3ds", Resources.Load<TextAsset>("d3ds").text);
        database3Draw = DataStorage.GetString(DEAL_DATABASE_3DRAW, string.Empty).Split(new[] {"\n"}, StringSplitOptions.RemoveEmptyEntries);

        boostDeals = Resources.Load<TextAsset>("boostDeals").text.Split(new[] {"\n"}, StringSplitOptions.RemoveEmptyEntries);
        antiboostDeals = Resources.Load<TextAsset>("antiboostDeals").text.Split(new[] {"\n"}, StringSplitOptions.RemoveEmptyEntries);

        #region Random Deal Items

        // Default random schedule: each Add passes the list count plus one, which is the position
        // right after the item itself, so GetDeal walks the items in order; the item at position 0
        // gets next position 1.
        dealRandomItems.Add(new DealItem(EASY_FAST, dealRandomItems.Count + 1));
        dealRandomItems.Add(new DealItem(EASY_SLOW, dealRandomItems.Count + 1));
        dealRandomItems.Add(new DealItem(EASY_FAST, dealRandomItems.Count + 1));
        dealRandomItems.Add(new DealItem(MEDIUM_SLOW, dealRandomItems.Count + 1));
        dealRandomItems.Add(new DealItem(MEDIUM_FAST, dealRandomItems.Count + 1));
        dealRandomItems.Add(new DealItem(DIFFICULT_FAST, dealRandomItems.Count + 1));

        dealRandomItems.Add(new DealItem(EASY_FAST, dealRandomItems.Count + 1));
        dealRandomItems.Add(new DealItem(EASY_SLOW, dealRandomItems.Count + 1));
        dealRandomItems.Add(new DealItem(MEDIUM_FAST, dealRandomItems.Count + 1));
        dealRandomItems.Add(new DealItem(DIFFICULT_FAST, dealRandomItems.Count + 1));

        dealRandomItems.Add(new DealItem(EASY_FAST, dealRandomItems.Count + 1));
        dealRandomItems.Add(new DealItem(EASY_SLOW, dealRandomItems.Count + 1));
        dealRandomItems.Add(new DealItem(MEDIUM_FAST, dealRandomItems.Count + 1));
        dealRandomItems.Add(new DealItem(DIFFICULT_FAST, dealRandomItems.Count + 1));

        dealRandomItems.Add(new DealItem(EASY_FAST, dealRandomItems.Count + 1));
        dealRandomItems.Add(new DealItem(EASY_SLOW, dealRandomItems.Count + 1));
        dealRandomItems.Add(new DealItem(MEDIUM_FAST, dealRandomItems.Count + 1));
        dealRandomItems.Add(new DealItem(DIFFICULT_FAST, dealRandomItems.Count + 1));

        dealRandomItems.Add(new DealItem(EASY_FAST, dealRandomItems.Count + 1));
        dealRandomItems.Add(new DealItem(EASY_SLOW, dealRandomItems.Count + 1));
        dealRandomItems.Add(new DealItem(MEDIUM_FAST, dealRandomItems.Count + 1));
        dealRandomItems.Add(new DealItem(DIFFICULT_FAST, dealRandomItems.Count + 1));

        dealRandomItems.Add(new DealItem(EASY_SLOW, dealRandomItems.Count + 1));
        dealRandomItems.Add(new DealItem(MEDIUM_FAST, dealRandomItems.Count + 1));

        dealRandomItems.Add(new DealItem(DIFFICULT_FAST, dealRandomItems.Count + 1));
        dealRandomItems.Add(new DealItem(EASY_FAST, dealRandomItems.Count + 1));
        dealRandomItems.Add(new DealItem(MEDIUM_SLOW, dealRandomItems.Count + 1));
        // The 28th item, at position 27, points back to position 22, so after one pass GetDeal
        // repeats positions 22 to 27: es, mf, df, ef, ms, ds, one of each classification.
        dealRandomItems.Add(new DealItem(DIFFICULT_SLOW, 22));

        #endregion

        #region Winning Deal Items

        dealWinningItems.Add(new DealItem(EASY_SLOW, dealWinningItems.Count + 1));
        dealWinningItems.Add(new DealItem(EASY_FAST, dealWinningItems.Count + 1));
        dealWinningItems.Add(new DealItem(MEDIUM_FAST, dealWinningItems.Count + 1));
        // Points back to the first item, so the schedule wraps.
        dealWinningItems.Add(new DealItem(DIFFICULT_FAST, 0));

        #endregion

        // A sheet that loads replaces the whole schedule. Each row is classification, then next
        // index; a row without a numeric second column (a header, an empty cell) is skipped.
        Action loadRandomSchedule = () =>
                        {
                            GoogleSheetsLoader.GoogleSheetValues googleSheetValues = GoogleSheetsLoader.GetValues(RANGE_R);
                            if(googleSheetValues == null || googleSheetValues.values == null) return;

                            // If every row is skipped, the schedule ends up empty and GetDeal
                            // returns empty strings.
                            dealRandomItems.Clear();
                            foreach(var value in googleSheetValues.values) if(value.Length > 1 && int.TryParse(value[1], out int nextIndex)) dealRandomItems.Add(new DealItem(value[0], nextIndex));
                        };
        Action loadWinningSchedule = () =>
                         {
                             GoogleSheetsLoader.GoogleSheetValues googleSheetValues = GoogleSheetsLoader.GetValues(RANGE_W);
                             if(googleSheetValues == null || googleSheetValues.values == null) return;

                             dealWinningItems.Clear();
                             foreach(var value in googleSheetValues.values) if(value.Length > 1 && int.TryParse(value[1], out int nextIndex)) dealWinningItems.Add(new DealItem(value[0], nextIndex));
                         };

        // Applied now with whatever the loader already holds, then again after each load
        // completes.
        loadRandomSchedule();
        loadWinningSchedule();
        GoogleSheetsLoader.onLoadDone += loadRandomSchedule;
        GoogleSheetsLoader.onLoadDone += loadWinningSchedule;

        dealRandomItemsIndex = DataStorage.GetInt(DEAL_ITEM_RANDOM_INDEX, 0);
        dealWinningItemsIndex = DataStorage.GetInt(DEAL_ITEM_WINNING_INDEX, 0);
    }

    public static string[] FromString(string text)
    {
        return text.Split(new[] {"\n"}, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// Boost and Antiboost return a random entry from their lists; Random.Range with int bounds
    /// excludes the upper bound, so any index from 0 to Length - 1 may come back. Only None goes on
    /// to the sequential path below.
    /// </summary>
    public static string GetWinningDeal()
    {
        switch(SingletonMonoBehaviour<EngagementConversionHelper>.instance.category)
        {
            case EngagementConversionHelper.Category.Antiboost:
                return antiboostDeals[Random.Range(0, antiboostDeals.Length)];
            case EngagementConversionHelper.Category.Boost:
                return boostDeals[Random.Range(0, boostDeals.Length)];
            case EngagementConversionHelper.Category.None:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        bool using3Draw = GameplayManager.cardsToDraw == 3;

        string indexKey = using3Draw ? DEAL_3DRAW_INDEX : DEAL_INDEX;
        string[] winning = using3Draw ? winningDeals3Draw : winningDeals;
        string[] dataBase = using3Draw ? database3Draw : database;

        // The stored value is the last position served, -1 at first, so the first call returns
        // winning[0]. Positions run through the bundled list and then into the database: with 5
        // bundled deals and 3 database lines, position 6 returns dataBase[1].
        int index = DataStorage.GetInt(indexKey, -1);
        index++;
        DataStorage.SetInt(indexKey, index);
        DataStorage.Save();
        if(index < winning.Length) return winning[index];
        int currentIndex = index - winning.Length;
        if(currentIndex < dataBase.Length) return dataBase[currentIndex];
        // Past both lists the increment is undone and saved, so each later call tries the same
        // position again and picks up lines that a later Update adds.
        index--;
        DataStorage.SetInt(indexKey, index);
        DataStorage.Save();
        return String.Empty;
    }

    /// <summary>
    /// Sends a WinningDeal analytics event only when the code is not FIRST_DEAL and is in neither
    /// winning list nor either database. The event carries PileDeck.deckcode and the draw count,
    /// not dealCode itself. No list changes, so the same code is reported on every call.
    /// </summary>
    public static void AddWinningDeal(string dealCode)
    {
        if(dealCode == FIRST_DEAL) return;
        int index = Array.IndexOf(winningDeals, dealCode);
        if(index != -1) return;
        index = Array.IndexOf(winningDeals3Draw, dealCode);
        if(index != -1) return;
        index = Array.IndexOf(database3Draw, dealCode);
        if(index != -1) return;
        index = Array.IndexOf(database, dealCode);
        if(index != -1) return;

        Analytics.SendEvent("WinningDeal",
                            new Dictionary<string, object>
                            {
                                {"deckcode", PileDeck.deckcode}
                              , {"cardsToDraw", GameplayManager.cardsToDraw.ToString()}
                            },
                            EnumPriority.High);
    }

    /// <summary>
    /// A pool of deal codes for one classification and draw mode, each served once in a shuffled
    /// order that stays the same across launches, with progress stored under "DealsContent" plus
    /// the classification.
    /// </summary>
    private class DealsContent
    {
        /// <summary>
        /// Shared by every pool; each constructor draws from it in turn, so a pool's shuffle also
        /// depends on the sizes of the pools built before it, and reordering or resizing them
        /// changes which deal a saved position points to.
        /// </summary>
        private static readonly System.Random random;
        private readonly string classification;
        private readonly string[] content;
        private int index;

        public DealsContent(string classification, string text)
        {
            this.classification = classification;
            content = FromString(text);
            // Shuffles using the shared seeded generator, which is stored, so the order is the same
            // every launch. Each slot swaps with a random slot at or after it.
            for(int i = 0; i < content.Length; i++)
            {
                int o = random.Next(i, content.Length);
                string a = content[i];
                string b = content[o];
                content[i] = b;
                content[o] = a;
            }

            // Loaded after the shuffle. The stored index is the last deal served, starting at -1.
            index = DataStorage.GetInt("DealsContent" + classification, -1);
        }

        /// <summary>
        /// Pre-increments, so stored progress points at the last deal served and the first call on
        /// a new pool returns entry 0. Past the end it returns empty without saving further
        /// progress.
        /// </summary>
        public string Get()
        {
            index++;
            if(index < content.Length)
            {
                DataStorage.SetInt("DealsContent" + classification, index);
                DataStorage.Save();
            }

            // The in-memory index keeps growing past the end, but storage keeps Length - 1, so
            // after a restart the pool is still exhausted.
            return index >= content.Length ? string.Empty : content[index];
        }

        /// <summary>
        /// The first launch draws a random seed and stores it under "DealsContent.random", so the
        /// pools keep their order while their saved positions persist.
        /// </summary>
        static DealsContent()
        {
            // The random default is computed on every launch but used only when no seed is stored
            // yet.
            int seed = DataStorage.GetInt("DealsContent.random", Random.Range(Int32.MinValue, Int32.MaxValue));
            DataStorage.SetInt("DealsContent.random", seed);
            random = new System.Random(seed);
        }
    }

    /// <summary>
    /// Reads the current schedule item, moves the saved position to its nextIndex, then takes the
    /// next deal from the pool for its classification and draw mode. With the default random
    /// schedule at position 27, the item is ds, the position becomes 22 and the call returns the
    /// next deal from d1ds or d3ds.
    /// </summary>
    public static string GetDeal(bool isWinning)
    {
        var dealItems = (isWinning ? dealWinningItems : dealRandomItems);
        int index = isWinning ? dealWinningItemsIndex : dealRandomItemsIndex;

        string s=string.Empty;

        // At or past the end of the schedule it returns empty without moving the position, so
        // later calls do the same until a schedule with more items is loaded.
        if(index >= dealItems.Count) return s;

        var item = dealItems[index];
        if(item==null) return s;

        // The position moves even when the pool turns out to be exhausted, so an empty pool still
        // uses up its schedule slot.
        if(isWinning)
        {
            dealWinningItemsIndex = item.nextIndex;
            DataStorage.SetInt(DEAL_ITEM_WINNING_INDEX, dealWinningItemsIndex);
            DataStorage.Save();
        }
        else
        {
            dealRandomItemsIndex = item.nextIndex;
            DataStorage.SetInt(DEAL_ITEM_RANDOM_INDEX, dealRandomItemsIndex);
            DataStorage.Save();
        }

        // A classification outside the six codes matches no case and yields an empty string;
        // string switch cases compare exactly, case included.
        if(GameplayManager.cardsToDraw == 3)
        {
            switch(item.classification)
            {
                case EASY_FAST:
                    s = d3ef.Get();
                    break;
                case EASY_SLOW:
                    s = d3es.Get();
                    break;
                case MEDIUM_FAST:
                    s = d3mf.Get();
                    break;
                case MEDIUM_SLOW:
                    s = d3ms.Get();
                    break;
                case DIFFICULT_FAST:
                    s = d3df.Get();
                    break;
                case DIFFICULT_SLOW:
                    s = d3ds.Get();
                    break;
            }
        }
        else
        {
            switch(item.classification)
            {
                case EASY_FAST:
                    s = d1ef.Get();
                    break;
                case EASY_SLOW:
                    s = d1es.Get();
                    break;
                case MEDIUM_FAST:
                    s = d1mf.Get();
                    break;
                case MEDIUM_SLOW:
                    s = d1ms.Get();
                    break;
                case DIFFICULT_FAST:
                    s = d1df.Get();
                    break;
                case DIFFICULT_SLOW:
                    s = d1ds.Get();
                    break;
            }
        }

        return s;
    }

    #region Deal Items

    private class DealItem
    {
        public readonly string classification;

        public readonly int nextIndex;

        public DealItem(string classification, int nextIndex)
        {
            this.classification = classification;
            this.nextIndex = nextIndex;
        }
    }

    private const string DEAL_ITEM_RANDOM_INDEX = "DealsContainer.dealRandomItemIndex";
    private const string DEAL_ITEM_WINNING_INDEX = "DealsContainer.dealWinningItemIndex";

    /// <summary>
    /// Classification codes; sheet column A must match them exactly for GetDeal to find a pool.
    /// </summary>
    private const string EASY_FAST = "ef";
    
    private const string EASY_SLOW = "es";
    
    private const string MEDIUM_SLOW = "ms";
    
    private const string MEDIUM_FAST = "mf";
    
    private const string DIFFICULT_FAST = "df";
    
    private const string DIFFICULT_SLOW = "ds";

    private static readonly string[] boostDeals;
    private static readonly string[] antiboostDeals;

    private static int dealRandomItemsIndex;
    private static int dealWinningItemsIndex;

    /// <summary>
    /// Created by field initializers, which run before the static constructor body, so the lists
    /// exist when it adds default items.
    /// </summary>
    private static readonly List<DealItem> dealRandomItems = new List<DealItem>();
    private static readonly List<DealItem> dealWinningItems = new List<DealItem>();

    #endregion
}
