/*
 * Plain set of ship stat values, creatable as an asset from the editor's Create menu and edited in
 * the inspector.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Properties")]
public class Properties : ScriptableObject
{
    private float rotateSpeed;
    public float MovingSpeed;
    public float RotateSpeed;
    public float GunPower;
    public float HitPower;
    public float HealthPoint;
    public float ShotRange;
    public float ReloadSpeed;
}
