/*
 * JSON model for the ad config that Antimony reads. Profiles hold actions; each action holds a
 * success signal, a fail signal and strategies, and each strategy walks through ordered steps. A
 * strategy keeps its step index and appearance count in DataStorage under keys built from its
 * hash. It advances a step when the current step's completion condition holds, and it shows when
 * the current step's show condition holds. Conditions are C# expression strings, evaluated after
 * placeholders are replaced.
 */
using System;
using GameDevWare.Dynamic.Expressions.CSharp;
using Newtonsoft.Json;

namespace GaltaNo.Config
{
	public class Config
	{
		[JsonProperty] public Profile[] profiles;
		/// <summary>
		/// When the JSON has no version, the field keeps the UTC time at which the object was
		/// created, so two such configs compare as different versions in SetConfig.
		/// </summary>
		[JsonProperty] public string version = DateTime.UtcNow.ToString();
		[JsonProperty] public ConfigInfo info;
	}

	public class ConfigInfo
	{
		[JsonProperty] public string[] signals;
		[JsonProperty] public string[] conditions;
	}
	
	public class Profile
	{
		[JsonProperty("profile_name")] public string name;
		[JsonProperty("actions")] public Action[] actions;
	}

	public class Action
	{
		[JsonProperty("signal_success")] public string signalSuccess;
		[JsonProperty("signal_fail")] public string signalFail;
		[JsonProperty("strategies")] public Strategy[] strategies;
	}

	public class Strategy
	{
		[JsonProperty("entarnce_signal")] public string entranceSignal;
		[JsonProperty("steps")] public Step[] steps;
		[JsonProperty("is_resettable")] public bool isResettable;
		
		/// <summary>
		/// Set by Antimony.SetProfile and formatted into the middle of each storage key: hash "abc"
		/// gives "RemoteAdConfigabc_currrentContainer".
		/// </summary>
		public string hash { private get; set; }
		
		public const string CUR_NUMBER_APPEARANCE = "RemoteAdConfig{0}_currrentNumberOfAppearance";
		public const string CUR_CONTAINER = "RemoteAdConfig{0}_currrentContainer";

		/// <summary>
		/// Appearances counted since the current step began. Each write also starts a save.
		/// </summary>
		private int currentNumberOfAppearance
		{
			get
			{
				return DataStorage.GetInt(string.Format(CUR_NUMBER_APPEARANCE, hash), 0);
			}
			set
			{
				DataStorage.SetInt(string.Format(CUR_NUMBER_APPEARANCE, hash), value);
				DataStorage.Save();
			}
		}

		/// <summary>
		/// Index of the current step. It equals steps.Length once the last step has been completed.
		/// </summary>
		private int currentContainer
		{
			get
			{
				return DataStorage.GetInt(string.Format(CUR_CONTAINER, hash), 0);
			}
			set
			{
				DataStorage.SetInt(string.Format(CUR_CONTAINER, hash), value);
				DataStorage.Save();
			}
		}

		/// <summary>
		/// Removes both counters, which puts the strategy back at step 0 with no appearances. The
		/// file changes only on a later Save.
		/// </summary>
		public void Reset()
		{
			DataStorage.DeleteKey(string.Format(CUR_NUMBER_APPEARANCE, hash));
			DataStorage.DeleteKey(string.Format(CUR_CONTAINER, hash));
		}

		public void IncrementAppearance()
		{
			if (this.steps == null)
			{
				return;
			}

			// Past the last step, nothing is counted.
			if (this.currentContainer > this.steps.Length - 1)
			{
				return;
			}

			var container = steps[this.currentContainer];

			this.currentNumberOfAppearance++;

			if (container.showConditions == null)
			{
				return;
			}

			// Restarts the session timer, so that {repeatingtimeinsession} measures time since
			// this appearance.
			if (container.showConditions.Contains("{repeatingtimeinsession}") ||
			    (container.completionConditions != null && container.completionConditions.Contains("{repeatingtimeinsession}")))
			{
				Antimony.ResetRepeatingSessionTimer();
			}
		}

		/// <summary>
		/// Checks the current step's completion condition first. If it holds, the strategy moves to
		/// the next step, zeroes the count and answers with that step's show condition; otherwise
		/// it answers with the current step's show condition. Example: at step A with completion
		/// "{#ofappearances} &gt;= 3" and 3 appearances, it moves to B and evaluates B's show
		/// condition with 0 appearances.
		/// </summary>
		public bool CanAppear()
		{
			if (this.steps == null)
			{
				return false;
			}

			if (this.currentContainer > this.steps.Length - 1)
			{
				return false;
			}

			Step step = steps[this.currentContainer];

			if (!this.CheckConditions(step, false))
			{
				return this.CheckConditions(step, true);
			}

			this.currentContainer++;

			// Completing the last step leaves the index at steps.Length, so every later call
			// returns false until Reset.
			if (this.currentContainer > this.steps.Length - 1)
			{
				return false;
			}

			this.currentNumberOfAppearance = 0;

			step = steps[this.currentContainer];

			return this.CheckConditions(step, true);
		}

		private bool CheckConditions(Step container, bool checkForShow)
		{
			var condition = checkForShow ? container.showConditions : container.completionConditions;

			// A missing or empty condition counts as false: it neither shows the ad nor completes
			// the step.
			if (string.IsNullOrEmpty(condition))
			{
				return false;
			}

			// Example: "{#ofappearances} < 3" with 2 appearances becomes "2 < 3", which evaluates
			// to true.
			condition = Antimony.FillConditionsString(condition);
			condition = condition.Replace("{#ofappearances}", this.currentNumberOfAppearance.ToString());

			return CSharpExpression.Evaluate<bool>(condition);
		}
	}
	
	[Serializable]
	public class Step
	{
		[JsonProperty] public string showConditions;
		[JsonProperty] public string completionConditions;
	}
}
