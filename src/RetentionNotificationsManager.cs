using GaltaNo.Localization;
using Newtonsoft.Json;

/// <summary>
/// Schedules the retention notifications while the app is in the background and cancels them
/// when it comes back. Each config row is [delay in seconds, message locale key]; the row index
/// identifies the notification.
/// </summary>
public static class RetentionNotificationsManager
{
	private static readonly INotifications notifications = new NotificationsAndroid();
	private static string[][] rows = new string[0][];

	public static void SetDefaultConfig(GoogleSheetsLoader.GoogleSheetValues config)
	{
		if (config != null && config.values != null)
			rows = config.values;
	}

	/// <summary>
	/// A missing sheet (null) keeps the current rows.
	/// </summary>
	public static void ApplyConfig(GoogleSheetsLoader.GoogleSheetValues config)
	{
		if (config == null || config.values == null)
			return;

		rows = config.values;
		ProfileStorage.notificationsConfig = JsonConvert.SerializeObject(rows);
	}

	public static void OnApplicationPause(bool paused)
	{
		for (int i = 0; i < rows.Length; i++)
		{
			if (paused)
				notifications.Create(int.Parse(rows[i][0]), Localizer.Get("NOTIFICATION_TITLE"), Localizer.Get(rows[i][1]), i);
			else
				notifications.Cancel(i, Localizer.Get(rows[i][1]));
		}
	}
}
