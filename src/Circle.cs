/*
 * Controls a falling circle: its movement, magnet pull, screen-edge wrapping, the countdown on
 * types 4 and 5, its death and its return to a pool. Start caches the Leaf and calls SetValues,
 * which picks speed and spawn position. Update then moves the circle each frame unless it is
 * pooled or the leaf is iced. Reset does one of three things: it advances the three-step tutorial
 * for the first circle, holds a caught circle in a match until the opponent catches it too, or
 * parks the circle and either pools it in the leaf's circlePool (types 0 and 1) or destroys it.
 * Types 6 and up are power-ups driven by PowerUpCycle.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;

public class Circle : MonoBehaviour {
    public Sprite orgSprite;
    public GameObject myWarning;
    public int type, life = 2;
    public float lifeTime = 8.0f;
    private float myLifeTime;
    public sbyte patternIndex = -1;
    public int posInt;
    public float speed = 1.0f;
    public bool die, pooled;
    public float timeStamp;
    public bool inWater;
    public GameObject leaf;
    private Leaf leafScript;
    private Transform leafTransform;
    public bool firstCircle;
    public int firstCircleType = 1;
    public int circleCount;
    public bool caughtByOpponent, caughtByMe;
    public float timeOffset;
    public GameObject glow;
    public GameObject ice;
    public GameObject myText;

    private float yLimit;

    private Vector3 orgSca;

    private Transform myTransform;
    private SpriteRenderer mySpriteRenderer;

    void Start() {
        leaf = GameObject.FindGameObjectWithTag("Leaf");
        // Movement and spawning read leafScript throughout, so a circle with no Leaf to follow
        // destroys itself.
        if(leaf == null || leaf.GetComponent<Leaf>() == null) {
            Destroy(this.gameObject);
            return;
        }
        leafScript = leaf.GetComponent<Leaf>();
        leafTransform = leaf.transform;
        myTransform = this.transform;

        orgSca = myTransform.localScale;

        mySpriteRenderer = GetComponent<SpriteRenderer>();
        // A starting alpha below zero makes Update's lerp toward the target alpha begin from fully
        // transparent, so the circle fades in.
        mySpriteRenderer.color = new Color(mySpriteRenderer.color.r, mySpriteRenderer.color.g, mySpriteRenderer.color.b, -3f);
        SetValues();

        // PowerUpCycle exits at once for types below 6, so only power-ups run its timeline.
        StartCoroutine(PowerUpCycle());
        StartCoroutine(SetColorAsync());
    }

    int startCount;

    void Update() {
        if(leaf == null) return;
        // A dying circle lerps toward alpha -0.2 and scale 3.5, and type 5 does so twice as fast.
        // When alpha drops under 0.05 and circleCount is positive, Reset recycles it.
        if(die && type < 6) {
            mySpriteRenderer.color = Color.Lerp(mySpriteRenderer.color, new Color(mySpriteRenderer.color.r, mySpriteRenderer.color.g, mySpriteRenderer.color.b, -0.2f), Time.deltaTime * (type == 5 || type == 6 ? 8 : 4));
            myTransform.localScale = Vector3.Lerp(myTransform.localScale, Vector3.one * 3.5f, Time.deltaTime * (type == 5 || type == 6 ? 4 : 2));
            if(mySpriteRenderer.color.a < 0.05f && circleCount > 0) {
                Reset();
            }
        } else {
            int flt = type == 2 ? 3 : 1;
            // The target alpha is 1.2 so the lerp actually reaches full opacity, or 0.5 once the
            // local player has caught it; type 2 fades three times faster.
            float remAlpha = caughtByMe ? 0.5f : 1.2f;
            mySpriteRenderer.color = Color.Lerp(mySpriteRenderer.color, new Color(mySpriteRenderer.color.r, mySpriteRenderer.color.g, mySpriteRenderer.color.b, remAlpha), Time.deltaTime * 8.0f * flt);
        }

        if(!pooled) {

            // All movement stops while the leaf is iced; the countdown and edge wrapping below
            // still run.
            if(!leafScript.iced) {
                // Type 4 never falls and only homes in on the leaf further down. A circle in water
                // also drifts left at half its speed.
                if(type != 4) myTransform.Translate(-Vector2.up * Time.deltaTime * speed, Space.World);
                if(inWater) myTransform.Translate(-Vector2.right * Time.deltaTime * speed * 0.5f, Space.World);
                
                if(leafScript == null || leafTransform == null) return;

                bool pulledByMagnet = false;
                
                // Within 4 units of a magnetized leaf, types 0, 3 and 10 and up move toward the
                // leaf at about their speed, since distance^0.01 is close to 1. Other types are
                // pushed away with a force inversely proportional to distance: at distance 2 and
                // speed 1 the push is 10/2 = 5 units per second.
                if(leafScript.magnet && !caughtByMe) {
                    if((myTransform.position - leafTransform.position).magnitude < 4.0f && !die) {
                        if(type == 0 || type == 3 || type >= 10) {
                            myTransform.Translate((leafTransform.position - myTransform.position).normalized * Time.deltaTime * speed * Mathf.Pow((myTransform.position - leafTransform.position).magnitude, 0.01f), Space.World);
                        } else {
                            myTransform.Translate(10 * (myTransform.position - leafTransform.position).normalized * Time.deltaTime * speed / (myTransform.position - leafTransform.position).magnitude, Space.World);
                        }
                        // Z is pinned to 0.1 after every pull so the circle stays in one depth
                        // layer.
                        myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, 0.1f);
                        pulledByMagnet = true;
                    }
                }
                
                // Type 4 homes in on the leaf at roughly its speed in any frame where the magnet
                // did not move it.
                if(!pulledByMagnet && type == 4) {
				    if(!leafScript.magnet || !((myTransform.position - leafTransform.position).magnitude < 4.0f)) {
                        myTransform.Translate((leafTransform.position - myTransform.position).normalized * Time.deltaTime * speed * Mathf.Pow((myTransform.position - leafTransform.position).magnitude, 0.01f), Space.World);
                        myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, 0.1f);
                    }
                }
            }

            // Wrapping is only checked below y 5, so circles still parked or spawning above the
            // view are left alone.
            if(myTransform.position.y < 5.0f) {
                CheckVisibility();
            }

            if(type == 4 || type == 5) {
                if(!die) {
                    // Comparing the ceiling before and after the subtraction finds whole-second
                    // crossings. For example, 3.01 to 2.99 goes from 4 to 3 and triggers one beep
                    // and a glow flash back down to 0.275 alpha over 0.95 s.
                    sbyte previousLife = (sbyte)Mathf.CeilToInt(myLifeTime);
                    myLifeTime -= Time.deltaTime;
                    if(Mathf.CeilToInt(myLifeTime) < previousLife && myLifeTime > 0.0f) {
                        Sound.instance.PlayBeepSound();
                        glow.GetComponent<SpriteRenderer>().color = DataScript.SetAlpha(glow.GetComponent<SpriteRenderer>().color, 0.8f);
                        LeanTween.cancel(glow);
                        LeanTween.alpha(glow, 0.275f, 0.95f);
                    }
                    // When time runs out, the text is cleared and Die(true) is called, which makes
                    // type 5 explode.
                    if(myLifeTime < 0.0f) {
                        if(myText) myText.GetComponent<TextMeshPro>().text = string.Empty;
                        Die(true);
                    } else if(myText) myText.GetComponent<TextMeshPro>().text = Mathf.CeilToInt(myLifeTime).ToString("N0");
                }
            }

            if(type > 5) {
                return;
            }
        }
    }

    public void Ice() {
        StartCoroutine(IceAsync());
    }

    /// <summary>
    /// Fades the ice overlay in over 0.75 s, holds it for 3.5 s, fades it out over 0.75 s and then
    /// hides it, all on unscaled time. Color.white - Color.black is white with zero alpha, so the
    /// fade starts invisible.
    /// </summary>
    IEnumerator IceAsync() {
        if(!ice) yield break;

        ice.SetActive(true);

        LeanTween.cancel(ice);
        ice.GetComponent<SpriteRenderer>().color = Color.white - Color.black;
        LeanTween.alpha(ice, 1.0f, 0.75f).setIgnoreTimeScale(true).setOnComplete(() => {
            LeanTween.alpha(ice, 0.0f, 0.75f).setDelay(3.5f).setIgnoreTimeScale(true).setOnComplete(() => {
                ice.SetActive(false);
            });
        });
    }

    public void Reset() {
        // The tutorial circle steps firstCircleType through 1, 2 and 3. Step 2 moves it away from
        // the leaf and slows it, and step 3 turns it into a red type 1 circle to avoid. Only when
        // the count reaches 4 does Reset fall through to normal recycling, which ends the
        // tutorial.
        if(firstCircle) {
            firstCircleType++;

            if(firstCircleType <= 3) {
                if(!leaf) leaf = GameObject.FindGameObjectWithTag("Leaf");

                GameObject dir = GameObject.FindGameObjectWithTag("Directive");

                Vector3 posTmp = myTransform.position;

                if(firstCircleType == 2) {
                    // Rerolls until the circle spawns at least 4 units from the leaf horizontally.
                    // This relies on such a spot existing within x -4 to 4 (int bounds exclude 5).
                    while(Mathf.Abs(leaf.transform.position.x - posTmp.x) < 4.0f) {
                        posTmp = new Vector3(Random.Range(-4, 5), 5.25f, 0.0f);
                    }
                    myTransform.position = posTmp;

                    // The Directive's first child gets an x scale to go with each new tutorial
                    // line: 4.58 here, 3.43 at step 3 and 3.9 in SetValues.
                    dir.transform.GetChild(0).localScale = new Vector3(4.58f, dir.transform.GetChild(0).localScale.y, dir.transform.GetChild(0).localScale.z);
                    dir.GetComponent<TextMeshPro>().text = "Now catch <color=#fff06e><b>this one.</b></color>";
                    speed = 0.7f;

                    LeanTween.cancel(this.gameObject);
                    myTransform.localScale = Vector3.zero;
                    LeanTween.scale(this.gameObject, orgSca, 0.5f).setEase(LeanTweenType.easeOutCubic);
                } else if(firstCircleType == 3) {
                    // Step 3 spawns on the side opposite the leaf, so a leaf at x -1 puts the
                    // circle at x 4.
                    myTransform.position = new Vector3(leaf.transform.position.x < 0.0f ? 4 : -4, 5.25f, 0.0f);

                    dir.transform.GetChild(0).localScale = new Vector3(3.43f, dir.transform.GetChild(0).localScale.y, dir.transform.GetChild(0).localScale.z);
                    dir.GetComponent<TextMeshPro>().text = "Avoid <color=#ff4b4b><b>this one.</b></color>";
                    GetComponent<SpriteRenderer>().color = new Color(1f, 0.3f, 0.3f, 1f);
                    glow.GetComponent<SpriteRenderer>().color = new Color(1f, 0.3f, 0.3f, 0.275f);

                    type = 1;
                    speed = 2.0f;

                    LeanTween.cancel(this.gameObject);
                    myTransform.localScale = Vector3.zero;
                    LeanTween.scale(this.gameObject, orgSca, 0.5f).setEase(LeanTweenType.easeOutCubic);
                }
                
                return;
            }
        }

        // Clearing patternIndex lets PumpUp act on this circle again, and makes the next SetValues
        // derive speed from the score.
        patternIndex = -1;

        // In a match, the first Reset reports the catch through RTMPListener and marks the circle
        // caught. If the opponent has not caught it yet, it stays on screen at alpha 0.35 and
        // returns; GetCaughtByOpponent later calls Reset again to finish.
        if(DataScript.matchInProgress && !caughtByMe) {
            RTMPListener.SendCaughtMessage(circleCount);
            caughtByMe = true;
            if(!caughtByOpponent) {
                SpriteRenderer sr = GetComponent<SpriteRenderer>();
                sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0.35f);
                return;
            }
        }

        // A yellow type 0 circle after the fifth (circleCount > 5) has a 1-in-7 chance, since the
        // int range is 0 to 6, of leaving a power-up. This only happens if it is reset below y 4.
        if(type == 0 && circleCount > 5 && Random.Range(0, 7) == 0) {
            if(myTransform.position.y < 4) {
                StartCoroutine(CreatePowerUp(myTransform.position));
            }
        }

        yLimit = DataScript.yLimit + 0.25f;

        // Parks the circle 15 units above the spawn limit, out of view until it is reused.
        myTransform.position = Vector3.up * (yLimit + 15.0f);

        // Only types 0 and 1 go back to the pool; every other type is destroyed here.
        if(type > 1) {
            Destroy(this.gameObject);
            return;
        }

        leafScript.circlePool.Add(this.gameObject);

        pooled = true;
        die = false;

        // When the tutorial circle is finally caught, this removes the directive text, sets both
        // spawn intervals to 0.75, shows the next tutorial line, resets the leaf's time and clears
        // firstTimePlaying.
        if(firstCircle) {
            GameObject dir = GameObject.FindGameObjectWithTag("Directive");
            if(dir) Destroy(dir);

            firstCircle = false;
            RTMPListener.additiveInterval = 0.75f;
            RTMPListener.currentInterval = 0.75f;
            GameObject.FindGameObjectWithTag("TutorialText").GetComponent<TutorialText>().ShowText("Catch <b><color=#fff06e>all</color></b> of them.", 1);
            leafScript.time = 0;
            DataScript.firstTimePlaying = false;
        }
        // Undoes the water state and the raised sorting orders that OnTriggerEnter2D sets, along
        // with the scale and catch flags.
        inWater = false; 
        if(myText) {
            myText.GetComponent<TextMeshPro>().sortingOrder = 0;
        }
        this.renderer.sortingOrder = 0;
        myTransform.localScale = orgSca;
        caughtByMe = false;
        caughtByOpponent = false;
        if(myWarning) {
            LeanTween.cancel(myWarning);
            myWarning.SetActive(false);
        }
    }

    /// <summary>
    /// Once the circle is off screen, a circle past the left camera edge jumps to the right edge
    /// and one past the right edge jumps to the left, keeping its y and z.
    /// </summary>
    private void CheckVisibility() {
        if(!mySpriteRenderer.isVisible) {
            if(myTransform.position.x < Camera.main.ScreenToWorldPoint(Vector3.zero).x) {
                myTransform.position = new Vector3(Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width).x, myTransform.position.y, myTransform.position.z);
            } else if(myTransform.position.x > Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width).x) {
                myTransform.position = new Vector3(Camera.main.ScreenToWorldPoint(Vector3.zero).x, myTransform.position.y, myTransform.position.z);
            }    
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        if(other.gameObject.tag == "Water") {
            // Only uncaught yellow type 0 circles outside the tutorial show the warning. It pops
            // in elastically and then pulses between scale 1 and 0.9 forever, with sound 23.
            if(myWarning && !firstCircle && !caughtByMe && type == 0) {
                myWarning.SetActive(true);
                LeanTween.cancel(myWarning);
                myWarning.transform.localScale = Vector3.zero;
                LeanTween.scale(myWarning, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() => {
                    LeanTween.scale(myWarning, Vector3.one * 0.9f, 0.5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);
                });
                Sound.instance.PlaySound(23);
            }
            this.renderer.sortingOrder = 12;
            if(myText) {
                myText.GetComponent<TextMeshPro>().sortingOrder = 12;
            }
            // Each entry into water draws the circle in front at sorting order 12 and multiplies
            // its speed by 0.4. Two entries would leave 0.16 of the original speed.
            inWater = true;
            speed *= 0.4f;
        }
    }

    public void Die(bool explode = false) {
        // The die flag makes repeated calls do nothing. For types 0 and 1 only the flags change,
        // and Update handles the fade, the growth and the call to Reset.
        if(die) return;

        caughtByMe = true;
        die = true;

        LeanTween.cancel(this.gameObject);
        if(myWarning && myWarning.activeSelf) {
            LeanTween.scale(myWarning, Vector3.zero, 0.25f);
        }
        if(type >= 2) {
            if(glow) {
                LeanTween.cancel(glow);
                LeanTween.alpha(glow, 0.0f, 0.35f);
            }

            // Types 2 and up expect a second child, whose tweens are cancelled and, for types
            // other than 5, faded out.
            LeanTween.cancel(myTransform.GetChild(1).gameObject);

            // Type 5 explodes when explode is set. When the leaf is iced it uses effect 8 and
            // recycles through Reset, which destroys types above 1; otherwise it uses effect 7 and
            // is destroyed at once. The explosion sits one frame's fall below the circle.
            if(type == 5) {
                if(leafScript && leafScript.iced) {
                    if(explode) {
                        leafScript.CreateExplosion(8, myTransform.position - Vector3.up * Time.deltaTime * speed, null);
                    }
                    this.gameObject.GetComponent<Circle>().Reset();
                } else {
                    if(explode) {
                        leafScript.CreateExplosion(7, myTransform.position - Vector3.up * Time.deltaTime * speed, null);
                    }
                    LeanTween.cancel(glow);
                    Destroy(this.gameObject);
                }
            } else {
                // Other types of 2 and up fade and shrink over 0.35 s and are destroyed when the
                // scale tween completes.
                LeanTween.alpha(myTransform.GetChild(1).gameObject, 0.0f, 0.35f);
                LeanTween.alpha(this.gameObject, 0.0f, 0.35f);
                LeanTween.scale(this.gameObject, Vector3.zero, 0.35f).setOnComplete(() => {
                    Destroy(gameObject);
                });
            }
        }
    }

    /// <summary>
    /// The other half of the match catch handshake: if the local player has already caught this
    /// circle, Reset now finishes recycling it.
    /// </summary>
    public void GetCaughtByOpponent() {
        caughtByOpponent = true;
        if(caughtByMe) {
            Reset();
        }
    }

    public void Reveal()  {
        // Types above 2 switch back to orgSprite; lower types keep their current sprite.
        if(type > 2) {
            GetComponent<SpriteRenderer>().sprite = orgSprite;
        }
    }

    public void SetColor() {
        StartCoroutine(SetColorAsync());
    }

    /// <summary>
    /// Waits 0.5 s of real time, then spawns a power-up circle at the caught spot, but only if the
    /// in-game UI is active and the game is not over.
    /// </summary>
    IEnumerator CreatePowerUp(Vector3 powPos) {

        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));
    
        if(PanelInGame.instance.UIStatus && !PanelInGame.gameOver) {
            DataScript.instance.CreateCircle(true, powPos.x, powPos.y);
        }
    }

    /// <summary>
    /// Power-up timeline, all on real time. It plays a pop pitched by the leaf's hitCount, turns
    /// the collider off and bobs 0.15 units. After 0.85 s the collider is back on and the scale
    /// pulses to 1.2×. After 3.5 s more the alpha starts blinking, and after 2.5 s more Die runs,
    /// about 6.85 s in all.
    /// </summary>
    IEnumerator PowerUpCycle() {

        if(type < 6) yield break;
        
        Sound.instance.PlayPopSound(leafScript.hitCount + 3);

        GetComponent<CircleCollider2D>().enabled = false;
        LeanTween.moveY(this.gameObject, myTransform.position.y - 0.15f, 0.5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);

        if(leafScript) {
            leafScript.CreateExplosion(4, myTransform.position, this.gameObject);
        }
        
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.85f));

        LeanTween.scale(gameObject, myTransform.localScale * 1.2f, 1.0f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);
        
        if(!GetComponent<CircleCollider2D>().enabled)
            GetComponent<CircleCollider2D>().enabled = true;

        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(3.5f));

        LeanTween.alpha(gameObject, 0.2f, 0.35f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);

        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(2.5f));

        Die(); 
    }

    /// <summary>
    /// Picks the palette colour by type: yellow for 0 and 3, red for 1 and 4. Other types keep
    /// their current colour. Nothing is awaited, so the whole body runs inside the StartCoroutine
    /// call.
    /// </summary>
    IEnumerator SetColorAsync() {
        if(type == 0) {
            GetComponent<SpriteRenderer>().color = ColorScript.instance.palettes[ColorScript.instance.index].circleYellow;
        } else if(type == 1 || type == 4) {
            GetComponent<SpriteRenderer>().color = ColorScript.instance.palettes[ColorScript.instance.index].circleRed;
        } else if(type == 3) {
            GetComponent<SpriteRenderer>().color = ColorScript.instance.palettes[ColorScript.instance.index].circleYellow;
        }
        yield break;
    }

    /// <summary>
    /// Circles in a pattern ignore this. Speed tweens from 0 to -orgSpeed in 0.1 s, which moves the
    /// circle upward because Update translates by -up * speed, then eases back to orgSpeed over 1.4
    /// s. For example, speed 2 goes to -2 and back to 2.
    /// </summary>
    public void PumpUp() {
        if(patternIndex > -1) return;

        float orgSpeed = speed;
        speed = 0.0f;

        LeanTween.value(this.gameObject, speed, -orgSpeed, 0.1f).setEase(LeanTweenType.easeOutCubic).setOnUpdate((float val) => {
            speed = val;
        }).setOnComplete(() => {
            LeanTween.value(this.gameObject, speed, orgSpeed, 1.4f).setEase(LeanTweenType.easeInCubic).setOnUpdate((float val) => {
                speed = val;
            });
        });
    }

    public void SetValues() {
        yLimit = DataScript.yLimit + 0.25f;

        UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;

        if(patternIndex == -1) {
            // Speed grows with score and is clamped to 1–4: score 150 gives 2.5, and scores of 300
            // and up give 4. Type 1 then gets a random factor from 0.75 to 1.5, and type 3 is
            // quartered.
            if(leafScript) speed = Mathf.Clamp((leafScript.score / 100.0f) + 1.0f, 1.0f, 4.0f);

            if(type == 1) {
                speed = speed * (Random.Range(0.75f, 1.5f));
            } else if(type == 3) {
                speed /= 4;
            }
        }

        // Tutorial step 1 puts the circle at (-4, 3.5) with zero speed and bobs it 0.25 units up
        // and down forever.
        if(firstCircle && firstCircleType == 1) {
            if(!leaf) leaf = GameObject.FindGameObjectWithTag("Leaf");
            myTransform.position = new Vector3(-4.0f, 3.5f, 0.0f);
            GameObject dir = GameObject.FindGameObjectWithTag("Directive");

            dir.transform.GetChild(0).localScale = new Vector3(3.9f, dir.transform.GetChild(0).localScale.y, dir.transform.GetChild(0).localScale.z);
            dir.GetComponent<TextMeshPro>().text = "Catch <color=#fff06e><b>this circle.</b></color>";
            speed = 0.0f;

            LeanTween.cancel(this.gameObject);
            myTransform.localScale = Vector3.zero;
            LeanTween.scale(this.gameObject, orgSca, 0.5f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.moveY(this.gameObject, myTransform.position.y - 0.25f, 2.0f).setLoopPingPong(-1).setEase(LeanTweenType.easeInOutSine);
        }

        if(type < 6) {
            if(DataScript.matchInProgress) {
                // In a match, x comes straight from posInt / 20, so posInt 60 gives x 3, spawning
                // 0.25 above yLimit.
                myTransform.position = new Vector3(posInt / 20.0f, yLimit + 0.25f, 0.0f);
            } else {
                if(!firstCircle) {
                    // If not against an opponent, make it weirder.
                    int posID = posInt;

                    // Outside the tutorial, posInt is clamped to -85..85.
                    posID = firstCircle ? Mathf.Clamp(posID, -50, 50) : Mathf.Clamp(posID, -85, 85);

                    if(patternIndex == -1) {
                        // Looks for another unpooled circle whose clamped posInt lies within 10 of
                        // this one.
                        bool closeToOther = false;
                        GameObject[] circles = GameObject.FindGameObjectsWithTag("Circle");
                        foreach(GameObject cR in circles) {
                            if(cR.GetComponent<Circle>().pooled) continue;

                            if(Mathf.Abs(Mathf.Clamp(cR.GetComponent<Circle>().posInt, -85, 85) - posID) < 10 && cR != this.gameObject) {
                                closeToOther = true;
                                break;
                            }
                        }

                        // Rerolls until the spot is clear. If active circles cover the whole range,
                        // it gives up after 100 tries and keeps the last spot.
                        int tries = 0;
                        while(closeToOther && tries++ < 100) {
                            closeToOther = false;
                            posID = UnityEngine.Random.Range(-85, 85);

                            foreach(GameObject cR in circles) {
                                if(cR.GetComponent<Circle>().pooled) continue;

                                if(Mathf.Abs(Mathf.Clamp(cR.GetComponent<Circle>().posInt, -85, 85) - posID) < 10 && cR != this.gameObject) {
                                    closeToOther = true;
                                    break;
                                }
                            }
                        }
                        posInt = posID;
                    }

                    if(leafScript == null && leaf != null) {
                        leafScript = leaf.GetComponent<Leaf>();
                    }

                    // The second circle (circleCount 1) divides its slot by 5. Others scale it by
                    // 5 / orthographicSize, so with size 10 a slot of 80 becomes 40.
                    if(leafScript != null && circleCount == 1)
                        posID /= 5;
                    else posID = Mathf.RoundToInt(posID * (5.0f / Camera.main.orthographicSize));

                    // Moves the circle down by the distance it would have fallen since timeStamp
                    // at its current speed.
                    float offset = (leafScript.time - timeStamp) * speed;

                    // posID + 100 maps -100..100 onto 0..200, and × 0.005 turns that into a 0..1
                    // fraction of screen width, so posID 0 lands at mid-screen. Y is yLimit - 0.4
                    // in the tutorial, yLimit + 0.75 when the leaf is iced, and yLimit + 0.25
                    // otherwise.
                    myTransform.position = new Vector3(
                        Camera.main.ScreenToWorldPoint(Vector3.right * (0.005f * (posID + 100) * Screen.width)).x,
                        (firstCircle) ? (yLimit - 0.4f) : (leafScript && leafScript.iced) ? yLimit + 0.75f : yLimit + 0.25f, 
                        0.0f
                    );

                    myTransform.position -= offset * Vector3.up;
                }
            }
        }

        caughtByMe = false;
        caughtByOpponent = false;
        
        // After game over, new circles start out already caught, and with no opponent they are
        // recycled at once.
        if(PanelInGame.gameOver) {
            caughtByMe = true;

            if(DataScript.currentOpponent == null) {
                Reset();
            }
        }

        // Starts at scale 0.01 and grows to orgSca over 0.5 s.
        myTransform.localScale = Vector3.one * 0.01f;
        this.renderer.sortingOrder = 0;
        if(myText) {
            myText.GetComponent<TextMeshPro>().sortingOrder = 0;
        }
        LeanTween.scale(this.gameObject, orgSca, 0.5f).setEase(LeanTweenType.easeOutCubic);
        myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, 0.1f);
        // Type 5 circles in a pattern divide lifeTime by patternTimeFactor, so 8 with a factor of
        // 2 gives 4 s; all others use lifeTime as is.
        myLifeTime = (patternIndex > -1 && type == 5) ? lifeTime / DataScript.patternTimeFactor : lifeTime;
    }
}
