using UnityEngine;

/// <summary>
/// Creates the player's ship when a round starts, and keeps up to maxShipCreate AI ships sailing,
/// adding one every shipCreateTime seconds at a random point within shipCreateLenght.
/// </summary>
public class ShipCreate : MonoBehaviour
{
    public static ShipCreate shipCreate;

    void Awake()
    {
        shipCreate = this;
    }

    void Start()
    {
        InvokeRepeating("CreateAI", GameManager.gameManager.shipCreateTime, GameManager.gameManager.shipCreateTime);
    }

    public void CreatePlayer()
    {
        SetPlayer(Instantiate(PrefabManager.prefabManager.shipClass.Sloop, Vector3.zero, Quaternion.identity));
    }

    /// <summary>
    /// PlayerControl brings CameraControl, ShipControl and PlayerProperties with it.
    /// </summary>
    public void SetPlayer(GameObject ship)
    {
        ship.AddComponent<PlayerControl>();
        PrefabManager.prefabManager.player = ship;
    }

    /// <summary>
    /// AIControl brings ShipControl, PlayerProperties and StateController; the state machine
    /// starts by looking around.
    /// </summary>
    public void SetAI(GameObject ship)
    {
        ship.AddComponent<AIControl>();
        StateController controller = ship.GetComponent<StateController>();
        controller.currentState = PrefabManager.prefabManager.lookState;
        controller.remainState = PrefabManager.prefabManager.remain;
    }

    void CreateAI()
    {
        if (FindObjectsOfType<AIControl>().Length >= GameManager.gameManager.maxShipCreate)
            return;
        float length = GameManager.gameManager.shipCreateLenght;
        Vector3 position = new Vector3(Random.Range(-length, length), 0, Random.Range(-length, length));
        SetAI(Instantiate(PrefabManager.prefabManager.shipClass.Sloop, position, Quaternion.identity));
    }
}
