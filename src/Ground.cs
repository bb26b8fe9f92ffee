using UnityEngine;

/// <summary>
/// The lake bottom under the play area (its child 0 holds the trigger that MainCamera moves with
/// the zoom). A circle that sinks to it is gone, and a yellow one that got away ends the round.
/// </summary>
public class Ground : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other) {
		Circle circle = other.GetComponent<Circle>();
		if (!circle || circle.pooled || circle.die)
			return;
		// A tutorial circle that gets away moves the tutorial on, as a catch does.
		if (circle.firstCircle) {
			circle.Reset();
			return;
		}
		if ((circle.type == 0 || circle.type == 3) && !circle.caughtByMe && PanelInGame.tapped && !PanelInGame.gameOver)
			GameOver(circle.gameObject);
		circle.Die();
	}

	/// <summary>
	/// Ends the round: the leaf dies, the results are counted and saved, and the game-over view
	/// shows them.
	/// </summary>
	public void GameOver(GameObject killer) {
		Leaf leaf = DataScript.leafScript;
		leaf.Die();
		DataScript.roundCount++;
		if (leaf.score > DataScript.highScore)
			DataScript.highScore = leaf.score;
		DataScript.CalculateRank();
		DataScript.instance.Save();
		PanelInGame.instance.ShowResults(leaf.score, killer);
	}
}
