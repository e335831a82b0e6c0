/// <summary>
/// Creates a notification due after a number of seconds under an index, and cancels one by index
/// and alert body.
/// </summary>
public interface INotifications {

	void Create(int seconds, string title, string message, int index);
	
	void Cancel(int index, string alertBody);
}
