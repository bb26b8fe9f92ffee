using UnityEngine;
using System.Collections.Generic;
using TMPro;

/// <summary>
/// The popups Leaf creates: "+N" points (type 0), log lines (1), power-up icons (2, set on the icon
/// prefab) and the "STAGE" text (3). They move by type and fade, then hide and go back to
/// DataScript's textPool or powerUpSpritePool. offset stacks them: up for points, down for logs.
/// </summary>
public class TextMovement : MonoBehaviour {
	public int type;
	public bool pooled;
	public Vector3 orgPos;
	public float offset;

	float age, shownOffset, shrink = -1;
	Vector3 orgScale;
	TextMeshPro text;
	SpriteRenderer sprite;

	void Awake() {
		orgPos = transform.position;
		orgScale = transform.localScale;
		text = GetComponent<TextMeshPro>();
		sprite = GetComponent<SpriteRenderer>();
	}

	public void StartFromPool(int newType, Vector3 pos) {
		type = newType;
		transform.position = pos;
		transform.localScale = orgScale;
		age = offset = shownOffset = 0;
		shrink = -1;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Shrinks away in 0.15 seconds, for a stage text that a new one replaces.
	/// </summary>
	public void MinimizeFast() {
		if(shrink < 0)
			shrink = 0;
	}

	void Update() {
		float dt = DataScript.realDeltaTime;
		age += dt;
		float life = type == 1 ? 4f : type == 3 ? 2f : 1.2f;
		shownOffset = Mathf.Lerp(shownOffset, offset, 10 * dt);

		Vector3 pos = orgPos;
		if(type == 1)
			pos.y -= shownOffset * 0.6f;
		else if(type != 3)
			pos.y += age * 1.5f + shownOffset * 0.5f;
		transform.position = pos;

		// The stage text pops in; the others keep their size.
		float scale = type == 3 ? Mathf.Min(age * 5, 1) : 1;
		if(shrink >= 0) {
			shrink += dt;
			scale *= Mathf.Max(1 - shrink / 0.15f, 0);
			if(shrink >= 0.15f)
				age = life;
		}
		transform.localScale = orgScale * scale;

		float alpha = Mathf.Clamp01((life - age) / 0.4f);
		if(text)
			text.color = DataScript.SetAlpha(text.color, alpha);
		else
			sprite.color = DataScript.SetAlpha(sprite.color, alpha);

		if(age < life)
			return;
		pooled = true;
		List<GameObject> pool = type == 2 ? DataScript.instance.powerUpSpritePool : DataScript.instance.textPool;
		if(!pool.Contains(gameObject))
			pool.Add(gameObject);
		gameObject.SetActive(false);
	}
}
