/*
 * Chooses between the show and skip callback for each ad moment, running exactly one of them per
 * call, from a config that starts as the defaults.
 */
using System;

/// <summary>
/// Interstitials wait interstitialCooldown8; the booster's score counts for the continue video.
/// </summary>
public partial class AdsFlowStrategyAggressive : IAdsFlowStrategy
{
	private readonly AdsStrategyConfig config = AdsFlowConfig.DefaultStrategyConfig;

	public void FlowPreroll(Action onShow, Action onSkip)
	{
		(config.prerollEnabled ? onShow : onSkip).InvokeSafe();
	}

	public void FlowInterstitial(Action onShow, Action onSkip)
	{
		(config.interstitialEnabled && Ads.fullscreenAdsTimer >= config.interstitialCooldown8 ? onShow : onSkip).InvokeSafe();
	}

	public void FlowBooster(Action onShow, Action onSkip)
	{
		(config.continueVideoEnabled ? onShow : onSkip).InvokeSafe();
	}

	/// <summary>
	/// With the default config minScoreToShow is 0, so any sum of score and boosterScore that is at
	/// least 0 shows the video, e.g. 12 + 3.
	/// </summary>
	public void FlowContinue(Action onShow, Action onSkip, float score, float boosterScore)
	{
		(config.continueVideoEnabled && score + boosterScore >= config.minScoreToShow ? onShow : onSkip).InvokeSafe();
	}

	public override string ToString()
	{
		return "Aggressive";
	}
}
