// the account a player is known by on the level server (sent as its number)
public enum UserConnectionType {
	GAME_CENTER,
	GOOGLE_PLAY,
	TIZEN,
	FACEBOOK
}
