// Developer switches; both off in a release.
public static class DevelopModeManager
{
	public static bool UseSkipDevelopMode = false;
	public static bool UnlockVideoLimit = false;
}
