/*
 * Follow camera that keeps its starting offset from the active player. When that view is blocked,
 * it tries points stepping up to straight above the player, easing position and rotation toward
 * the first clear one each physics step.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    public Transform player;
    private Vector3 relCameraPos;
    private float relCameraPosMag;
    private Vector3 newPos;

    public float smooth = 1.5f;
    public LayerMask mask;

    void Awake()
    {
        transform.parent = null;
        // The offset is taken from the inspector-assigned player before that field is replaced by
        // the active player, so it must be set.
        relCameraPos = transform.position - player.position;
        // The offset length minus 0.5 serves both as the height of the top candidate and as the
        // raycast length.
        relCameraPosMag = relCameraPos.magnitude - 0.5f;
        player = PlayerSwitcher.instance.activePlayer.transform;
    }

    void FixedUpdate()
    {
        player = PlayerSwitcher.instance.activePlayer.transform;
        Vector3 standartPos = player.position + relCameraPos;
        Vector3 aboveAgentPos = player.position + Vector3.up * relCameraPosMag;

        var checkPositions = new Vector3[5];
        checkPositions[0] = standartPos;
        checkPositions[1] = Vector3.Lerp(standartPos, aboveAgentPos, 0.25f);
        checkPositions[2] = Vector3.Lerp(standartPos, aboveAgentPos, 0.5f);
        checkPositions[3] = Vector3.Lerp(standartPos, aboveAgentPos, 0.75f);
        checkPositions[4] = aboveAgentPos;

        for (int i = 0; i < checkPositions.Length; i++)
        {
            if (ViewingPosCheck(checkPositions[i]))
                break;
        }

        transform.position = Vector3.Lerp(transform.position, newPos, smooth * Time.deltaTime);

        SmoothLookAt();
    }

    private bool ViewingPosCheck(Vector3 checkPos)
    {
        RaycastHit hit;

        // A candidate is clear when nothing on the mask is hit, or when the hit transform is the
        // player itself. If no candidate is clear, newPos keeps its last value.
        if (Physics.Raycast(checkPos, player.position - checkPos, out hit, relCameraPosMag, mask))
        {
            if (hit.transform != player)
                return false;
        }

        newPos = checkPos;

        return true;
    }

    void SmoothLookAt()
    {
        Vector3 relPlayerPos = player.position - transform.position;

        Quaternion lookAtRotation = Quaternion.LookRotation(relPlayerPos, Vector3.up);

        transform.rotation = Quaternion.Lerp(transform.rotation, lookAtRotation, smooth * Time.deltaTime);
    }
}
