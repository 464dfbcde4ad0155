// Stand-in for Ultimate Mobile's UM_NotificationController: local notifications are not shown; the scheduled ones are kept.
using System.Collections.Generic;

public class UM_NotificationController {
	public static readonly UM_NotificationController instance = new UM_NotificationController();
	/// <summary>What was scheduled and not cancelled: "title|message|seconds".</summary>
	public readonly List<string> scheduled = new List<string>();

	public void ScheduleLocalNotification (string title, string message, int seconds) { scheduled.Add(title + "|" + message + "|" + seconds); }
	public void CancelAllLocalNotifications () { scheduled.Clear(); }
}
