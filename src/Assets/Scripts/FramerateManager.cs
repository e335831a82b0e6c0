using GaltaNo;
using UnityEngine;

namespace Assets.Scripts
{
	/// <summary>
	/// Runs the app at 60 fps while cards move on their own (dealing, auto-complete) and at 30 fps
	/// otherwise. Default takes effect from the next frame, after any delay added by then has run
	/// out, so SetMode(Default) followed by AddDelay(10) keeps 60 fps for ten more seconds.
	/// </summary>
	public class FramerateManager : SingletonMonoBehaviour<FramerateManager>
	{
		public enum Mode
		{
			Default,
			Max
		}

		private const int FRAMERATE_DEFAULT = 30;
		private const int FRAMERATE_MAX = 60;

		private Mode mode = Mode.Default;

		private float delay;

		public void SetMode(Mode mode)
		{
			this.mode = mode;
			if (mode == Mode.Max)
			{
				// The delay counts from the next switch back to Default.
				delay = 0;
				Application.targetFrameRate = FRAMERATE_MAX;
			}
		}

		public void AddDelay(int seconds)
		{
			delay += seconds;
		}

		private void Update()
		{
			if (mode == Mode.Max)
				return;

			if (delay > 0)
			{
				delay -= Time.deltaTime;
				return;
			}

			if (Application.targetFrameRate != FRAMERATE_DEFAULT)
				Application.targetFrameRate = FRAMERATE_DEFAULT;
		}
	}
}
