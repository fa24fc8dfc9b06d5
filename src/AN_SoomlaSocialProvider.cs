/// <summary>
/// Social providers with explicit values starting at 1, so 0 is not a named member.
/// </summary>
public enum AN_SoomlaSocialProvider {
	FACEBOOK = 1,
	TWITTER = 2,
	GOOGLE = 3,
	INSTAGRAM = 4
}
