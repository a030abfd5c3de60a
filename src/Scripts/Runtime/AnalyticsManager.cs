/*
 * Sends gameplay milestones to Unity Analytics as custom events, one static method per milestone.
 * Each method builds a new string-keyed parameter dictionary and passes it, with a fixed event
 * name, to Analytics.CustomEvent. No state is kept between calls, so the methods can be called in
 * any order. Level events name the level by the Scenes enum member's name. List arguments are
 * flattened into single strings, so each parameter is a simple value.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Analytics;

public static class AnalyticsManager {

	public static void OnApplicationLaunched() {
		var eventData = new Dictionary<string, object>();

		Analytics.CustomEvent("APPLICATION_LAUNCHED", eventData);
	}

	public static void OnNewGameStarted(int playthroughCount) {
		var eventData = new Dictionary<string, object> {
			{"playthrough_count", playthroughCount}
		};

		Analytics.CustomEvent("GAME_STARTED", eventData);
	}

	/// <summary>
	/// Both dates are converted to UTC before ToBinary, so the stored long is independent of the
	/// device's time zone and can be restored with DateTime.FromBinary.
	/// </summary>
	public static void OnGameFinished (int playthroughCount, int sessionsThisPlaythrough, int totalSessions, float playtimeThisPlaythrough, float totalPlaytime, System.DateTime playthroughStartDate, System.DateTime playthroughCompleteDate) {
		var eventData = new Dictionary<string, object> {
			{"playthrough_count", playthroughCount},
			{"sessions_this_playthrough", sessionsThisPlaythrough},
			{"sessions_total", totalSessions},
			{"playtime_this_playthrough", playtimeThisPlaythrough},
			{"playtime_total", totalPlaytime},
			{"playthrough_date_start", playthroughStartDate.ToUniversalTime().ToBinary()},
			{"playthrough_date_complete", playthroughCompleteDate.ToUniversalTime().ToBinary()}
		};
		
		Analytics.CustomEvent("GAME_COMPLETED", eventData);
	}

	public static void OnLevelStart(Scenes levelScene) {
		var eventData = new Dictionary<string, object> {
			{"level_name", levelScene.ToString()}
		};
		
		Analytics.CustomEvent("LEVEL_START", eventData);
	}

	public static void OnLevelEnd(Scenes levelScene, bool wasCompleted, float timeSpent, int timesCompleted) {
		var eventData = new Dictionary<string, object> {
			{"level_name", levelScene.ToString()},
			{"was_completed", wasCompleted}
		};

		// The timing and completion count are sent only when the level was completed, so an
		// abandoned level reports just its name and a false flag, and the other two arguments are
		// ignored.
		if (wasCompleted) {
			eventData.Add("time_spent", timeSpent);
			eventData.Add("times_completed", timesCompleted);
		}

		Analytics.CustomEvent("LEVEL_END", eventData);
	}

	public static void OnMinigamePhoneCompleted(Scenes levelScene, int ignoreCount) {
		var eventData = new Dictionary<string, object> {
			{"level_name", levelScene.ToString()}
		};
		eventData.Add("ignore_count", ignoreCount);

		Analytics.CustomEvent("MINIGAME_MOM_PHONE", eventData);
	}

	public static void OnMinigameMomConversationCompleted(Scenes levelScene, Dictionary<int, int> responseCounts) {
		var eventData = new Dictionary<string, object> {
			{ "level_name", levelScene.ToString() }
		};
		// Adds one parameter per response id, with the id appended to "response_id" and no
		// separator. For example, {3: 2, 7: 1} gives response_id3 = 2 and response_id7 = 1. The
		// keys cannot collide because the source dictionary's int keys are distinct.
		foreach (var responseId in responseCounts.Keys) {
			eventData.Add("response_id" + responseId, responseCounts[responseId]);
		}

		Analytics.CustomEvent("MINIGAME_MOM_PHONE", eventData);
	}

	public static void OnMemoriesArtPuzzleComplete(string puzzleId, float timeSpent, int piecesUsed, int colourChangeCount) {
		var eventData = new Dictionary<string, object> {
			{"puzzle_id", puzzleId}
		};
		eventData.Add("time_spent", timeSpent);
		eventData.Add("pieces_used", piecesUsed);
		eventData.Add("colour_change_count", colourChangeCount);

		Analytics.CustomEvent("MEMORIES_PUZZLE", eventData);
	}

	public static void OnLettingGoLevelComplete(int stoppedCount) {
		var eventData = new Dictionary<string, object>();
		eventData.Add("stopped_count", stoppedCount);

		Analytics.CustomEvent("LETTING_GO_LEVEL", eventData);
	}

	public static void OnMovingInPanelComplete(string panelId, List<string> itemIds) {
		var eventData = new Dictionary<string, object>();
		eventData.Add("panel_id", panelId);
		// Aggregate puts a ';' before every id, starting from an empty string, and TrimStart then
		// removes the leading separators. For example, ["a","b","c"] becomes ";a;b;c" and then
		// "a;b;c", and an empty list gives "". TrimStart strips every leading ';', so leading
		// empty ids disappear: ["", "b"] gives "b".
		var itemIdString = itemIds.Aggregate(string.Empty, (current, next) => current + ";" + next).TrimStart(';');
		eventData.Add("item_ids", itemIdString);

		Analytics.CustomEvent("MOVING_IN_PANEL", eventData);
	}

	public static void OnMovingOutPanelComplete(string panelId, List<string> itemIds) {
		var eventData = new Dictionary<string, object>();
		eventData.Add("panel_id", panelId);
		// Uses the same joining as the moving-in panel, so both panel events share the item_ids
		// format.
		var itemIdString = itemIds.Aggregate(string.Empty, (current, next) => current + ";" + next).TrimStart(';');
		eventData.Add("item_ids", itemIdString);

		Analytics.CustomEvent("MOVING_OUT_PANEL", eventData);
	}

}
