/*
 * When the player enters, freezes game time and spawns the next-level menu prefab at the game
 * camera's position, offset 3 units along z.
 */
using UnityEngine;

public class GotoNextLevelScript : MonoBehaviour
{
    public GameObject gotoNextLevelMenu;

    public void OnTriggerEnter(Collider obj)
    {
        if (obj.tag == "Player")
        {
            Time.timeScale = 0;
            var lvlMenu = Instantiate(
                gotoNextLevelMenu,
                new Vector3(GameManager.Instance.camera.gameObject.transform.position.x,
                            GameManager.Instance.camera.gameObject.transform.position.y,
                            GameManager.Instance.camera.gameObject.transform.position.z + 3),
                            Quaternion.identity);
        }
    }

}
