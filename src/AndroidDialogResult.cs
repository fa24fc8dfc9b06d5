/// <summary>
/// Dialog outcomes; the rating answers RATED, REMIND and DECLINED sit beside YES, NO and CLOSED.
/// </summary>
public enum AndroidDialogResult {
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED
}
