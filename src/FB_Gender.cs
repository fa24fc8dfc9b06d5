/// <summary>
/// Gender values start at 1, so a zero value matches no member.
/// </summary>
public enum FB_Gender {
	Male = 1,
	Female = 2
}
