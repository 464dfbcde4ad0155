// Stand-in for Ultimate Mobile's UM_NotificationController: local notifications are kept in a list, not shown.
using System.Collections.Generic;

public class UM_NotificationController {
	public static readonly UM_NotificationController instance = new UM_NotificationController();
	public List<(string title, string message, int seconds)> scheduled = new List<(string title, string message, int seconds)>();

	public int ScheduleLocalNotification (string title, string message, int seconds) {
		scheduled.Add((title, message, seconds));
		return scheduled.Count;
	}

	public void CancelAllLocalNotifications () {
		scheduled.Clear();
	}
}
