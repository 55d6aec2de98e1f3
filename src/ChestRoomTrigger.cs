/*
 * Plays the enter or exit chest room sound through LevelManager the first time a collider on the
 * hero layer touches this trigger.
 */
using UnityEngine;

public class ChestRoomTrigger : MonoBehaviour
{
    private const int m_HeroLayer = 11;

    [SerializeField]
    private bool m_EnterChessRoom;

    [SerializeField]
    private bool m_ExitChessRoom;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        int layer = collider.gameObject.layer;

        if (layer != m_HeroLayer)
        {
            return;
        }

        // Turning off its own collider makes the trigger fire once; if both flags are set, only
        // the enter sound plays.
        GetComponent<BoxCollider2D>().enabled = false;

        if (m_EnterChessRoom)
        {
            LevelManager.Instance.HandleEnterChestRoomSound();
        }
        else if (m_ExitChessRoom)
        {
            LevelManager.Instance.HandleExitChestRoomSound();
        }
    }
}
