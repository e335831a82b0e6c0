using System;
using System.Reflection;
using GaltaNo.Ads;
using GaltaNo.Sound;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Solitaire.Tests
{
    /// <summary>The MoPub ad providers, with the SDK's events raised as its native side raises them, and the sound sources (in-process).</summary>
    [Collection("InProcess")]
    public class ProviderTests
    {
        private string log = "";

        private static void Raise(string mopubEvent, params object[] args) =>
            ((Delegate)typeof(MoPubManager).GetField(mopubEvent, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).DynamicInvoke(args);

        private void Show(IInterstitial ad) => ad.Show(null, null, () => log += "completed ", () => log += "failed ");

        private void Show(IRewardedVideo ad) => ad.Show(null, null, () => log += "completed ", () => log += "failed ");

        [Fact]
        public void MopubInterstitialCompletesWhenClosedNotWhenClickedAndKeepsItsAdWhenAnotherUnitLoads()
        {
            var ad = new InterstitialMopub("I1");
            EngineHost.Run(2);
            Raise("OnInterstitialLoadedEvent", "I2");
            Assert.True(ad.isAvailable);
            Show(ad);
            Raise("OnInterstitialClickedEvent", "I1");
            Assert.Equal("", log);
            EngineHost.Run(0.1f);
            Assert.Equal("completed ", log);
        }

        [Fact]
        public void MopubRewardedVideoFailsOnceAndRewardsOnlyAWatchedVideo()
        {
            var video = new RewardedVideoMopub("R1");
            // Nothing loaded: the show fails at once, and its request failing later tells nothing more.
            Show(video);
            Raise("OnRewardedVideoFailedEvent", "R1", "no fill");
            Assert.Equal("failed ", log);
            EngineHost.Run(2);
            Raise("OnRewardedVideoLoadedEvent", "R2");
            Assert.True(video.isAvailable);
            // A video that fails to play gives no reward (the stand-in's reward and close come after).
            log = "";
            Show(video);
            Raise("OnRewardedVideoFailedToPlayEvent", "R1", "error");
            EngineHost.Run(0.1f);
            Assert.Equal("failed ", log);
        }

        [Fact]
        public void SoundSourcesOnTheMainCameraOutliveItsScene()
        {
            EngineHost.RegisterScene("CameraScene", () => new GameObject("Main Camera", typeof(Camera)));
            SceneManager.LoadScene("CameraScene", LoadSceneMode.Additive);
            SoundManager.volumeSounds = 1;
            SceneManager.UnloadSceneAsync("CameraScene");
            Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<AudioSource>().Length);
        }
    }
}
