/*
 * Makes the scene camera follow this ship at a fixed offset, shakes it when the ship is damaged,
 * and sets its field of view from the ship's range. Start places the camera at the ship plus
 * GameManager's cameraPos and records the offset, which Update then keeps every frame.
 */
using UnityEngine;
using DG.Tweening;

public class CameraControl : MonoBehaviour
{
    private Vector3 distance;
    private BaseShipModel baseShip;

    public static CameraControl cameraControl;

    private void Start()
    {
        PrefabManager.prefabManager.cameraObje.transform.position = transform.position + GameManager.gameManager.cameraPos;
        distance = transform.position - PrefabManager.prefabManager.cameraObje.transform.position;

        baseShip = GetComponent<BaseShipModel>();
        baseShip.DamageShipEvent += DamageAnim;
        cameraControl = this;
    }

    private void Update()
    {
        PrefabManager.prefabManager.cameraObje.transform.position = transform.position - distance;
    }

    private bool isDamage;

    private void DamageAnim()
    {
        // isDamage blocks a new shake until the sequence's OnComplete clears it, after the
        // rotation has been reset to (52, 0, 0).
        if (isDamage)
            return;

        Sequence seq = DOTween.Sequence().OnComplete(NextDamageAnim);
        seq.Append(PrefabManager.prefabManager.cameraObje.transform.DOShakeRotation(0.3f, 1,10));
        seq.Append(PrefabManager.prefabManager.cameraObje.transform.DORotate(new Vector3(52, 0, 0), 0.1f));
        
        isDamage = true;
    }

    private void NextDamageAnim()
    {
        isDamage = false;
    }

    public void PlayerRange(float range = 0)
    {
        if (baseShip.shipType == EnumManager.ShipType.Long
             || baseShip.shipType == EnumManager.ShipType.Catapult
             || baseShip.shipType == EnumManager.ShipType.Trebuchet)
        {
            // Long-range types start from sniperFieldOfView; with range 2 and rangeView 5, for
            // example, the target is that base plus 10.
            AnimationManager.Instance.CameraAnim(PrefabManager.prefabManager.cam, 1.0f, GameManager.gameManager.sniperFieldOfView + range * GameManager.gameManager.rangeView);
            return;
        }
        AnimationManager.Instance.CameraAnim(PrefabManager.prefabManager.cam, 1.0f, GameManager.gameManager.fieldOfView + range * GameManager.gameManager.rangeView);
    }
}
