using UnityEngine;

/// <summary>
/// Local notifications through the game's Java helper, which posts them with the Android alarm
/// manager under the given index.
/// </summary>
public class NotificationsAndroid : INotifications
{
	private const string JAVA_CLASS = "com.galtano.notifications.Notifications";

	public void Create(int seconds, string title, string message, int index)
	{
		using (var notifications = new AndroidJavaClass(JAVA_CLASS))
			notifications.CallStatic("scheduleNotification", index, seconds, title, message);
	}

	public void Cancel(int index, string alertBody)
	{
		using (var notifications = new AndroidJavaClass(JAVA_CLASS))
			notifications.CallStatic("cancelNotification", index);
	}
}
