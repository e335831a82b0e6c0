/*
 * Assigns the player a persisted Boost, Antiboost or None category, either from a sheet of
 * per-tracker chances or from dispatcher signals. Awake restores the saved category and subscribes
 * to the signals. Until a roll has been stored, it also parses the sheet now and on every later
 * load. ParseConfig builds the booster table and then reads category. That getter matches the
 * normalized tracker and site ids against the table, rolls once, and stores the outcome so later
 * reads skip the roll.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

public class EngagementConversionHelper : GaltaNo.SingletonMonoBehaviour<EngagementConversionHelper>
{
	/// <summary>
	/// ParseConfig reads the first five cells of each row in this range as tracker id, site id,
	/// boost percent, antiboost percent and profile.
	/// </summary>
	public const string RANGE = "BOOST_1.0.0!B2:Z1000";

	[Serializable]
	private class Config
	{
		[JsonProperty("boosters")]
		public ConfigBooster[] boosters;
	}

	[Serializable]
	private class ConfigBooster
	{
		[JsonProperty("trackerId")]
		public string trackerId;
		[JsonProperty("siteId")]
		public string siteId;
		[JsonProperty("boostChance")]
		public float boostChance;
		[JsonProperty("antiboostChance")]
		public float antiboostChance;
		[JsonProperty("appProfile")]
		public string appProfile;
	}

	public enum Category
	{
		None,
		Boost,
		Antiboost,
	}

	private const string KEY = "EngagementConversionHelper.key";
	private const string BOOSTED = "EngagementConversionHelper.boosted";

	private Config config;

	private const string KEY_CATEGORY = "EngagementConversionHelper.category";
	private Category m_Category;

	private readonly System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex("[^a-zA-Z0-9]");
	private readonly System.Text.RegularExpressions.Regex rgxNumber = new System.Text.RegularExpressions.Regex("[^0-9.]");

	/// <summary>
	/// Returns None until the getter has matched a booster and stored its outcome.
	/// </summary>
	public string categoryForAnalytics { get { return DataStorage.GetString(BOOSTED, Category.None.ToString()); } }

	public Category category
	{
		get
		{
			// Any of these three won-game flags set to 1 forces None without reading or writing
			// any category state.
			if(DataStorage.GetInt("Engagement.GamesWon", 0) == 1)
				return Category.None;
			if(DataStorage.GetInt("Engagement.GamesWon2", 0) == 1)
				return Category.None;
			if(DataStorage.GetInt("Engagement.GamesWon3", 0) == 1)
				return Category.None;
			// do now overlap saved category or default category
			if(DataStorage.HasKey(BOOSTED) || config != null && config.boosters == null)
				return m_Category;

			// get save category
			try
			{
				// Strips every non-alphanumeric character and lower-cases the id, as ParseConfig
				// does for sheet ids, so "Tracker-1" matches "tracker1".
				string trackerId = string.IsNullOrEmpty(
					GaltaNo.ApplicationValues.trackerId) ? string.Empty :
					rgx.Replace(GaltaNo.ApplicationValues.trackerId, string.Empty).ToLower();

				Debug.Log(trackerId);

				if(string.IsNullOrEmpty(trackerId))
					return m_Category;

				ConfigBooster booster = null;

				string siteId = string.IsNullOrEmpty(
					GaltaNo.ApplicationValues.siteId) ? string.Empty :
					rgx.Replace(GaltaNo.ApplicationValues.siteId, string.Empty).ToLower();

				// A "default" site row is kept as a fallback only while nothing is chosen, and an
				// exact site row ends the search. For example, rows (t1, default) then (t1, abc)
				// with siteId abc pick the second.
				foreach(var iter in config.boosters)
				{
					if(iter.trackerId != trackerId)
						continue;

					if(booster == null && iter.siteId == "default")
					{
						booster = iter;
						continue;
					}

					if(iter.siteId != siteId)
						continue;

					booster = iter;
					break;
				}

				if(booster != null)
				{
					// One roll splits into bands. With boost 0.25 and antiboost 0.125, a roll of
					// 0.1 gives Boost, 0.3 gives Antiboost, and 0.5 leaves the category as it was.
					float chance = UnityEngine.Random.value;

					if(chance < booster.boostChance)
						m_Category = Category.Boost;
					else if(chance < booster.boostChance + booster.antiboostChance)
						m_Category = Category.Antiboost;

					if(!string.IsNullOrEmpty(booster.appProfile))
						Dispatcher.SendSignal("SET_PROFILE?profile=" + booster.appProfile);

					// Once BOOSTED is stored, later reads return m_Category directly and Awake
					// stops reparsing on later launches.
					DataStorage.SetString(BOOSTED, m_Category.ToString());
					DataStorage.Save();
				}
			}
			catch(Exception)
			{
				// This is also reached when no table has been parsed yet, because iterating a null
				// config throws; the current category is still saved below.
				config = null;
			}

			// Runs even when no booster matched, so the value Awake restores tracks the current
			// category.
			DataStorage.SetInt(KEY_CATEGORY, (int)m_Category);
			DataStorage.Save();

			return m_Category;
		}
	}

	private void Awake()
	{
		// Expects "BOOST_CHANCE?boost=N&antiboost=M" with whole-number percents; a missing key
		// counts as 0, and int.Parse throws on values like 12.5.
		Dispatcher.Subscribe("BOOST_CHANCE", (signal) => {
			string[] arrayWithValues = signal.Split(new[] { '?' }, StringSplitOptions.RemoveEmptyEntries);

			if(arrayWithValues.Length != 2)
				return;

			string[] values = arrayWithValues[1].Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);

			int boostChance = 0; int antiboostChance = 0;
			foreach(var iter in values)
			{
				string[] pair = iter.Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries);

				if(pair.Length != 2)
					continue;

				switch(pair[0])
				{
				case "boost":
					boostChance = int.Parse(pair[1]);
					break;
				case "antiboost":
					antiboostChance = int.Parse(pair[1]);
					break;
				}
			}

			float value = UnityEngine.Random.value * 100;

			// Chances here are whole percentages, so the roll is scaled to 0 to 100.
			if(value < boostChance)
				m_Category = Category.Boost;
			else if(value < boostChance + antiboostChance)
				m_Category = Category.Antiboost;
		});

		// These change m_Category in memory only; it reaches KEY_CATEGORY only when the getter
		// later runs past its early returns.
		Dispatcher.Subscribe("BOOST_ACTION", (signal) => { m_Category = Category.Boost; });
		Dispatcher.Subscribe("ANTIBOOST_ACTION", (signal) => { m_Category = Category.Antiboost; });
		// Reading category here can run the match, roll and save once attribution data exists.
		Dispatcher.Subscribe("ATTRIBUITION_RECEIVED", (signal) => { Debug.Log("EngagementConversionHelper: " + category); });

		DontDestroyOnLoad(gameObject);

		// Restores the last saved category; with nothing stored, 0 maps to None.
		m_Category = (Category)DataStorage.GetInt(KEY_CATEGORY, 0);

		// check is boost chance is already defined
		if(DataStorage.HasKey(BOOSTED))
			return;

		// Parses any data already loaded, and the handler below re-parses after each load; this
		// class never removes it.
		ParseConfig();

		GoogleSheetsLoader.onLoadDone += ParseConfig;
	}

	private void ParseConfig()
	{
		GoogleSheetsLoader.GoogleSheetValues values = GoogleSheetsLoader.GetValues(RANGE);

		if(values == null || values.values == null)
			return;

		config = new Config() { boosters = new ConfigBooster[values.values.Length] };

		for(int i = 0; i < values.values.Length; i++)
		{
			string[] row = values.values[i];

			// A single short row discards the whole table, and boosters being null makes the
			// getter return the saved category without rolling.
			if(row.Length < 5)
			{
				Debug.Log("Wrong Lenght: " + row.Length);
				config.boosters = null;
				return;
			}

			string trackerId = rgx.Replace(row[0], string.Empty).ToLower();
			string siteId = rgx.Replace(row[1], string.Empty).ToLower();
			// Sheet values are percentages; 25 becomes 0.25 and 12.5 becomes 0.125.
			float boostChance = float.Parse(rgxNumber.Replace(row[2], string.Empty), System.Globalization.CultureInfo.InvariantCulture) * 0.01f;
			float antiboostChance = float.Parse(rgxNumber.Replace(row[3], string.Empty), System.Globalization.CultureInfo.InvariantCulture) * 0.01f;
			string appProfile = row[4];
			config.boosters[i] = new ConfigBooster() { trackerId = trackerId, siteId = siteId, boostChance = boostChance, antiboostChance = antiboostChance, appProfile = appProfile };
		}

		DataStorage.SetString(KEY, JsonConvert.SerializeObject(config));
		DataStorage.Save();

		// Reading category runs the match and roll as soon as the table exists.
		Debug.Log(category);
	}
}
