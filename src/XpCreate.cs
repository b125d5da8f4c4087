using UnityEngine;

/// <summary>
/// Keeps XP pickups on the water: every xpCreateTime seconds, while fewer than maxXpCreate lie
/// there, a small one (one time in ten a medium one) appears within xpCreateLenght of the centre.
/// </summary>
public class XpCreate : MonoBehaviour
{
    void Start()
    {
        InvokeRepeating("CreateXp", GameManager.gameManager.xpCreateTime, GameManager.gameManager.xpCreateTime);
    }

    void CreateXp()
    {
        if (FindObjectsOfType<XpInfo>().Length >= GameManager.gameManager.maxXpCreate)
            return;
        float length = GameManager.gameManager.xpCreateLenght;
        Vector3 position = new Vector3(Random.Range(-length, length), 0, Random.Range(-length, length));
        if (Random.Range(0, 10) == 0)
            GameManager.XpMediumPool.CreateObject(position);
        else
            GameManager.XpSmallPool.CreateObject(position);
    }
}
