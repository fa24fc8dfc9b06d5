/// <summary>
/// Permission status: Granted is 0 and Declined is 1.
/// </summary>
public enum FB_PermissionStatus {
	Granted,
	Declined
}
