/*
 * Logs the request, then asks the platform to open the app's store page.
 */
using UnityEngine;

public static class ReviewManager {
    public static void OpenReviewDialogue() {
        Debug.Log("[ReviewManager] Opening Review Dialogue");

        Application.OpenURL("market://details?id=com.example.app");
    }
}
