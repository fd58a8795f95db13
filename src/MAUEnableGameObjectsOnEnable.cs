/*
 * On each enable, activates every listed object and skips null entries. Objects that are already
 * active are first turned off, so that their own OnDisable and OnEnable run again.
 */
using UnityEngine;

public class MAUEnableGameObjectsOnEnable : MonoBehaviour
{
    public GameObject[] GameObjectsToEnable;

    private void OnEnable()
    {
        for (int i = 0; i < GameObjectsToEnable.Length; i++)
        {
            if (GameObjectsToEnable[i] == null)
            {
                continue;
            }

            if (GameObjectsToEnable[i].activeSelf)
            {
                GameObjectsToEnable[i].SetActive(false);
            }

            GameObjectsToEnable[i].SetActive(true);
        }
    }
}
