/// <summary>
/// Two-valued answer; Yes is declared first, so it maps to 0 and No to 1.
/// </summary>
public enum AN_Bool {
	Yes,
	No
}
