/*
 * Door that blocks passage with its BoxCollider and NavMeshObstacle. A keyNeeded door starts with
 * its Animator off. When the player enters, keyNeeded is overwritten with the player's hasKey: a
 * player with a key turns the animator on and clears the obstacle. A player without a key gets a
 * fading "Need a key!" message and sound 4 while the animator is off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MyDoors : MonoBehaviour {
    public BoxCollider doorCollider;
    public Animator anim;
    public bool keyNeeded;

	// Use this for initialization
	void Awake () {
        doorCollider = GetComponent<BoxCollider>();
        anim = GetComponent<Animator>();
        if (keyNeeded)
        {
            anim.enabled = false;
        }
    }

    public void OpenDoor()
    {
        GetComponent<UnityEngine.AI.NavMeshObstacle>().enabled = false;
        doorCollider.enabled = false;
    }

    public void CloseDoor()
    {
        GetComponent<UnityEngine.AI.NavMeshObstacle>().enabled = true;
        doorCollider.enabled = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            keyNeeded = other.GetComponent<playerControl>().hasKey;
            
            if (keyNeeded)
            {
                anim.enabled = true;
                GetComponent<UnityEngine.AI.NavMeshObstacle>().enabled = false;
            }
            else if (!anim.enabled)
            {
                StartCoroutine(showClosed());
                GameManager.Instance.PlaySound(4);
            }
        }
    }

    IEnumerator showClosed()
    {
        playerControl.Instance.addedMoney.text = "Need a key!";
        Color color = Color.white;
        playerControl.Instance.addedMoney.color = color;
        while (playerControl.Instance.addedMoney.color.a > 0)
        {
            yield return 0;
            // Alpha falls from 1 at 0.3 per second, so the message fades over about 3.3 seconds
            // before the text is cleared.
            color.a -= Time.deltaTime * 0.3f;
            playerControl.Instance.addedMoney.color = color;
        }
        playerControl.Instance.addedMoney.text = string.Empty;

    }
}
