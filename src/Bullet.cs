/*
 * Flies a pooled shot in an arc. Move sets the flight time to range / speed; MoveEnum then tweens
 * x and z linearly to a point range units along direction, and y down to 0 along bulletCurve. When
 * the y tween ends, the bullet goes back to its pool and leaves a water splash if visible, or
 * activates its first child if hidden.
 */
using DG.Tweening;
using SAL;
using System.Collections;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float power, speed, range;
    public GameObject ship;
    float step;
    public Vector3 starPos;
    Vector3 targetPos;
    Tween myTweenY, myTweenX, myTweenZ;
    GameObject waterSplash;

    public void Move(Vector3 direction)
    {
        // Killing old tweens and coroutines first lets a reused pool object start fresh.
        ClearTween();
        step = range / speed;
        StopAllCoroutines();
        StartCoroutine(MoveEnum(direction));
    }

    private void ClearTween()
    {
        myTweenX.Kill(false);
        myTweenY.Kill(false);
        myTweenZ.Kill(false);
    }

    IEnumerator MoveEnum(Vector3 direction)
    {
        targetPos = (direction * range) + transform.position;
        myTweenX = transform.DOMoveX(targetPos.x, step).SetEase(Ease.Linear);
        myTweenZ = transform.DOMoveZ(targetPos.z, step).SetEase(Ease.Linear);
        myTweenY = transform.DOMoveY(0, step).SetEase(GameManager.gameManager.bulletCurve);


        yield return myTweenY.WaitForCompletion();
        // If the object is no longer active when the tween ends, it does not return to the pool
        // and leaves no splash.
        if (!gameObject.activeSelf)
        {
            yield break;
        }
        GameManager.BulletPool.DestroyObject(gameObject);
        if (GetComponent<MeshRenderer>().enabled)
        {
            waterSplash = GameManager.WaterSplashPool.CreateObject(transform.position.ChangeY(0.2f));
            GameManager.WaterSplashPool.DestroyObject(waterSplash, 1);
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
    }
}
