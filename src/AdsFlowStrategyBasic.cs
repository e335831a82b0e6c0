/*
 * For each ad moment, runs exactly one of the show and skip callbacks, judged against a config
 * that starts as the defaults.
 */
using System;

/// <summary>
/// Interstitials wait interstitialCooldown; the continue video needs the average score.
/// </summary>
public partial class AdsFlowStrategyBasic : IAdsFlowStrategy
{
	private readonly AdsStrategyConfig config = AdsFlowConfig.DefaultStrategyConfig;

	public void FlowPreroll(Action onShow, Action onSkip)
	{
		(config.prerollEnabled ? onShow : onSkip).InvokeSafe();
	}

	public void FlowInterstitial(Action onShow, Action onSkip)
	{
		(config.interstitialEnabled && Ads.fullscreenAdsTimer >= config.interstitialCooldown ? onShow : onSkip).InvokeSafe();
	}

	public void FlowBooster(Action onShow, Action onSkip)
	{
		(config.continueVideoEnabled ? onShow : onSkip).InvokeSafe();
	}

	/// <summary>
	/// boosterScore is ignored here; only score is compared, so with the default averageScoreToShow
	/// of 0 a score of 0 or more shows the video.
	/// </summary>
	public void FlowContinue(Action onShow, Action onSkip, float score, float boosterScore)
	{
		(config.continueVideoEnabled && score >= config.averageScoreToShow ? onShow : onSkip).InvokeSafe();
	}

	public override string ToString()
	{
		return "Basic";
	}
}
