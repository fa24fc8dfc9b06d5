/// <summary>
/// Push notification backends; members take the default ordinals 0 to 2.
/// </summary>
public enum AN_PushNotificationService {
	Google,
	OneSignal,
	Parse
}
