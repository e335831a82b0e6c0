/*
 * Keeps the player's haptic and scoring settings. Haptics count as on only while IOSHapticEnabled
 * is set and the stored flag is 1, and the setter stores and saves at once. Scoring flags load in
 * Awake, defaulting to ScoringEnabled alone. The toggles change them only in memory, and Save
 * persists them.
 */
using GaltaNo;
using JsonFx.Json;
using UnityEngine;

namespace Assets.Scripts
{
    public class PlayerProfile : SingletonMonoBehaviour<PlayerProfile>
    {
        private const string KEY_SCORING_TYPE = "PlayerProfile.ScoringType";
        private const string KEY_HAPTIC = "PlayerProfile.HapticEnabled";
        /// <summary>
        /// Both conditions must hold: a stored 1 still reads false while IOSHapticEnabled is false.
        /// </summary>
        public bool HapticEnabled
        {
            get { return IOSHapticEnabled && GetIntFromPrefs(KEY_HAPTIC, 0) == 1; }
            set { SaveIntToPrefs(KEY_HAPTIC, value ? 1 : 0); }
        }

        public bool IOSHapticEnabled { get; set; }

        private readonly Volatile<ScoringFlags> scoringFlags = new Volatile<ScoringFlags>();

        public Actual<ScoringFlags> actualScoring
        {
            get { return scoringFlags.actual; }
        }

        public ScoringFlags currentScoringFlags
        {
            get { return scoringFlags.Value; }
        }

        private void Awake()
        {
            scoringFlags.Value = (ScoringFlags) GetIntFromPrefs(KEY_SCORING_TYPE, (int) ScoringFlags.ScoringEnabled);
        }

        public void ToggleScoring(bool isOn)
        {
            SetFlags(isOn, ScoringFlags.ScoringEnabled);
        }

        public void ToggleRegularScoring(bool isOn)
        {
            // Regular scoring is the absence of the Vegas flag, so turning it on clears IsVegas.
            ToggleVegasScoring(!isOn);
        }

        public void ToggleVegasScoring(bool isOn)
        {
            SetFlags(isOn, ScoringFlags.IsVegas);
        }

        public void ToggleVegasCumulativeScoring(bool isOn)
        {
            SetFlags(isOn, ScoringFlags.IsVegasCumulative);
        }

        public void Save()
        {
            SaveIntToPrefs(KEY_SCORING_TYPE, (int) scoringFlags.Value);
        }

        private int GetIntFromPrefs(string key, int defaultValue)
        {
            return DataStorage.GetInt(key, defaultValue);
        }

        private void SaveIntToPrefs(string key, int value)
        {
            DataStorage.SetInt(key, value);
            DataStorage.Save();
        }

        /// <summary>
        /// Sets or clears one bit and leaves the others: clearing IsVegas from ScoringEnabled |
        /// IsVegas leaves ScoringEnabled.
        /// </summary>
        private void SetFlags(bool value, ScoringFlags flag)
        {
            ScoringFlags oldFlags = scoringFlags.Value;
            if(value)
                oldFlags |= flag;
            else
                oldFlags = (ScoringFlags)((int)oldFlags & ~(int)flag);
            scoringFlags.Value = oldFlags;
        }
    }

}
