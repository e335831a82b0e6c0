/*
 * Game rules that keep all standard behaviour from the base class and change only the reported
 * scoring type, to "No".
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class GameplayRulesNone : GameplayRulesStandard
    {
        private const string SCORE_TYPE_NO = "No";

        /// <summary>
        /// Passes both dependencies straight to the standard rules and adds no state of its own.
        /// </summary>
        public GameplayRulesNone(GameplayManager gameplayManager, GameplayValues gameplayValues)
            : base(gameplayManager, gameplayValues)
        {

        }

        public override string scoringType
        {
            get { return SCORE_TYPE_NO; }
        }
    }
}
