/*
 * Each ad flow takes onShow and onSkip callbacks, and the continue flow also receives two scores.
 */
using System;

public interface IAdsFlowStrategy
{
	void FlowPreroll(Action onShow, Action onSkip);
	void FlowInterstitial(Action onShow, Action onSkip);
	void FlowBooster(Action onShow, Action onSkip);
	void FlowContinue(Action onShow, Action onSkip, float score, float boosterScore);
}
