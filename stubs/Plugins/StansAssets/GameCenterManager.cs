// Stand-in for Stan's Assets' GameCenterManager (iOS Game Center): keeps the scores reported.
using System.Collections.Generic;

public static class GameCenterManager {
	public static List<(long score, string leaderboardId)> reportedScores = new List<(long, string)>();

	public static void ReportScore(long score, string leaderboardId) { reportedScores.Add((score, leaderboardId)); }
}
