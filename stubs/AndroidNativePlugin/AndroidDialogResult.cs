// Stand-in for the Android Native Plugin's dialog answers (AndroidDialogResult): a stand-in with the answers the game reads.
public enum AndroidDialogResult {
	POSITIVE,
	NEGATIVE,
	NEUTRAL
}
