/*
 * Title screen: the first button loads the Game scene and the second quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Intro : MonoBehaviour
{
    public Button button;
    public Button exitButton;

    void Start()
    {
        button.onClick.AddListener(() =>
        {
            SceneManager.LoadScene("Game");
        });

        exitButton.onClick.AddListener(() =>
        {
            Application.Quit();
        });

    }

    void Update()
    {
        
    }
}
