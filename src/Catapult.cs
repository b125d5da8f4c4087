/// <summary>
/// Fires a three-shot volley once reloadTime passes 1: cannons 0 and 1 shoot slow small bullets at
/// ShotRange, and cannon 2 shoots a fast one whose range is ShotRange times sniperRange, so
/// cannonPos needs at least three entries.
/// </summary>
public class Catapult : BaseShipModel
{
    public override void Fire()
    {
        if (reloadTime > 1)
        {
            CreateBullet(GameManager.gameManager.bulletSizeSmall, totalProp.GunPower, totalProp.ShotRange, GameManager.gameManager.bulletSpeedSmall, cannonPos[0].position, cannonPos[0].forward);
            CreateBullet(GameManager.gameManager.bulletSizeSmall, totalProp.GunPower, totalProp.ShotRange, GameManager.gameManager.bulletSpeedSmall, cannonPos[1].position, cannonPos[1].forward);
            CreateBullet(GameManager.gameManager.bulletSizeSmall, totalProp.GunPower, totalProp.ShotRange * GameManager.gameManager.sniperRange, GameManager.gameManager.bulletSpeedLarge, cannonPos[2].position, cannonPos[2].forward);
            CannonAnim();
            reloadTime = 0;
        }
    }
}
