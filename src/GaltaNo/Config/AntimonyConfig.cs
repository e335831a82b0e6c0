using System;
using GameDevWare.Dynamic.Expressions.CSharp;
using Newtonsoft.Json;

namespace GaltaNo.Config
{
	public class Config
	{
		[JsonProperty] public Profile[] profiles;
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
		[JsonProperty("signal_success")] public string signalSucces;
		[JsonProperty("signal_fail")] public string signalFail;
		[JsonProperty("strategies")] public Strategy[] strategies;
	}

	public class Strategy
	{
		[JsonProperty("entarnce_signal")] public string entanceSignal;
		[JsonProperty("steps")] public Step[] steps;
		[JsonProperty("is_resettable")] public bool isResettable;
		
		public string hash { private get; set; }
		
		public const string CUR_NUMBER_APPEARANCE = "RemoteAdConfig{0}_currrentNumberOfAppearance";
		public const string CUR_CONTAINER = "RemoteAdConfig{0}_currrentContainer";

		private int currrentNumberOfAppearance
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

		private int currrentContainer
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

			if (this.currrentContainer > this.steps.Length - 1)
			{
				return;
			}

			var container = steps[this.currrentContainer];

			this.currrentNumberOfAppearance++;

			if (container.showConditions == null)
			{
				return;
			}

			if (container.showConditions.Contains("{repeatingtimeinsession}") ||
			    (container.completionConditions != null && container.completionConditions.Contains("{repeatingtimeinsession}")))
			{
				Antimony.ResetRepeatingSessionTimer();
			}
		}

		public bool CanAppear()
		{
			if (this.steps == null)
			{
				return false;
			}

			if (this.currrentContainer > this.steps.Length - 1)
			{
				return false;
			}

			Step step = steps[this.currrentContainer];

			if (!this.CheckСonditions(step, false))
			{
				return this.CheckСonditions(step, true);
			}

			this.currrentContainer++;

			if (this.currrentContainer > this.steps.Length - 1)
			{
				return false;
			}

			this.currrentNumberOfAppearance = 0;

			step = steps[this.currrentContainer];

			return this.CheckСonditions(step, true);
		}

		private bool CheckСonditions(Step container, bool checkForShow)
		{
			var condition = checkForShow ? container.showConditions : container.completionConditions;

			if (string.IsNullOrEmpty(condition))
			{
				return false;
			}

			condition = Antimony.FillConditionsString(condition);
			condition = condition.Replace("{#ofappearances}", this.currrentNumberOfAppearance.ToString());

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
