/*
 * Shows a difficulty as that many leading stars, hiding the rest.
 */
using UnityEngine;
using UnityEngine.UI;

public class Difficulty : MonoBehaviour
{
    [SerializeField]
    Image[] stars;

    public void Init(int difficulty)
    {
        // With five stars, 7 shows five.
        difficulty = Mathf.Clamp(difficulty, 0, stars.Length);

        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(i < difficulty);
        }
    }
}
