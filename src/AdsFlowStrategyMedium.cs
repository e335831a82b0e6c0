/*
 * Runs exactly one of the show and skip callbacks per ad moment, comparing against a config built
 * from the defaults.
 */
using System;

/// <summary>
/// Interstitials wait interstitialCooldown2_7; the continue video needs the minimum score.
/// </summary>
public partial class AdsFlowStrategyMedium : IAdsFlowStrategy
{
	private readonly AdsStrategyConfig config = AdsFlowConfig.DefaultStrategyConfig;

	public void FlowPreroll(Action onShow, Action onSkip)
	{
		(config.prerollEnabled ? onShow : onSkip).InvokeSafe();
	}

	public void FlowInterstitial(Action onShow, Action onSkip)
	{
		(config.interstitialEnabled && Ads.fullscreenAdsTimer >= config.interstitialCooldown2_7 ? onShow : onSkip).InvokeSafe();
	}

	public void FlowBooster(Action onShow, Action onSkip)
	{
		(config.continueVideoEnabled ? onShow : onSkip).InvokeSafe();
	}

	/// <summary>
	/// boosterScore plays no part; with the default minScoreToShow of 0, any score of at least 0
	/// shows, and a negative one skips.
	/// </summary>
	public void FlowContinue(Action onShow, Action onSkip, float score, float boosterScore)
	{
		(config.continueVideoEnabled && score >= config.minScoreToShow ? onShow : onSkip).InvokeSafe();
	}

	public override string ToString()
	{
		return "Medium";
	}
}
