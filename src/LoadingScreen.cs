/*
 * Shown while the combat scene loads. Its first frame comes once all levels are loaded, and then it
 * tells the ScenaryCreator; the back key runs onBack while it is shown.
 */
using UnityEngine;

public class LoadingScreen : GameScreen
{
    private System.Action _onBack;
    private bool _loaded;

    public void Show(System.Action onBack)
    {
        _onBack = onBack;
        gameObject.SetActive(true);
        Debug.Log("Загрузка...");
    }

    void Update()
    {
        if (!_loaded)
        {
            _loaded = true;
            FindObjectOfType<ScenaryCreator>().AwakeAfterLoadAllLevels();
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            _onBack();
        }
    }
}
