/// <summary>
/// App request state: Pending is 0 and Deleted is 1.
/// </summary>
public enum FB_AppRequestState {
	Pending,
	Deleted
}
