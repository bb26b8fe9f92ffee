/*
 * Moves a cloud sprite leftward in an endless loop, with its alpha and speed set by its x scale.
 * Awake tweens it to 1.5 units past the left screen edge. On completion ResetCloud moves it 1.5
 * units past the right edge and starts the same tween again. SetColor recolours it and keeps alpha
 * at 0.3 × scale.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {
    private int tweenColorID;
    private int tweenPosID;
    private Transform myTransform;
    private float leftBorder;

    void Awake() {
        myTransform = GetComponent<Transform>();
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, myTransform.localScale.x * 0.3f);
        leftBorder = Camera.main.ScreenToWorldPoint(Vector3.zero).x;
        // Duration is distance divided by 1.75 × scale, so speed grows with size: scale 2 moves
        // 3.5 units per second and covers 14 units in 4 s.
        float duration = (Mathf.Abs(myTransform.position.x - (leftBorder - 1.5f)) / (myTransform.localScale.x * 1.75f));
        tweenPosID = LeanTween.moveX(this.gameObject, leftBorder - 1.5f, duration).setOnComplete(ResetCloud).id;
    }

    private void ResetCloud() {
        // The left border is measured once in Awake, so each pass ends at that same x.
        LeanTween.cancel(tweenPosID);
        myTransform.position = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0.0f, 0.0f)).x + 1.5f, myTransform.position.y, myTransform.position.z);
        float duration = (Mathf.Abs(myTransform.position.x - (leftBorder - 1.5f)) / (myTransform.localScale.x * 1.75f));
        tweenPosID = LeanTween.moveX(this.gameObject, leftBorder - 1.5f, duration).setOnComplete(ResetCloud).id;
    }

    public void SetColor(Color clr) {
        // Cancelling the previous colour tween stops two tweens from fighting; the new colour
        // arrives over 0.25 s.
        LeanTween.cancel(tweenColorID);
        tweenColorID = LeanTween.color(this.gameObject, new Color(clr.r, clr.g, clr.b, myTransform.localScale.x * 0.3f), 0.25f).id;
    }

    public void SetColorTest(Color clr) {
        GetComponent<SpriteRenderer>().color = clr;
    }
}
