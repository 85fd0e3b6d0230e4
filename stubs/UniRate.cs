// Stand-in for the UniRate rate-prompt plugin: counts events and prints the prompt once its count is
// reached and prompting is allowed.
using UnityEngine;

public class UniRate : MonoBehaviour
{
	public int eventsUntilPrompt = 1;
	int eventCount;

	public static UniRate Instance => FindObjectOfType<UniRate>() ?? new GameObject("UniRate").AddComponent<UniRate>();

	public void LogEvent(bool canPromptForRating)
	{
		eventCount++;
		if (canPromptForRating && eventCount >= eventsUntilPrompt)
			Debug.Log("UniRate: [rate this game?]");
	}
}
