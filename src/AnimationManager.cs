/*
 * Gathers the game's DOTween and coroutine animations behind one static Instance set in Start:
 * cannon recoil through blend shapes, ship death, UI fades and slides, damage shakes, material
 * flashes, camera field-of-view changes and XP pickups flying to a ship. Several effects keep
 * their running tween in a field and either kill it before starting another or refuse to start
 * while one runs, so only one of each such kind is active. Death strips a ship's gameplay
 * components, schedules its destruction, then tilts and sinks it over shipDeadAnimTime.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using TMPro;
using PELNOTEC;
using SAL;

public class AnimationManager : MonoBehaviour
{
    public static AnimationManager Instance;

    public AnimationCurve deadAnim2Curve;
    public AnimationCurve deadAnim1Curve;
    public AnimationCurve xpAnimY;

    public float shipDeadAnimTime;

    public WaitForFixedUpdate fixedUpdate;
    public WaitForSeconds seconds;

    private Tweener textTween;
    private Tweener imageTween;

    private Sequence matSequence;
    private Tweener CameraTween;
    private Sequence matSequenceLoop;
    // Start is called before the first frame update
    void Start()
    {
        Instance = this;
        // The yield objects are created once and reused by every coroutine here, so no new one is
        // allocated per step.
        fixedUpdate = new WaitForFixedUpdate();
        seconds = new WaitForSeconds(0.05f);
    }

    #region Cannon

    public void CannonAnimation(SkinnedMeshRenderer mesh)
    {
        StartCoroutine(CannonAnimationEn(mesh));
    }

    private IEnumerator CannonAnimationEn(SkinnedMeshRenderer mesh)
    {
        float count = 0;
        bool isReturn = true;
        int index = mesh.sharedMesh.blendShapeCount - 1;
        while (isReturn)
        {
            
            // Rises 15 per fixed step: 15, 30 ... 105, so after seven steps the weight passes 100
            // and the rise stops at 105.
            count += 15;

            if (mesh == null)
            {
                yield break;
            }

            mesh.SetBlendShapeWeight(index, count);
            if (count > 100)
            {
                isReturn = false;
            }

            yield return fixedUpdate;
        }

        isReturn = true;
        yield return seconds;

        while (isReturn)
        {
            // Falls 5 per fixed step from 105: 100, 95 ... 0, then -5, which is applied before the
            // loop ends.
            count -= 5;

            if (mesh == null)
            {
                yield break;
            }
            
            mesh.SetBlendShapeWeight(index, count);
            if (count < 0)
            {
                yield break;
            }

            yield return fixedUpdate;
        }
    }


    #endregion

    #region DeadAnim

    public void DeadAnim(GameObject o)
    {
        StopAllComponent(o);

        int desired = Random.Range(0, 2);

        // Int Range gives 70 to 90 degrees; desired flips the sign half the time so ships tip
        // either way.
        float angle = Random.Range(70, 91);

        if (desired == 0)
        {
            angle = -angle;
        }

        if (Random.Range(0, 2) == 0)
        {
            // DeadAnim2 pitches about X and DeadAnim1 rolls about Z, each chosen with even odds.
            DeadAnim2(o, angle);
        }
        else
        {
            DeadAnim1(o, angle);
        }
    }

    private void StopAllComponent(GameObject o)
    {

        Destroy(o, shipDeadAnimTime);

        GameObject m = GameManager.DeadSplashPool.CreateObject(o.transform.position.ChangeY(0.2f));
        GameManager.DeadSplashPool.DestroyObject(m, 1);

        // Removes the controllers for whichever side owns the ship: the AI ones if AIControl is
        // present, otherwise the player's.
        if (o.GetComponent<AIControl>())
        {
            Destroy(o.GetComponent<AIControl>());
            Destroy(o.GetComponent<StateController>());
        }
        else
        {
            Destroy(o.GetComponent<PlayerControl>());
            Destroy(o.GetComponent<CameraControl>());
        }
        // Collider and ShipControl are removed too, so the wreck no longer collides or is steered
        // while sinking.
        Destroy(o.GetComponent<Collider>());
        Destroy(o.GetComponent<ShipControl>());

        // BaseShipModel is read for its health bar and damage effect, which go back to their
        // pools, before it is destroyed.
        var s = o.GetComponent<BaseShipModel>();
        GameManager.HealthBarPool.DestroyObject(s.shipHealthBar);

        if (s.damageEffectObj!=null)
        {
            GameManager.DamagedPool.DestroyObject(s.damageEffectObj);
        }
        
        Destroy(s);
    }

    private void DeadAnim1(GameObject o, float angle)
    {
        o.transform.DORotate(o.transform.rotation.eulerAngles.ChangeZ(angle), shipDeadAnimTime).SetEase(deadAnim1Curve);
        o.transform.DOMoveY(-2, shipDeadAnimTime).SetEase(deadAnim1Curve);
    }

    private void DeadAnim2(GameObject o, float angle)
    {
        o.transform.DORotate(o.transform.rotation.eulerAngles.ChangeX(angle), shipDeadAnimTime).SetEase(deadAnim2Curve);
        o.transform.DOMoveY(-2, shipDeadAnimTime).SetEase(deadAnim2Curve);
    }
    #endregion

    #region AlphaAnim

    public void AnchoredPositionAnim(RectTransform rect, float time, Vector2 goPos)
    {
        DOTween.To(() => rect.anchoredPosition, x => rect.anchoredPosition = x, goPos, time);
    }

    public void ColorAlphaAnim(TextMeshProUGUI text, float time, Color color)
    {
        {
            // Alpha is zeroed on the target so the tween fades the text out; the previous text
            // tween is killed so two fades never fight over the color.
            color.a = 0;
            textTween.Kill();

            textTween = DOTween.To(() => text.color, x => text.color = x, color, time)
                     .OnComplete(ComplateAlpha);
        }
    }

    public void ColorAlphaAnim(UnityEngine.UI.Image image, float time, Color color)
    {
        {
            color.a = 0;
            imageTween.Kill();

            imageTween = DOTween.To(() => image.color, x => image.color = x, color, time);
                     
        }
    }

    private void ComplateAlpha()
    {
        PrefabManager.prefabManager.upgradeImage.SetActive(false);
    }

    #endregion

    #region ShakeDamageAnim

    public void ShakeDamageAnim(GameObject o)
    {
        o.transform.DOShakeRotation(0.3f, 10f,10);
    }

    #endregion

    #region MatarialColorChange

    public void MatarialColorChange(Material mat, Color color,float time)
    {
        if (matSequence != null)
        {
            return;
        }

        // The field stays non-null until OnComplete clears it, so calls made during a flash, which
        // lasts twice time, are ignored.
        matSequence = DOTween.Sequence();

        matSequence.Append(DOTween.To(() => mat.color, x => mat.color = x, color, time));
        matSequence.Append(DOTween.To(() => mat.color, x => mat.color = x, Color.white, time));
        matSequence.OnComplete(()=> matSequence = null);
    }

    #endregion

    #region Camera

    public void CameraAnim(Camera cam,float time,float view)
    {
        CameraTween.Kill();
        CameraTween = DOTween.To(() => cam.fieldOfView, x => cam.fieldOfView = x, view, time);
    }

    #endregion

    #region Xp

    public void XpAnim(Transform xp,float time,Transform ship,float y,int xpCount,float healthCount)
    {
        xp.DOMoveY(y, time).SetEase(xpAnimY);

        Vector3 scale = xp.localScale;

        xp.GetComponent<Collider>().enabled = false;
        // The collider stays off during the flight so the pickup cannot be collected twice; scale
        // and collider are restored 0.1 s after the move ends.
        xp.DOScale(new Vector3(0.1f, 0.1f, 0.1f), time+0.1f).OnComplete(() =>
        {
            xp.localScale = scale;
            xp.GetComponent<Collider>().enabled = true;
        });

        // XP and health are granted when the shake ends, at 60% of time, and only if the ship
        // still has a BaseShipModel.
        xp.DOShakeRotation(time * 0.6f, 90).OnComplete(() =>
        {
            if (ship!=null&&ship.GetComponent<BaseShipModel>())
            {
                ship.GetComponent<BaseShipModel>().GetXP(xpCount);
                ship.GetComponent<BaseShipModel>().XpHealth(healthCount);
            }
        });
        StartCoroutine(XpAnimMove(xp, time,ship));
    }

    private IEnumerator XpAnimMove(Transform xp, float time, Transform ship)
    {
        while (true)
        {
            if (time < 0.01f||ship==null)
            {
                yield break;
            }
            time -= Time.fixedDeltaTime;
            // The lerp factor is 1 minus the remaining time, so with time 0.5 and fixedDeltaTime
            // 0.02 the first step covers 52% of the gap; while time is over 1 the factor clamps to
            // 0 and the pickup does not move.
            xp.position = Vector3.Lerp(xp.position, ship.position, 1-time);
            yield return fixedUpdate;
        }
    }

    #endregion

    #region MatarialColorChangeWithLoop

    /// <summary>
    /// Loops forever until MatSeqKill is called. A loop still running, left from a replaced ship,
    /// is killed first, so only one loop runs and MatSeqKill reaches it.
    /// </summary>
    public void MatarialColorChangeLoop(Material mat, Color color, float time)
    {
        if (matSequenceLoop != null)
        {
            matSequenceLoop.Kill();
        }

        matSequenceLoop = DOTween.Sequence();

        matSequenceLoop.Append(DOTween.To(() => mat.color, x => mat.color = x, color, time));
        matSequenceLoop.Append(DOTween.To(() => mat.color, x => mat.color = x, Color.white, time));
        matSequenceLoop.SetLoops(-1);

    }

    public void MatSeqKill()
        {
        // Kills at the end of the current loop cycle, after the step back to white, so the
        // material is left white rather than mid-flash.
        matSequenceLoop.OnStepComplete(() => matSequenceLoop.Kill());
    }


    #endregion
}
