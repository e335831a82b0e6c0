using System;

/// <summary>
/// Show, whose callback is optional, and Hide, both with completion callbacks, plus an inProgress
/// flag.
/// </summary>
public interface IPresenter
{
	bool inProgress { get; }
	void Show(Action onShown = null);
	void Hide(Action onHidden);
}
