// Stand-in for Stan's Assets' AndroidNotificationManager: keeps the local notifications it is asked to schedule.
using System.Collections.Generic;

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager> {
	public List<(string title, string message, int delaySeconds)> scheduled = new List<(string, string, int)>();

	public void ScheduleLocalNotification(string title, string message, int delaySeconds) {
		scheduled.Add((title, message, delaySeconds));
	}
}
